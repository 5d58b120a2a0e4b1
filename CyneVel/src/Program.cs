using System;
using System.IO;
using System.Windows.Forms;
using CyneVel.Properties;

namespace CyneVel
{
    static class Program
    {
        /// <summary>
        /// Starts the program: the licence agreement first, then the main window.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // One WPF application object lets the WPF windows and the pack:// resources work
            // inside the Windows Forms program; it ends only with the program.
            new System.Windows.Application { ShutdownMode = System.Windows.ShutdownMode.OnExplicitShutdown };

            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            Application.ThreadException += (sender, e) => ReportError(e.Exception);
            System.Windows.Application.Current.DispatcherUnhandledException += (sender, e) =>
            {
                e.Handled = true;
                ReportError(e.Exception);
            };
            AppDomain.CurrentDomain.UnhandledException += (sender, e) => WriteErrorReport(e.ExceptionObject.ToString());

            // No agreement, no program.
            if (!Settings.Default.LicenseAgree)
            {
                new LicenseWindow().ShowDialog();
                if (!Settings.Default.LicenseAgree)
                    return;
            }

            Application.Run(new MDIParent());
        }

        /// <summary>
        /// Writes the report file and opens the error report window, which collects it.
        /// </summary>
        static void ReportError(Exception exception)
        {
            WriteErrorReport(exception.ToString());
            new ErrorWindow().ShowDialog();
        }

        /// <summary>
        /// Writes one report file into the folder that ErrorWindow reads.
        /// </summary>
        static void WriteErrorReport(string text)
        {
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "MelleLio");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "MelleLio_Error_Report_" + DateTime.Now.ToString("yyyyMMdd_HHmmss_fff") + ".txt"),
                DateTime.Now + Environment.NewLine + Application.ProductVersion + Environment.NewLine + text);
        }
    }
}
