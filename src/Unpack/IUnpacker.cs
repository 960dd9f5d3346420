using System;
using FileDownloader.Constants;
using FileDownloader.EventsArgs;

namespace FileDownloader.Unpack
{
    /// <summary>
    /// An unpack client: it checks a zip package and extracts it onto a target folder.
    /// </summary>
    public interface IUnpacker
    {
        string FilePath { get; set; }
        string UnpackPath { get; set; }
        long TotalSize { get; set; }
        long CalculatedUnpackedSize { get; set; }
        string ErrorMessage { get; set; }
        bool UnpackedSuccessfully { get; set; }
        UnpackStatus Status { get; }

        void Unpack();
        void Cancel(bool clearTarget);
        void FormatTarget();
        void ClearTarget();

        event EventHandler<UnpackProgressChangedEventArgs> UnpackProgressChanged;
        event EventHandler<UnpackCompletedEventArgs> UnpackCompleted;
        event EventHandler StatusChanged;
    }
}
