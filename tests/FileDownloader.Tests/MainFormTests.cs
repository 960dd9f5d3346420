/*
 * Opens the main form with no saved state for the configured url. It checks that each listed
 * control shows real text, that the title is the url, and that the download path defaults to a
 * file in the Personal folder.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using FileDownloader.Helper;
using Microsoft.Win32;
using Xunit;

namespace FileDownloader.Tests
{
    public class MainFormTests
    {
        private static Control Find(Form form, string name)
        {
            // Searches nested controls too. Single() fails if the name is missing or found twice.
            return form.Controls.Find(name, true).Single();
        }

        [Fact]
        public void StartShowsEveryTextTheAddressAndTheDefaultPath()
        {
            var url = Params.FileToDownload.Url;
            // Removing the url's saved data first makes the form fall back to the default path
            // instead of one kept from an earlier run.
            new RegistryHelper(Registry.CurrentUser, RegistryHelper.GetAppRegistrySubKey(url)).DeleteKey(null);

            using (var form = new MainForm())
            {
                var texts = new[] { "lblDownload", "lblDownloadHelp", "lblDownloadLocation", "btnDownloadLocation", "btnDownload",
                    "btnCancelDownload", "btnPauseDownload", "btnResumeDownload", "btnGoToUnpack", "lbUnpack", "lblUnpackHelp",
                    "lblUnpackLocation", "btnUnpackLocation", "btnUnpack", "btnCancelUnpack", "cbDeleteSourcePackage" }
                    .Select(name => Find(form, name).Text).ToList();

                // Empty text or a "!" placeholder would mean a resource key was not found.
                Assert.DoesNotContain(texts, text => string.IsNullOrEmpty(text) || text.StartsWith("!"));
                Assert.Equal("Download", Find(form, "btnDownload").Text);
                Assert.Equal(url, form.Text);
                Assert.Equal(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\HIGH12_P169_EU_2018_2019.zip", form.DownloadPath);
            }
        }
    }
}
