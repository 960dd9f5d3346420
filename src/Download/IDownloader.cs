using System;
using FileDownloader.Constants;
using FileDownloader.EventsArgs;

namespace FileDownloader.Download
{
    /// <summary>
    /// A download client of one file: it downloads on a thread of its own and reports through
    /// its events, which are raised on that thread.
    /// </summary>
    public interface IDownloader
    {
        Uri Url { get; }
        string DownloadPath { get; set; }
        DownloadStatus Status { get; set; }
        bool IsRangeSupported { get; }
        long DownloadedSize { get; set; }
        long ActualDownloadedSize { get; set; }
        long TotalSize { get; }
        DateTime DownloadStartTime { get; set; }
        TimeSpan TotalUsedTime { get; }

        void CheckUrl(out string contentType);
        void BeginDownload();
        void Pause();
        void BeginResume();
        void Cancel();
        void DeleteRegistryData();

        event EventHandler<DownloadProgressChangedEventArgs> DownloadProgressChanged;
        event EventHandler<DownloadCompletedEventArgs> DownloadCompleted;
        event EventHandler StatusChanged;
    }
}
