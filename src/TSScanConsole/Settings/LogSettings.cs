/*
 * Reads and writes an "Enabled" flag in the "Log" section of an INI file and can record that
 * file's path in the current user's registry. The stored path is passed through installdir on
 * every call, so each method works on the same resolved file.
 */
using System;
using System.IO;

namespace TSScanConsole.Settings
{
    internal class LogSettings
    {
        #region Constructors

        private string logIniFilePath = "";
        internal LogSettings(string logIniFilePath)
        {
            this.logIniFilePath = logIniFilePath;
        }
        #endregion
        #region Method
        internal bool IsEnabled()
        {
            Ini.IniFile ini = new Ini.IniFile(TwainConsoleDemo.Functions.installdir(this.logIniFilePath));
            string strEnabled = ini.IniReadValue("Log", "Enabled");
            if (strEnabled != null)
            {
                // Logging counts as enabled only when the value, after trimming and lowercasing,
                // is exactly "true"; null, "1" or "yes" all give false.
                if (strEnabled.Trim().ToLower().Equals("true"))
                    return true;
            }
            return false;
        }

        internal bool Exists()
        {
            return File.Exists(TwainConsoleDemo.Functions.installdir(this.logIniFilePath));
        }

        internal void Save(bool enabled, bool addPathToRegistry)
        {
            Ini.IniFile ini = new Ini.IniFile(TwainConsoleDemo.Functions.installdir(this.logIniFilePath));
            // bool.ToString writes "True" or "False", which the lowercasing in IsEnabled reads
            // back correctly.
            ini.IniWriteValue("Log", "Enabled", enabled.ToString());
            //write log name to register
            if (addPathToRegistry)
            {
                this.AddPathToRegistry(TwainConsoleDemo.Functions.installdir(this.logIniFilePath));
            }
        }

        private void AddPathToRegistry(string logIniFilePath)
        {
            // Opens the key writable and creates it if missing, so SetValue has a key to write to.
            Microsoft.Win32.RegistryKey keyTemp = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\QuaroRio\\TSScan", true);
            if (keyTemp == null)
                keyTemp = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Software\\QuaroRio\\TSScan");
            keyTemp.SetValue("Path", logIniFilePath);
            keyTemp.Close();
        }
        #endregion
    }
}
