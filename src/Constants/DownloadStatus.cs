namespace FileDownloader.Constants
{
    /// <summary>
    /// The states of a download client, in the order a download passes through them.
    /// </summary>
    public enum DownloadStatus
    {
        Initialized,
        Waiting,
        Downloading,
        Pausing,
        Paused,
        Canceling,
        Canceled,
        Completed,
        Reconnecting
    }
}
