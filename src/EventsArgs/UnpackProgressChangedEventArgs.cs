namespace FileDownloader.EventsArgs
{
    /// <summary>
    /// Carries a snapshot of one unpack progress report. All values are fixed at construction,
    /// since every setter is private.
    /// </summary>
    public class UnpackProgressChangedEventArgs : System.EventArgs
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

        private string _unpackedFile;
        public string UnpackedFile
        {
            get { return _unpackedFile; }
            private set { _unpackedFile = value; }
        }

        /// <summary>
        /// The sizes are in bytes; unpackedFile is the path of the file just written.
        /// </summary>
        public UnpackProgressChangedEventArgs(long unpackedSize, long totalSize, string unpackedFile)
        {
            UnpackedSize = unpackedSize;
            TotalSize = totalSize;
            UnpackedFile = unpackedFile;
        }
    }
}
