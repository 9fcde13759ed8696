using System;
using System.Diagnostics;
using System.IO;
using Ini;
using Microsoft.Win32;

namespace TwainConsoleDemo
{
    /// <summary>
    /// Paths, registry settings, the error log and the progress report shared by every job.
    /// </summary>
    static class Functions
    {
        private const string RegistryPath = "Software\\QuaroRio\\TSScan";

        /// This run's own folder for scanned files, made on first use.
        private static string tempFolder;

        /// <summary>
        /// The per-user TSScan folder under ApplicationData (created when missing) followed by f.
        /// </summary>
        public static string profilelocation(string f)
        {
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "TSScan");
            Directory.CreateDirectory(folder);
            return folder + Path.DirectorySeparatorChar + f;
        }

        /// <summary>
        /// A new empty folder for this process's scanned files followed by f; every call of one run
        /// returns the same folder.
        /// </summary>
        public static string tempfile(string f)
        {
            if (tempFolder == null)
            {
                tempFolder = Path.Combine(Path.GetTempPath(), "TSScan", Process.GetCurrentProcess().Id + "_" + DateTime.Now.Ticks);
                Directory.CreateDirectory(tempFolder);
            }
            return tempFolder + Path.DirectorySeparatorChar + f;
        }

        public static string installdir(string f)
        {
            return AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar + f;
        }

        /// <summary>
        /// Creates the TSScan key and its TwainCancel subkey, and writes the defaults of the values
        /// that are read here when they are missing.
        /// </summary>
        public static void CreateRegistry()
        {
            RegistryKey key = Registry.CurrentUser.CreateSubKey(RegistryPath);
            if (key.GetValue("ScanEngine") == null)
            {
                key.SetValue("ScanEngine", "V2.0");
            }
            if (key.GetValue("Twain2") == null)
            {
                key.SetValue("Twain2", "False");
            }
            key.CreateSubKey("TwainCancel").Close();
            key.Close();
        }

        public static string GetScanEngine()
        {
            return ReadRegistry("ScanEngine");
        }

        /// <summary>
        /// The TWAIN 2 switch: true uses the TWAIN 2 data source manager.
        /// </summary>
        public static bool DSM()
        {
            return ReadRegistry("Twain2").Trim().ToLower() == "true";
        }

        private static string ReadRegistry(string name)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(RegistryPath))
            {
                return key == null ? "" : Convert.ToString(key.GetValue(name, ""));
            }
        }

        public static void log(string message, string title, string a, string b)
        {
            File.AppendAllText(profilelocation("TSScanConsole.log"),
                DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + title + ": " + message + " " + a + " " + b + Environment.NewLine);
        }

        /// <summary>
        /// Reports the transfer progress of the current page to the client.
        /// </summary>
        public static void ScanningUpdate(string progress)
        {
            new IniFile(profilelocation("ScanStatus.ini")).IniWriteValue("status", "progress", progress);
        }
    }
}
