namespace System.Resources.Skoda
{
    /// <summary>
    /// The outcome of one culture's download from the translation service.
    /// </summary>
    public enum DownloadState
    {
        NoInternet,
        Downloaded,
        Exception
    }
}
