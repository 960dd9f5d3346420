/*
 * Runs a two-stage window: it downloads one archive from a URL given at startup to a local file,
 * then extracts it onto the root of a removable drive. The download stage builds an IDownloader
 * for each attempt, handles its status, progress and completion events, and has it write to a
 * ".tmp" file that is renamed to the chosen path once the download succeeds. A path saved in the
 * current-user registry lets an earlier partial download be offered for resume. After the
 * download, a BackgroundWorker checks the zip, and the unpack stage validates the target drive
 * before the IUnpacker runs. Both stages can compare byte counts with a web-service reply cached
 * in _fileSize, and both checks pass when that service gives no usable answer. The downloader
 * handlers and the unpacker status handler go through Invoke, so they update controls on the UI
 * thread.
 */
using System;
using System.Configuration;
using System.IO;
using System.Resources;
using System.Windows.Forms;
using System.Xml.XPath;
using FileDownloader.Download;
using FileDownloader.EventsArgs;
using FileDownloader.Helper;
using FileDownloader.Params;
using FileDownloader.Properties;
using FileDownloader.Unpack;
using FileDownloader.itpService;
using Microsoft.Win32;
using System.Resources.Skoda;
using System.Threading;

namespace FileDownloader
{
    using Constants;

    public partial class MainForm : Form
    {
        /// <summary>
        /// Fallback endpoint for the size-check service, used by CreateItpService when app settings
        /// have no "ItpServiceUrl" key.
        /// </summary>
        private const string ItpServiceUrl = "https://ws.vehicle-vendor.example/InfotainmentAdmin/service";
        /// <summary>
        /// Replaced on every InitDownloader call and null before the first attempt. FormClosing and
        /// the cancel handler test it for null; pause, resume and the free-space check in
        /// PrepareUnpackLocation read it directly.
        /// </summary>
        private IDownloader _downloader;
        private IUnpacker _unpacker;
        /// <summary>
        /// Throttle for progress redraws. It starts at DateTime.MinValue, so the first progress
        /// event always draws.
        /// </summary>
        private DateTime _lastNotificationTime;
        private string _fileToDownload;
        /// <summary>
        /// Service reply shared by CheckFileSize and CheckUnpackFolderSize. Once a reply arrives,
        /// both checks reuse it. A failed call leaves it null, so the next check asks the service
        /// again.
        /// </summary>
        private FileSizes _fileSize;
        public string FileToDownload
        {
            get { return _fileToDownload; }
            set { _fileToDownload = value; }
        }
        /// <summary>
        /// Backed by the text box, so the path on screen is the path used. The setter trims, and
        /// DownloadCompletedHanlder trims the box text again when it renames the temp file.
        /// </summary>
        public string DownloadPath
        {
            get { return tbDownloadLocation.Text; }
            set { tbDownloadLocation.Text = value.Trim(); }
        }
        /// <summary>
        /// Backed by tbUnpackLocation. btnUnpackLocation_Click assigns it twice; the second time it
        /// gets whatever PrepareUnpackLocation returned, which can be empty.
        /// </summary>
        public string UnpackPath
        {
            get { return tbUnpackLocation.Text; }
            set { tbUnpackLocation.Text = value.Trim(); }
        }

        /// <summary>
        /// Order matters here. The configuration handler is attached before Init, so it is in place
        /// whenever the resource manager asks for settings. Resource text loads before
        /// LoadAppArguments, which then overwrites the window title, the Download button text and
        /// the help label.
        /// </summary>
        public MainForm()
        {
            InitializeComponent();
            DownloaderResources.ResourceManager.GetConfiguration += ResourceManager_GetConfiguration;
            DownloaderResources.ResourceManager.Init();
            LoadControlsTextFromResources();
            LoadAppArguments();
        }

        private void MainForm_Load(object sender, EventArgs e)
        {
            // The console logger is set at Load, so anything logged before this event goes to
            // whatever Logging held at that time.
            Logging.Logger = ConsoleLogger.Instance;
            Logging.Logger.LogLevel = LogLevel.Info;
            // Mono stacks the panels' windows in reverse when it creates them; restacking puts the
            // download panel on top, where the designer has it.
            pnDownload.SendToBack();
            pnDownload.BringToFront();
        }

        /// <summary>
        /// The prompt appears only when a downloader exists and the file at its current
        /// DownloadPath is on disk; during a download that is the ".tmp" path set by StartDownload.
        /// Yes cancels the download and any unpack, then closes. No closes without cancelling.
        /// Cancel keeps the window open.
        /// </summary>
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (_downloader != null && File.Exists(_downloader.DownloadPath))
            {
                DialogResult result = MessageBox.Show(DownloaderResources.FormCloseMessageText, DownloaderResources.FormCloseMessageTitle, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                if (result == DialogResult.Yes)
                {
                    _downloader.Cancel();
                    if (_unpacker != null)
                    {
                        // Errors from cancelling the unpack are swallowed so that closing still
                        // proceeds.
                        try
                        {
                            _unpacker.Cancel(false);
                        }
                        catch { }
                    }
                }
                if (result == DialogResult.Cancel)
                    e.Cancel = true;
            }
        }

        /// <summary>
        /// Supplies resource-manager settings. The "ResourceServiceUri" app setting overrides the
        /// built-in endpoint. ThreadPeriod works out to 1000*60*5 = 300000.
        /// </summary>
        private void ResourceManager_GetConfiguration(object sender, ConfigurationEventArgs e)
        {
            e.Config.ServiceUri = ConfigurationManager.AppSettings["ResourceServiceUri"] ?? "https://ws-cloud.vehicle-vendor.example/ResourceEditor/";
            e.Config.DownloadAtStartWhenCacheExists = false;
            e.Config.IsWorkingVersion = false;
            e.Config.ThreadDelayedStart = 1000;
            e.Config.ThreadPeriod = 1000*60*5;
        }

        /// <summary>
        /// A saved path is used only if the final file or its ".tmp" sibling still exists; in that
        /// case the Download button gets the Resume text. Otherwise the default is the Personal
        /// folder plus the last URL segment, so ".../files/pkg.zip" becomes
        /// "&lt;Personal&gt;\pkg.zip".
        /// </summary>
        private void LoadAppArguments()
        {
            FileToDownload = Params.FileToDownload.Url;
            // The window title becomes the URL, replacing the MainFormText that
            // LoadControlsTextFromResources set just before.
            Text = Params.FileToDownload.Url;
            // The registry subkey is derived from the URL, so each download URL keeps its own
            // saved path.
            RegistryHelper registryHelper = new RegistryHelper(Registry.CurrentUser, RegistryHelper.GetAppRegistrySubKey(FileToDownload));
            var tempDownloadPath = registryHelper.Read("DownloadPath");

            if (!string.IsNullOrEmpty(tempDownloadPath) && (File.Exists(tempDownloadPath) || File.Exists(tempDownloadPath + ".tmp")))
            {
                DownloadPath = tempDownloadPath;
                btnDownload.Text = btnResumeDownload.Text;
                lblDownloadHelp.Text = DownloaderResources.LblDownloadHelpStartDownloadByDownBtn;
            }
            else
                DownloadPath = string.Format("{0}\\{1}", Environment.GetFolderPath(Environment.SpecialFolder.Personal), new Uri(FileToDownload).Segments[new Uri(FileToDownload).Segments.Length - 1]);
        }

        /// <summary>
        /// Also called from btnUnpack_Click after a failed unpack to restore button and label
        /// texts. As a side effect, that call resets the window title from the URL back to
        /// MainFormText.
        /// </summary>
        private void LoadControlsTextFromResources()
        {
            cbDeleteSourcePackage.Text = DownloaderResources.CbDeleteSourcePackageText;
            btnUnpackLocation.Text = DownloaderResources.BtnUnpackLocationText;
            lbUnpack.Text = DownloaderResources.LbUnpackText;
            lblUnpackLocation.Text = DownloaderResources.LblUnpackLocationText;
            btnUnpack.Text = DownloaderResources.BtnUnpackText;
            btnCancelUnpack.Text = DownloaderResources.BtnCancelUnpackText;

            lblDownload.Text = DownloaderResources.LblDownloadText;
            lblDownloadHelp.Text = DownloaderResources.LblDownloadHelp;
            lblUnpackHelp.Text = DownloaderResources.LblUnpackHelp;
            btnCancelDownload.Text = DownloaderResources.BtnCancelDownloadText;
            btnDownloadLocation.Text = DownloaderResources.BtnDownloadLocationText;
            lblDownloadLocation.Text = DownloaderResources.LblDownloadLocationText;
            btnDownload.Text = DownloaderResources.BtnDownloadText;
            btnPauseDownload.Text = DownloaderResources.BtnPauseDownloadText;
            btnResumeDownload.Text = DownloaderResources.BtnResumeDownloadText;
            btnGoToUnpack.Text = DownloaderResources.BtnGoToUnpackText;

            Text = DownloaderResources.MainFormText;
        }

        #region Download Form
        /// <summary>
        /// The new path is the picked folder plus the last URL segment. A Resume caption left by
        /// LoadAppArguments is replaced with the plain Download text.
        /// </summary>
        private void btnDownloadLocation_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog fbDialog = new FolderBrowserDialog();
            DialogResult fbResult = fbDialog.ShowDialog();
            if (fbResult == DialogResult.OK)
            {
                DownloadPath = string.Format("{0}\\{1}", fbDialog.SelectedPath, new Uri(FileToDownload).Segments[new Uri(FileToDownload).Segments.Length - 1]);
                btnDownload.Text = DownloaderResources.BtnDownloadText;
                lblDownloadHelp.Text = DownloaderResources.LblDownloadHelpStartDownloadByDownBtn;
            }
        }
        /// <summary>
        /// The location button stays disabled for this attempt. It is enabled again only when
        /// InitDownloader fails or when the Canceled status arrives.
        /// </summary>
        private void btnDownload_Click(object sender, EventArgs e)
        {
            btnDownloadLocation.Enabled = false;
            lblDownloadHelp.Text = "";
            lbDownloadSummary.Text = "";
            try
            {
                StartDownload();
            }
            catch (Exception exception)
            {
                lblDownload.Text = exception.Message;
                lbDownloadSummary.Text = DownloaderResources.DownloadErrorStatus;
            }
        }
        private void btnCancelDownload_Click(object sender, EventArgs e)
        {
            if (_downloader != null)
                _downloader.Cancel();
        }
        /// <summary>
        /// Acts only while the status is Downloading; clicks in any other state do nothing.
        /// </summary>
        private void btnPauseDownload_Click(object sender, EventArgs e)
        {
            if (_downloader.Status == DownloadStatus.Downloading)
                _downloader.Pause();
        }
        /// <summary>
        /// Acts only from the Paused status.
        /// </summary>
        private void btnResumeDownload_Click(object sender, EventArgs e)
        {
            if (_downloader.Status == DownloadStatus.Paused)
                _downloader.BeginResume();
        }
        /// <summary>
        /// Invoke runs the handler on the UI thread and blocks the raising thread until the handler
        /// returns.
        /// </summary>
        private void DownloadStatusChanged(object sender, EventArgs e)
        {
            Invoke(new EventHandler(DownloadStatusChangedHandler), new[] { sender, e });
        }
        /// <summary>
        /// Pause, Resume, Download and GoToUnpack share one screen position (621,83), and each case
        /// below leaves at most one of them visible. The text box is disabled in every state; only
        /// the "..." button changes the path.
        /// </summary>
        private void DownloadStatusChangedHandler(object sender, EventArgs e)
        {
            lblDownloadStatus.Text = FormatHelper.DownloadStatusToString(_downloader.Status);
            switch (_downloader.Status)
            {
                case DownloadStatus.Waiting:
                    btnCancelDownload.Visible = false;
                    btnDownload.Visible = false;
                    btnPauseDownload.Visible = true;
                    btnPauseDownload.Enabled = false;
                    btnResumeDownload.Visible = false;
                    tbDownloadLocation.Enabled = false;
                    btnGoToUnpack.Visible = false;
                    lblDownloadHelp.Visible = false;
                    break;
                case DownloadStatus.Canceled:
                    btnCancelDownload.Visible = false;
                    btnDownload.Visible = true;
                    btnPauseDownload.Visible = false;
                    btnResumeDownload.Visible = false;
                    tbDownloadLocation.Enabled = false;
                    btnDownloadLocation.Enabled = true;
                    btnGoToUnpack.Visible = false;
                    btnDownload.Text = DownloaderResources.BtnDownloadText;
                    break;
                case DownloadStatus.Completed:
                    btnCancelDownload.Visible = false;
                    btnDownload.Visible = false;
                    btnPauseDownload.Visible = false;
                    btnResumeDownload.Visible = false;
                    tbDownloadLocation.Enabled = false;
                    btnGoToUnpack.Visible = true;
                    break;
                case DownloadStatus.Downloading:
                    btnCancelDownload.Visible = true;
                    btnDownload.Visible = false;
                    // Pause is offered only when the downloader reports IsRangeSupported.
                    btnPauseDownload.Visible = _downloader.IsRangeSupported;
                    btnPauseDownload.Enabled = true;
                    btnResumeDownload.Visible = false;
                    tbDownloadLocation.Enabled = false;
                    btnGoToUnpack.Visible = false;
                    lblDownloadHelp.Text = DownloaderResources.LblDownloadHelpWaitForDownload;
                    break;
                case DownloadStatus.Paused:
                    btnCancelDownload.Visible = true;
                    btnDownload.Visible = false;
                    btnPauseDownload.Visible = false;
                    btnResumeDownload.Visible = true;
                    btnResumeDownload.Enabled = true;
                    tbDownloadLocation.Enabled = false;
                    btnGoToUnpack.Visible = false;
                    lblDownloadHelp.Visible = true;
                    lblDownloadHelp.Text = DownloaderResources.LblDownloadHelpDownloadPaused;
                    // Percent is computed as downloaded / (total * 0.01) in double arithmetic. For
                    // example, 300 of 1200 bytes gives 300 / 12 = 25, shown as "25.00".
                    lbDownloadSummary.Text = string.Format(DownloaderResources.DownloadSummaryText, (_downloader.DownloadedSize / (_downloader.TotalSize * 0.01)).ToString("0.00"), _downloader.DownloadedSize.BytesToReadableValue(), _downloader.TotalSize.BytesToReadableValue());
                    break;
                case DownloadStatus.Reconnecting:
                    btnCancelDownload.Visible = true;
                    btnDownload.Visible = false;
                    btnPauseDownload.Visible = _downloader.IsRangeSupported; 
                    btnPauseDownload.Enabled = true;
                    btnResumeDownload.Visible = false;
                    tbDownloadLocation.Enabled = false;
                    btnGoToUnpack.Visible = false;
                    lblDownloadHelp.Text = DownloaderResources.LblDownloadHelpReconnecting;
                    lbDownloadSummary.Text = string.Format(DownloaderResources.DownloadReconnectSummaryText, (_downloader.DownloadedSize / (_downloader.TotalSize * 0.01)).ToString("0.00"), _downloader.DownloadedSize.BytesToReadableValue(), _downloader.TotalSize.BytesToReadableValue());
                    break;
            }
        }
        private void DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            Invoke(new EventHandler<DownloadProgressChangedEventArgs>(DownloadProgressChangedHandler), new[] { sender, e });
        }
        /// <summary>
        /// Redraws at most about once per second. Speed is ActualDownloadedSize (bytes in this
        /// session, reset by InitDownloader) divided by elapsed milliseconds, using integer
        /// division, then multiplied by 1000. For example, 5,000,000 bytes in 2,000 ms gives 2,500
        /// * 1000 = 2,500,000 per second; with 10,000,000 bytes left, the estimate is 4. Under 1
        /// byte per ms, the speed and the estimate are both 0.
        /// </summary>
        private void DownloadProgressChangedHandler(object sender, DownloadProgressChangedEventArgs e)
        {
            if (DateTime.Now > _lastNotificationTime.AddSeconds(1))
            {
                DateTime now = DateTime.Now;
                TimeSpan spendTime = now.Subtract(_downloader.DownloadStartTime);
                long totalMilliseconds = (long)spendTime.TotalMilliseconds;
                long downloadSpeed = totalMilliseconds > 0 ? (_downloader.ActualDownloadedSize / totalMilliseconds) * 1000 : 0;
                long estimateTime = downloadSpeed > 0 ? (e.TotalSize - e.ReceivedSize) / downloadSpeed : 0;

                lbDownloadSummary.Text = string.Format(DownloaderResources.DownloadStatusText, (_downloader.DownloadedSize / (_downloader.TotalSize * 0.01)).ToString("0.00"), e.ReceivedSize.BytesToReadableValue(),
                    e.TotalSize.BytesToReadableValue(), downloadSpeed.BytesToReadableValue(), estimateTime.TimeToReadableValue());

                // Bar percent comes from the event sizes: 600 of 1200 gives 50. A value above 100
                // has 100 subtracted, so 130 shows as 30.
                var progressBarValue = (int)((e.ReceivedSize * 100) / e.TotalSize);
                pbDownload.Value = progressBarValue <= 100 ? progressBarValue : progressBarValue - 100;

                _lastNotificationTime = DateTime.Now;
            }
        }
        private void DownloadCompleted(object sender, DownloadCompletedEventArgs e)
        {
            Invoke(new EventHandler<DownloadCompletedEventArgs>(DownloadCompletedHanlder), new[] { sender, e });
        }
        /// <summary>
        /// On success, an existing final file is deleted first when a ".tmp" file is also present,
        /// because File.Move fails if the destination exists. Then the ".tmp" file is renamed to
        /// the final path, and the result is checked against the service-reported size. On a size
        /// mismatch, the expected size is shown and GoToUnpack is swapped back for Download.
        /// </summary>
        private void DownloadCompletedHanlder(object sender, DownloadCompletedEventArgs e)
        {
            if (e.Error == null)
            {
                lbDownloadSummary.Text = string.Format(DownloaderResources.DownloadSummaryText, (_downloader.DownloadedSize / (_downloader.TotalSize * 0.01)).ToString("0.00"), e.DownloadedSize.BytesToReadableValue(), e.TotalSize.BytesToReadableValue());
                if (File.Exists(tbDownloadLocation.Text.Trim()) && File.Exists(tbDownloadLocation.Text.Trim() + ".tmp"))
                    File.Delete(tbDownloadLocation.Text.Trim());
                if (File.Exists(tbDownloadLocation.Text.Trim() + ".tmp"))
                    File.Move(tbDownloadLocation.Text.Trim() + ".tmp", tbDownloadLocation.Text.Trim());
                pbDownload.Value = 100;

                long expectedSize = 0;
                // DownloadPath now names the renamed final file, not the ".tmp" file.
                if (CheckFileSize(_downloader.Url, DownloadPath, out expectedSize))
                {
                    lblDownloadHelp.Text = DownloaderResources.LblDownloadHelpDownloadFinishedGoToUnpack;
                }
                else
                {
                    lblDownloadStatus.Text = DownloaderResources.DownloadErrorStatus;
                    lbDownloadSummary.Text = string.Format(DownloaderResources.CheckDownloadFileSizeError, expectedSize);
                    btnGoToUnpack.Visible = false;
                    btnDownload.Visible = true;
                    pbDownload.Value = 0;
                }
            }
            else
            {
                lblDownloadStatus.Text = DownloaderResources.DownloadErrorStatus;
                lbDownloadSummary.Text = e.Error.Message;
                pbDownload.Value = 0;
            }
        }
        /// <summary>
        /// Wires the events before CheckUrl, so a failure can be reported through
        /// DownloadCompleted. When the downloader's own path differs from the form's,
        /// DownloadedSize is zeroed so an old offset is not carried over to another file. On any
        /// exception, the error is reported through DownloadCompleted and the method returns false.
        /// </summary>
        private bool InitDownloader()
        {
            _downloader = new Downloader(FileToDownload);
            _downloader.DownloadCompleted += DownloadCompleted;
            _downloader.DownloadProgressChanged += DownloadProgressChanged;
            _downloader.StatusChanged += DownloadStatusChanged;

            try
            {
                string contentType;
                _downloader.CheckUrl(out contentType);

                if (_downloader.DownloadPath != DownloadPath)
                {
                    _downloader.DownloadPath = DownloadPath;
                    _downloader.DownloadedSize = 0;
                }

                _downloader.ActualDownloadedSize = 0;
                _downloader.DownloadStartTime = DateTime.Now;
                return true;
            }
            catch (Exception exception)
            {
                DownloadCompleted(this, new DownloadCompletedEventArgs(null, _downloader.DownloadedSize, _downloader.TotalSize, _downloader.TotalUsedTime, exception));
                return false;
            }
        }
        /// <summary>
        /// The prompts run in this order. If the final file exists, Yes deletes it and No marks the
        /// downloader Completed, keeping that file as the result. Then, if a ".tmp" file with
        /// recorded progress exists, No discards the registry data, the offset and the temp file,
        /// while Yes keeps them so BeginDownload continues from the offset. Any exception is shown
        /// in full in a message box.
        /// </summary>
        private void StartDownload()
        {
            try
            {
                // CheckUrl failed: the error is shown, and no file is touched.
                if (!InitDownloader())
                {
                    btnDownloadLocation.Enabled = true;
                    return;
                }
                string tempDownloadPath = DownloadPath + ".tmp";

                DialogResult result;

                if (ExistTargetFileWithSameName())
                {
                    result = MessageBox.Show(string.Format(DownloaderResources.FileExistsMessageText, DownloadPath), DownloaderResources.FileExistsMessageTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    if (result == DialogResult.Yes)
                        File.Delete(tbDownloadLocation.Text.Trim());
                    else
                    {
                        _downloader.Status = DownloadStatus.Completed;
                        return;
                    }
                }
                if (ExistPreviousDownload())
                {
                    result = MessageBox.Show(string.Format(DownloaderResources.TemporaryFileExistsMessageText, DownloadPath), DownloaderResources.TemporaryFileExistsMessageTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    if (result == DialogResult.No)
                    {
                        _downloader.DeleteRegistryData();
                        _downloader.DownloadedSize = 0;
                        File.Delete(tempDownloadPath);
                    }
                }
                // The downloader writes to the ".tmp" name; DownloadCompletedHanlder renames it to
                // DownloadPath afterwards.
                _downloader.DownloadPath = tempDownloadPath;
                _downloader.BeginDownload();
            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString());
            }
        }
        /// <summary>
        /// Creates the unpacker with the current box text as its target, which is empty on first
        /// entry. The zip check runs on a new BackgroundWorker that replaces the designer's
        /// instance and receives the unpacker as its argument. The location button stays disabled
        /// until RunWorkerCompleted finds the archive valid.
        /// </summary>
        private void btnGoToUnpack_Click(object sender, EventArgs e)
        {
            pnDownload.Visible = false;
            pnUnpack.Visible = true;
            _unpacker = new Unpacker(DownloadPath, UnpackPath);
            _unpacker.UnpackProgressChanged += UnpackProgressChanged;
            _unpacker.UnpackCompleted += UnpackCompleted;
            _unpacker.StatusChanged += UnpackStatusChanged;
            lbDownloadSummary.Text = DownloaderResources.CheckingZipFile;
            lbDownloadSummary.Visible = true;
            btnGoToUnpack.Enabled = false;
            btnUnpackLocation.Enabled = false;

            backgroundWorker = new System.ComponentModel.BackgroundWorker();
            backgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(backgroundWorker_DoWork);
            backgroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(backgroundWorker_RunWorkerCompleted);
            backgroundWorker.RunWorkerAsync(_unpacker);
        } 
        #endregion

        #region Unpack Form
        /// <summary>
        /// UnpackedSuccessfully is read as soon as Unpack returns. If it is false, the texts,
        /// target path and progress bar are reset, and a new unpacker with fresh event wiring
        /// replaces the old one, so a new location must be picked.
        /// </summary>
        private void btnUnpack_Click(object sender, EventArgs e)
        {
            lblUnpackHelp.Text = DownloaderResources.LblUnpackHelpWaitForUnpack;
            btnUnpackLocation.Enabled = false;

            _unpacker.Unpack();
            if (!_unpacker.UnpackedSuccessfully)
            {
                LoadControlsTextFromResources();
                tbUnpackLocation.Text = string.Empty;
                btnUnpackLocation.Enabled = true;
                pnUnpack.Visible = true;
                btnUnpack.Enabled = false;
                pbUnpack.Value = 0;
                _unpacker = new Unpacker(DownloadPath, UnpackPath);
                _unpacker.UnpackProgressChanged += UnpackProgressChanged;
                _unpacker.UnpackCompleted += UnpackCompleted;
                _unpacker.StatusChanged += UnpackStatusChanged;
            }
        }
        /// <summary>
        /// Refuses a folder when the download's folder starts with it, comparing
        /// case-insensitively. For example, with a download at "D:\work\pkg.zip" the parent is
        /// "D:\work", so "D:\" or "D:\work" is rejected while "E:\" goes on to
        /// PrepareUnpackLocation. Unpack is enabled only for a non-empty result while the unpacker
        /// is still Initialized.
        /// </summary>
        private void btnUnpackLocation_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog fbDialog = new FolderBrowserDialog();
            if (fbDialog.ShowDialog() == DialogResult.OK)
            {
                var tmpDownloadPath = (new DirectoryInfo(DownloadPath)).Parent.FullName;
                if (tmpDownloadPath.ToLower().StartsWith(fbDialog.SelectedPath.ToLower()))
                {
                    MessageBox.Show(DownloaderResources.UnpackToDownloadLocationError, "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
                else
                {
                    UnpackPath = fbDialog.SelectedPath;
                    lblUnpackSummary.Text = "";
                    var tempUnpackLocation = PrepareUnpackLocation(UnpackPath);
                    if (!string.IsNullOrEmpty(tempUnpackLocation) && _unpacker.Status == UnpackStatus.Initialized)
                    {
                        btnUnpack.Enabled = true;
                        lblUnpackHelp.Text = DownloaderResources.LblUnpackHelpStartUnpackByUnpckBtn;
                    }
                    // Writes the checked path, possibly empty, into both the box and the unpacker.
                    UnpackPath = _unpacker.UnpackPath = tempUnpackLocation;
                }
            }
        }
        private void btnCancelUnpack_Click(object sender, EventArgs e)
        {
            if (_unpacker != null)
                _unpacker.Cancel(true);
        }
        private void UnpackStatusChanged(object sender, EventArgs e)
        {
            Invoke(new EventHandler(UnpackStatusChangedHandler), new[] { sender, e });
        }
        /// <summary>
        /// After every status change, the delete-source checkbox is disabled, so it must be set
        /// before the first unpack status arrives.
        /// </summary>
        private void UnpackStatusChangedHandler(object sender, EventArgs e)
        {
            lblUnpackStatus.Text = FormatHelper.UnpackStatusToString(_unpacker.Status);
            switch (_unpacker.Status)
            {
                case UnpackStatus.Initialized:
                    btnCancelUnpack.Visible = false;
                    btnUnpack.Visible = true;
                    btnUnpack.Enabled = true;
                    tbUnpackLocation.Enabled = false;
                    lblUnpackHelp.Text = DownloaderResources.LblUnpackHelpStartUnpackByUnpckBtn;
                    break;
                case UnpackStatus.Deleting:
                    btnCancelUnpack.Visible = false;
                    btnUnpack.Visible = true;
                    btnUnpack.Enabled = false;
                    tbUnpackLocation.Enabled = false;
                    lblUnpackHelp.Text = DownloaderResources.LblUnpackHelpDeleting;
                    break;
                case UnpackStatus.Formating:
                    btnCancelUnpack.Visible = false;
                    btnUnpack.Visible = true;
                    btnUnpack.Enabled = false;
                    tbUnpackLocation.Enabled = false;
                    lblUnpackHelp.Text = DownloaderResources.LblUnpackHelpFormating;
                    break;
                case UnpackStatus.Waiting:
                    btnCancelUnpack.Visible = false;
                    btnUnpack.Visible = false;
                    tbUnpackLocation.Enabled = false;
                    break;
                case UnpackStatus.Canceled:
                case UnpackStatus.Completed:
                    btnCancelUnpack.Visible = false;
                    btnUnpack.Visible = false;
                    tbUnpackLocation.Enabled = true;
                    break;
                case UnpackStatus.Unpacking:
                    btnCancelUnpack.Visible = true;
                    btnUnpack.Visible = false;
                    tbUnpackLocation.Enabled = false;
                    break;
                case UnpackStatus.Paused:
                    btnCancelUnpack.Visible = true;
                    btnUnpack.Visible = false;
                    tbUnpackLocation.Enabled = false;
                    break;
            }
            cbDeleteSourcePackage.Enabled = false;
        }
        /// <summary>
        /// Success requires that no error is reported and that the target's byte total matches the
        /// service's unpacked size; a missing service answer counts as a match. On failure the
        /// unpacker is cancelled and marked unsuccessful. On success, the archive is deleted if the
        /// box was ticked, and the downloader's registry data is cleared.
        /// </summary>
        private void UnpackCompleted(object sender, UnpackCompletedEventArgs e)
        {
            long expectedSize;
            bool isSuccess = CheckUnpackFolderSize(new Uri(FileToDownload), UnpackPath, out expectedSize);
            // A canceled unpack fails, whatever size the target has.
            if (!isSuccess || e.Error != null)
            {
                MessageBox.Show(e.Error != null ? e.Error.Message : string.Format(DownloaderResources.UnpackUnsuccessfullMessage, expectedSize), "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                _unpacker.Cancel(false);
                _unpacker.UnpackedSuccessfully = false;
                btnUnpack.Visible = false;
                btnCancelUnpack.Visible = false;
                lblUnpackHelp.Text = DownloaderResources.LblUnpackHelpUnpackFinishedWithError;
                lblUnpackStatus.Text = FormatHelper.UnpackStatusToString(_unpacker.Status);
                lblUnpackSummary.Text = DownloaderResources.LblUnpackHelpUnpackFinishedWithError;
            }
            else
            {
                _unpacker.UnpackedSuccessfully = true;
                if (cbDeleteSourcePackage.Checked)
                    File.Delete(DownloadPath);   
                btnCancelUnpack.Visible = false;
                btnUnpack.Visible = false;
                btnUnpackLocation.Enabled = false;
                tbUnpackLocation.Enabled = false;
                lblUnpackHelp.Text = DownloaderResources.LblUnpackHelpUnpackFinished;
                lblUnpackStatus.Text = FormatHelper.UnpackStatusToString(_unpacker.Status);
                lblUnpackSummary.Text = "";
                _downloader.DeleteRegistryData();
                MessageBox.Show(DownloaderResources.unpackFinishedGoToCar, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
        private void UnpackProgressChanged(object sender, UnpackProgressChangedEventArgs e)
        {
            // Both Value and Maximum are measured in KiB. For example, 5,368,709,120 bytes is
            // above int.MaxValue (2,147,483,647), but 5,242,880 KiB fits.
            pbUnpack.Value = (int)(e.UnpackedSize / 1024); //padalinu is 1024 nes jeigu didesnysis failas turetu virs 4gb tai patrenktu maksimuma
            lblUnpackSummary.Text = e.UnpackedFile;
        }
        #endregion

        /// <summary>
        /// Runs on the worker thread. Result stays null when the argument is not an IUnpacker.
        /// </summary>
        private void backgroundWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            var unpacker = e.Argument as IUnpacker;
            if (unpacker != null)
            {
                e.Result = Unpacker.CheckZipFile(unpacker);
            }
        }

        /// <summary>
        /// Runs on the UI thread and replaces _unpacker with the instance that was checked. An
        /// invalid archive, meaning a zero TotalSize or a set ErrorMessage, leaves the location
        /// button disabled. A valid one sets the bar maximum in KiB.
        /// </summary>
        private void backgroundWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            _unpacker = e.Result as IUnpacker;
            lbDownloadSummary.Visible = false;
            if (_unpacker == null)
                throw new Exception("Checking zip failed");
            if (_unpacker.TotalSize == 0 || !string.IsNullOrEmpty(_unpacker.ErrorMessage))
            {
                MessageBox.Show(DownloaderResources.ZipArchiveIsInvalid, DownloaderResources.ZipArchiveError, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
                pbUnpack.Maximum = (int)(_unpacker.CalculatedUnpackedSize / 1024);
                pbUnpack.Value = 0;
                btnUnpackLocation.Enabled = true;
            }
        }

        /// <summary>
        /// Matches root names such as "E:\" exactly, so it expects a root as returned by
        /// Path.GetPathRoot. Returns null when no drive matches.
        /// </summary>
        private DriveInfo GetDriveInfo(string path)
        {
            var drives = DriveInfo.GetDrives();
            foreach (var driveInfo in drives)
            {
                if (driveInfo.RootDirectory.Name == path)
                {
                    return driveInfo;
                }
            }
            return null;
        }
        /// <summary>
        /// Accepts only the root of a removable drive. For example, "E:\data" has root "E:\" and is
        /// refused as not a root. On a non-FAT32 drive, formatting is offered first. If formatting
        /// is declined, or the drive is already FAT32, clearing is offered when the root holds
        /// files or folders. Declining either still continues. Returns the path with a trailing
        /// backslash, or an empty string on any refusal.
        /// </summary>
        private string PrepareUnpackLocation(string path)
        {
            string drive = Path.GetPathRoot(path);
            DriveInfo driveInfo = GetDriveInfo(drive);
            if (driveInfo == null || driveInfo.DriveType != DriveType.Removable)
            {
                MessageBox.Show(string.Format(DownloaderResources.UnpackPathNoRequiredFileSystemMessage, path), string.Format(DownloaderResources.UnpackPathNoRequiredFileSystemMessageTitle, path), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return string.Empty;
            }
            else if (String.CompareOrdinal(drive, path) != 0)
            {
                MessageBox.Show(string.Format(DownloaderResources.UnpackPathNoRootDirectoryMessage, path), DownloaderResources.UnpackPathNoRootDirectoryMessageTitle, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return string.Empty;
            }
            else
            {
                _unpacker.UnpackPath = path;
                if (String.CompareOrdinal(driveInfo.DriveFormat, "FAT32") != 0 && DialogResult.Yes == MessageBox.Show(string.Format(DownloaderResources.UnpackPathBadFileSystemMessage, path, "FAT32", drive), string.Format(DownloaderResources.UnpackPathBadFileSystemMessageTitle, drive, "FAT32"), MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                {
                    _unpacker.FormatTarget();
                }
                else if (((Directory.GetFiles(path).Length > 0) || (Directory.GetDirectories(path).Length > 0)) && DialogResult.Yes == MessageBox.Show(string.Format(DownloaderResources.UnpackPathIsNotEmptyMessage, path), DownloaderResources.UnpackPathIsNotEmptyMessageTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                {
                    _unpacker.ClearTarget();
                }
                // Drive info is read again because a format or clear just done changes the free
                // space. The free space must cover both the unpacked size and the archive's total
                // size.
                driveInfo = GetDriveInfo(drive);
                if (driveInfo != null && (driveInfo.AvailableFreeSpace < _unpacker.CalculatedUnpackedSize || driveInfo.AvailableFreeSpace < _downloader.TotalSize))
                {
                    MessageBox.Show(string.Format(DownloaderResources.UnpackPathNotEnoughFreeSpaceMessage, drive), DownloaderResources.UnpackPathNotEnoughFreeSpaceMessageTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return string.Empty;
                }
                return path.EndsWith("\\") ? path : string.Format("{0}\\", path);
            }
        }

        private InfotainmentService CreateItpService()
        {
            var itpService = new InfotainmentService()
            {
                Url = ConfigurationManager.AppSettings["ItpServiceUrl"] ?? ItpServiceUrl,
                Timeout = 5000
            };
            return itpService;
        }

        /// <summary>
        /// Passes when the service call throws, reports the file as not found, or gives a
        /// non-positive CompressedSize; in those cases expectedSize is -1. Otherwise the file's
        /// exact byte length must equal CompressedSize.
        /// </summary>
        private bool CheckFileSize(Uri uri, string downloadPath, out long expectedSize)
        {
            if (_fileSize == null)
            {
                try
                {
                    var itpService = CreateItpService();
                    _fileSize = itpService.CheckFileSize(uri.ToString());
                }
                catch { }
            }
            if (_fileSize != null && _fileSize.Found && _fileSize.CompressedSize > 0)
            {
                var downloadedSize = GetFileSize(downloadPath);
                expectedSize = _fileSize.CompressedSize;
                return downloadedSize == expectedSize;
            }
            //not found or we failed to check with itp
            expectedSize = -1;
            return true;
        }

        /// <summary>
        /// Same pattern as CheckFileSize, but it compares the uncompressed Size with the recursive
        /// byte total of the target folder.
        /// </summary>
        private bool CheckUnpackFolderSize(Uri uri, string unpackPath, out long expectedSize)
        {
            if (_fileSize == null)
            {
                try
                {
                    var itpService = CreateItpService();
                    _fileSize = itpService.CheckFileSize(uri.ToString());
                }
                catch { }
            }
            if (_fileSize != null && _fileSize.Found && _fileSize.Size > 0)
            {
                var unpackedSize = GetDirectorySize(unpackPath);
                expectedSize = _fileSize.Size;
                return unpackedSize == expectedSize;
            }
            //not found or we failed to check with itp
            expectedSize = -1;
            return true;
        }
        private long GetFileSize(string path)
        {
            FileInfo fileInfo = new FileInfo(path);
            return fileInfo.Length;
        }
        /// <summary>
        /// Sums file lengths recursively. A "System Volume Information" folder, matched ignoring
        /// case and spaces, is skipped only when it carries the System attribute, so it does not
        /// count toward the compared total.
        /// </summary>
        private long GetDirectorySize(string path)
        {
            DirectoryInfo currentDirectory = new DirectoryInfo(path);
            long returnLength = 0;
            DirectoryInfo[] diArray = currentDirectory.GetDirectories();
            for (int intCounter = 0; intCounter < diArray.Length; ++intCounter)
            {
                DirectoryInfo di = diArray[intCounter];
                if (di.Name.ToLower().Replace(" ", "") == "systemvolumeinformation" && (di.Attributes & FileAttributes.System) == FileAttributes.System)
                    continue;
                returnLength += GetDirectorySize(di.FullName);
            }
            FileInfo[] fiArray = currentDirectory.GetFiles();
            for (int intCounter = 0; intCounter < fiArray.Length; ++intCounter)
            {
                FileInfo fi = fiArray[intCounter];
                returnLength += fi.Length;
            }
            return returnLength;
        }
        private bool ExistTargetFileWithSameName()
        {
            if (File.Exists(DownloadPath)) return true;
            else return false;
        }
        /// <summary>
        /// Both a ".tmp" file and a non-zero DownloadedSize are required, so a temp file with no
        /// recorded progress is not offered for resume.
        /// </summary>
        private bool ExistPreviousDownload()
        {
            if (File.Exists(DownloadPath + ".tmp") && _downloader.DownloadedSize > 0) return true;
            else return false;
        }

        /// <summary>
        /// Older variant with a different order. It checks free space first, only warns when the
        /// path is not a root, offers clearing before formatting, and always returns the path with
        /// a trailing backslash unless free space is short.
        /// </summary>
        [Obsolete]
        private string PrepareUnpackLocation2(string path)
        {
            string drive = Path.GetPathRoot(path);
            _unpacker.UnpackPath = path;
            var drives = DriveInfo.GetDrives();
            DriveInfo driveInfo = null;
            foreach (var driveInfo1 in drives)
            {
                if (driveInfo1.RootDirectory.Name == drive)
                {
                    driveInfo = driveInfo1;
                    break;
                }
            }

            if (driveInfo != null)
            {
                if (driveInfo.AvailableFreeSpace < _unpacker.CalculatedUnpackedSize || driveInfo.AvailableFreeSpace < _downloader.TotalSize)
                {
                    MessageBox.Show(string.Format(DownloaderResources.UnpackPathNotEnoughFreeSpaceMessage, drive), DownloaderResources.UnpackPathNotEnoughFreeSpaceMessageTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return "";
                }
            }
            if (String.CompareOrdinal(drive, path) != 0)
                MessageBox.Show(string.Format(DownloaderResources.UnpackPathNoRootDirectoryMessage, path), DownloaderResources.UnpackPathNoRootDirectoryMessageTitle, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            if (((Directory.GetFiles(path).Length > 0) || (Directory.GetDirectories(path).Length > 0)) && DialogResult.Yes == MessageBox.Show(string.Format(DownloaderResources.UnpackPathIsNotEmptyMessage, path), DownloaderResources.UnpackPathIsNotEmptyMessageTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question))
            {
                _unpacker.ClearTarget();
            }
            if (driveInfo != null && driveInfo.DriveType == DriveType.Removable)
            {
                if (String.CompareOrdinal(driveInfo.DriveFormat, "FAT32") != 0 && DialogResult.Yes == MessageBox.Show(string.Format(DownloaderResources.UnpackPathBadFileSystemMessage, path, "FAT32", drive), string.Format(DownloaderResources.UnpackPathBadFileSystemMessageTitle, drive, "FAT32"), MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                {
                    _unpacker.FormatTarget();
                }
            }
            else
            {
                MessageBox.Show(string.Format(DownloaderResources.UnpackPathNoRequiredFileSystemMessage, path), string.Format(DownloaderResources.UnpackPathNoRequiredFileSystemMessageTitle, path), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            return path.EndsWith("\\") ? path : string.Format("{0}\\", path);
        }

        /// <summary>
        /// Returns false for "c:\", anything under windir, or exactly one of the Program Files
        /// folders or the user profile, comparing case-insensitively against full paths.
        /// </summary>
        [Obsolete]
        private bool CheckUnpackLocation(string path)
        {
            string lowerUnpackPath = new DirectoryInfo(path).FullName.ToLower();
            if (lowerUnpackPath == "c:\\") return false;
            if (lowerUnpackPath.StartsWith(Environment.GetEnvironmentVariable("windir").ToLower())) return false;
            if (lowerUnpackPath == Environment.GetEnvironmentVariable("ProgramFiles(x86)").ToLower()) return false;
            if (lowerUnpackPath == Environment.GetEnvironmentVariable("ProgramFiles").ToLower()) return false;
            if (lowerUnpackPath == Environment.GetEnvironmentVariable("USERPROFILE").ToLower()) return false;
            return true;
        }
    }
}
