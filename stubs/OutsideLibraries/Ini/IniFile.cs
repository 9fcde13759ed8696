// Stand-in for the Ini library (IniFile over the Windows profile functions): reads and writes ini
// files with managed code, matching section and key names case-insensitively, in UTF-8.
using System;
using System.Collections.Generic;
using System.IO;

namespace Ini
{
    public class IniFile
    {
        private string path;

        public IniFile(string INIPath)
        {
            path = INIPath;
        }

        /// <summary>
        /// The trimmed value, or "" when the file, the section or the key is missing.
        /// </summary>
        public string IniReadValue(string Section, string Key)
        {
            List<string> lines = ReadLines();
            int end;
            int i = Find(lines, Section, Key, out end);
            return i < 0 ? "" : lines[i].Substring(lines[i].IndexOf('=') + 1).Trim();
        }

        /// <summary>
        /// Replaces the key's line, or adds it at the end of its section, or adds the section at
        /// the end of the file; every other line is kept.
        /// </summary>
        public void IniWriteValue(string Section, string Key, string Value)
        {
            List<string> lines = ReadLines();
            string line = Key + "=" + Value;
            int end;
            int i = Find(lines, Section, Key, out end);
            if (i >= 0)
                lines[i] = line;
            else if (end >= 0)
                lines.Insert(end, line);
            else
            {
                lines.Add("[" + Section + "]");
                lines.Add(line);
            }
            File.WriteAllLines(path, lines);
        }

        private List<string> ReadLines()
        {
            // ReadAllLines detects a byte order mark and reads UTF-8 otherwise.
            return File.Exists(path) ? new List<string>(File.ReadAllLines(path)) : new List<string>();
        }

        /// <summary>
        /// The index of the key's line in the first matching section, or -1; end is where a new key
        /// of that section goes (after its last non-empty line), or -1 when the section is missing.
        /// </summary>
        private static int Find(List<string> lines, string section, string key, out int end)
        {
            end = -1;
            bool inSection = false;
            for (int i = 0; i < lines.Count; i++)
            {
                string text = lines[i].Trim();
                if (text.StartsWith("[") && text.EndsWith("]"))
                {
                    if (end >= 0)
                        break;
                    inSection = string.Equals(text.Substring(1, text.Length - 2).Trim(), section, StringComparison.OrdinalIgnoreCase);
                    if (inSection)
                        end = i + 1;
                }
                else if (inSection && text.Length > 0)
                {
                    int equals = text.IndexOf('=');
                    if (equals > 0 && string.Equals(text.Substring(0, equals).Trim(), key, StringComparison.OrdinalIgnoreCase))
                        return i;
                    end = i + 1;
                }
            }
            return -1;
        }
    }
}
