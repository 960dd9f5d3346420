using System;
using System.Globalization;
using System.IO.IsolatedStorage;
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
        private readonly Settings settings = new Settings { AppGuid = Guid.NewGuid().ToString() };
        private readonly CultureInfo german = new CultureInfo("de-DE");
        private int notModified;
        private TestServer server;

        private class Settings : ISkodaResuorceManagerSettings
        {
            public string AppGuid { get; set; }
            public string ResourceNamespace { get { return "DownloaderResources"; } }
            public string ConfigurationSectionName { get { return "ResManSection"; } }
        }

        private SkodaResourceManager Create(int threadPeriod = 0)
        {
            var manager = new SkodaResourceManager("FileDownloader.Properties.DownloaderResources", typeof(DownloaderResources).Assembly, settings);
            manager.GetConfiguration += (sender, e) =>
            {
                e.Config.ServiceUri = server == null ? null : server.Prefix + "ResourceEditor/";
                e.Config.ThreadDelayedStart = 10;
                e.Config.ThreadPeriod = threadPeriod;
            };
            manager.Init();
            return manager;
        }

        private void StartService()
        {
            server = new TestServer(context =>
            {
                var path = context.Request.Url.AbsolutePath;
                if (path.EndsWith("/api/culture/"))
                    TestServer.Send(context, 200, "application/json", "{\"Cultures\":[{\"CultureName\":\"default\",\"CultureCode\":\"\",\"RegionCode\":\"\"},{\"CultureName\":\"de-DE\",\"CultureCode\":\"de\",\"RegionCode\":\"DE\"}]}");
                else if (context.Request.Headers["If-Modified-Since"] == Modified)
                {
                    Interlocked.Increment(ref notModified);
                    context.Response.StatusCode = 304;
                }
                else if (path.EndsWith("/default/DownloaderResources"))
                {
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
            Assert.Equal("!NoSuchKey!", manager.GetString("NoSuchKey", german));

            manager.GetStringEvent += (sender, e) => { e.Translation = "from the handler"; e.Handled = e.Key == "BtnDownloadText"; };
            Assert.Equal("from the handler", manager.GetString("BtnDownloadText", german));
            Assert.Equal("Cancel", manager.GetString("BtnCancelDownloadText", german));
        }

        [Fact]
        public void TheBackgroundRefreshFetchesEveryListedCultureAndANewManagerRestoresIt()
        {
            StartService();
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
            var restored = Create();
            Assert.Equal("Herunterladen", restored.GetString("BtnDownloadText", german));
        }

        [Fact]
        public void ACultureTheServiceLacksGetsTheDefaultTextsAndNotModifiedKeepsTheCache()
        {
            StartService();
            var manager = Create();
            Assert.Equal(DownloadState.Downloaded, manager.DownloadTranslation("default"));
            Assert.Equal(DownloadState.Downloaded, manager.DownloadTranslation("fr-FR"));
            Assert.Equal("Download (default)", manager.GetString("BtnDownloadText", new CultureInfo("fr-FR")));

            Assert.Equal(DownloadState.Downloaded, manager.DownloadTranslation("de-DE"));
            Assert.Equal(DownloadState.Downloaded, manager.DownloadTranslation("de-DE"));
            Assert.Equal(1, notModified);
            Assert.Equal("Herunterladen", manager.GetString("BtnDownloadText", german));
        }

        public void Dispose()
        {
            if (server != null)
                server.Dispose();
            var store = (IsolatedStorageFile)typeof(SkodaResourceManager).GetMethod("GetIsoStorage", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            var fileName = string.Format("ResourceData.{0}.DownloaderResources.txt", settings.AppGuid);
            if (store.GetFileNames(fileName).Length > 0)
                store.DeleteFile(fileName);
        }
    }
}
