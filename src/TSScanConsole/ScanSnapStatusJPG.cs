using System.IO;
using Ini;

namespace TSScanConsole
{
    class ScanSnapStatusJPG : ScanSnapStatus, IScanSnapStatus
    {
        /// <summary>
        /// Every scanned file is moved into the run's temp folder as Image00.jpg, Image01.jpg ...;
        /// the status names the last one and counts them all.
        /// </summary>
        public void GenerateStatus()
        {
            IniFile scanStatusIni = new IniFile(TwainConsoleDemo.Functions.profilelocation("") + "ScanStatus.ini");
            if (this.scanSnapResultFile.Files.Count > 0)
            {
                string path = "";
                for (int i = 0; i < this.scanSnapResultFile.Files.Count; i++)
                {
                    path = Path.Combine(TwainConsoleDemo.Functions.tempfile(""), "Image0" + i + ".jpg");
                    File.Move(this.scanSnapResultFile.Files[i], path);
                }
                scanStatusIni.IniWriteValue("status", "info", "1");
                scanStatusIni.IniWriteValue("status", "filename", path);
                scanStatusIni.IniWriteValue("status", "copies", "" + this.scanSnapResultFile.Files.Count);
            }
            else
            {
                GenerateErrorStatus(@"No scanned files found.");
            }
        }
    }
}
