/*
 * Extracts a zip archive into a target folder and reports progress, status changes and completion
 * through events. Before unpacking, CheckZipFile can walk the archive headers to fill TotalSize,
 * which progress events report against. Unpack runs the extraction on the calling thread and pumps
 * window messages between entries, so a Cancel call made from a UI handler can switch Status to
 * Canceling and stop the loop. Every status change goes through the locked Status setter, which
 * raises StatusChanged, or UnpackCompleted for the Canceled and Completed states. Cancel,
 * FormatTarget and ClearTarget clean up the target folder, the target drive and a per-archive
 * registry key.
 */
using System;
using System.IO;
using System.Threading;
using FileDownloader.Constants;
using FileDownloader.EventsArgs;
using FileDownloader.Helper;
using FileDownloader.Properties;
using ICSharpCode.SharpZipLib.Zip;
using Microsoft.Win32;

namespace FileDownloader.Unpack
{
    /// <summary>
    /// Holds the state of one extraction: the archive path, the target folder, byte counters,
    /// elapsed time and a status that drives the events.
    /// </summary>
    public class Unpacker : IUnpacker
    {
        #region Fields

        /// <summary>
        /// Written only through the Status property, so that each real change raises the matching
        /// event.
        /// </summary>
        private UnpackStatus _status;
        private TimeSpan _usedTime;

        /// <summary>
        /// Set when an unpack starts; while Unpacking, TotalUsedTime adds the time since this
        /// moment to _usedTime.
        /// </summary>
        private DateTime _lastStartTime;


        // Path of the archive to be unpacked.
        private string _filePath;

        // Contains path to unpack the archive.
        private string _unpackPath;

        // Total size of all unpacked files.
        private long _totalSize;

        // Name of the last file, which was successfully unpacked.
        private string _lastExtractedFileName;

        // Determines the size of the unpacked files.
        private long _unpackedSize;

        // bytes of buffer, which will be send with event About progress.
        private int _bufferSize;

        // If an error occurs, the message will be stored here. 
        // Otherwise, the field will be null.
        private string _errorMessage;

        // Length of all files in a zip file, determined by CheckZipFile.
        private long _calculatedUnpackedSize;

        // It indicates whether all the files from a zip success unpacked!
        private bool _unpackedSuccessfully;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Gets the path of the package.
        /// </summary>
        /// <value><c>String</c></value>
        /// <remarks><c>String</c></remarks>
        public string FilePath
        {
            get { return _filePath; }
            set { _filePath = value; }
        }

        /// <summary>
        /// Gets the extraction path for current unpacker client.
        /// </summary>
        /// <value><c>String</c></value>
        /// <remarks><c>String</c></remarks>
        public string UnpackPath
        {
            get { return _unpackPath; }
            set { _unpackPath = value; }
        }

        /// <summary>
        /// Gets the total size of the files which are in package.
        /// </summary>
        /// <value><c>int64</c></value>
        /// <remarks><c>int64</c></remarks>
        public long TotalSize
        {
            get { return _totalSize; }
            set { _totalSize = value; }
        }

        /// <summary>
        /// Gets the last extracted file name.
        /// </summary>
        /// <value><c>String</c></value>
        /// <remarks><c>String</c></remarks>
        public string LastExtractedFileName
        {
            get { return _lastExtractedFileName; }
            set { _lastExtractedFileName = value; }
        }

        /// <summary>
        /// Gets the extracted files size from package.
        /// </summary>
        /// <value><c>int64</c></value>
        /// <remarks><c>int64</c></remarks>
        public long UnpackedSize
        {
            get { return _unpackedSize; }
            private set { _unpackedSize = value; }
        }

        public long CalculatedUnpackedSize
        {
            get { return _calculatedUnpackedSize; }
            set { _calculatedUnpackedSize = value; }
        }

        public bool UnpackedSuccessfully
        {
            get { return _unpackedSuccessfully; }
            set { _unpackedSuccessfully = value; }
        }

        /// <summary>
        /// Gets the unpack client status.
        /// </summary>
        /// <value><c>Constants.UnpackStatus</c></value>
        /// <remarks><c>Constants.UnpackStatus</c></remarks>
        public UnpackStatus Status
        {
            get { return _status; }
            // Setting the same value again raises nothing. The event is raised inside the lock, so
            // handlers run on the thread that made the change, which is a pool thread when
            // ClearTargetThread sets it.
            private set
            {
                lock (_statusLocker)
                {
                    if (_status != value)
                    {
                        _status = value;
                        OnStatusChanged(System.EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Serializes status writes from the unpack thread and the ClearTarget pool thread.
        /// </summary>
        private readonly object _statusLocker = new object();

        /// <summary>
        /// Gets the error text.
        /// </summary>
        /// <remarks><c>String</c></remarks>
        public string ErrorMessage
        {
            get { return _errorMessage; }
            set { _errorMessage = value; }
        }

        /// <summary>
        /// Gets the total used time for the unpack process.
        /// </summary>
        /// <value><c>DateTime</c></value>
        /// <remarks><c>DateTime</c></remarks>
        public TimeSpan TotalUsedTime
        {
            get
            {
                // For example, with 5 s already stored and an unpack started 3 s ago, this returns
                // 8 s; once unpacking stops, the stored total is returned unchanged.
                return Status == UnpackStatus.Unpacking ? _usedTime.Add(DateTime.Now - _lastStartTime) : _usedTime;
            }
        }

        /// <summary>
        /// Gets or sets how many bytes of buffer, which will be send with event About progress.
        /// </summary>
        /// <seealso cref="UnpackProgressChanged">UnpackProgressChanged Event</seealso>
        /// <value><c>int</c></value>
        /// <remarks><c>int</c></remarks>
        public int BufferSize
        {
            get { return _bufferSize; }
            set { _bufferSize = value; }
        }

        #endregion Properties

        #region Events

        /// <summary>
        /// Occurs when unpacking progress was changed.
        /// </summary>
        public event EventHandler<UnpackProgressChangedEventArgs> UnpackProgressChanged;

        /// <summary>
        /// Occurs when unpacking was completed.
        /// </summary>
        public event EventHandler<UnpackCompletedEventArgs> UnpackCompleted;

        /// <summary>
        /// Occurs when status was changed.
        /// </summary>
        public event EventHandler StatusChanged;

        #endregion Events

        #region Constructors

        /// <summary>
        /// Starts with nothing unpacked, no elapsed time and the current moment as the start time.
        /// </summary>
        public Unpacker(string filePath, string unpackPath)
            : this(filePath, unpackPath, 0, TimeSpan.Zero, DateTime.Now)
        {

        }

        /// <summary>
        /// Lets a caller pass in a previous byte count and elapsed time; UnpackInternal resets the
        /// byte count to zero when it starts, but keeps adding to the elapsed time.
        /// </summary>
        public Unpacker(string filePath, string unpackPath, long unpackedSize, TimeSpan usedTime, DateTime lastStartTime)
        {
            UnpackedSize = unpackedSize;
            _usedTime = usedTime;
            _lastStartTime = lastStartTime;
            FilePath = filePath;
            UnpackPath = unpackPath;
        }
        #endregion Constructors

        #region Static Methods

        /// <summary>
        /// Reads only the entry headers to sum the sizes of file entries, then stores the result in
        /// both TotalSize and CalculatedUnpackedSize. The same instance is returned so the call can
        /// be chained.
        /// </summary>
        public static IUnpacker CheckZipFile(IUnpacker unpacker)
        {
            int totalFiles = 0;
            long totalSize = 0;

            if (string.IsNullOrEmpty(unpacker.FilePath))
                throw new ArgumentException(DownloaderResources.UnpackPathWasNotSet);

            // Returning early from inside this block still disposes the stream.
            using (var zipInputStream = new ZipInputStream(new FileStream(unpacker.FilePath, FileMode.Open, FileAccess.Read)))
            {
                ZipEntry entry = zipInputStream.GetNextEntry();
                while (entry != null)
                {
                    try
                    {
                        // A ZipException while reading this entry's properties drops only that
                        // entry from the count.
                        if (entry.IsFile)
                        {
                            totalFiles++;
                            totalSize += (long)entry.Size;
                        }
                    }
                    catch (ZipException)
                    {
                    }

                    try 
                    {
                        // If moving to the next header fails, the error text is kept, TotalSize
                        // becomes 0 and CalculatedUnpackedSize becomes -1, so callers can tell a
                        // failed check from an empty archive. An exception on the first header is
                        // not caught and goes to the caller.
                        entry = zipInputStream.GetNextEntry();
                    }
                    catch (Exception e) 
                    {
                        unpacker.ErrorMessage = e.Message;
                        unpacker.TotalSize = 0;
                        unpacker.CalculatedUnpackedSize = -1;
                        return unpacker;
                    }
                }


                zipInputStream.Close();
            }

            unpacker.TotalSize = totalSize;
            unpacker.CalculatedUnpackedSize = totalSize;

            return unpacker;
        }

        #endregion Static Methods

        #region Methods

        /// <summary>
        /// Start unpack.
        /// </summary>
        /// <exception cref="ArgumentException">If file path property was not set</exception>
        /// <exception cref="ApplicationException">Only initialized unpack client can be started</exception>
        public void Unpack()
        {
            // The empty check is on FilePath, the archive to read.
            if (string.IsNullOrEmpty(FilePath))
                throw new ArgumentException(DownloaderResources.UnpackPathWasNotSet);
            // An unpack can be started only from Initialized, so a running, finished or cancelled
            // instance cannot be restarted here.
            if (Status != UnpackStatus.Initialized)
                throw new ApplicationException("Only Initialized unpack client can be started.");

            // Waiting is the state that UnpackInternal requires; the extraction then runs on this
            // thread.
            Status = UnpackStatus.Waiting;
            UnpackInternal();
        }

        /// <summary>
        /// Cancels this instance.
        /// </summary>
        public void Cancel(bool clearTarget)
        {
            // States in which no extraction loop is running.
            if (Status == UnpackStatus.Initialized || Status == UnpackStatus.Waiting ||
                Status == UnpackStatus.Completed || Status == UnpackStatus.Paused ||
                Status == UnpackStatus.Canceled)
            {
                // With no clearing requested, the method returns at once, and the registry key
                // below is left alone.
                if (clearTarget == false)
                    return;

                // ClearTarget sets Deleting and queues the deletion, then the status becomes
                // Canceled at once; the pool thread sets Initialized later, but only if it found
                // something to delete.
                ClearTarget();
                Status = UnpackStatus.Canceled;
            }
            else
            {
                // While the loop runs, this only asks it to stop; UnpackInternal ends the current
                // entry and then sets Canceled.
                if (Status == UnpackStatus.Canceling || Status == UnpackStatus.Pausing ||
                    Status == UnpackStatus.Unpacking)
                    Status = UnpackStatus.Canceling;
            }
            // Removes this archive's key under HKEY_CURRENT_USER in both the clearing and the
            // running cases.
            var subKeyPath = RegistryHelper.GetAppRegistrySubKey(FilePath);
            var registryHelper = new RegistryHelper(Registry.CurrentUser, subKeyPath);
            registryHelper.DeleteKey(subKeyPath);
        }

        /// <summary>
        /// Formats the target drive.
        /// </summary>
        /// <remarks>This is only support removable media.</remarks>
        public void FormatTarget()
        {
            // Formating raises StatusChanged, and Initialized is restored at the end whether or
            // not a drive was found.
            Status = UnpackStatus.Formating;
            // For example, an UnpackPath of "E:\data\" gives "E:\", which matches the
            // RootDirectory name of drive E.
            string unpackPathVolume = Path.GetPathRoot(UnpackPath);
            var allDrives = DriveInfo.GetDrives();

            foreach (DriveInfo d in allDrives)
            {
                // Only a ready, removable drive whose root matches is formatted, and the loop
                // stops after the first match.
                if (d.IsReady && d.DriveType == DriveType.Removable &&
                    d.RootDirectory.Name == unpackPathVolume)
                {
                    var startInfo = new System.Diagnostics.ProcessStartInfo();
                    startInfo.FileName =
                        string.Format("{0}\\FORMAT.com", Environment.SystemDirectory);
                    // Remove(2) cuts "E:\" down to "E:", the drive form that FORMAT takes on its
                    // command line, with a quick FAT32 format requested.
                    startInfo.Arguments = @"/fs:FAT32 /v:" + "  " + @"/q " + d.Name.Remove(2);
                    startInfo.UseShellExecute = false;
                    startInfo.CreateNoWindow = true;
                    startInfo.RedirectStandardOutput = true;
                    startInfo.RedirectStandardInput = true;
                    using (System.Diagnostics.Process process = System.Diagnostics.Process.Start(startInfo))
                    {
                        System.IO.StreamWriter sw = process.StandardInput;
                        // Sends a line break on standard input to answer FORMAT's prompt.
                        sw.Write("\r\n");
                        // The output is read to its end, so a full pipe cannot hold FORMAT up.
                        process.StandardOutput.ReadToEnd();
                        process.WaitForExit();
                    }
                    break;
                }
            }
            Status = UnpackStatus.Initialized;
        }

        public void ClearTarget()
        {
            // The deletion runs on a pool thread, so this returns while Status is still Deleting.
            Status = UnpackStatus.Deleting;
            ThreadPool.QueueUserWorkItem(ClearTargetThread);
        }

        #endregion Methods

        #region Event Handlers

        private void OnStatusChanged(System.EventArgs e)
        {
            // Raised from inside the Status setter. The eight listed states go to StatusChanged,
            // while Canceled and Completed are reported only through UnpackCompleted.
            switch (Status)
            {
                case UnpackStatus.Initialized:
                case UnpackStatus.Waiting:
                case UnpackStatus.Unpacking:
                case UnpackStatus.Pausing:
                case UnpackStatus.Paused:
                case UnpackStatus.Canceling:
                case UnpackStatus.Deleting:
                case UnpackStatus.Formating:
                    if (StatusChanged != null)
                        StatusChanged(this, e);
                    break;
            }
            // A cancel is reported as a completion that carries an exception with the cancel
            // message, next to the byte counts and elapsed time.
            if (_status == UnpackStatus.Canceled)
            {
                var eventArgs = new Exception(DownloaderResources.UnpackCanceledByUserRequest);
                OnUnpackCompleted(new UnpackCompletedEventArgs(UnpackedSize, TotalSize, TotalUsedTime, eventArgs));
            }
            if (Status == UnpackStatus.Completed)
            {
                OnUnpackCompleted(new UnpackCompletedEventArgs(UnpackedSize, TotalSize, TotalUsedTime, null));
            }
        }

        private void OnUnpackCompleted(UnpackCompletedEventArgs e)
        {
            if (e.Error != null && _status != UnpackStatus.Canceled)
            {
                Status = UnpackStatus.Completed;
            }

            // Handlers run on the thread that set the final status.
            if (UnpackCompleted != null)
                UnpackCompleted(this, e);
        }


        /// <summary>
        /// Extracts entries one after another, adding each entry's size before its data is written,
        /// and picks the final status from the status in which the loop stopped.
        /// </summary>
        private void UnpackInternal()
        {
            // Does nothing unless Unpack has just set Waiting.
            if (Status != UnpackStatus.Waiting)
                return;

            UnpackedSize = 0;
            using (var zipInputStream = new ZipInputStream(new FileStream(FilePath, FileMode.Open, FileAccess.Read)))
            {
                // The clock starts before Unpacking is set, so TotalUsedTime is correct from the
                // first status event.
                _lastStartTime = DateTime.Now;
                Status = UnpackStatus.Unpacking;
                ZipEntry entry = zipInputStream.GetNextEntry();
                // A cancel (Canceling) stops the unpack before the next entry.
                while (entry != null && Status != UnpackStatus.Canceling)
                {
                    // The count includes the current entry before it is written. For example, with
                    // entries of 100 and 200 bytes, the first progress event reports 100 and the
                    // second reports 300.
                    UnpackedSize = UnpackedSize + entry.Size;

                    string fileName = entry.Name;
                    if (!string.IsNullOrEmpty(fileName))
                    {
                        // The name is appended directly, so UnpackPath needs a trailing separator;
                        // "C:\out\" plus "a/b.txt" gives "C:\out\a/b.txt".
                        string fileNameAndPath = UnpackPath + fileName;
                        // An entry whose name leads out of the unpack folder ("../") is skipped.
                        if (!Path.GetFullPath(fileNameAndPath).StartsWith(Path.GetFullPath(UnpackPath), StringComparison.Ordinal))
                        {
                            entry = zipInputStream.GetNextEntry();
                            continue;
                        }

                        // Creates the parent folders of every entry. For a directory entry "dir/",
                        // the folder "C:\out\dir" is created here before the entry is skipped
                        // below.
                        string directoryName = Path.GetDirectoryName(fileNameAndPath);
                        if ((directoryName != null) && (Directory.Exists(directoryName) == false))
                            Directory.CreateDirectory(directoryName);


                        if (fileNameAndPath[(fileNameAndPath.Length - 1)] == '/')
                        {
                            //It is a directory - or could mean a directory...
                            entry = zipInputStream.GetNextEntry();
                            continue;
                        }

                        // Read-only attributes are cleared first so an existing file can be
                        // replaced.
                        if (File.Exists(fileNameAndPath))
                        {
                            File.SetAttributes(fileNameAndPath, FileAttributes.Normal);
                            File.Delete(fileNameAndPath);
                        }

                        using (var streamWriter = new FileStream(fileNameAndPath, FileMode.Create, FileAccess.Write))
                        {
                            // A 1 MiB buffer is reused for each chunk; Read returns 0 at the end
                            // of the current entry's data, which ends this loop.
                            int size = 1024*1024;
                            var data = new byte[size];
                            while (true)
                            {
                                size = zipInputStream.Read(data, 0, data.Length);
                                if (size > 0)
                                    streamWriter.Write(data, 0, size);
                                else
                                {
                                    break;
                                }
                            }
                            // Progress is raised once per extracted file, not once per buffer.
                            if (UnpackProgressChanged != null)
                                UnpackProgressChanged(this, new UnpackProgressChangedEventArgs(UnpackedSize, TotalSize, fileNameAndPath));
                            // Handles queued window messages, so UI handlers, which may call
                            // Cancel, can run while this loop holds the thread.
                            System.Windows.Forms.Application.DoEvents();
                            streamWriter.Close();
                        }
                    }

                    entry = zipInputStream.GetNextEntry();
                }

                // Adds this run's time to the stored total before the status leaves Unpacking.
                _usedTime = _usedTime.Add(DateTime.Now - _lastStartTime);
                // Pausing leads to Paused, Canceling to Canceled, and anything else, including a
                // loop that ran out of entries, to Completed, which raises UnpackCompleted.
                if (Status == UnpackStatus.Pausing)
                    Status = UnpackStatus.Paused;
                else if (Status == UnpackStatus.Canceling)
                    Status = UnpackStatus.Canceled;
                else
                    Status = UnpackStatus.Completed;

                zipInputStream.Close();
            }
        }

        private void ClearTargetThread(object obj)
        {
            // Runs only when the folder exists and holds something; otherwise the status stays as
            // the caller left it.
            if (Directory.Exists(UnpackPath) && (Directory.GetFiles(UnpackPath).Length != 0 || Directory.GetDirectories(UnpackPath).Length != 0))
            {
                try
                {
                    DeleteDirectory(UnpackPath);
                }
                catch (Exception)
                {
                }
                // Any deletion error is swallowed before this point, so Initialized is set even if
                // some files remain.
                Status = UnpackStatus.Initialized;
            }
            
        }

        private void DeleteDirectory(string path)
        {
            DeleteDirectory(new DirectoryInfo(path));
        }

        /// <summary>
        /// Deletes depth-first: subfolders, then files, then the folder itself, which includes
        /// UnpackPath at the top level. Each failure is ignored, so as much as possible is removed.
        /// </summary>
        private void DeleteDirectory(DirectoryInfo directoryInfo)
        {
            foreach (var directory in directoryInfo.GetDirectories())
            {
                DeleteDirectory(directory);
            }
            foreach (var file in directoryInfo.GetFiles())
            {
                DeleteFile(file);
            }

            // Fails if anything inside could not be removed; the folder is then left in place.
            try
            {
                Directory.Delete(directoryInfo.FullName);
            }
            catch
            {
            }
        }

        private void DeleteFile(FileInfo file)
        {
            try
            {
                // Attributes are reset so read-only or hidden files can be deleted.
                File.SetAttributes(file.FullName, FileAttributes.Normal);
                File.Delete(file.FullName);
            }
            catch
            {
            }
        }
        #endregion Event Handlers
    }
}
