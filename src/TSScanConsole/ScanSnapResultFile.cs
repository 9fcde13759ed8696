using System.Collections.Generic;
using Ini;

namespace TSScanConsole
{
    /// <summary>
    /// The scansnap_result ini written by ScanSnap Manager: [Result] Format, FileCount and
    /// File0..FileN-1, the full paths of the scanned files.
    /// </summary>
    class ScanSnapResultFile
    {
        public List<string> Files = new List<string>();
        public int FileCount;
        public string Format;

        public ScanSnapResultFile(string path)
        {
            IniFile resultIni = new IniFile(path);
            Format = resultIni.IniReadValue("Result", "Format");
            int.TryParse(resultIni.IniReadValue("Result", "FileCount"), out FileCount);
            for (int i = 0; i < FileCount; i++)
            {
                Files.Add(resultIni.IniReadValue("Result", "File" + i));
            }
        }
    }
}
