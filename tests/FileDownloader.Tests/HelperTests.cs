/*
 * Pins the formatting helpers' output at the boundaries between units, checks that every download
 * and unpack status has display text, and writes, reads and deletes a value through the registry
 * helper under a throwaway subkey.
 */
using System;
using System.Globalization;
using System.Threading;
using FileDownloader.Constants;
using FileDownloader.Helper;
using Microsoft.Win32;
using Xunit;

namespace FileDownloader.Tests
{
    public class HelperTests
    {
        [Fact]
        public void BytesToReadableValueAtEachUnitsEdge()
        {
            // The invariant culture gives a dot as decimal separator. The thread keeps this
            // culture after the test.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            Assert.Equal("1023 B", 1023L.BytesToReadableValue());
            Assert.Equal("1 KB", 1024L.BytesToReadableValue());
            // Below a megabyte only whole units are shown, so 1536 bytes (1.5 KB) reads "1 KB".
            // From MB upward two decimals are shown: 1572864 is 1.5 × 1048576, giving "1.50 MB".
            Assert.Equal("1 KB", 1536L.BytesToReadableValue());
            Assert.Equal("1023 KB", 1048575L.BytesToReadableValue());
            Assert.Equal("1.50 MB", 1572864L.BytesToReadableValue());
            Assert.Equal("1.00 GB", 1073741824L.BytesToReadableValue());
        }

        [Fact]
        public void TimeToReadableValueAtEachUnitsEdge()
        {
            // The expected texts: 1 is bare, 2 to 60 are seconds, 90 gives whole minutes "1m ",
            // 3600 is "60m ", 5400 gives zero-padded "01h 30m", 86400 is "24h 00m", and 90000 (a
            // day plus an hour) is "1d 01h".
            Assert.Equal("1", 1L.TimeToReadableValue());
            Assert.Equal("2s ", 2L.TimeToReadableValue());
            Assert.Equal("60s ", 60L.TimeToReadableValue());
            Assert.Equal("1m ", 90L.TimeToReadableValue());
            Assert.Equal("60m ", 3600L.TimeToReadableValue());
            Assert.Equal("01h 30m", 5400L.TimeToReadableValue());
            Assert.Equal("24h 00m", 86400L.TimeToReadableValue());
            Assert.Equal("1d 01h", 90000L.TimeToReadableValue());
        }

        [Fact]
        public void EveryStatusHasItsTextAndAnUnknownOneThrows()
        {
            foreach (DownloadStatus status in Enum.GetValues(typeof(DownloadStatus)))
                Assert.DoesNotMatch("^$|^!", FormatHelper.DownloadStatusToString(status));
            foreach (UnpackStatus status in Enum.GetValues(typeof(UnpackStatus)))
                Assert.DoesNotMatch("^$|^!", FormatHelper.UnpackStatusToString(status));
            Assert.Equal("Reconnecting...", FormatHelper.DownloadStatusToString(DownloadStatus.Reconnecting));
            Assert.Throws<ArgumentOutOfRangeException>(() => FormatHelper.DownloadStatusToString((DownloadStatus)99));
            Assert.Throws<ArgumentOutOfRangeException>(() => FormatHelper.UnpackStatusToString((UnpackStatus)99));
        }

        [Fact]
        public void RegistryHelperWritesReadsAndDeletesAKey()
        {
            // A GUID in the name keeps this key apart from any real application data.
            var subKey = RegistryHelper.GetAppRegistrySubKey("test " + Guid.NewGuid());
            var helper = new RegistryHelper(Registry.CurrentUser, subKey);
            Assert.Null(helper.Read("DownloadPath"));

            helper.Write("DownloadPath", "/tmp/file.zip");
            Assert.Equal("/tmp/file.zip", new RegistryHelper(Registry.CurrentUser, subKey).Read("DownloadPath"));

            // After DeleteKey(null), reading the same name gives null again.
            helper.DeleteKey(null);
            Assert.Null(helper.Read("DownloadPath"));
        }
    }
}
