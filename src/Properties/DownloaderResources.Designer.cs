namespace FileDownloader.Properties
{
    using System;
    using System.Resources.Skoda;
    using System.Threading;

    /// <summary>
    ///   Class for binding resources from assembly.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    public class DownloaderResources
    {
        private static global::System.Resources.SkodaResourceManager resourceMan;
        private static object internalThreadSyncObject;
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        private static object TheThreadLock
        {
            get
            {
                if (internalThreadSyncObject == null)
                {
                    Object lockObject = new object();
                    Interlocked.CompareExchange(ref internalThreadSyncObject, lockObject, null);
                }

                return internalThreadSyncObject;
            }

        }
        
        internal DownloaderResources()
        {
        }
        
        /// <summary>
        ///   Static property initializer for embeded resources object.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.SkodaResourceManager ResourceManager
        {
            get
            {
                lock (TheThreadLock)
                {
                    if (object.ReferenceEquals(resourceMan, null))
                    {
                        var temp = new global::System.Resources.SkodaResourceManager(
                            "FileDownloader.Properties.DownloaderResources", 
                            typeof(DownloaderResources).Assembly,
                            DownloaderResourcesSetting.GetInstance());

                        temp.Init();

                        resourceMan = temp;

                    }
                    return resourceMan;
                }
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        public static string BtnCancelDownloadText
        {
            get
            {
                return ResourceManager.GetString("BtnCancelDownloadText", resourceCulture);
            }
        }

        public static string BtnCancelUnpackText
        {
            get
            {
                return ResourceManager.GetString("BtnCancelUnpackText", resourceCulture);
            }
        }

        public static string BtnDownloadLocationText
        {
            get
            {
                return ResourceManager.GetString("BtnDownloadLocationText", resourceCulture);
            }
        }

        public static string BtnDownloadText
        {
            get
            {
                return ResourceManager.GetString("BtnDownloadText", resourceCulture);
            }
        }

        public static string BtnGoToUnpackText
        {
            get
            {
                return ResourceManager.GetString("BtnGoToUnpackText", resourceCulture);
            }
        }

        public static string BtnPauseDownloadText
        {
            get
            {
                return ResourceManager.GetString("BtnPauseDownloadText", resourceCulture);
            }
        }

        public static string BtnResumeDownloadText
        {
            get
            {
                return ResourceManager.GetString("BtnResumeDownloadText", resourceCulture);
            }
        }

        public static string BtnUnpackLocationText
        {
            get
            {
                return ResourceManager.GetString("BtnUnpackLocationText", resourceCulture);
            }
        }

        public static string BtnUnpackText
        {
            get
            {
                return ResourceManager.GetString("BtnUnpackText", resourceCulture);
            }
        }
        
        public static string CantFormatSystemDrive
        {
            get
            {
                return ResourceManager.GetString("CantFormatSystemDrive", resourceCulture);
            }
        }

        public static string CbDeleteSourcePackageText
        {
            get
            {
                return ResourceManager.GetString("CbDeleteSourcePackageText", resourceCulture);
            }
        }

        public static string CheckDownloadFileSizeError
        {
            get
            {
                return ResourceManager.GetString("CheckDownloadFileSizeError", resourceCulture);
            }
        }

        public static string CheckingZipFile
        {
            get
            {
                return ResourceManager.GetString("CheckingZipFile", resourceCulture);
            }
        }

        public static string DownloadCanceledByUserRequest
        {
            get
            {
                return ResourceManager.GetString("DownloadCanceledByUserRequest", resourceCulture);
            }
        }
        
        public static string DownloadErrorStatus
        {
            get
            {
                return ResourceManager.GetString("DownloadErrorStatus", resourceCulture);
            }
        }

        public static string DownloadReconnectSummaryText
        {
            get
            {
                return ResourceManager.GetString("DownloadReconnectSummaryText", resourceCulture);
            }
        }

        public static string DownloadStatusCanceled
        {
            get
            {
                return ResourceManager.GetString("DownloadStatusCanceled", resourceCulture);
            }
        }
        
        public static string DownloadStatusCanceling
        {
            get
            {
                return ResourceManager.GetString("DownloadStatusCanceling", resourceCulture);
            }
        }

        public static string DownloadStatusCompleted
        {
            get
            {
                return ResourceManager.GetString("DownloadStatusCompleted", resourceCulture);
            }
        }
        
        public static string DownloadStatusDownloading
        {
            get
            {
                return ResourceManager.GetString("DownloadStatusDownloading", resourceCulture);
            }
        }

        public static string DownloadStatusInitialized
        {
            get
            {
                return ResourceManager.GetString("DownloadStatusInitialized", resourceCulture);
            }
        }

        public static string DownloadStatusPaused
        {
            get
            {
                return ResourceManager.GetString("DownloadStatusPaused", resourceCulture);
            }
        }

        public static string DownloadStatusPausing
        {
            get
            {
                return ResourceManager.GetString("DownloadStatusPausing", resourceCulture);
            }
        }

        public static string DownloadStatusReconnecting
        {
            get
            {
                return ResourceManager.GetString("DownloadStatusReconnecting", resourceCulture);
            }
        }
        
        public static string DownloadStatusText
        {
            get
            {
                return ResourceManager.GetString("DownloadStatusText", resourceCulture);
            }
        }
        
        public static string DownloadStatusWaiting
        {
            get
            {
                return ResourceManager.GetString("DownloadStatusWaiting", resourceCulture);
            }
        }

        public static string DownloadSummaryText
        {
            get
            {
                return ResourceManager.GetString("DownloadSummaryText", resourceCulture);
            }
        }

        public static string FileExistsMessageText
        {
            get
            {
                return ResourceManager.GetString("FileExistsMessageText", resourceCulture);
            }
        }

        public static string FileExistsMessageTitle
        {
            get
            {
                return ResourceManager.GetString("FileExistsMessageTitle", resourceCulture);
            }
        }

        public static string FileSizesMissmatch
        {
            get
            {
                return ResourceManager.GetString("FileSizesMissmatch", resourceCulture);
            }
        }

        public static string FileSizesMissmatchText
        {
            get
            {
                return ResourceManager.GetString("FileSizesMissmatchText", resourceCulture);
            }
        }

        public static string FileToDownloadDoesNotExist
        {
            get
            {
                return ResourceManager.GetString("FileToDownloadDoesNotExist", resourceCulture);
            }
        }

        public static string FormCloseMessageText
        {
            get
            {
                return ResourceManager.GetString("FormCloseMessageText", resourceCulture);
            }
        }

        public static string FormCloseMessageTitle
        {
            get
            {
                return ResourceManager.GetString("FormCloseMessageTitle", resourceCulture);
            }
        }
        
        public static string InitDownloaderError
        {
            get
            {
                return ResourceManager.GetString("InitDownloaderError", resourceCulture);
            }
        }

        public static string LblDownloadHelp
        {
            get
            {
                return ResourceManager.GetString("LblDownloadHelp", resourceCulture);
            }
        }

        public static string LblDownloadHelpDownloadFinishedGoToUnpack
        {
            get
            {
                return ResourceManager.GetString("LblDownloadHelpDownloadFinishedGoToUnpack", resourceCulture);
            }
        }

        public static string LblDownloadHelpDownloadPaused
        {
            get
            {
                return ResourceManager.GetString("LblDownloadHelpDownloadPaused", resourceCulture);
            }
        }

        public static string LblDownloadHelpReconnecting
        {
            get
            {
                return ResourceManager.GetString("LblDownloadHelpReconnecting", resourceCulture);
            }
        }

        public static string LblDownloadHelpStartDownloadByDownBtn
        {
            get
            {
                return ResourceManager.GetString("LblDownloadHelpStartDownloadByDownBtn", resourceCulture);
            }
        }

        public static string LblDownloadHelpWaitForDownload
        {
            get
            {
                return ResourceManager.GetString("LblDownloadHelpWaitForDownload", resourceCulture);
            }
        }

        public static string LblDownloadLocationText
        {
            get
            {
                return ResourceManager.GetString("LblDownloadLocationText", resourceCulture);
            }
        }
       
        public static string LblDownloadText
        {
            get
            {
                return ResourceManager.GetString("LblDownloadText", resourceCulture);
            }
        }
        
        public static string LblUnpackHelp
        {
            get
            {
                return ResourceManager.GetString("LblUnpackHelp", resourceCulture);
            }
        }
        
        public static string LblUnpackHelpDeleting
        {
            get
            {
                return ResourceManager.GetString("LblUnpackHelpDeleting", resourceCulture);
            }
        }

        public static string LblUnpackHelpFormating
        {
            get
            {
                return ResourceManager.GetString("LblUnpackHelpFormating", resourceCulture);
            }
        }

        public static string LblUnpackHelpStartUnpackByUnpckBtn
        {
            get
            {
                return ResourceManager.GetString("LblUnpackHelpStartUnpackByUnpckBtn", resourceCulture);
            }
        }

        public static string LblUnpackHelpUnpackFinished
        {
            get
            {
                return ResourceManager.GetString("LblUnpackHelpUnpackFinished", resourceCulture);
            }
        }

        public static string LblUnpackHelpWaitForUnpack
        {
            get
            {
                return ResourceManager.GetString("LblUnpackHelpWaitForUnpack", resourceCulture);
            }
        }

        public static string LblUnpackLocationText
        {
            get
            {
                return ResourceManager.GetString("LblUnpackLocationText", resourceCulture);
            }
        }
        
        public static string LblUrlText
        {
            get
            {
                return ResourceManager.GetString("LblUrlText", resourceCulture);
            }
        }

        public static string LbUnpackText
        {
            get
            {
                return ResourceManager.GetString("LbUnpackText", resourceCulture);
            }
        }
        
        public static string MainFormText
        {
            get
            {
                return ResourceManager.GetString("MainFormText", resourceCulture);
            }
        }

        public static string NotEnoughDiskSpace
        {
            get
            {
                return ResourceManager.GetString("NotEnoughDiskSpace", resourceCulture);
            }
        }

        public static string TemporaryFileExistsMessageText
        {
            get
            {
                return ResourceManager.GetString("TemporaryFileExistsMessageText", resourceCulture);
            }
        }

        public static string TemporaryFileExistsMessageTitle
        {
            get
            {
                return ResourceManager.GetString("TemporaryFileExistsMessageTitle", resourceCulture);
            }
        }

        public static string UnpackCanceledByUserRequest
        {
            get
            {
                return ResourceManager.GetString("UnpackCanceledByUserRequest", resourceCulture);
            }
        }
        
        public static string unpackFinishedGoToCar
        {
            get
            {
                return ResourceManager.GetString("unpackFinishedGoToCar", resourceCulture);
            }
        }

        public static string UnpackPathBadFileSystemMessage
        {
            get
            {
                return ResourceManager.GetString("UnpackPathBadFileSystemMessage", resourceCulture);
            }
        }

        public static string UnpackPathBadFileSystemMessageTitle
        {
            get
            {
                return ResourceManager.GetString("UnpackPathBadFileSystemMessageTitle", resourceCulture);
            }
        }

        public static string UnpackPathIsNotEmptyMessage
        {
            get
            {
                return ResourceManager.GetString("UnpackPathIsNotEmptyMessage", resourceCulture);
            }
        }

        public static string UnpackPathIsNotEmptyMessageTitle
        {
            get
            {
                return ResourceManager.GetString("UnpackPathIsNotEmptyMessageTitle", resourceCulture);
            }
        }

        public static string UnpackPathNoRequiredFileSystemMessage
        {
            get
            {
                return ResourceManager.GetString("UnpackPathNoRequiredFileSystemMessage", resourceCulture);
            }
        }

        public static string UnpackPathNoRequiredFileSystemMessageTitle
        {
            get
            {
                return ResourceManager.GetString("UnpackPathNoRequiredFileSystemMessageTitle", resourceCulture);
            }
        }
        
        public static string UnpackPathNoRootDirectoryMessage
        {
            get
            {
                return ResourceManager.GetString("UnpackPathNoRootDirectoryMessage", resourceCulture);
            }
        }

        public static string UnpackPathNoRootDirectoryMessageTitle
        {
            get
            {
                return ResourceManager.GetString("UnpackPathNoRootDirectoryMessageTitle", resourceCulture);
            }
        }

        public static string UnpackPathNotEnoughFreeSpaceMessage
        {
            get
            {
                return ResourceManager.GetString("UnpackPathNotEnoughFreeSpaceMessage", resourceCulture);
            }
        }

        public static string UnpackPathNotEnoughFreeSpaceMessageTitle
        {
            get
            {
                return ResourceManager.GetString("UnpackPathNotEnoughFreeSpaceMessageTitle", resourceCulture);
            }
        }

        public static string UnpackPathWasNotSet
        {
            get
            {
                return ResourceManager.GetString("UnpackPathWasNotSet", resourceCulture);
            }
        }

        public static string UnpackStatusCanceling
        {
            get
            {
                return ResourceManager.GetString("UnpackStatusCanceling", resourceCulture);
            }
        }

        public static string UnpackStatusCanceled
        {
            get
            {
                return ResourceManager.GetString("UnpackStatusCanceled", resourceCulture);
            }
        }
        
        public static string UnpackStatusCompleted
        {
            get
            {
                return ResourceManager.GetString("UnpackStatusCompleted", resourceCulture);
            }
        }

        public static string UnpackStatusDeleting
        {
            get
            {
                return ResourceManager.GetString("UnpackStatusDeleting", resourceCulture);
            }
        }

        public static string UnpackStatusFormating
        {
            get
            {
                return ResourceManager.GetString("UnpackStatusFormating", resourceCulture);
            }
        }
        
        public static string UnpackStatusInitialized
        {
            get
            {
                return ResourceManager.GetString("UnpackStatusInitialized", resourceCulture);
            }
        }

        public static string UnpackStatusPaused
        {
            get
            {
                return ResourceManager.GetString("UnpackStatusPaused", resourceCulture);
            }
        }

        public static string UnpackStatusPausing
        {
            get
            {
                return ResourceManager.GetString("UnpackStatusPausing", resourceCulture);
            }
        }

        public static string UnpackStatusUnpacking
        {
            get
            {
                return ResourceManager.GetString("UnpackStatusUnpacking", resourceCulture);
            }
        }

        public static string UnpackStatusWaiting
        {
            get
            {
                return ResourceManager.GetString("UnpackStatusWaiting", resourceCulture);
            }
        }

        public static string ZipArchiveError
        {
            get
            {
                return ResourceManager.GetString("ZipArchiveError", resourceCulture);
            }
        }
        
        public static string ZipArchiveIsInvalid
        {
            get
            {
                return ResourceManager.GetString("ZipArchiveIsInvalid", resourceCulture);
            }
        }
        
        public static string LblUnpackHelpUnpackFinishedWithError
        {
            get
            {
                return ResourceManager.GetString("LblUnpackHelpUnpackFinishedWithError", resourceCulture);
            }
        }

        public static string UnpackUnsuccessfullMessage
        {
            get
            {
                return ResourceManager.GetString("UnpackUnsuccessfullMessage", resourceCulture);
            }
        }

        public static string UnpackToDownloadLocationError
        {
            get
            {
                return ResourceManager.GetString("UnpackToDownloadLocationError", resourceCulture);
            }
        }
    }
}
