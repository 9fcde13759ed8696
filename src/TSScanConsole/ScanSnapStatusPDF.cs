/*
 * Moves the first scanned result file into the temp folder as image01.pdf and records it in the
 * status section of ScanStatus.ini; when there is no result file, an error status is written
 * instead.
 */
using System.IO;
using Ini;

namespace TSScanConsole
{
    class ScanSnapStatusPDF : ScanSnapStatus, IScanSnapStatus
    {
        public void GenerateStatus()
        {
            IniFile scanStatusIni = new IniFile(TwainConsoleDemo.Functions.profilelocation("") + "ScanStatus.ini");
            string path = Path.Combine(TwainConsoleDemo.Functions.tempfile(""), "image01.pdf");
            if (this.scanSnapResultFile.Files.Count > 0)
            {
                File.Move(this.scanSnapResultFile.Files[0], path);
                scanStatusIni.IniWriteValue("status", "info", "1");
                scanStatusIni.IniWriteValue("status", "filename", path);
                scanStatusIni.IniWriteValue("status", "copies", "" + this.scanSnapResultFile.FileCount);
            } else
            {
                GenerateErrorStatus(@"No scanned files found.");
            }
        }
    }
}
