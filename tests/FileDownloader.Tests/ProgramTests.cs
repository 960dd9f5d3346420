/*
 * Starts the built program as a separate mono process with no display and expects its start-up
 * failure in error.log in its working directory. It then runs the form's private Load handler to
 * install the console logger and checks which levels and texts reach the console.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Resources.Skoda.Logging;
using Xunit;

namespace FileDownloader.Tests
{
    public class ProgramTests
    {
        [Fact]
        public void AStartUpFailureGoesToErrorLog()
        {
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "start-" + Guid.NewGuid().ToString("N"))).FullName;
            // The temp folder is the working directory, where error.log is expected to appear.
            var start = new ProcessStartInfo("mono", "\"" + typeof(MainForm).Assembly.Location + "\"")
            {
                WorkingDirectory = folder,
                UseShellExecute = false
            };
            // No display: the window cannot open.
            start.EnvironmentVariables.Remove("DISPLAY");
            using (var process = Process.Start(start))
                Assert.True(process.WaitForExit(60000));

            // The log must name the windowing layer whose start failed.
            Assert.Contains("XplatUI", File.ReadAllText(Path.Combine(folder, "error.log")));
            Directory.Delete(folder, true);
        }

        [Fact]
        public void MainFormsLoadLogsToTheConsoleFromInfoOn()
        {
            var console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                using (var form = new MainForm())
                    typeof(MainForm).GetMethod("MainForm_Load", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { form, EventArgs.Empty });
                Logger.Debug("hidden {0}", 1);
                Logger.Info("shown {0}", 2);
                // Passing this text to string.Format would throw, so the test expects a message
                // without arguments to be printed as is.
                Logger.Info("{ braces kept }");
            }
            finally
            {
                // Resets the process-wide logger and console so later tests start without them.
                Logging.Logger = null;
                Console.SetOut(console);
            }
            Assert.Contains("INFO  shown 2", output.ToString());
            Assert.Contains("{ braces kept }", output.ToString());
            Assert.DoesNotContain("hidden", output.ToString());
        }
    }
}
