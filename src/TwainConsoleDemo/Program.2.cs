using System;
using Vintasoft.Twain;
using System.Windows.Forms;
using Ini;
using Microsoft.Win32;
using TSScanConsole;
using TWLogging;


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

    /// <summary>
    /// Writes the supported page sizes of Program.device to caps.ini under
    /// CAPS/ICAP_SUPPORTEDSIZES.
    /// </summary>
    class SaveCaps
    {
        ///Save caps in external file
        public static void SaveCapsInFile()
        {
            IniFile ScannerSelectIni = new IniFile(Functions.profilelocation("") + "caps.ini");

            //Make a string with all Pagesizes from a scanner
            string pagesizestring = string.Empty;

            // Every size ends with ';', and the current one gets ":True", for example
            // "<current>:True;<other>;".
            foreach (Vintasoft.Twain.PageSize ps in Program.device.GetSupportedPageSizes())
            {
                if (Program.device.PageSize == ps)
                {
                    pagesizestring = pagesizestring + ps.ToString() + ":True" + ";";
                }
                else
                {
                    pagesizestring = pagesizestring + ps.ToString() + ";";
                }
            }

            //Save them to ini
            ScannerSelectIni.IniWriteValue("CAPS", "ICAP_SUPPORTEDSIZES", pagesizestring);
        }
    }
}
