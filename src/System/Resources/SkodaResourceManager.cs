/*
 * Serves localized strings from a per-culture cache of translations downloaded as JSON from a
 * translation web service, and falls back to the embedded resx resources inherited from
 * ResourceManager. Init reads the configuration and restores the cache from a JSON file in
 * machine-scoped isolated storage, or seeds the cache from resx. It may then download at once, and
 * it arms a one-shot timer whose callback re-downloads every registered culture and re-arms
 * itself. Each download sends the culture's last date as If-Modified-Since, merges missing resx
 * keys into the received values and rewrites the cache file. GetString tries an event hook, then
 * the culture's cache entry, then the "default" entry, then resx. The cache and registration
 * helpers take TheLock, a monitor lock that nested helpers re-enter on the same thread.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Skoda.Extensions;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.IsolatedStorage;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Security;
using System.Reflection;
using System.Resources.Skoda;
using System.Resources.Skoda.Logging;
using System.Text;
using System.Threading;
using System.Diagnostics;
using System.Windows.Forms;

namespace System.Resources
{
    public class SkodaResourceManager : ResourceManager, IDisposable
    {
        #region Private constants

        /// <summary>
        /// The placeholders are {0} application GUID, {1} culture code, {2} resource name, {3} work
        /// flag and {4} service base. With base "B/", GUID "G", culture "cs-cz", resource "R" and
        /// work version on, the result is "B/get/json/G/cs-cz/R?isWork=True". The base is pasted in
        /// as is, so it needs its own trailing slash.
        /// </summary>
        const string ServiceUriTemplate = "{4}get/json/{0}/{1}/{2}?isWork={3}";
        /// <summary>
        /// Lists the cultures the service has for the application. {0} is the service base and {1}
        /// the application GUID, joined with no separator, just as in ServiceUriTemplate.
        /// </summary>
        const string ServiceCulturesUriTemplate = "{0}api/culture/?translatedApplicationGuid={1}";

        /// <summary>
        /// Cache key and culture code that stand for the invariant culture.
        /// CultureCodeToCultureInfo maps it to InvariantCulture, Init registers it, and GetString,
        /// GetDictionary and the enumerators use it as the fallback entry.
        /// </summary>
        private const string defaultCultrureCode = "default";

        #endregion

        #region Private Instance fields

        /// <summary>
        /// Set by Init from settings and used in the cache file name and in both service URIs; it
        /// is null until Init runs.
        /// </summary>
        private string applicationGuid;
        /// <summary>
        /// Set by Init from settings.ResourceNamespace; it is part of the cache file name, the
        /// download URI and the LG log prefix.
        /// </summary>
        private string resourceName;
        /// <summary>
        /// Sent as isWork=True or isWork=False in each download URI; Init reads it from config.
        /// </summary>
        private bool workVersion;
        /// <summary>
        /// Built by ConstructFileName. StoreResourceData and RestoreReseourceData both use it, so
        /// it must be set before either runs.
        /// </summary>
        private string fileName;

        /// <summary>
        /// Translation cache keyed by lowercase culture name plus "default"; each entry holds a
        /// last date and a key-to-text dictionary. It stays null until Init assigns it, so a lookup
        /// before Init throws.
        /// </summary>
        private Dictionary<string, Skoda.CultureResources> resourceData;
        /// <summary>
        /// Lowercase culture codes that DownloadTranslations refreshes; RegisterCulture keeps them
        /// free of duplicates. Unless codes were registered before Init, "default" heads the list
        /// and is downloaded first in each refresh.
        /// </summary>
        private List<string> registeredCultures;
        /// <summary>
        /// Built in InitFields from the configured section name; Init lets GetConfiguration
        /// handlers fill it before reading its values.
        /// </summary>
        private ConfigurationWrapper config;
        private ISkodaResuorceManagerSettings settings;

        /// <summary>
        /// Set at the start of DownloadAndRegisterAvailableCultures, before the request is sent. As
        /// a result the culture list is fetched at most once per instance, even when that fetch
        /// fails.
        /// </summary>
        private bool culturesRegistrationCalled = false;

        #endregion

        #region Private Static fields

        private static object theStaticLock = new object();

        private static Dictionary<string, SkodaResourceManager>
            applicationResourceManagers = new Dictionary<string, SkodaResourceManager>();

        #endregion

        #region Private static methods

        /// <summary>
        /// Builds a CultureInfo from a numeric locale id; the constructor throws for ids the system
        /// does not know.
        /// </summary>
        private static CultureInfo LcidToCultureInfo(int lcid)
        {
            using ((new LogMethod(RM, MethodBase.GetCurrentMethod(), LogLevel.Debug)))
            {
                Logger.Debug(RM + " *lcid: {0}", lcid);
                var cl = new CultureInfo(lcid);
                Logger.Debug(RM + "culture.Name: {0}", cl.Name);
                return cl;
            }
        }



        /// <summary>
        /// Each call opens a fresh store with machine scope for this assembly, so the cache file is
        /// shared by every user of the machine.
        /// </summary>
        private static IsolatedStorageFile GetIsoStorage()
        {
            return IsolatedStorageFile.GetMachineStoreForAssembly();
        }

        #endregion

        #region ctor

        /// <summary>
        /// Uses the parameterless ResourceManager base. settings must be assigned before InitFields
        /// runs, because InitFields reads the configuration section name from it.
        /// </summary>
        public SkodaResourceManager(ISkodaResuorceManagerSettings settings)
        {
            this.settings = settings;
            InitFields();
        }

        /// <summary>
        /// Passes baseName and assembly to ResourceManager, so the base resx lookups used for
        /// fallback and seeding read that assembly's resources.
        /// </summary>
        public SkodaResourceManager(string baseName, Assembly assembly, ISkodaResuorceManagerSettings settings)
            : base(baseName, assembly)
        {
            this.settings = settings;
            InitFields();
        }

        #endregion

        #region Destructor

        /// <summary>
        /// Finalizer path: it stops the download timer through Dispose(false) when Dispose was
        /// never called.
        /// </summary>
        ~SkodaResourceManager()
        {
            Dispose(false);
            Logger.Debug(LG + "SkodaResourceManager is in destructor.");
        }

        #endregion

        #region IDisposable implementation

        /// <summary>
        /// Disposes the object
        /// </summary>
        public void Dispose()
        {
            // SuppressFinalize tells GC that we don't need the finalizer.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes the object and stops the download timer
        /// </summary>
        /// <param name="disposing">Indicates whether managed objects should be disposed.</param>
        protected virtual void Dispose(bool disposing)
        {
            // The disposed flag makes repeated calls do nothing; the timer is stopped whether
            // disposing is true or false.
            if (!this.disposed)
            {
                DisposeThread();                
                this.disposed = true;
                
            }
        }
        #endregion

        #region Internal tools and helpers

        /// <summary>
        /// Creates the configuration wrapper and the empty registration list. resourceData is not
        /// made here but in Init or on the restore path.
        /// </summary>
        private void InitFields()
        {
            using ((new LogMethod(LG, MethodBase.GetCurrentMethod(), LogLevel.Debug)))
            {

                this.config = new ConfigurationWrapper(settings.ConfigurationSectionName);
                this.registeredCultures = new List<string>();
            }
        }

        private void ConstructFileName()
        {
            using ((new LogMethod(LG, MethodBase.GetCurrentMethod(), LogLevel.Debug)))
            {
                string useManifest = string.Empty;
                // useManifest is empty, so with GUID "G" and resource name "R" the name is
                // "ResourceData.G.R.txt": one cache file per application and resource namespace.
                fileName = string.Format("{0}ResourceData.{1}.{2}.txt", useManifest, this.applicationGuid, this.resourceName);
                Logger.Info(LG + "File Name for cache will be: {0}", fileName);
            }
        }

        /// <summary>
        /// The culture code is lowercased to match how entries are stored, and the key is compared
        /// by the dictionary's own comparer. GetString calls this before GetTranslation, which
        /// throws KeyNotFoundException for a missing culture or key.
        /// </summary>
        private bool GetIsTranslation(string key, string cultureCode)
        {
            lock (this.TheLock)
            {
                using ((new LogMethod(LG, MethodBase.GetCurrentMethod(), LogLevel.Debug)))
                {
                    var flag = resourceData.ContainsKey(cultureCode.ToLower());
                    if (flag)
                    {
                        var cr = resourceData[cultureCode.ToLower()];
                        flag = cr.Resources.ContainsKey(key);
                    }
                    return flag;
                }
            }
        }

        private string GetTranslation(string name, string cultureCode)
        {
            lock (this.TheLock)
            {
                using ((new LogMethod(LG, MethodBase.GetCurrentMethod(), LogLevel.Debug)))
                {
                    Logger.Debug(LG + " *name: {0}", name);
                    Logger.Debug(LG + " *cultureCode: {0}", cultureCode);
                    Logger.Debug(LG + "Returning: {0}", resourceData[cultureCode.ToLower()].Resources[name].ToString());
                    return resourceData[cultureCode.ToLower()].Resources[name];
                }
            }
        }

        /// <summary>
        /// Returns null when the culture is missing and createIfCultureNotExist is false. With
        /// creation on, MakeDefaultCacheForCulture first tries to seed the entry from resx, which
        /// adds it through SetCultureResources. That path takes TheLock again on this thread, and
        /// the reentrant monitor allows it.
        /// </summary>
        private Skoda.CultureResources GetCultureResources(string cultureCode, bool createIfCultureNotExist)
        {
            lock (this.TheLock)
            {
                using ((new LogMethod(LG, MethodBase.GetCurrentMethod(), LogLevel.Debug)))
                {
                    Logger.Debug(LG + " *cultureCode: {0}", cultureCode);
                    Logger.Debug(LG + " *createIfCultureNotExist: {0}", createIfCultureNotExist);
                    if (resourceData.ContainsKey(cultureCode.ToLower()))
                    {
                        Logger.Debug(LG + "Returning1: {0}", resourceData[cultureCode.ToLower()].ToString());
                        return resourceData[cultureCode.ToLower()];
                    }
                    else if (createIfCultureNotExist)
                    {
                        // if we should create default culture cache data
                        if (!MakeDefaultCacheForCulture(cultureCode, true))
                        {
                            // No resx set was found, so an empty entry is added and the caller
                            // never gets null on this path. This entry is not put on the
                            // registration list.
                            var cr = new CultureResources();
                            resourceData.Add(cultureCode.ToLower(), cr);
                            Logger.Debug(LG + "Returning2: {0}", cr.ToString());
                            return cr;
                        }
                        else
                        {
                            Logger.Debug(LG + "Returning3: {0}", resourceData[cultureCode.ToLower()].ToString());
                            return resourceData[cultureCode.ToLower()];
                        }
                    }
                    else
                    {
                        Logger.Debug(LG + "Returning4 NULL.");
                        return null;
                    }
                }
            }
        }

        /// <summary>
        /// Stores a culture's translations and date. Missing resx keys are merged into
        /// resourceTranslations itself, which then becomes the entry's dictionary, so the caller's
        /// dictionary object is kept and altered rather than copied. The file is written after the
        /// lock is released, and only when persistCache is true.
        /// </summary>
        private void SetCultureResources(string cultureCode, DateTime lastDate, Dictionary<string, string> resourceTranslations, bool persistCache = true)
        {
            using ((new LogMethod(LG, MethodBase.GetCurrentMethod(), LogLevel.Debug)))
            {
                Logger.Debug(LG + " *cultureCode: {0}", cultureCode);
                Logger.Debug(LG + " *lastDate: {0}", lastDate);
                Logger.Debug(LG + " *resourceTranslations: {0}", resourceTranslations.ToString());
                Logger.Debug(LG + " *persistCache: {0}", persistCache);
                lock (this.TheLock)
                {
                    if (!resourceData.ContainsKey(cultureCode.ToLower()))
                    {
                        // A culture new to the cache is also added to registeredCultures, so
                        // seeding or downloading a culture makes every later refresh include it.
                        RegisterCulture(cultureCode.ToLower());
                        resourceData.Add(cultureCode.ToLower(), new CultureResources());
                    }
                    // The entry exists by now, so the create flag evaluates to false and this call
                    // only fetches it.
                    Skoda.CultureResources cr = GetCultureResources(cultureCode, !this.resourceData.ContainsKey(cultureCode.ToLower()));
                    cr.LastDate = lastDate;
                    try
                    {
                        // An unknown culture name makes GetCultureInfo throw
                        // CultureNotFoundException, which is an ArgumentException. A missing resx
                        // throws MissingManifestResourceException. In both cases the translations
                        // are stored without the resx merge.
                        MergeResxKeys(resourceTranslations, CultureCodeToCultureInfo(cultureCode));
                    }
                    catch (ArgumentException)
                    {
                        Logger.Warn(LG + "CultureNotFoundException: {0}", cultureCode);
                    }
                    catch (MissingManifestResourceException)
                    {
                        Logger.Warn(LG + "CultureNotFoundException: {0}", cultureCode);
                    }
                    cr.Resources = resourceTranslations;
                } // lock
                if (persistCache)
                    StoreResourceData();
            }
        }

        /// <summary>
        /// Maps "default" in any letter case to InvariantCulture and any other code through
        /// CultureInfo.GetCultureInfo, which throws CultureNotFoundException for names the system
        /// lacks. Example: "DEFAULT" gives InvariantCulture.
        /// </summary>
        private static CultureInfo CultureCodeToCultureInfo(string cultureCode)
        {
            using ((new LogMethod(RM, MethodBase.GetCurrentMethod(), LogLevel.Debug)))
            {
                Logger.Debug(RM + " *cultureCode: {0}", cultureCode);
                return cultureCode.Equals(defaultCultrureCode, // "default"
                    StringComparison.InvariantCultureIgnoreCase) ? CultureInfo.InvariantCulture : CultureInfo.GetCultureInfo(cultureCode);
            }
        }

        /// <summary>
        /// Adds each resx key that resourceTranslations lacks and never overwrites a value already
        /// there. The first pass asks the base with tryParents on, so a culture without its own
        /// resx gets its parent chain's set. A second, recursive pass with InvariantCulture then
        /// fills the keys still missing. Example: {A:"a"} for cs-CZ, with resx keys A and B, ends
        /// as A:"a" plus B with its resx value.
        /// </summary>
        private void MergeResxKeys(Dictionary<string, string> resourceTranslations, CultureInfo cultureInfo)
        {
            // find out if any translation values were missing and fall back to the resx resource.
            // this may happen when the service only has translated a subset of the existing resx resources
            using ((new LogMethod(LG, MethodBase.GetCurrentMethod(), LogLevel.Debug)))
            {
                Logger.Debug(LG + " *cultureInfo.Name: {0}", cultureInfo.Name);

                ResourceSet resource;
                try
                {
                    resource = base.GetResourceSet(cultureInfo, true, true);
                }
                catch (System.NullReferenceException)
                { // value of Default (types) is null
                    return;
                }
                // A null set adds nothing, and the invariant pass below still runs.
                if (resource != null)
                {
                    var dictionaryReader = resource.GetEnumerator();
                    while (dictionaryReader.MoveNext())
                        if (!resourceTranslations.ContainsKey((string)dictionaryReader.Key))
                            resourceTranslations.Add((string)dictionaryReader.Key, (string)dictionaryReader.Value);
                }
                // Compares references with the InvariantCulture singleton. The recursive call
                // passes that same instance, so the recursion stops after one level.
                if (cultureInfo != CultureInfo.InvariantCulture)
                    MergeResxKeys(resourceTranslations, CultureInfo.InvariantCulture);
            }
        }

        private HttpWebRequest CreateHttpRequest(Uri uri)
        {
            // http request
            var req = (HttpWebRequest)WebRequest.Create(uri);
            // AuthenticationLevel None asks for no mutual authentication on the request.
            req.AuthenticationLevel = System.Net.Security.AuthenticationLevel.None;
            return req;
        }

        #endregion

        #region Internal public methods

        /// <summary>
        /// This method is called every start of the application. Package GUID is available.
        /// </summary>
        public void Init()
        {
            using ((new LogMethod(LG, MethodBase.GetCurrentMethod(), LogLevel.Debug)))
            {
                // Holds TheLock for the whole start-up, including any initial download; helpers
                // that lock again run on this same thread and re-enter the lock.
                lock (this.TheLock)
                {
                    // GetConfiguration handlers get the wrapper first, so the values they set are
                    // the ones read below. The returned Handled flag is not used.
                    this.OnGetConfiguration(this.config, this.settings.ConfigurationSectionName);
                    // The GUID and resource name must be set before ConstructFileName runs and
                    // before any URI is built.
                    this.applicationGuid = settings.AppGuid;
                    this.resourceName = settings.ResourceNamespace;
                    this.workVersion = this.config.IsWorkingVersion;
                    // Registers "default" so that every refresh downloads it.
                    RegisterCulture(defaultCultrureCode);

                    // construct file name to cache to, from GUID and assembly name
                    ConstructFileName();

                    // restore cached values from IsoStorage (but not download at start - we don't need
                    // this from RestoreResourceData if we are going to download afterwards, return false
                    // if no cached values
                    bool initSuccess = RestoreReseourceData(!this.config.DownloadAtStartWhenCacheExists);
                    // A false result discards whatever the restore left and starts from an empty
                    // cache. Example with DownloadAtStartWhenCacheExists true and no file: no
                    // seeding, false here, and a download below when online. With the flag false
                    // and no file, seeding that finds at least one culture makes the result true,
                    // and nothing is downloaded now.
                    if (!initSuccess)
                        resourceData = new Dictionary<string, Skoda.CultureResources>();

                    Logger.Debug(LG + "ServiceUri: {0}", this.config.ServiceUri);
                    Logger.Debug(LG + "ThreadDelayedStart: {0}", this.config.ThreadDelayedStart);
                    Logger.Debug(LG + "ThreadPeriod: {0}", this.config.ThreadPeriod);

                    // download initial when we need and there is no value cached
                    if (this.config.DownloadAtStartWhenCacheExists && !initSuccess && this.config.IsOnline)
                    {
                        // IsOnline is a configuration value; DownloadTranslation still checks for
                        // a network interface itself.
                        Logger.Info(LG + "Downloading initial translations.");
                        DownloadTranslations();
                    }

                    // if the thread period is bigger than 0 then thread execution should start
                    // otherwise call thread is forbidden by user (configuration)
                    if (this.config.ThreadPeriod > 0)
                    {
                        Logger.Info(LG + "Thread period is non zero, calling thread start.");
                        // The first run comes ThreadDelayedStart ms from now. A zero or negative
                        // period leaves the cache as restored until DownloadTranslations or
                        // DownloadTranslation is called directly.
                        StartThread();
                    }
                    else Logger.Info(LG + "Thread period is zero, thread will not start.");
                } // lock
            }
        }

        /// <summary>
        /// Registers a culture to be refreshed on Init or on download all
        /// </summary>
        /// <param name="cultureCode">culture code to register</param>
        public void RegisterCulture(string cultureCode)
        {
            using ((new LogMethod(LG, MethodBase.GetCurrentMethod(), LogLevel.Debug)))
            {
                Logger.Debug(LG + " *cultureCode", cultureCode);
                lock (this.TheLock)
                {
                    // Codes are lowercased before the check and the add, so "cs-CZ" and "cs-cz"
                    // register once. Nothing in this class removes a code.
                    if (!this.registeredCultures.Contains(cultureCode.ToLower()))
                    {
                        Logger.Debug(LG + "Registering culture.");
                        this.registeredCultures.Add(cultureCode.ToLower());
                    }
                }
            } // using
        }

        /// <summary>
        /// This method registers a culture to be known inside .NET Runtime.
        /// </summary>
        /// <param name="finalCultureCode"></param>
        /// <param name="cultureCode"></param>
        /// <param name="regionCode"></param>
        public void RegisterCulture(string finalCultureCode, string cultureCode, string regionCode)
        {
            using ((new LogMethod(LG, MethodBase.GetCurrentMethod(), LogLevel.Debug)))
            {
                try
                {
                    Logger.Debug(LG + " *finalCultureCode: {0}", finalCultureCode);
                    Logger.Debug(LG + " *cultureCode: {0}", cultureCode);
                    Logger.Debug(LG + " *regionCode: {0}", regionCode);
                    // With RegisterCultures off, no probe is made and control falls straight
                    // through to the plain registration at the end.
                    if (this.config.RegisterCultures)
                    {
                        Logger.Debug(LG + "Culture registration enabled in config. Processing registration.");
                        // Constructing the culture is only a probe. On success, control reaches
                        // the plain registration; a culture the OS lacks jumps to the builder
                        // branch.
                        var testInstance = new System.Globalization.CultureInfo(finalCultureCode);
                        Logger.Debug(LG + "Culture {0} exists.", finalCultureCode);
                    }
                }
                catch (ArgumentException ex) when (!(ex is CultureNotFoundException))
                {
                    // creation failed, but not for a culture the OS lacks (no name, say): the
                    // method ends before the culture is added to the refresh list.
                    Logger.ErrorException(LG + string.Format("Culture {0} does not exists", finalCultureCode), ex);
                    return;
                }
                catch (CultureNotFoundException ex2)
                {
                    // OS has no culture defined...
                    Logger.WarnException(LG + string.Format("Culture {0} does not exists", finalCultureCode), ex2);
                    Logger.Debug(LG + "Registering culture.");

                    // A culture the OS lacks leads here; the new culture is built from the
                    // language code plus the optional region.
                    var newCultureBuilder = new CultureAndRegionInfoBuilder(
                        finalCultureCode, CultureAndRegionModifiers.None);

                    // create culture
                    var newCultureBuilderSb = new StringBuilder();
                    newCultureBuilderSb.Append(cultureCode);
                    if (!string.IsNullOrEmpty(regionCode))
                    {
                        newCultureBuilderSb.Append("-");
                        newCultureBuilderSb.Append(regionCode);
                    }
                    // With cultureCode "de" and regionCode "AT" this gives "de-AT"; with no region
                    // it gives just "de".
                    string useCultureCode = newCultureBuilderSb.ToString();

                    Logger.Debug(LG + "New culture code: {0}", useCultureCode);

                    if (!string.IsNullOrEmpty(regionCode))
                    {
                        // Culture data comes from the specific culture of the combined code, and
                        // region data from RegionInfo. Without a region code, neither load runs
                        // before Register.
                        newCultureBuilder.LoadDataFromCultureInfo(CultureInfo.CreateSpecificCulture(useCultureCode));
                        try
                        {
                            Logger.Debug(LG + "Loading data from region: {0} ...", regionCode);
                            newCultureBuilder.LoadDataFromRegionInfo(new RegionInfo(regionCode));
                            Logger.Debug(LG + "...loaded.");
                        }
                        catch (Exception xsf)
                        {
                            Logger.WarnException(LG + "...Unexpected error", xsf);
                        }

                    }

                    try
                    {
                        Logger.Debug(LG + "Calling register...");
                        newCultureBuilder.Register();   //register new culture - this should always be performed !!!!
                        Logger.Debug(LG + "...registered");
                    }
                    catch (System.UnauthorizedAccessException xaeTest)
                    {
                        Logger.Debug(LG + "error.");
                        Logger.WarnException(LG + "Unexpected error (privileges)", xaeTest);
                    }
                    catch (Exception xaee)
                    {
                        Logger.WarnException(LG + "Unexpected error", xaee);
                    }
                }
                // Reached after a successful probe, after the builder branch whether or not
                // Register worked, or when the probe is off.
                RegisterCulture(finalCultureCode);
            }
        }

        /// <summary>
        /// Exposes the wrapper that Init reads; GetConfiguration handlers fill the same object.
        /// </summary>
        public ConfigurationWrapper Config
        {
            get { return this.config; }
        }

        /// <summary>
        /// Writes the whole cache as indented JSON to the isolated storage file and replaces any
        /// earlier content. Dates go through JavaScriptDateTimeConverter, the same converter
        /// RestoreReseourceData reads with, and null values are left out. Any failure is logged and
        /// swallowed, so the in-memory cache stays usable while the file may be missing or
        /// truncated.
        /// </summary>
        protected virtual void StoreResourceData()
        {
            using ((new LogMethod(LG, MethodBase.GetCurrentMethod(), LogLevel.Info)))
            {
                // Holding the lock keeps the locked helpers from changing resourceData while it is
                // serialized.
                lock (this.TheLock)
                {
                    Logger.Debug(LG + "Locked");
                    try
                    {
                        // create serializer to create JSON
                        var serializer = new JsonSerializer();
                        serializer.Converters.Add(new JavaScriptDateTimeConverter());
                        serializer.NullValueHandling = NullValueHandling.Ignore;
                        using (var machineStore = GetIsoStorage())
                        // create file in memory
                        using (var isoStream = new IsolatedStorageFileStream(fileName, FileMode.Create, FileAccess.Write, machineStore))
                        {
                            // Reads a private field of IsolatedStorageFileStream through
                            // reflection only for logging; where the runtime has no such field
                            // (Mono), the name logged is empty and the store goes on.
                            var realIsoStreamName = typeof(IsolatedStorageFileStream)
                                .GetField("m_FullPath", BindingFlags.Instance | BindingFlags.NonPublic)
                                ?.GetValue(isoStream)?.ToString();
                            Logger.Info(LG + "Store File Name to create: {0}", realIsoStreamName);


                            using (StreamWriter sw = new StreamWriter(isoStream))
                            {
                                using (JsonWriter writer = new JsonTextWriter(sw))
                                {
                                    Logger.Info(LG + "Writing JSON data to stream.");
                                    writer.Formatting = Formatting.Indented; // useful for debug only
                                    serializer.Serialize(writer, resourceData);
                                }
                            }
                        }
                    }
                    catch (Exception exc2)
                    {
                        Logger.ErrorException(LG + "StoreResourceData - Exception", exc2);
                    }
                } // lock
                Logger.Debug(LG + "Unlocked");


            }
        }

        /// <summary>
        /// Loads the cache file into resourceData and returns true when the file existed and held
        /// data. When the file is missing, resx seeding and a first write happen only if
        /// createDefaultCacheFile is true. Every exception is logged and turned into false, which
        /// makes Init reset resourceData.
        /// </summary>
        protected virtual bool RestoreReseourceData(bool createDefaultCacheFile)
        {
            using ((new LogMethod(LG, MethodBase.GetCurrentMethod(), LogLevel.Info)))
            {
                try
                {
                    Logger.Info(LG + " *createDefaultCacheFile: {0}", createDefaultCacheFile);
                    IsolatedStorageFile machineStore = GetIsoStorage();
                    bool fileExists = global::Skoda.Extensions.Extensions.FileExists(machineStore, this.fileName);
                    if (fileExists)
                    {
                        // get result (IsolatedStorageFileStream)
                        lock (this.TheLock)
                        {
                            Logger.Debug(LG + "Locked");
                            // open file in memory
                            using (machineStore)
                            using (var isoStream = new IsolatedStorageFileStream(
                                this.fileName, FileMode.Open, FileAccess.Read, machineStore))
                            {
                                var realIsoStreamName = typeof(IsolatedStorageFileStream)
                                    .GetField("m_FullPath", BindingFlags.Instance | BindingFlags.NonPublic)
                                    ?.GetValue(isoStream)?.ToString();
                                Logger.Info(LG + "Store File Name to read: {0}", realIsoStreamName);

                                using (StreamReader sr = new StreamReader(isoStream))
                                {
                                    // read content into string
                                    var jsonStrData = sr.ReadToEnd();
                                    // An empty file counts as no cache, and resourceData is left
                                    // as it was.
                                    if (string.IsNullOrEmpty(jsonStrData))
                                    {
                                        Logger.Info(LG + "Iso file {0} is empty.", fileName);
                                        return false;
                                    }
                                    // deserialize from JSON
                                    this.resourceData = JsonConvert.DeserializeObject
                                        <Dictionary<string, Skoda.CultureResources>>(
                                        jsonStrData, new JavaScriptDateTimeConverter());
                                    // A file holding JSON null deserializes to null.
                                    if (resourceData == null)
                                    {
                                        Logger.Info(LG + "Iso cache is empty.");
                                        return false;
                                    }
                                    // for each culture found in cache, read resource names from resx and store the missing keys
                                    // into the cached values
                                    foreach (var culture in resourceData)
                                    {
                                        try
                                        {
                                            // Mirrors the merge SetCultureResources does on
                                            // download, so resx keys added after the file was
                                            // written still resolve.
                                            MergeResxKeys(culture.Value.Resources, CultureCodeToCultureInfo(culture.Key));
                                        }
                                        catch (MissingManifestResourceException ex)
                                        {
                                            Logger.DebugException(LG + string.Format("CultureNotFoundException: {0}", culture.Key), ex);
                                        }
                                        catch (Exception ex2)
                                        {
                                            // Any other failure, such as an unknown culture name,
                                            // gives this culture the "default" entry's own
                                            // dictionary object when that entry exists, so both
                                            // share it from then on.
                                            Logger.DebugException(LG + string.Format("CultureNotFoundException, relocate to default: {0}", culture.Key), ex2);
                                            // fix for problem - it seems sometime here that the keys (count) equals to 0
                                            if (resourceData.ContainsKey(defaultCultrureCode))
                                                culture.Value.Resources = resourceData[defaultCultrureCode].Resources;
                                        }
                                    }
                                }
                            }
                        } // lock
                        // fileExists is true on this path.
                        return fileExists;

                    } // if
                    else
                    {   // we need to create default cache when creating instance
                        if (createDefaultCacheFile)
                        {
                            // Seeding replaces resourceData. When at least one culture was found,
                            // the cache is written at once so the next start finds a file.
                            if (MakeDefaultCache())
                            {
                                StoreResourceData();
                                return true;
                            }
                        }
                    }
                    Logger.Info(LG + "Iso file {0} does not exists.", fileName);
                    return false;
                }
                catch (Exception exc)
                {
                    Logger.ErrorException(LG + "RestoreReseourceData - Exception", exc);
                    return false;
                }
            } // using
        }

        /// <summary>
        /// Rebuilds resourceData from resx for every specific culture the system knows. Each
        /// culture with its own resx set is stored without writing the file and, being new to the
        /// cache, is also registered for refresh. The result tells whether any culture was found.
        /// </summary>
        private bool MakeDefaultCache()
        {
            using ((new LogMethod(LG, MethodBase.GetCurrentMethod(), LogLevel.Debug)))
            {
                bool atLeastOneSucceed = false;
                this.resourceData = new Dictionary<string, Skoda.CultureResources>();
                CultureInfo[] cinfo = CultureInfo.GetCultures(CultureTypes.AllCultures);
                foreach (CultureInfo info in cinfo)
                {
                    try
                    {
                        // Names without a hyphen are skipped, including the invariant culture's
                        // empty name, so neutral cultures and "default" get no entry from this
                        // seeding.
                        if (string.IsNullOrEmpty(info.Name)) continue;
                        if (info.Name.Contains("-")) //only region codes defined (suppress parent cultures)
                            atLeastOneSucceed |= MakeDefaultCacheForCulture(info.Name, false);
                    }
                    catch (Exception exc)
                    {

                        Logger.ErrorException(LG + string.Format("MakeDefaultCache ({0} is not available on the machine or is an invalid culture identifier) - Exception", info), exc);
                    }

                }
                return atLeastOneSucceed;
            }
        }

        /// <summary>
        /// Creates a new culture cache
        /// </summary>
        /// <param name="cultureCode">which it looks for ("de-cz")</param>
        /// <param name="fillWithDefaultCulture">true if we need to create new default cache</param>
        /// <returns>true if the culture exists, otherwise false</returns>
        private bool MakeDefaultCacheForCulture(string cultureCode, bool fillWithDefaultCulture)
        {
            using ((new LogMethod(LG, MethodBase.GetCurrentMethod(), LogLevel.Debug)))
            {
                Logger.Debug(LG + " *cultureCode", cultureCode);
                Logger.Debug(LG + " *fillWithDefaultCulture", fillWithDefaultCulture);
                CultureInfo ci;
                try
                {
                    ci = CultureCodeToCultureInfo(cultureCode);
                }
                catch (ArgumentException ex)
                {
                    Logger.ErrorException(LG + string.Format("MakeDefaultCacheForCulture ({0} is not available on the machine or is an invalid culture identifier) - Exception", cultureCode), ex);
                    // An unknown code falls back to InvariantCulture for the resx lookup, but the
                    // entry is still stored under the original code; "xx-yy", for instance, would
                    // get the invariant resx values.
                    ci = CultureInfo.InvariantCulture;
                }

                ResourceSet rs = null;
                // fill the key,value pairs from resx
                try
                {
                    // fillWithDefaultCulture doubles as tryParents. When it is on, a culture
                    // without its own set gets its parent's or the neutral one; when it is off,
                    // the culture gets its own set or nothing.
                    rs = base.GetResourceSet(ci, true, fillWithDefaultCulture);
                }
                catch (Exception)
                {
                    Logger.Error(LG + ">Cannot get resource set for culture {0}", ci.Name);
                    rs = null;
                }

                // if no resource set fetched because of empty resources
                if (rs == null)
                {
                    // A second chance for the filling case only: the invariant set alone, without
                    // parents.
                    if (fillWithDefaultCulture)
                        rs = base.GetResourceSet(CultureInfo.InvariantCulture, true, false);
                }
                if (rs != null)
                {
                    var resDict = new Dictionary<string, string>();
                    var dictionaryReader = rs.GetEnumerator();
                    while (dictionaryReader.MoveNext())
                        resDict.Add((string)dictionaryReader.Key, (string)dictionaryReader.Value);

                    // store this culture resource set to cache
                    SetCultureResources(cultureCode, GetFakeOldDate(), resDict, false);
                    Logger.Debug(LG + "- {0}", cultureCode);
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Returns a list of known keys (names) in culture. This can be used as debug code to 
        /// inspect the resources in runtime, and for instance provide list of resources to the
        /// translators of the software, ...
        /// </summary>
        /// <returns></returns>
        public System.Collections.IEnumerator GetKeysEnumerator()
        {
            using ((new LogMethod(LG, MethodBase.GetCurrentMethod(), LogLevel.Debug)))
            {
                // Needs a "default" entry, or the indexer throws KeyNotFoundException. The
                // enumerator walks the live dictionary without taking TheLock.
                return (System.Collections.IEnumerator)this.resourceData[defaultCultrureCode].Resources.Keys.GetEnumerator();
            }
        }

        public System.Collections.IDictionaryEnumerator GetEnumerator()
        {
            using ((new LogMethod(LG, MethodBase.GetCurrentMethod(), LogLevel.Debug)))
            {
                // Has the same precondition as GetKeysEnumerator and yields the key/value pairs of
                // the default entry.
                return resourceData[defaultCultrureCode].Resources.GetEnumerator();
            }
        }

        public static bool IsInternetConenctionAvailable
        {
            // Only tells whether a network interface is up, not whether the service answers.
            get { return NetworkInterface.GetIsNetworkAvailable(); }
        }

        /// <summary>
        /// Asks the service which cultures exist for the application and passes each non-default
        /// one to the three-argument RegisterCulture. Each item in the response's Cultures array
        /// carries CultureName, CultureCode and RegionCode. Web and JSON errors are logged and
        /// swallowed, leaving registration as it was. Other exceptions propagate, such as a reply
        /// without a Cultures property.
        /// </summary>
        internal void DownloadAndRegisterAvailableCultures()
        {
            using ((new LogMethod(LG, MethodBase.GetCurrentMethod(), LogLevel.Info)))
            {
                this.culturesRegistrationCalled = true;
                var useUri = string.Format(ServiceCulturesUriTemplate, this.config.ServiceUri, applicationGuid);
                Logger.Info(LG + "ServiceUri: {0}", useUri);

                var uri = new Uri(useUri);
                HttpWebRequest req = CreateHttpRequest(uri);
                // No If-Modified-Since is set on this request, so the list is fetched in full.
                req.Accept = "application/json";
                try
                {
                    using (var resp = (HttpWebResponse)req.GetResponse())
                    {
                        Logger.Trace("Response headers for recently modified page\n{0}\n", resp.Headers);
                        Logger.Info(LG + "downloading...");
                        Stream receiveStream = resp.GetResponseStream();
                        using (StreamReader reader = new StreamReader(receiveStream))
                        {
                            // read it into a string
                            var jsonData = reader.ReadToEnd();
                            Logger.Trace(LG + "jsonData on next line:");
                            Logger.Trace(jsonData);

                            // deserialize received string
                            Logger.Debug(LG + "Parsin JSON...");

                            JObject rss = (JObject)JsonConvert.DeserializeObject(jsonData);
                            JEnumerable<JToken> items = rss["Cultures"].Children();
                            foreach (JToken item in items)
                            {
                                // Work with JSON...
                                string cultureName = (string)item["CultureName"];
                                Logger.Debug(LG + "cultureName: \"{0}\"", cultureName);
                                // Ordinal, case-sensitive comparison: only exactly "default" is
                                // skipped.
                                if (!cultureName.Equals(defaultCultrureCode))
                                {
                                    // register the culture
                                    string cultureCode = (string)item["CultureCode"];
                                    string regionCode = (string)item["RegionCode"];
                                    // The registered code is the lowercased culture name, matching
                                    // the lowercase keys used elsewhere; "de-AT" becomes "de-at".
                                    var finalCultureCode = cultureName.ToLower();
                                    Logger.Info(LG + "finalCultureCode: {0}", finalCultureCode);
                                    RegisterCulture(finalCultureCode, cultureCode, regionCode);
                                }
                                else
                                    Logger.Debug(LG + "Skipping default culture, already registered by default.");


                            } // foreach item                                
                        }
                    }
                    Logger.Info(LG + "done.");
                }
                catch (System.Net.WebException webEx)
                {
                    if (webEx.Response != null)
                    {
                        // The using spans the whole if/else below, so the error response is
                        // disposed on both branches.
                        using (var response = (HttpWebResponse)webEx.Response)
                        if (response.StatusCode == HttpStatusCode.NotModified)
                        {
                            Logger.Info(LG + "unchanged.");
                            return;
                        }
                        else
                            Logger.Error(LG + "Unexpected status code = {0}", response.StatusCode);
                    }
                    Logger.FatalException(LG + "Unexpected Web Exception:", webEx);
                }
                catch (JsonException jsnX)
                {
                    Logger.FatalException(LG + "Unexpected JSON Exception:", jsnX);
                }
                catch (Exception e)
                {
                    Logger.FatalException(LG + "Unexpected Exception:", e);
                    Logger.Fatal(LG + "rethrow");
                    // Only exceptions that are neither web nor JSON errors reach the caller; on
                    // the background timer ThreadExecute logs them and re-arms the timer in
                    // finally.
                    throw;
                }
            }

        }

        /// <summary>
        /// Fetches the service's culture list first if that was not yet tried. Then each registered
        /// culture is downloaded without re-registering and without the per-call write, and the
        /// file is rewritten after every culture. An exception that DownloadTranslation or the
        /// culture fetch rethrows ends the refresh, and cultures already done stay stored.
        /// </summary>
        public void DownloadTranslations()
        {
            using ((new LogMethod(LG, MethodBase.GetCurrentMethod(), LogLevel.Info)))
            {
                Logger.Info(LG + "Downloading all");
                if (!this.culturesRegistrationCalled)
                {
                    Logger.Info(LG + "Downloading available cultures to register and download.");
                    DownloadAndRegisterAvailableCultures();
                }
                // Iterates a copy of registeredCultures taken under the lock, so a culture that
                // another thread registers during this loop waits for the next refresh.
                string[] cultures;
                lock (this.TheLock)
                    cultures = registeredCultures.ToArray();
                foreach (string cultureName in cultures)
                {
                    DownloadTranslation(cultureName, false, false);
                    StoreResourceData();
                }
            } // using
        }


        /// <summary>
        /// This cultures will be downloaded.
        /// </summary>
        public DownloadState DownloadTranslation(string cultureCode, bool registerCulture = true, bool persistCache = true)
        {
            using ((new LogMethod(LG, MethodBase.GetCurrentMethod(), LogLevel.Debug)))
            {
                Logger.Debug(LG + " *cultureCode: {0}", cultureCode);
                Logger.Debug(LG + " *registerCulture: {0}", registerCulture);
                Logger.Debug(LG + " *persistCache: {0}", persistCache);
                // Registering first puts the code on the refresh list even when the download below
                // fails or no network is present.
                if (registerCulture)
                    RegisterCulture(cultureCode);
                Logger.Info(LG + "Downloading {0} ...", cultureCode);
                Logger.Debug(LG + "Checking internet access.");
                DownloadState retval;
                if (!IsInternetConenctionAvailable)
                {
                    Logger.Debug(LG + "no internet.");
                    retval = DownloadState.NoInternet;
                    Logger.Info(LG + "returning result {0} ...", retval);
                    return retval;
                }

                // Filled as described at ServiceUriTemplate; cultureCode is inserted as given, not
                // lowercased.
                var useUri = string.Format(ServiceUriTemplate,
                    this.applicationGuid,
                    cultureCode,
                    this.resourceName,
                    workVersion ? "True" : "False",
                    this.config.ServiceUri);

                var uri = new Uri(useUri);
                // Never null here: a missing culture is first seeded from resx or added empty.
                var cr = GetCultureResources(cultureCode, true);
                // The culture's LastDate becomes If-Modified-Since, so an unchanged culture is
                // answered with 304 NotModified. A culture seeded from resx carries a date 50
                // years back, so its first download always asks for full data.
                // Makes up to three attempts. A 304, a 500 or a successful body returns at once;
                // other HTTP statuses, missing responses and JSON errors wait one second and
                // retry; any other exception is rethrown after logging.
                for (int i = 0; i < 3; i++)
                {
                    // create http request for retrieving data; a request is sent only once, so
                    // each attempt makes its own
                    HttpWebRequest req = CreateHttpRequest(uri);
                    req.IfModifiedSince = cr.LastDate;
                    try
                    {
                        using (var resp = (HttpWebResponse)req.GetResponse())
                        {
                            Logger.Trace("Response headers for recently modified page\n{0}\n", resp.Headers);
                            Logger.Debug(LG + "downloading...");

                            Stream receiveStream = resp.GetResponseStream();
                            using (StreamReader reader = new StreamReader(receiveStream))
                            {
                                // every value is formatted as:
                                // {"AAA":"aaa", "BBB":"bbb", ...}
                                // read it into a string
                                var jsonData = reader.ReadToEnd();
                                // deserialize received string
                                var kvpResult = JsonConvert.DeserializeObject<Dictionary<string, string>>(jsonData);
                                // The received dictionary, after the resx merge, replaces the
                                // culture's whole dictionary. The server's Last-Modified becomes
                                // the next If-Modified-Since.
                                SetCultureResources(cultureCode, resp.LastModified, kvpResult, persistCache);
                            }
                        }
                        Logger.Info(LG + "Done.");
                        retval = DownloadState.Downloaded;
                        Logger.Debug(LG + "returning result {0} ...", retval);
                        return retval;

                    }
                    catch (WebException webEx)
                    {
                        if (webEx.Response != null)
                        { // if response was retrieved from server
                            using (var response = (HttpWebResponse)webEx.Response)
                            if (response.StatusCode == HttpStatusCode.NotModified)
                            {
                                Logger.Info(LG + "unchanged.");
                                Logger.Debug(LG + "The page has not been modified since {0}", cr.LastDate);
                                retval = DownloadState.Downloaded;
                                Logger.Debug(LG + "returning result {0} ...", retval);
                                return retval;
                            }
                            else if (response.StatusCode == HttpStatusCode.InternalServerError) // Translation service returns this for nonexisting cultures
                            {
                                // Gives this culture the "default" entry's dictionary object and
                                // the old date, so the call counts as Downloaded. The "default"
                                // entry must be in the cache, or the copy throws; a refresh that
                                // already processed "default" has created that entry.
                                CopyTranslation(defaultCultrureCode, cultureCode);

                                Logger.Error(LG + "DownloadTranslation: Unexpected status code = {0}", response.StatusCode);
                                Logger.ErrorException(LG + "InternalServerError Exception", webEx);

                                retval = DownloadState.Downloaded;
                                Logger.Info(LG + "returning result {0} ...", retval);
                                return retval;
                            }
                            else  // any other response code leads to retry
                            {
                                Logger.Fatal(LG + "retry: {0}", i);
                                Logger.Fatal(LG + "DownloadTranslation: Unexpected status code = {0}", response.StatusCode);
                                Logger.FatalException(LG + "Unexpected status code Exception", webEx);
                            }
                        }
                        else
                        { // if response was not retrieved from the server
                            Logger.Fatal(LG + "retry: {0}", i);
                            Logger.Fatal(LG + "DownloadTranslation: Unexpected exception during getting URL: {0}", useUri);
                            Logger.FatalException(LG + "Unexpected Web Exception", webEx);
                        }  // continue
                    }
                    catch (JsonException jsnX)
                    {
                        Logger.Fatal(LG + "retry: {0}", i);
                        Logger.Fatal(LG + "DownloadTranslation: Unexpected exception during parsing JSON response from URL: {0}", useUri);
                        Logger.FatalException(LG + "Unexpected JSON Exception", jsnX);
                        // continue
                    }
                    catch (Exception e)
                    {
                        Logger.Fatal(LG + "retry: {0}", i);
                        Logger.Fatal(LG + "DownloadTranslation: Unexpected exception");
                        Logger.FatalException(LG + "Unexpected Exception", e);
                        Logger.Fatal(LG + "rethrow");
                        throw;
                    }
                    // wait some time in case of some network error to avoid flooding the WebService
                    Thread.Sleep(1000);

                }
                // Reached after three failed attempts, each followed by a one-second wait, so
                // about three seconds are spent sleeping before Exception is returned.
                retval = DownloadState.Exception;
                Logger.Debug(LG + "returning result {0} ...", retval);
                return retval;
            }
        }

        /// <summary>
        /// Points the target culture at the source culture's dictionary, which is shared rather
        /// than copied, and merges the target's missing resx keys into that shared dictionary. The
        /// source must already be cached, because this lookup does not create it.
        /// </summary>
        private void CopyTranslation(string fromCultrureCode, string toCultureCode)
        {
            using ((new LogMethod(LG, MethodBase.GetCurrentMethod(), LogLevel.Debug)))
            {
                this.SetCultureResources(toCultureCode,
                        this.GetFakeOldDate(), this.GetCultureResources(fromCultrureCode, false).Resources, false);
            }
        }


        /// <summary>
        /// The local time fifty years back, used as LastDate for entries filled from resx or
        /// copied.
        /// </summary>
        private DateTime GetFakeOldDate()
        {
            using ((new LogMethod(LG, MethodBase.GetCurrentMethod(), LogLevel.Debug)))
            {
                DateTime dtN = DateTime.Now;
                DateTime fakeDate = dtN.AddYears(-50); // 50 years before
                Logger.Trace(LG + "fakeDate: {0}", fakeDate);
                return fakeDate;
            }
        }
        #endregion

        #region Public overridden methods

        /// <summary>
        /// Uses the current thread's UI culture through the two-argument overload.
        /// </summary>
        public override string GetString(string name)
        {
            using ((new LogMethod(LG, MethodBase.GetCurrentMethod(), LogLevel.Debug)))
            {
                Logger.Trace(LG + " *name: {0}", name);
                var x = GetString(name, null);
                Logger.Trace(LG + " *result: {0}", x);
                return x;
            }
        }

        /// <summary>
        /// Looks in this order: GetStringEvent handlers, the cache entry for the culture's
        /// lowercase name, the "default" entry, then the base resx lookup. A null or empty resx
        /// result gives "!name!", and an exception from the base gives the bare name. Example:
        /// "Title" for cs-CZ with no handler checks "cs-cz", then "default", then resx, and returns
        /// "!Title!" if none has it.
        /// </summary>
        public override string GetString(string name, CultureInfo culture)
        {
            using ((new LogMethod(LG, MethodBase.GetCurrentMethod(), LogLevel.Info)))
            {
                Logger.Info(LG + " name: {0}", name);
                Logger.Debug(LG + " culture is null: {0}", culture == null ? "true" : "false");
                if (culture == null)
                {
                    culture = System.Threading.Thread.CurrentThread.CurrentUICulture;
                    Logger.Debug(LG + "Getting culture from current thread.");
                }
                Logger.Debug(LG + " culture.Name: {0}", culture.Name);
                var res = string.Empty;

                if (OnGetString(name, culture, out res))
                {
                    Logger.Info(LG + "translated by user code: {0}", res);
                    return res;
                }
                // The invariant culture's name is empty, so it looks up an "" entry and normally
                // falls through to "default".
                if (GetIsTranslation(name, culture.Name.ToLower()))
                {
                    Logger.Debug(LG + "* returning cache - culture");
                    res = GetTranslation(name, culture.Name.ToLower());
                    Logger.Info(LG + "translated: {0}", res);
                    return res;
                }
                else if (GetIsTranslation(name, defaultCultrureCode))
                {
                    Logger.Debug(LG + "* returning cache - Default");
                    res = GetTranslation(name, defaultCultrureCode);
                    Logger.Info(LG + "translated: {0}", res);
                    return res;
                }
                try
                {
                    Logger.Debug(LG + "* returning resx - culture");
                    res = base.GetString(name, culture);
                    if (string.IsNullOrEmpty(res))
                    {
                        Logger.Debug(LG + "* key {0} does not exists in cache and in resx", name);
                        res = string.Format("!{0}!", name);
                    }
                    Logger.Info(LG + "translated: {0}", res);
                    return res;
                }
                catch (Exception e)
                {
                    Logger.Error(LG + "Exception: {0}", e.ToString());
                    // error
                    Logger.Error(LG + "* returning key(name)");
                    return name;
                }
            }
        }


        /// <summary>
        /// Returns the live dictionary of the current UI culture's entry, not a copy, so changes by
        /// the caller alter the cache. The invariant culture maps to "default", and a missing
        /// culture is seeded from resx or added empty, so the result is not null.
        /// </summary>
        public IDictionary<string, string> GetDictionary()
        {
            using ((new LogMethod(LG, MethodBase.GetCurrentMethod(), LogLevel.Info)))
            {
                var culture = System.Threading.Thread.CurrentThread.CurrentUICulture;
                Logger.Debug(LG + "culture.Name: {0}", culture.Name.ToLower());
                var cultureCode = culture == CultureInfo.InvariantCulture ?
                    defaultCultrureCode : culture.Name.ToLower();
                var cr = GetCultureResources(cultureCode, true);
                return cr.Resources;
            }
        }

        #endregion

        #region Public events

        /// <summary>
        /// Handlers can supply a translation ahead of the cache; OnGetString reads the Translation
        /// and Handled values left on the args after all handlers have run.
        /// </summary>
        public event GetStringEventHandler GetStringEvent;

        /// <summary>
        /// Returns false with an empty string when no handler is attached. The culture is only
        /// logged; GetStringEventArgs is given just this instance and the key.
        /// </summary>
        protected virtual bool OnGetString(string key, CultureInfo culture, out string transated)
        {
            using ((new LogMethod(LG, MethodBase.GetCurrentMethod(), LogLevel.Info)))
            {
                if (GetStringEvent != null)
                {
                    Logger.Debug(LG + " *key: {0}", key);
                    Logger.Debug(LG + " *culture.Name: {0}", culture == null ? "NULL" : culture.Name);

                    var e = new GetStringEventArgs(this, key);
                    GetStringEvent(this, e);

                    transated = e.Translation;
                    Logger.Debug(LG + " *e.Handled: {0}", e.Handled);
                    Logger.Debug(LG + " *transated: {0}", transated);
                    return e.Handled;
                }
                else
                {
                    transated = string.Empty;
                    return false;
                }
            }
        }

        /// <summary>
        /// Raised by Init before the configuration values are read, with the wrapper and the
        /// section name.
        /// </summary>
        public event ConfigurationEventHandler GetConfiguration;

        /// <summary>
        /// Handled is returned, but Init ignores it; handlers take effect by changing the wrapper.
        /// </summary>
        protected virtual bool OnGetConfiguration(ConfigurationWrapper config, string configSectionName)
        {
            using ((new LogMethod(LG, MethodBase.GetCurrentMethod(), LogLevel.Debug)))
            {
                if (GetConfiguration != null)
                {


                    var e = new ConfigurationEventArgs(this, config, configSectionName);
                    GetConfiguration(this, e);
                    Logger.Debug(LG + " *e.Handled: {0}", e.Handled);
                    return e.Handled;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Log prefix for static members, which cannot reach resourceName.
        /// </summary>
        private static string RM
        {
            get { return "RES-MAN" + "::"; }
        }

        /// <summary>
        /// Per-instance log prefix: with resourceName "R" it is "RES-MAN-R::", and before Init sets
        /// the name it is just "RES-MAN::".
        /// </summary>
        private string LG
        {
            get
            {
                return "RES-MAN"
                + (string.IsNullOrEmpty(resourceName) ? string.Empty : "-" + resourceName)
                + "::";
            }
        }

        #endregion
        #region Internal Instance fields

        /// <summary>
        /// Guards Dispose so that the timer teardown runs once.
        /// </summary>
        private bool disposed = false;

        /// <summary>
        /// Creates the monitor object lazily. CompareExchange installs only the first candidate, so
        /// threads racing on first use all get the same object and a losing candidate is dropped.
        /// </summary>
        internal object TheLock
        {
            get
            {
                if (this.internalSyncObject == null)
                {
                    object value = new object();
                    Interlocked.CompareExchange(ref this.internalSyncObject, value, null);
                }
                return this.internalSyncObject;
            }
        }

        #endregion

        #region private thread methods

        
        private object internalSyncObject;
        /// <summary>
        /// One-shot timer that is never given a period. ThreadExecute re-arms it after each run, so
        /// runs never overlap.
        /// </summary>
        private System.Threading.Timer downloaderTimer;
        

        private void StartThread()
        {
            using ((new LogMethod(LG, MethodBase.GetCurrentMethod(), LogLevel.Info, this.settings.AppGuid + " - " + this.settings.ResourceNamespace)))
            {
                // Example: a delay of 5000 and a period of 600000 give a first refresh 5 s after
                // Init and each later one 10 minutes after the previous one finished.
                downloaderTimer = new System.Threading.Timer(
                    this.ThreadExecute,
                    null,
                    this.config.ThreadDelayedStart,
                    Timeout.Infinite);

                Logger.Info(LG + "Thread created");
                Logger.Info(LG + "Delayed start (ms): {0}", this.config.ThreadDelayedStart);
                Logger.Info(LG + "Period (ms): {0}", this.config.ThreadPeriod);
            }
        }

        /// <summary>
        /// Timer.Dispose(WaitHandle) signals the handle once any callback still running has
        /// finished, so a download in progress gets up to 60 s to end before the field is cleared.
        /// If the wait times out, WaitOne returns false and the method goes on anyway.
        /// </summary>
        private void DisposeThread()
        {
            using ((new LogMethod(LG, MethodBase.GetCurrentMethod(), LogLevel.Info)))
            {
                if (downloaderTimer != null)
                {
                    AutoResetEvent waitHandle = new AutoResetEvent(false);
                    Logger.Debug(LG + "Disposing thread.");                    
                    downloaderTimer.Dispose(waitHandle);                                        
                    try
                    {                        
                        Logger.Debug(LG + "Waiting for thred execution finish.");    
                        waitHandle.WaitOne(60000); // 6O seconds
                        Logger.Debug(LG + "Finished.");                        
                    }                    
                    catch (Exception ex)
                    {
                        Logger.DebugException(LG + "Exception: {0}", ex);
                    }
                    finally
                    {                            
                        downloaderTimer = null;
                    }
                }
            }
        }

        private void ThreadExecute(object state)
        {
            using ((new LogMethod(LG, MethodBase.GetCurrentMethod(), LogLevel.Info, "Thread loop")))
            {
                Logger.Info(LG + "Thread work ...");
                try 
                {
                    // Keeps the timer disarmed while the refresh runs; the finally block below
                    // arms it again.
                    this.downloaderTimer.Change(Timeout.Infinite, Timeout.Infinite);                                       
                    this.DownloadTranslations();                   
                }                
                catch (Exception e)
                {
                    // Nothing above the timer would catch it: the process would end.
                    Logger.ErrorException(LG + "Thread work failed", e);
                }
                finally
                {
                    Logger.Info(LG + "Thread finished, goes to sleep.");
                    try
                    {
                        // After Dispose has cleared the field, the null check skips re-arming.
                        this.downloaderTimer?.Change(this.config.ThreadPeriod, Timeout.Infinite);
                    }
                    catch (ObjectDisposedException)
                    {
                        // Dispose ran during this run: there is no timer left to re-arm.
                    }
                }
            }
        }
        #endregion
    }
}
