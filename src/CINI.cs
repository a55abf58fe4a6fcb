/*
 * Each call loads the whole file as a list of lines, with a missing file read as an empty list.
 * FindSection and FindKey then locate lines by comparing trimmed text without regard to case.
 * WriteValue edits that list and writes every line back with the system default encoding. Nothing
 * is cached between calls, so each call sees the file as it is at that moment.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace ZenraNor
{
    /// <summary>
    /// Reads and writes one .ini file of [sections] and key=value lines. Every write goes to the
    /// file at once; a missing section or key reads as the default.
    /// </summary>
    public class CINI
    {
        public CINI(string iniFile)
        {
            IniFile = iniFile;
        }

        public string IniFile { get; }

        public string ReadValue(string section, string key, string defaultValue = "")
        {
            List<string> lines = ReadLines();
            int index = FindKey(lines, section, key);
            if (index < 0)
            {
                return defaultValue;
            }
            string line = lines[index];
            // FindKey only returns lines whose '=' is past the start, so a value always exists; it
            // is everything after the first '=', trimmed, so "k = a=b " reads as "a=b".
            return line.Substring(line.IndexOf('=') + 1).Trim();
        }

        public void WriteValue(string section, string key, string value)
        {
            List<string> lines = ReadLines();
            int index = FindKey(lines, section, key);
            if (index >= 0)
            {
                // The whole line is rebuilt from the given key, so any spacing or key casing in
                // the file is lost; "Name = x" written as ("name", "y") becomes "name=y".
                lines[index] = key + "=" + value;
            }
            else
            {
                int sectionLine = FindSection(lines, section);
                if (sectionLine < 0)
                {
                    // A section that does not exist yet is appended at the end of the file,
                    // followed by its one key.
                    lines.Add("[" + section + "]");
                    lines.Add(key + "=" + value);
                }
                else
                {
                    // The new key goes after the last line of its section.
                    int insert = sectionLine + 1;
                    while (insert < lines.Count && !lines[insert].Trim().StartsWith("["))
                    {
                        insert++;
                    }
                    // Stepping back over trailing blank lines keeps the blank line that separates
                    // sections: with "[A]", "x=1", "", "[B]", the first loop stops at 3, this one
                    // at 2, and the key lands after "x=1".
                    while (insert > sectionLine + 1 && lines[insert - 1].Trim().Length == 0)
                    {
                        insert--;
                    }
                    lines.Insert(insert, key + "=" + value);
                }
            }
            File.WriteAllLines(IniFile, lines.ToArray(), Encoding.Default);
        }

        /// <summary>
        /// Copies the file to another path, replacing what is there.
        /// </summary>
        public void CopyTo(string destFile)
        {
            File.Copy(IniFile, destFile, true);
        }

        private List<string> ReadLines()
        {
            if (!File.Exists(IniFile))
            {
                return new List<string>();
            }
            return new List<string>(File.ReadAllLines(IniFile, Encoding.Default));
        }

        private static int FindSection(List<string> lines, string section)
        {
            for (int i = 0; i < lines.Count; i++)
            {
                string line = lines[i].Trim();
                // The name between the brackets is trimmed, so "[ Main ]" matches "main". Only the
                // first matching header counts.
                if (line.StartsWith("[") && line.EndsWith("]") &&
                    string.Compare(line.Substring(1, line.Length - 2).Trim(), section, true) == 0)
                {
                    return i;
                }
            }
            return -1;
        }

        private static int FindKey(List<string> lines, string section, string key)
        {
            int start = FindSection(lines, section);
            if (start < 0)
            {
                return -1;
            }
            for (int i = start + 1; i < lines.Count; i++)
            {
                string line = lines[i].Trim();
                // Any line starting with "[" ends the search, even one that is not a well-formed
                // header, so a key with the same name in the next section is never matched.
                if (line.StartsWith("["))
                {
                    break;
                }
                int eq = line.IndexOf('=');
                if (eq > 0 && string.Compare(line.Substring(0, eq).Trim(), key, true) == 0)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
