// Stand-in for Ini.IniFile, which DataMoudle uses for MagicPhoneNum.INI: a small managed reader and
// writer of a real INI file ([Section] lines, key=value lines), in place of the Windows profile
// functions, which are not there under Mono. Only the members that DataMoudle calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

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
        /// Replaces the key's value, or adds the key (and its section, and the file) where missing;
        /// every other line is kept.
        /// </summary>
        public void IniWriteValue(string Section, string Key, string Value)
        {
            List<string> lines = ReadLines();
            int end;
            int at = Find(lines, Section, Key, out end);
            if (at >= 0)
                lines[at] = Key + "=" + Value;
            else
            {
                if (end < 0)
                {
                    lines.Add("[" + Section + "]");
                    end = lines.Count;
                }
                lines.Insert(end, Key + "=" + Value);
            }
            File.WriteAllLines(path, lines, Encoding.Default);
        }

        /// <summary>
        /// The key's value, or "" where the file, the section or the key is missing.
        /// </summary>
        public string IniReadValue(string Section, string Key)
        {
            List<string> lines = ReadLines();
            int end;
            int at = Find(lines, Section, Key, out end);
            return at < 0 ? "" : lines[at].Substring(lines[at].IndexOf('=') + 1).Trim();
        }

        private List<string> ReadLines()
        {
            return File.Exists(path) ? new List<string>(File.ReadAllLines(path, Encoding.Default)) : new List<string>();
        }

        // The index of the key's line in the section, or -1; end is the index after the section's
        // last non-empty line, or -1 where the section is missing.
        private static int Find(List<string> lines, string section, string key, out int end)
        {
            end = -1;
            bool inSection = false;
            for (int i = 0; i < lines.Count; i++)
            {
                string line = lines[i].Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    inSection = string.Equals(line.Substring(1, line.Length - 2).Trim(), section, StringComparison.OrdinalIgnoreCase);
                    if (inSection)
                        end = i + 1;
                    continue;
                }
                if (!inSection)
                    continue;
                int eq = line.IndexOf('=');
                if (eq > 0 && string.Equals(line.Substring(0, eq).Trim(), key, StringComparison.OrdinalIgnoreCase))
                    return i;
                if (line.Length > 0)
                    end = i + 1;
            }
            return -1;
        }
    }
}
