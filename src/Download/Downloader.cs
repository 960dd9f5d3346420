using System;
using System.IO;
using System.Net;
using System.Threading;
using FileDownloader.Constants;
using FileDownloader.EventsArgs;
using FileDownloader.Helper;
using FileDownloader.Properties;
using Microsoft.Win32;
using DownloadProgressChangedEventArgs = FileDownloader.EventsArgs.DownloadProgressChangedEventArgs;

namespace FileDownloader.Download
{
    /// <summary>
    /// Downloads one file over HTTP to DownloadPath, going on from DownloadedSize with a Range
    /// request, and keeps the final path and the bytes received in the registry, so that a
    /// download can be resumed after a restart. Pause and Cancel only ask the download thread to
    /// stop; they never wait for it.
    /// </summary>
    public class Downloader : IDownloader
    {
        #region Fields

        // How many failed attempts in a row end the download, and the pause between two.
        private const int ReconnectAttempts = 10;
        private const int ReconnectDelay = 3000;
        private const int RequestTimeout = 30000;
        private const int BufferSize = 64 * 1024;
        private const string TemporaryExtension = ".tmp";

        private readonly RegistryHelper _registryHelper;
        private readonly object _statusLocker = new object();
        private readonly AutoResetEvent _wakeUp = new AutoResetEvent(false);
        private HttpWebRequest _request;
        private DownloadStatus _status;
        private TimeSpan _usedTime;
        private DateTime _lastStartTime;
        private DateTime _lastRegistryWrite;

        #endregion Fields

        #region Properties

        public Uri Url { get; private set; }

        /// <summary>
        /// The file written to; the registry keeps it without the .tmp extension.
        /// </summary>
        public string DownloadPath { get; set; }

        public DownloadStatus Status
        {
            get { return _status; }
            set { ChangeStatus(value, _status); }
        }

        public bool IsRangeSupported { get; private set; }

        public long DownloadedSize { get; set; }

        /// <summary>
        /// Bytes received since DownloadStartTime.
        /// </summary>
        public long ActualDownloadedSize { get; set; }

        public long TotalSize { get; private set; }

        public DateTime DownloadStartTime { get; set; }

        public TimeSpan TotalUsedTime
        {
            get { return IsRunning ? _usedTime.Add(DateTime.Now - _lastStartTime) : _usedTime; }
        }

        private bool IsRunning
        {
            get { return Status == DownloadStatus.Waiting || Status == DownloadStatus.Downloading || Status == DownloadStatus.Reconnecting; }
        }

        private bool IsStopping
        {
            get { return Status == DownloadStatus.Pausing || Status == DownloadStatus.Canceling; }
        }

        #endregion Properties

        #region Events

        public event EventHandler<DownloadProgressChangedEventArgs> DownloadProgressChanged;

        public event EventHandler<DownloadCompletedEventArgs> DownloadCompleted;

        public event EventHandler StatusChanged;

        #endregion Events

        #region Constructors

        /// <summary>
        /// Takes DownloadPath and DownloadedSize from what the registry holds for this url.
        /// </summary>
        public Downloader(string url)
        {
            Url = new Uri(url);
            _registryHelper = new RegistryHelper(Registry.CurrentUser, RegistryHelper.GetAppRegistrySubKey(url));
            DownloadPath = _registryHelper.Read("DownloadPath");
            long downloadedSize;
            if (long.TryParse(_registryHelper.Read("DownloadedSize"), out downloadedSize))
                DownloadedSize = downloadedSize;
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Asks the server for the file's size and type and whether it serves byte ranges.
        /// </summary>
        /// <exception cref="WebException">The server cannot be reached or answers with an error.</exception>
        public void CheckUrl(out string contentType)
        {
            using (var response = (HttpWebResponse)CreateRequest("HEAD").GetResponse())
            {
                TotalSize = response.ContentLength;
                IsRangeSupported = string.Equals(response.Headers["Accept-Ranges"], "bytes", StringComparison.OrdinalIgnoreCase);
                contentType = response.ContentType;
            }
        }

        /// <summary>
        /// Starts the download thread, which goes on from DownloadedSize, and returns at once.
        /// </summary>
        public void BeginDownload()
        {
            Status = DownloadStatus.Waiting;
            _lastStartTime = DateTime.Now;
            _wakeUp.Reset();
            new Thread(DownloadThread) { IsBackground = true, Name = "Downloader" }.Start();
        }

        public void Pause()
        {
            if (ChangeStatus(DownloadStatus.Pausing, DownloadStatus.Downloading))
                AbortRequest();
        }

        public void BeginResume()
        {
            if (Status == DownloadStatus.Paused)
                BeginDownload();
        }

        /// <summary>
        /// Stops the download and deletes the partial file and the registry data. A running
        /// download thread ends the cancel itself.
        /// </summary>
        public void Cancel()
        {
            if (ChangeStatus(DownloadStatus.Canceling, DownloadStatus.Waiting, DownloadStatus.Downloading, DownloadStatus.Reconnecting, DownloadStatus.Pausing))
            {
                DeleteRegistryData();
                AbortRequest();
            }
            else if (ChangeStatus(DownloadStatus.Canceling, DownloadStatus.Paused))
                Finish(null);
        }

        public void DeleteRegistryData()
        {
            _registryHelper.DeleteKey(_registryHelper.SubKey);
        }

        private bool ChangeStatus(DownloadStatus status, params DownloadStatus[] fromStatuses)
        {
            lock (_statusLocker)
            {
                if (Array.IndexOf(fromStatuses, _status) < 0)
                    return false;
                if (_status == status)
                    return true;
                _status = status;
            }
            if (StatusChanged != null)
                StatusChanged(this, System.EventArgs.Empty);
            return true;
        }

        private HttpWebRequest CreateRequest(string method)
        {
            var request = (HttpWebRequest)WebRequest.Create(Url);
            request.Method = method;
            request.Timeout = RequestTimeout;
            request.ReadWriteTimeout = RequestTimeout;
            return request;
        }

        private void AbortRequest()
        {
            _wakeUp.Set();
            var request = _request;
            if (request != null)
                request.Abort();
        }

        private void DownloadThread()
        {
            try
            {
                Exception error = null;
                int failures = 0;
                while (true)
                {
                    try
                    {
                        DownloadRange(ref failures);
                        break;
                    }
                    catch (Exception e) when (e is WebException || e is IOException || IsStopping)
                    {
                        var response = e is WebException ? ((WebException)e).Response as HttpWebResponse : null;
                        if (IsStopping)
                            break;
                        if ((response != null && (int)response.StatusCode < 500) || ++failures > ReconnectAttempts)
                        {
                            error = e;
                            break;
                        }
                        if (!ChangeStatus(DownloadStatus.Reconnecting, DownloadStatus.Waiting, DownloadStatus.Downloading, DownloadStatus.Reconnecting))
                            break;
                        _wakeUp.WaitOne(ReconnectDelay);
                    }
                }
                Finish(error);
            }
            catch (Exception)
            {
                // An event handler failed (the window that listens is gone): nobody is left to
                // report to.
            }
        }

        /// <summary>
        /// One request from DownloadedSize to the end of the file. It returns when the file is
        /// whole or a pause or cancel stopped it, and throws when the connection fails.
        /// </summary>
        private void DownloadRange(ref int failures)
        {
            using (var file = new FileStream(DownloadPath, FileMode.OpenOrCreate, FileAccess.Write, FileShare.ReadWrite | FileShare.Delete))
            {
                // Goes on from the bytes that are in the file, which may be fewer than the
                // registry says.
                DownloadedSize = Math.Min(DownloadedSize, file.Length);
                var request = CreateRequest("GET");
                if (DownloadedSize > 0)
                    request.AddRange(DownloadedSize);
                _request = request;
                if (IsStopping)
                    return;

                using (var response = (HttpWebResponse)request.GetResponse())
                using (var stream = response.GetResponseStream())
                {
                    if (response.StatusCode != HttpStatusCode.PartialContent)
                        DownloadedSize = 0;
                    if (response.ContentLength >= 0)
                        TotalSize = DownloadedSize + response.ContentLength;
                    file.SetLength(DownloadedSize);
                    file.Seek(DownloadedSize, SeekOrigin.Begin);
                    if (!ChangeStatus(DownloadStatus.Downloading, DownloadStatus.Waiting, DownloadStatus.Reconnecting))
                        return;
                    WriteRegistryData();

                    var buffer = new byte[BufferSize];
                    int read;
                    while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        file.Write(buffer, 0, read);
                        DownloadedSize += read;
                        ActualDownloadedSize += read;
                        failures = 0;
                        if (Status != DownloadStatus.Downloading)
                            return;
                        if (DateTime.Now - _lastRegistryWrite > TimeSpan.FromSeconds(1))
                        {
                            file.Flush();
                            WriteRegistryData();
                        }
                        OnDownloadProgressChanged();
                    }
                    if (DownloadedSize < TotalSize)
                        throw new IOException("The connection was closed before the whole file arrived.");
                }
            }
        }

        /// <summary>
        /// Ends a run of the download thread, or a cancel of a paused download, by its status.
        /// </summary>
        private void Finish(Exception error)
        {
            _usedTime = TotalUsedTime;
            if (Status == DownloadStatus.Pausing)
            {
                WriteRegistryData();
                ChangeStatus(DownloadStatus.Paused, DownloadStatus.Pausing);
                return;
            }
            if (Status == DownloadStatus.Canceling)
            {
                DeleteRegistryData();
                if (File.Exists(DownloadPath))
                    File.Delete(DownloadPath);
                error = new Exception(DownloaderResources.DownloadCanceledByUserRequest);
                ChangeStatus(DownloadStatus.Canceled, DownloadStatus.Canceling);
            }
            else if (error != null)
            {
                WriteRegistryData();
                Status = DownloadStatus.Canceled;
            }
            else
            {
                WriteRegistryData();
                Status = DownloadStatus.Completed;
            }
            if (DownloadCompleted != null)
                DownloadCompleted(this, new DownloadCompletedEventArgs(error == null ? new FileInfo(DownloadPath) : null, DownloadedSize, TotalSize, TotalUsedTime, error));
        }

        private void WriteRegistryData()
        {
            var path = DownloadPath.EndsWith(TemporaryExtension) ? DownloadPath.Substring(0, DownloadPath.Length - TemporaryExtension.Length) : DownloadPath;
            _registryHelper.Write("DownloadPath", path);
            _registryHelper.Write("DownloadedSize", DownloadedSize.ToString());
            _lastRegistryWrite = DateTime.Now;
        }

        private void OnDownloadProgressChanged()
        {
            if (DownloadProgressChanged == null)
                return;
            var seconds = (DateTime.Now - DownloadStartTime).TotalSeconds;
            var speed = seconds > 0 ? (int)(ActualDownloadedSize / seconds) : 0;
            DownloadProgressChanged(this, new DownloadProgressChangedEventArgs(DownloadedSize, TotalSize, speed, TotalUsedTime));
        }

        #endregion Methods
    }
}
