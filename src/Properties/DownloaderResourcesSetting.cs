/*
 * Supplies the settings object that the resource manager is built with. One shared instance is
 * created lazily under a lock, and its properties return fixed values for an application
 * identifier, a resource namespace and a configuration section name.
 */
using System;
using System.Resources.Skoda;
using System.Threading;

namespace FileDownloader.Properties
{
    internal class DownloaderResourcesSetting: ISkodaResuorceManagerSettings
    {
        private static volatile DownloaderResourcesSetting instance;
        private static Object theInternalLock;
        
        /// <summary>
        /// Creates the lock object lazily. CompareExchange stores only the first racing thread's
        /// object, so every caller locks on the same instance.
        /// </summary>
        private static Object TheLock
        {
            get
            {
                if (theInternalLock == null)
                {
                    Object lockObject = new object();
                    Interlocked.CompareExchange(ref theInternalLock, lockObject, null);
                }

                return theInternalLock;
            }
        }
        
        public static DownloaderResourcesSetting GetInstance()
        {
            if (instance == null)
            {
                lock (TheLock)
                {
                    // This second check stops a thread that waited on the lock from creating
                    // another instance.
                    if(instance == null)
                    {
                        instance = new DownloaderResourcesSetting();
                    }
                }
            }

            return instance;
        }

        private DownloaderResourcesSetting()
        {
        }
        
        public string AppGuid
        {
            get { return "00000000-0000-0000-0000-000000000000"; }
        }
        public string ResourceNamespace
        {
            get { return "DownloaderResources"; }
        }
        public string ConfigurationSectionName
        {
            get { return "ResManSection"; }
        }
    }
}
