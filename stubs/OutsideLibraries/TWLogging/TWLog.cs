// Stand-in for the TWLogging library: TWLog.Instance.Debug appends a dated line to a log beside the
// log settings ini that the registry value Path under HKCU\Software\QuaroRio\TSScan names, while
// that ini's [Log] Enabled reads true.
using System;
using System.IO;
using Microsoft.Win32;

namespace TWLogging
{
    public enum LogLevel
    {
        INFO
    }

    public class TWLog
    {
        public static TWLog Instance = new TWLog();

        /// <summary>
        /// The setting is read on every call, so turning logging on or off takes effect at once.
        /// Never throws.
        /// </summary>
        public void Debug(string message, LogLevel level, bool flag)
        {
            try
            {
                string settings;
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey("Software\\QuaroRio\\TSScan"))
                {
                    settings = key == null ? null : key.GetValue("Path") as string;
                }
                if (string.IsNullOrEmpty(settings) ||
                    !new Ini.IniFile(settings).IniReadValue("Log", "Enabled").Trim().ToLower().Equals("true"))
                    return;
                lock (this)
                {
                    File.AppendAllText(Path.ChangeExtension(settings, ".log"),
                        DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + level + " " + message + Environment.NewLine);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
