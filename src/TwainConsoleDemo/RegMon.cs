using System;
using Microsoft.Win32;


namespace TwainConsoleDemo
{
    /// <summary>
    /// Watches the TwainCancel key under HKCU; any change cancels the transfer in progress on
    /// Program.device.
    /// </summary>
    class RegMon
    {
        RegistryMonitor TwainRegistryChange = new RegistryMonitor(RegistryHive.CurrentUser, "Software\\QuaroRio\\TSScan\\TwainCancel");

        public RegMon()
        {
            // Monitoring starts as soon as RegMon is constructed in Main, before any device is
            // chosen.
            TwainRegistryChange.RegChanged += new EventHandler(TwainRegistryChange_Check);
            TwainRegistryChange.Start();
        }

        void TwainRegistryChange_Check(object sender, EventArgs e)
        {
            // The key is opened writable and closed again after the cancel, unless the change was
            // its deletion; its values are not read.
            RegistryKey CancelTransfer = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\QuaroRio\\TSScan\\TwainCancel", true);
            ///Close if registry is changed from outside
            Program.device.CancelTransfer();
            if (CancelTransfer != null)
            {
                CancelTransfer.Close();
            }
        }
    }
}
