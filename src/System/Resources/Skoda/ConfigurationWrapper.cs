using System.Collections.Specialized;
using System.Configuration;

namespace System.Resources.Skoda
{
    /// <summary>
    /// The resource manager's settings, read from a NameValueSectionHandler section of the
    /// application configuration when it has one. The defaults download nothing and start no
    /// refresh thread; a GetConfiguration handler may change every value before Init reads it.
    /// </summary>
    public class ConfigurationWrapper
    {
        public ConfigurationWrapper(string sectionName)
        {
            IsOnline = true;
            var section = ConfigurationManager.GetSection(sectionName) as NameValueCollection;
            if (section == null)
                return;

            ServiceUri = section["ServiceUri"];
            DownloadAtStartWhenCacheExists = ReadBool(section, "DownloadAtStartWhenCacheExists", DownloadAtStartWhenCacheExists);
            IsWorkingVersion = ReadBool(section, "IsWorkingVersion", IsWorkingVersion);
            IsOnline = ReadBool(section, "IsOnline", IsOnline);
            RegisterCultures = ReadBool(section, "RegisterCultures", RegisterCultures);
            ThreadDelayedStart = ReadInt(section, "ThreadDelayedStart", ThreadDelayedStart);
            ThreadPeriod = ReadInt(section, "ThreadPeriod", ThreadPeriod);
        }

        /// <summary>The base address of the translation service, ending with a slash.</summary>
        public string ServiceUri { get; set; }

        /// <summary>Whether Init downloads the translations when no cache could be restored.</summary>
        public bool DownloadAtStartWhenCacheExists { get; set; }

        /// <summary>Whether the work (unreleased) version of the translations is asked for.</summary>
        public bool IsWorkingVersion { get; set; }

        /// <summary>Milliseconds from Init to the first background refresh.</summary>
        public int ThreadDelayedStart { get; set; }

        /// <summary>Milliseconds between background refreshes; 0 starts no refresh thread.</summary>
        public int ThreadPeriod { get; set; }

        /// <summary>Whether the translation service may be reached at all.</summary>
        public bool IsOnline { get; set; }

        /// <summary>Whether cultures listed by the service are checked against those of the OS.</summary>
        public bool RegisterCultures { get; set; }

        private static bool ReadBool(NameValueCollection section, string key, bool defaultValue)
        {
            bool value;
            return bool.TryParse(section[key], out value) ? value : defaultValue;
        }

        private static int ReadInt(NameValueCollection section, string key, int defaultValue)
        {
            int value;
            return int.TryParse(section[key], out value) ? value : defaultValue;
        }
    }
}
