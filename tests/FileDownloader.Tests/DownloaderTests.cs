/*
 * Each test drives a Downloader against a TestServer that serves a 1,000,000-byte array at
 * /package.zip, then waits on the completed event, which the DownloadCompleted handler sets after
 * saving its arguments in completedArgs. The checks compare the .tmp file with the array and read
 * the Range lines the server logged. Each test instance gets its own temp folder. Dispose cancels
 * the downloader, drops its registry data, stops the server and deletes the folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using FileDownloader.Constants;
using FileDownloader.Download;
using FileDownloader.EventsArgs;
using FileDownloader.Properties;
using Xunit;
using DownloadProgressChangedEventArgs = FileDownloader.EventsArgs.DownloadProgressChangedEventArgs;

namespace FileDownloader.Tests
{
    /// <summary>
    /// Downloader driven as MainForm drives it (InitDownloader, StartDownload and the buttons),
    /// against a file server on 127.0.0.1.
    /// </summary>
    public class DownloaderTests : IDisposable
    {
        /// <summary>
        /// A varying pattern rather than zeros, so bytes written at a wrong offset fail the
        /// whole-file comparison unless the shift is a multiple of 251.
        /// </summary>
        private readonly byte[] data = Enumerable.Range(0, 1000000).Select(i => (byte)(i * 7 % 251)).ToArray();
        private readonly string folder = Path.Combine(Path.GetTempPath(), "dl-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Tests wait on this with a 30 s limit instead of polling the status.
        /// </summary>
        private readonly ManualResetEvent completed = new ManualResetEvent(false);
        private DownloadCompletedEventArgs completedArgs;
        private TestServer server;
        private Downloader downloader;

        public DownloaderTests()
        {
            Directory.CreateDirectory(folder);
        }

        private string FinalPath
        {
            get { return Path.Combine(folder, "package.zip"); }
        }

        // InitDownloader and StartDownload: a new Downloader, CheckUrl, the form's path, then the .tmp path.
        private Downloader Start(long dropAt, int delay = 2, EventHandler<DownloadProgressChangedEventArgs> onProgress = null)
        {
            // The first GET loses its connection at dropAt and later requests get the whole
            // remainder. With dropAt -1 the flag is never set.
            bool dropped = false;
            server = new TestServer(context =>
            {
                if (context.Request.Url.AbsolutePath != "/package.zip")
                    TestServer.Send(context, 404, "text/plain", "not found");
                else
                {
                    TestServer.ServeFile(context, data, delay, dropped ? -1 : dropAt);
                    // The flag is set only after the request has been served, so that request
                    // itself still uses dropAt, and a HEAD never sets it.
                    dropped |= dropAt >= 0 && context.Request.HttpMethod == "GET";
                }
            });
            // The server's port is part of the url, and a new Downloader for the same url finds
            // the saved path and size, so each server gets registry data of its own.
            downloader = new Downloader(server.Prefix + "package.zip");
            downloader.DownloadCompleted += (sender, e) => { completedArgs = e; completed.Set(); };
            if (onProgress != null)
                downloader.DownloadProgressChanged += onProgress;
            string contentType;
            downloader.CheckUrl(out contentType);
            // The path is set twice, in this order: first the final path, which the pause test
            // later reads back through a new Downloader, then the .tmp path the bytes are written
            // to.
            downloader.DownloadPath = FinalPath;
            downloader.DownloadedSize = 0;
            downloader.ActualDownloadedSize = 0;
            downloader.DownloadStartTime = DateTime.Now;
            downloader.DownloadPath = FinalPath + ".tmp";
            downloader.BeginDownload();
            return downloader;
        }

        /// <summary>
        /// Polls every 50 ms, at most 300 times (15 s). The closing assertion reports the expected
        /// and actual status if the wait runs out.
        /// </summary>
        private void WaitForStatus(DownloadStatus status)
        {
            for (int i = 0; i < 300 && downloader.Status != status; i++)
                Thread.Sleep(50);
            Assert.Equal(status, downloader.Status);
        }

        [Fact]
        public void DownloadsTheWholeFile()
        {
            Start(-1);
            Assert.True(completed.WaitOne(30000));
            Assert.Null(completedArgs.Error);
            Assert.Equal(DownloadStatus.Completed, downloader.Status);
            Assert.True(downloader.IsRangeSupported);
            Assert.Equal(data.Length, completedArgs.DownloadedSize);
            Assert.Equal(data, File.ReadAllBytes(FinalPath + ".tmp"));
        }

        [Fact]
        public void PauseThenResumeGoesOnWithARangeAndAWholeFile()
        {
            int progress = 0;
            // A 5 ms pause per 16,384-byte chunk makes 62 chunks take at least 310 ms, so the
            // pause on the third progress event lands mid-file.
            Start(-1, 5, (sender, e) => { if (Interlocked.Increment(ref progress) == 3) downloader.Pause(); });
            WaitForStatus(DownloadStatus.Paused);
            var pausedAt = downloader.DownloadedSize;
            Assert.InRange(pausedAt, 1, data.Length - 1);

            // A new client for the same url finds what the last one left in the registry.
            var restarted = new Downloader(server.Prefix + "package.zip");
            // The registry holds the final path, not the .tmp one, together with the paused size.
            Assert.Equal(FinalPath, restarted.DownloadPath);
            Assert.Equal(pausedAt, restarted.DownloadedSize);

            downloader.BeginResume();
            Assert.True(completed.WaitOne(30000));
            Assert.Null(completedArgs.Error);
            Assert.Equal(data, File.ReadAllBytes(FinalPath + ".tmp"));
            // The resume must send a GET whose range starts at the paused size, for example "GET
            // /package.zip bytes=400000-". The lock is the one the listener thread takes when it
            // appends to Requests.
            lock (server.Requests)
                Assert.Contains("GET /package.zip bytes=" + pausedAt + "-", server.Requests);
        }

        [Fact]
        public void CancelStopsAndDeletesThePartialFile()
        {
            int progress = 0;
            Start(-1, 5, (sender, e) => { if (Interlocked.Increment(ref progress) == 3) downloader.Cancel(); });
            Assert.True(completed.WaitOne(30000));
            Assert.Equal(DownloaderResources.DownloadCanceledByUserRequest, completedArgs.Error.Message);
            Assert.Equal(DownloadStatus.Canceled, downloader.Status);
            Assert.False(File.Exists(FinalPath + ".tmp"));
            // A new Downloader reading size 0 shows that the cancel cleared the saved data.
            Assert.Equal(0, new Downloader(server.Prefix + "package.zip").DownloadedSize);
        }

        [Fact]
        public void ReconnectsAfterADroppedConnection()
        {
            bool reconnecting = false;
            // With dropAt 500,000 the server aborts at the first chunk start at or past it, after
            // 31 chunks (507,904 bytes). The download must reconnect for the rest.
            Start(data.Length / 2);
            downloader.StatusChanged += (sender, e) => reconnecting |= downloader.Status == DownloadStatus.Reconnecting;
            Assert.True(completed.WaitOne(30000));
            Assert.Null(completedArgs.Error);
            Assert.True(reconnecting);
            Assert.Equal(data, File.ReadAllBytes(FinalPath + ".tmp"));
        }

        [Fact]
        public void ARestartedDownloadGoesOnFromTheBytesInThePartialFile()
        {
            // The registry says more than the partial file holds, as after a crash.
            File.WriteAllBytes(FinalPath + ".tmp", data.Take(300000).ToArray());
            server = new TestServer(context => TestServer.ServeFile(context, data, 0, -1));
            // No CheckUrl call, and the saved size is set to 400,000 while the file holds only
            // 300,000 bytes.
            downloader = new Downloader(server.Prefix + "package.zip") { DownloadPath = FinalPath + ".tmp", DownloadedSize = 400000 };
            downloader.DownloadCompleted += (sender, e) => { completedArgs = e; completed.Set(); };
            downloader.BeginDownload();
            Assert.True(completed.WaitOne(30000));
            Assert.Equal(data, File.ReadAllBytes(FinalPath + ".tmp"));
            // Single() means exactly one request was made, and its range starts at the file's
            // 300,000 bytes, not at the 400,000 set.
            lock (server.Requests)
                Assert.Equal("GET /package.zip bytes=300000-", server.Requests.Single());
        }

        [Fact]
        public void CheckUrlThrowsForAMissingFile()
        {
            // Start is used only to get a server. Any path other than /package.zip gets a 404 from
            // its handler.
            Start(-1);
            var missing = new Downloader(server.Prefix + "missing.zip");
            string contentType;
            Assert.Throws<WebException>(() => missing.CheckUrl(out contentType));
        }

        public void Dispose()
        {
            // Cancel stops any transfer still running before the folder is deleted, and
            // DeleteRegistryData removes what this url saved.
            if (downloader != null)
            {
                downloader.Cancel();
                downloader.DeleteRegistryData();
            }
            if (server != null)
                server.Dispose();
            Directory.Delete(folder, true);
        }
    }
}
