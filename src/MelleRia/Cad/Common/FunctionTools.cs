/*
 * Path and name helpers for the local work folders held in GlobalData. They join relative paths
 * onto the design or result root, create and copy folders, convert between absolute and relative
 * paths, and check or clean file and layer names. The root-joining helpers expect roots without a
 * trailing separator, which GlobalData.Load ensures by trimming them.
 */
using System;
using System.IO;
using System.Linq;
using MelleRia.Common.Base.DTO;

namespace MelleRia.Cad.Common
{
    /// <summary>
    /// 路径与名称的通用工具
    /// </summary>
    public static class FunctionTools
    {
        /// <summary>
        /// A wider set than InvalidFileNameChars: it adds the semicolon, comma, equals sign and
        /// backtick.
        /// </summary>
        static readonly char[] s_LayerNameInvalidChars = "<>/\\\":;?*|,=`".ToCharArray();

        /// <summary>协同设计目录（设计区、提资区…）下相对路径的本地全路径</summary>
        public static string GetCoDesginLocalPath(string relativePath)
        {
            // Leading separators on the relative part are dropped so that exactly one backslash
            // joins the two; \提资区\a.dwg gives root\提资区\a.dwg, and null gives root\.
            return GlobalData.g_strDesignRootPath + "\\" + (relativePath ?? string.Empty).TrimStart('\\', '/');
        }

        /// <summary>服务器上记录的图纸路径（相对协同设计目录）的本地全路径</summary>
        public static string GetSellaNixLocalPath(this string filePath)
        {
            return GetCoDesginLocalPath(filePath);
        }

        /// <summary>成果目录下相对路径的本地全路径</summary>
        public static string GetResultLocalPath(string relativePath)
        {
            return GlobalData.g_strResultRootPath + "\\" + (relativePath ?? string.Empty).TrimStart('\\', '/');
        }

        /// <summary>建目录（已有时不动）；isFullPath 为 false 时 path 为协同设计目录下的相对路径</summary>
        public static bool CreatFolder(this string path, bool isFullPath = true)
        {
            try
            {
                // Any failure, such as a bad path or a missing permission, is reported only as
                // false.
                Directory.CreateDirectory(isFullPath ? path : GetCoDesginLocalPath(path));
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>把目录 srcDir 中的文件与子目录复制到 destDir（同名覆盖）</summary>
        public static void CopyFileDirToDir(string srcDir, string destDir)
        {
            // Recursive; existing files with the same name are overwritten, and errors propagate
            // to the caller.
            Directory.CreateDirectory(destDir);
            foreach (string file in Directory.GetFiles(srcDir))
                File.Copy(file, Path.Combine(destDir, Path.GetFileName(file)), true);
            foreach (string dir in Directory.GetDirectories(srcDir))
                CopyFileDirToDir(dir, Path.Combine(destDir, Path.GetFileName(dir)));
        }

        static string[] Parts(string path)
        {
            // Normalises slashes and drops empty segments, so doubled separators and a leading /
            // or UNC prefix disappear; GetCalPath restores that prefix.
            return path.Replace('/', '\\').Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>文件 toFile 相对于文件 fromFile 所在目录的路径（如 ..\提资区\a.dwg）</summary>
        public static string GetRelativePath(string fromFile, string toFile)
        {
            string[] from = Parts(Path.GetDirectoryName(fromFile.Replace('/', '\\').Replace('\\', Path.DirectorySeparatorChar)) ?? string.Empty);
            string[] to = Parts(toFile);
            int same = 0;
            while (same < from.Length && same < to.Length - 1 && string.Equals(from[same], to[same], StringComparison.OrdinalIgnoreCase)) same++;
            // With no common leading segment, as with another drive, toFile comes back unchanged.
            if (same == 0) return toFile;
            // From D:\a\b\x.dwg to D:\a\c\y.dwg, two segments match, giving one .. and then
            // c\y.dwg, so the result is ..\c\y.dwg. A target such as D:\a\b\s\y.dwg matches the
            // whole folder and gives .\s\y.dwg.
            var parts = Enumerable.Repeat("..", from.Length - same).Concat(to.Skip(same));
            string rel = string.Join("\\", parts);
            return same == from.Length ? ".\\" + rel : rel;
        }

        /// <summary>相对文件 hostFile 所在目录的路径 relativePath 的全路径</summary>
        public static string GetCalPath(string hostFile, string relativePath)
        {
            // Paths not starting with a dot are taken as already absolute and returned as they
            // are.
            if (!relativePath.StartsWith(".")) return relativePath;
            var parts = Parts(hostFile).ToList();
            parts.RemoveAt(parts.Count - 1);
            foreach (string p in Parts(relativePath))
            {
                // For host D:\a\b\x.dwg and ..\c\y.dwg: x.dwg is dropped, .. drops b, and then c
                // and y.dwg are added, giving D:\a\c\y.dwg. More .. segments than folders makes
                // RemoveAt throw.
                if (p == "..") parts.RemoveAt(parts.Count - 1);
                else if (p != ".") parts.Add(p);
            }
            string root = hostFile.StartsWith("/") ? "/" : hostFile.StartsWith("\\\\") ? "\\\\" : string.Empty;
            return root + string.Join("\\", parts);
        }

        /// <summary>名称中含有文件名不允许的字符</summary>
        public static bool CheckInValidFileName(string name)
        {
            // Null or empty counts as invalid here, unlike CheckSpecialCharacters, which returns
            // false for null.
            return string.IsNullOrEmpty(name) || name.IndexOfAny(StringOperate.InvalidFileNameChars) >= 0;
        }

        /// <summary>名称中含有特殊字符（文件名不允许的字符）</summary>
        public static bool CheckSpecialCharacters(string name)
        {
            return name != null && name.IndexOfAny(StringOperate.InvalidFileNameChars) >= 0;
        }

        /// <summary>去掉名称中文件名不允许的字符；去掉后为空时为 null</summary>
        public static string ReplaceSpecialCharacters(string name)
        {
            if (name == null) return null;
            // " a:b? " becomes "ab"; a name made only of removed characters and spaces gives null.
            string s = new string(name.Where(c => Array.IndexOf(StringOperate.InvalidFileNameChars, c) < 0).ToArray()).Trim();
            return s.Length == 0 ? null : s;
        }

        /// <summary>图层名中含有图层名不允许的字符</summary>
        public static bool LayerNameHasSpecialCharacters(string layerName)
        {
            return layerName != null && layerName.IndexOfAny(s_LayerNameInvalidChars) >= 0;
        }

        /// <summary>枚举值的说明文字</summary>
        public static string GetDescription(Enum value)
        {
            return value.GetDescription();
        }
    }

    /// <summary>
    /// 字符串处理
    /// </summary>
    public static class StringOperate
    {
        /// <summary>Windows 文件名不允许的字符</summary>
        public static readonly char[] InvalidFileNameChars = "\\/:*?\"<>|".ToCharArray();

        /// <summary>把文件名不允许的半角字符换成对应的全角字符</summary>
        public static string InvalidFileNameToSBC(string input)
        {
            if (input == null) return null;
            char[] chars = input.ToCharArray();
            for (int i = 0; i < chars.Length; i++)
                if (Array.IndexOf(InvalidFileNameChars, chars[i]) >= 0) chars[i] = (char)(chars[i] + 0xFEE0);
            return new string(chars);
        }
    }
}
