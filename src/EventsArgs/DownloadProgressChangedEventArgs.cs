/*
 * Carries one progress report of a running download to event handlers: the amount received so far,
 * the expected total, the current speed and the elapsed time, all set once by the constructor and
 * read-only afterwards.
 */
using System;

namespace FileDownloader.EventsArgs
{
    public class DownloadProgressChangedEventArgs : System.EventArgs
    {
        private long _receivedSize;
        public long ReceivedSize
        {
            get { return _receivedSize; }
            private set { _receivedSize = value; }
        }

        private long _totalSize;
        public long TotalSize
        {
            get { return _totalSize; }
            private set { _totalSize = value; }
        }

        private TimeSpan _totalTime;
        public TimeSpan TotalTime
        {
            get { return _totalTime; }
            private set { _totalTime = value; }
        }

        /// <summary>
        /// This is an int while the sizes are long, and the constructor stores the caller's value
        /// without scaling or checking it.
        /// </summary>
        private int _downloadSpeed;
        public int DownloadSpeed
        {
            get { return _downloadSpeed; }
            private set { _downloadSpeed = value; }
        }

        public DownloadProgressChangedEventArgs(long receivedSize, long totalSize, int downloadSpeed, TimeSpan totalTime)
        {
            ReceivedSize = receivedSize;
            TotalSize = totalSize;
            DownloadSpeed = downloadSpeed;
            TotalTime = totalTime;
        }
    }
}
