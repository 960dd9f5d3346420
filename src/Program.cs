/*
 * Starts the Windows Forms application on an STA thread with the main form as its window. If an
 * exception escapes startup or the message loop, its message is appended to a log file.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace FileDownloader
{
    static class Program
    {
        /// <summary>
        /// Главная точка входа для приложения.
        /// </summary>
        [STAThread]
        static void Main()
        {
            try
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);

                Application.Run(new MainForm());
            }
            catch (Exception e)
            {
                LogError(e.Message);
            }
        }

        private static void LogError(string message)
        {
            // The relative path resolves against the current working directory. The file is
            // created if absent, and the text is appended with no line break added.
            File.AppendAllText("error.log", message);
        }
    }
}
