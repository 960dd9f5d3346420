namespace FileDownloader.Constants
{
    /// <summary>
    /// The states of an unpack client; Deleting and Formating are the target's preparation.
    /// </summary>
    public enum UnpackStatus
    {
        Initialized,
        Waiting,
        Unpacking,
        Pausing,
        Paused,
        Canceling,
        Canceled,
        Completed,
        Deleting,
        Formating
    }
}
