using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Ini;
using Microsoft.Win32;
using TSScanConsole.ScanSnap;
using TwainConsoleDemo;

namespace TSScanConsole
{
    /// <summary>
    /// Drives ScanSnap scanners through ScanSnap Manager. InitScan hands the chosen options to the
    /// manager, which scans and starts this program again with its result file; that second run
    /// calls ScanFinished to write the status.
    /// </summary>
    public static class ScanSnapController
    {
        private static string ManagerPath()
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey("Software\\ScanSnap\\Manager"))
            {
                return key == null ? "" : Convert.ToString(key.GetValue("Path", ""));
            }
        }

        /// <summary>
        /// True when ScanSnap Manager has recorded its program path and that file exists.
        /// </summary>
        public static bool IsScanSnapRegistered()
        {
            return File.Exists(ManagerPath());
        }

        /// <summary>
        /// Shows the options dialog, then runs ScanSnap Manager with the chosen settings and waits
        /// for it; the manager exits only after the result run of this program has finished.
        /// </summary>
        public static void InitScan(TwainConsoleDemo.ScanOptions options, bool tsscan3)
        {
            ScanSnapOptionsDialog dialog = new ScanSnapOptionsDialog(options);
            if (dialog.ShowDialog() != DialogResult.OK)
            {
                new IniFile(Functions.profilelocation("") + "ScanStatus.ini").IniWriteValue("status", "info", "2");
                return;
            }
            try
            {
                if (!IsScanSnapRegistered())
                {
                    throw new Exception("ScanSnap Manager is not installed.");
                }
                // The result run reads the mode back to choose its status class.
                new IniFile(Functions.profilelocation("") + "ScanSnap.ini").IniWriteValue("scan", "tsscan3", tsscan3.ToString());

                string settingsPath = Functions.profilelocation("") + "ScanSnapSettings.ini";
                IniFile settings = new IniFile(settingsPath);
                settings.IniWriteValue("Settings", "Format", options.Format);
                settings.IniWriteValue("Settings", "Color", options.Color.ToString());
                settings.IniWriteValue("Settings", "Duplex", options.duplex.ToString());
                settings.IniWriteValue("Settings", "Quality", options.Quality.ToString());
                settings.IniWriteValue("Settings", "Threshold", options.Threshold.ToString());
                settings.IniWriteValue("Settings", "PaperSize", options.RawPageSizeName);
                settings.IniWriteValue("Settings", "Resolution", options.ResolutionName);
                settings.IniWriteValue("Settings", "SkipBlankPages", options.SkipIfBlank.ToString());
                settings.IniWriteValue("Settings", "ContinueScan", options.Ask.ToString());
                settings.IniWriteValue("Settings", "Rotation", options.AutoRotation.ToString());
                settings.IniWriteValue("Settings", "Program", Assembly.GetEntryAssembly().Location);

                Process manager = Process.Start(ManagerPath(), "\"" + settingsPath + "\"");
                ScanSnapWindowController.StartListening(manager.MainWindowHandle);
                manager.WaitForExit();
                ScanSnapWindowController.StopListening();
            }
            catch (Exception ex)
            {
                TWLogging.TWLog.Instance.Debug("ScanSnap scan failed: " + ex.Message, TWLogging.LogLevel.INFO, true);
                new ScanSnapStatus().GenerateErrorStatus(ex.Message);
            }
        }

        /// <summary>
        /// Writes the paper sizes as "saved!other!other!", the size saved by the dialog first.
        /// </summary>
        public static void GetPageSizes()
        {
            string[] names = Enum.GetNames(typeof(ScanSnapEnums.SS_PaperSize));
            string saved = new IniFile(Functions.profilelocation("") + "ScanSnapDlg.ini").IniReadValue("Options", "PaperSize");
            if (Array.IndexOf(names, saved) < 0)
            {
                saved = names[0];
            }
            string pagesizestring = saved + "!";
            foreach (string name in names)
            {
                if (name != saved)
                {
                    pagesizestring = pagesizestring + name + "!";
                }
            }
            new IniFile(Functions.profilelocation("") + "Scanners.ini").IniWriteValue("SelectedScanner", "pagesizes", pagesizestring);
            new IniFile(Functions.profilelocation("") + "ScanStatus.ini").IniWriteValue("status", "info", "0");
        }

        /// <summary>
        /// Called in the run started by ScanSnap Manager: writes the status for its result file,
        /// or status 3 with the message when that fails.
        /// </summary>
        public static void ScanFinished(string resultIniPath)
        {
            try
            {
                ScanSnapResultFile resultFile = new ScanSnapResultFile(resultIniPath);
                ScanSnapStatus status;
                if (new IniFile(Functions.profilelocation("") + "ScanSnap.ini").IniReadValue("scan", "tsscan3") == "True")
                {
                    status = new TSScan3SnapStatusTiff();
                }
                else if (resultFile.Format == "pdf")
                {
                    status = new ScanSnapStatusPDF();
                }
                else
                {
                    status = new ScanSnapStatusJPG();
                }
                status.scanSnapResultFile = resultFile;
                ((IScanSnapStatus)status).GenerateStatus();
            }
            catch (Exception ex)
            {
                TWLogging.TWLog.Instance.Debug("ScanSnap result failed: " + ex.Message, TWLogging.LogLevel.INFO, true);
                new ScanSnapStatus().GenerateErrorStatus(ex.Message);
            }
        }
    }
}
