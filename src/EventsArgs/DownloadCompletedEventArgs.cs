/*
 * Carries the outcome of a finished download to event handlers: the resulting file, how much was
 * received against the expected total, the elapsed time and any exception. Every setter is
 * private, so the constructor fixes all values and handlers read a snapshot that cannot change
 * after the event is raised.
 */
using System;
using System.IO;

namespace FileDownloader.EventsArgs
{
    public class DownloadCompletedEventArgs : System.EventArgs
    {
        private long _downloadedSize;
        public long DownloadedSize
        {
            get { return _downloadedSize; }
            private set { _downloadedSize = value; }
        }

        private long _totalSize;
        public long TotalSize
        {
            get { return _totalSize; }
            private set { _totalSize = value; }
        }

        /// <summary>
        /// The constructor stores the exception it receives unchanged and never relates it to the
        /// sizes.
        /// </summary>
        private Exception _error;
        public Exception Error
        {
            get { return _error; }
            private set { _error = value; }
        }

        private TimeSpan _totalTime;
        public TimeSpan TotalTime
        {
            get { return _totalTime; }
            private set { _totalTime = value; }
        }

        private FileInfo _downloadedFile;
        public FileInfo DownloadedFile
        {
            get { return _downloadedFile; }
            private set { _downloadedFile = value; }
        }

        public DownloadCompletedEventArgs(FileInfo downloadedFile, long downloadedSize, long totalSize, TimeSpan totalTime, Exception ex)
        {
            DownloadedFile = downloadedFile;
            DownloadedSize = downloadedSize;
            TotalSize = totalSize;
            TotalTime = totalTime;
            Error = ex;
        }
    }
}
