/*
 * Drives a resource manager against a fake translation service and its isolated-storage cache.
 * Create builds the manager the way DownloaderResources does, with a configuration handler
 * pointing it at the service, or at nothing if no server runs. StartService answers with a culture
 * list, default and German texts, a 304 for the known Last-Modified value, and 500 for other
 * cultures. Dispose deletes the cache file named after this instance's GUID.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Resources.Skoda;
using System.Threading;
using FileDownloader.Properties;
using Xunit;

namespace FileDownloader.Tests
{
    /// <summary>
    /// SkodaResourceManager as DownloaderResources creates it, with a cache file of its own
    /// (another application GUID), against a translation service on 127.0.0.1.
    /// </summary>
    public class ResourceManagerTests : IDisposable
    {
        private const string Modified = "Sat, 12 Dec 2026 10:00:00 GMT";
        /// <summary>
        /// A new GUID per test instance gives each one its own cache file, so stored translations
        /// never carry over between tests.
        /// </summary>
        private readonly Settings settings = new Settings { AppGuid = Guid.NewGuid().ToString() };
        private readonly CultureInfo german = new CultureInfo("de-DE");
        private int notModified;
        private TestServer server;
        private string cultures = "{\"Cultures\":[{\"CultureName\":\"default\",\"CultureCode\":\"\",\"RegionCode\":\"\"},{\"CultureName\":\"de-DE\",\"CultureCode\":\"de\",\"RegionCode\":\"DE\"}]}";
        // Runs first for each request, with its path.
        private Action<string> beforeAnswer = path => { };

        private class Settings : ISkodaResuorceManagerSettings
        {
            public string AppGuid { get; set; }
            public string ResourceNamespace { get { return "DownloaderResources"; } }
            public string ConfigurationSectionName { get { return "ResManSection"; } }
        }

        /// <summary>
        /// ThreadPeriod 0 is passed unless a test wants the background refresh. RegisterCultures
        /// decides whether the service's culture list is registered. The handler must be attached
        /// before Init, which reads the configuration.
        /// </summary>
        private SkodaResourceManager Create(int threadPeriod = 0, bool registerCultures = false)
        {
            var manager = new SkodaResourceManager("FileDownloader.Properties.DownloaderResources", typeof(DownloaderResources).Assembly, settings);
            manager.GetConfiguration += (sender, e) =>
            {
                e.Config.ServiceUri = server == null ? null : server.Prefix + "ResourceEditor/";
                e.Config.ThreadDelayedStart = 10;
                e.Config.ThreadPeriod = threadPeriod;
                e.Config.RegisterCultures = registerCultures;
            };
            manager.Init();
            return manager;
        }

        private void StartService()
        {
            // beforeAnswer runs before any answer, so a test can hold up a chosen request. The
            // culture list is checked first, then a matching If-Modified-Since, which gets an
            // empty 304.
            server = new TestServer(context =>
            {
                var path = context.Request.Url.AbsolutePath;
                beforeAnswer(path);
                if (path.EndsWith("/api/culture/"))
                    TestServer.Send(context, 200, "application/json", cultures);
                else if (context.Request.Headers["If-Modified-Since"] == Modified)
                {
                    Interlocked.Increment(ref notModified);
                    context.Response.StatusCode = 304;
                }
                else if (path.EndsWith("/default/DownloaderResources"))
                {
                    // Sending Last-Modified lets the next fetch of this culture carry
                    // If-Modified-Since and be answered with 304.
                    context.Response.Headers["Last-Modified"] = Modified;
                    TestServer.Send(context, 200, "application/json", "{\"BtnDownloadText\":\"Download (default)\"}");
                }
                else if (path.ToLower().EndsWith("/de-de/downloaderresources"))
                {
                    context.Response.Headers["Last-Modified"] = Modified;
                    TestServer.Send(context, 200, "application/json", "{\"BtnDownloadText\":\"Herunterladen\"}");
                }
                else
                    TestServer.Send(context, 500, "text/plain", "no such culture");
            });
        }

        [Fact]
        public void GetStringFallsBackToResxThenToThePlaceholderAndAHandledEventWins()
        {
            var manager = Create();
            Assert.Equal("Download", manager.GetString("BtnDownloadText", CultureInfo.InvariantCulture));
            // An unknown key yields its name between exclamation marks rather than null or an
            // exception.
            Assert.Equal("!NoSuchKey!", manager.GetString("NoSuchKey", german));

            // The handler's text is used only when it marks the event handled. For the other key
            // the resx text "Cancel" wins despite the Translation set here.
            manager.GetStringEvent += (sender, e) => { e.Translation = "from the handler"; e.Handled = e.Key == "BtnDownloadText"; };
            Assert.Equal("from the handler", manager.GetString("BtnDownloadText", german));
            Assert.Equal("Cancel", manager.GetString("BtnCancelDownloadText", german));
        }

        [Fact]
        public void TheBackgroundRefreshFetchesEveryListedCultureAndANewManagerRestoresIt()
        {
            StartService();
            // A 60 s period lets the refresh, started 10 ms after Init, run once during the test.
            // The loop waits up to 10 s for the German text.
            using (var manager = Create(60000))
            {
                for (int i = 0; i < 200 && manager.GetString("BtnDownloadText", german) != "Herunterladen"; i++)
                    Thread.Sleep(50);
                Assert.Equal("Herunterladen", manager.GetString("BtnDownloadText", german));
                Assert.Equal("Download (default)", manager.GetString("BtnDownloadText", CultureInfo.InvariantCulture));
                // Keys the service lacks come from resx.
                Assert.Equal("Cancel", manager.GetString("BtnCancelDownloadText", german));
            }

            server.Dispose();
            server = null;
            // With the server gone, ServiceUri is null, so the German text must come from the
            // cache file the first manager wrote.
            var restored = Create();
            Assert.Equal("Herunterladen", restored.GetString("BtnDownloadText", german));
        }

        [Fact]
        public void ACultureRegisteredDuringARefreshDoesNotStopIt()
        {
            var arrived = new ManualResetEvent(false);
            var release = new ManualResetEvent(false);
            // Holds the default-culture request for up to 5 s, so that fr-FR is registered while
            // the refresh is running.
            beforeAnswer = path => { if (path.EndsWith("/default/DownloaderResources")) { arrived.Set(); release.WaitOne(5000); } };
            StartService();
            using (var manager = Create(60000))
            {
                Assert.True(arrived.WaitOne(5000));
                manager.RegisterCulture("fr-FR");
                release.Set();
                for (int i = 0; i < 200 && manager.GetString("BtnDownloadText", german) != "Herunterladen"; i++)
                    Thread.Sleep(50);
                Assert.Equal("Herunterladen", manager.GetString("BtnDownloadText", german));
            }
        }

        [Fact]
        public void AMalformedCultureListDoesNotEndTheProgram()
        {
            cultures = "[]";
            StartService();
            // The program itself, not the test host's shadow copy of it.
            var exe = new Uri(typeof(MainForm).Assembly.CodeBase).LocalPath;
            var localConfig = Path.Combine(Path.GetDirectoryName(exe), "local.config");
            // local.config sits next to the real executable and sends the program's translation
            // service to this server, which returns "[]" instead of an object with a Cultures
            // list.
            File.WriteAllText(localConfig, "<appSettings><add key=\"ResourceServiceUri\" value=\"" + server.Prefix + "ResourceEditor/\" /></appSettings>");
            try
            {
                using (var program = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\"") { UseShellExecute = false, RedirectStandardOutput = true }))
                {
                    program.BeginOutputReadLine();
                    // The first refresh starts a second after the start.
                    for (int i = 0; i < 300 && !server.Requests.Any(request => request.EndsWith("/api/culture/")); i++)
                        Thread.Sleep(50);
                    // A second more for the malformed list to be processed. A still-running
                    // process counts as a pass and is killed.
                    Thread.Sleep(1000);
                    bool ended = program.HasExited;
                    if (!ended)
                        program.Kill();
                    Assert.False(ended);
                }
            }
            finally
            {
                File.Delete(localConfig);
            }
        }

        [Fact]
        public void ACultureTheOsLacksIsStillDownloaded()
        {
            // "en-XX" is the culture code here. The expected request uses its lower-case form in
            // the path.
            cultures = "{\"Cultures\":[{\"CultureName\":\"en-XX\",\"CultureCode\":\"en\",\"RegionCode\":\"\"}]}";
            StartService();
            var manager = Create(0, true);
            manager.DownloadTranslations();
            Assert.Contains("GET /ResourceEditor/get/json/" + settings.AppGuid + "/en-xx/DownloaderResources", server.Requests);
        }

        [Fact]
        public void ACultureTheServiceLacksGetsTheDefaultTextsAndNotModifiedKeepsTheCache()
        {
            StartService();
            var manager = Create();
            Assert.Equal(DownloadState.Downloaded, manager.DownloadTranslation("default"));
            // The service answers fr-FR with 500, yet the state is Downloaded and fr-FR gets the
            // default texts.
            Assert.Equal(DownloadState.Downloaded, manager.DownloadTranslation("fr-FR"));
            Assert.Equal("Download (default)", manager.GetString("BtnDownloadText", new CultureInfo("fr-FR")));

            Assert.Equal(DownloadState.Downloaded, manager.DownloadTranslation("de-DE"));
            // The second fetch sends If-Modified-Since and gets a 304. notModified counts it, and
            // the cached German text stays in use.
            Assert.Equal(DownloadState.Downloaded, manager.DownloadTranslation("de-DE"));
            Assert.Equal(1, notModified);
            Assert.Equal("Herunterladen", manager.GetString("BtnDownloadText", german));
        }

        public void Dispose()
        {
            if (server != null)
                server.Dispose();
            // GetIsoStorage is private, so reflection gets the store that holds the cache file.
            var store = (IsolatedStorageFile)typeof(SkodaResourceManager).GetMethod("GetIsoStorage", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            var fileName = string.Format("ResourceData.{0}.DownloaderResources.txt", settings.AppGuid);
            if (store.GetFileNames(fileName).Length > 0)
                store.DeleteFile(fileName);
        }
    }
}
