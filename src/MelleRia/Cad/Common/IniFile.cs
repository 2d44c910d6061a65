/*
 * Reads and writes an INI-style file by rereading the whole file on every call and, for writes,
 * saving all of its lines back. ReadLines decodes the bytes into lines, SectionOf and IsEntry
 * classify each line, and GetAllKeyValues, IniReadValue and IniWriteValue walk those lines while
 * tracking the current section. Section and key names match without regard to case. Lines that are
 * neither headers nor entries, such as comments, are kept untouched when writing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace MelleRia.Cad.Common
{
    /// <summary>
    /// ini 配置文件的读写（[节] 键=值；; 与 # 开头为注释）。文件按 UTF-8 读，不是 UTF-8 时按 GBK 读；写回为 UTF-8。
    /// </summary>
    public class IniFile
    {
        /// <summary>
        /// Read on every call, so changing it points later reads and writes at another file;
        /// nothing from the file is cached.
        /// </summary>
        public string path;

        public IniFile(string iniPath)
        {
            path = iniPath;
        }

        static Encoding Gbk()
        {
            // Falls back to Encoding.Default when code page 936 can't be created on this runtime.
            try { return Encoding.GetEncoding(936); }
            catch (Exception) { return Encoding.Default; }
        }

        List<string> ReadLines()
        {
            var lines = new List<string>();
            // A missing file reads as no lines, so reads return nothing and a write creates the
            // file.
            if (!File.Exists(path)) return lines;
            byte[] bytes = File.ReadAllBytes(path);
            string text;
            // The decoder is built to throw on invalid bytes, so any non-UTF-8 content lands in
            // the catch and is decoded again with Gbk().
            try { text = new UTF8Encoding(false, true).GetString(bytes); }
            catch (DecoderFallbackException) { text = Gbk().GetString(bytes); }
            // GetString keeps a byte order mark as U+FEFF; dropping it lets a header on the first
            // line be recognised.
            if (text.Length > 0 && text[0] == '\uFEFF') text = text.Substring(1);
            using (var reader = new StringReader(text))
            {
                string line;
                while ((line = reader.ReadLine()) != null) lines.Add(line);
            }
            return lines;
        }

        static string SectionOf(string line)
        {
            string t = line.Trim();
            // "[ A ]" gives "A" and "[]" gives an empty name; null means the line is not a header.
            return t.StartsWith("[") && t.EndsWith("]") ? t.Substring(1, t.Length - 2).Trim() : null;
        }

        static bool IsEntry(string line, out string key, out string value)
        {
            key = value = null;
            string t = line.Trim();
            int eq = t.IndexOf('=');
            // eq <= 0 rejects lines with no '=' and lines starting with '='. Only the first '='
            // splits, so "a = b=c" gives key "a" and value "b=c".
            if (t.Length == 0 || t[0] == ';' || t[0] == '#' || eq <= 0) return false;
            key = t.Substring(0, eq).Trim();
            value = t.Substring(eq + 1).Trim();
            return true;
        }

        /// <summary>节中全部键和值（按文件中的顺序）</summary>
        public void GetAllKeyValues(string section, out string[] keys, out string[] values)
        {
            var ks = new List<string>();
            var vs = new List<string>();
            string cur = null;
            // Lines before the first header have a null current section, so passing a null section
            // returns those keys. Duplicate keys all appear, in file order.
            foreach (string line in ReadLines())
            {
                string s = SectionOf(line);
                if (s != null) { cur = s; continue; }
                string k, v;
                if (string.Equals(cur, section, StringComparison.OrdinalIgnoreCase) && IsEntry(line, out k, out v))
                {
                    ks.Add(k);
                    vs.Add(v);
                }
            }
            keys = ks.ToArray();
            values = vs.ToArray();
        }

        /// <summary>读一个值，没有时为空串</summary>
        public string IniReadValue(string section, string key)
        {
            string[] keys, values;
            GetAllKeyValues(section, out keys, out values);
            // With duplicate keys the first one wins.
            int i = Array.FindIndex(keys, k => string.Equals(k, key, StringComparison.OrdinalIgnoreCase));
            return i < 0 ? string.Empty : values[i];
        }

        /// <summary>写一个值：改已有的键，或加到节末（节不存在时加在文件末）</summary>
        public void IniWriteValue(string section, string key, string value)
        {
            List<string> lines = ReadLines();
            string cur = null;
            int lastOfSection = -1;
            for (int i = 0; i < lines.Count; i++)
            {
                string s = SectionOf(lines[i]);
                // A matching header is recorded so that a new key can go straight after it when
                // the section has no entries yet.
                if (s != null) { cur = s; if (string.Equals(s, section, StringComparison.OrdinalIgnoreCase)) lastOfSection = i; continue; }
                if (!string.Equals(cur, section, StringComparison.OrdinalIgnoreCase)) continue;
                string k, v;
                if (IsEntry(lines[i], out k, out v))
                {
                    if (string.Equals(k, key, StringComparison.OrdinalIgnoreCase))
                    {
                        // Only the first matching key is rewritten, and the line is rebuilt as
                        // "key=value", dropping its old spacing.
                        lines[i] = key + "=" + value;
                        Save(lines);
                        return;
                    }
                    // Tracks the last entry rather than the last line, so comments or blanks
                    // trailing the section stay below the inserted key.
                    lastOfSection = i;
                }
            }
            if (lastOfSection < 0)
            {
                lines.Add("[" + section + "]");
                lines.Add(key + "=" + value);
            }
            else lines.Insert(lastOfSection + 1, key + "=" + value);
            Save(lines);
        }

        void Save(List<string> lines)
        {
            // GetFullPath makes a bare file name resolve to a real directory before
            // CreateDirectory.
            string dir = Path.GetDirectoryName(Path.GetFullPath(path));
            Directory.CreateDirectory(dir);
            // Always written as UTF-8 without BOM, so a file read through the fallback encoding is
            // converted on its first write.
            File.WriteAllText(path, string.Join(Environment.NewLine, lines) + Environment.NewLine, new UTF8Encoding(false));
        }
    }
}
