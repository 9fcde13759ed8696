using Ini;

namespace TSScanConsole
{
    /// <summary>
    /// Base of the ScanSnap status classes: holds the result file of the scan and writes failures.
    /// </summary>
    class ScanSnapStatus
    {
        public ScanSnapResultFile scanSnapResultFile;

        public void GenerateErrorStatus(string message)
        {
            IniFile scanStatusIni = new IniFile(TwainConsoleDemo.Functions.profilelocation("") + "ScanStatus.ini");
            scanStatusIni.IniWriteValue("status", "info", "3");
            scanStatusIni.IniWriteValue("status", "error", message);
        }
    }
}
