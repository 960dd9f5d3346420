using System;

namespace FileDownloader.EventsArgs
{
    /// <summary>
    /// Carries the outcome of one unpack. All values are fixed at construction, since every
    /// setter is private.
    /// </summary>
    public class UnpackCompletedEventArgs : System.EventArgs
    {
        private long _unpackedSize;
        public long UnpackedSize
        {
            get { return _unpackedSize; }
            private set { _unpackedSize = value; }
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

        private Exception _error;
        public Exception Error
        {
            get { return _error; }
            private set { _error = value; }
        }

        /// <summary>
        /// The sizes are in bytes. A non-null error marks the unpack as failed or canceled.
        /// </summary>
        public UnpackCompletedEventArgs(long unpackedSize, long totalSize, TimeSpan totalTime, Exception error)
        {
            UnpackedSize = unpackedSize;
            TotalSize = totalSize;
            TotalTime = totalTime;
            Error = error;
        }
    }
}
