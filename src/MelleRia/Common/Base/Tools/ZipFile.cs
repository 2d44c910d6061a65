/*
 * Packs every file under a folder into a zip archive and unpacks such archives back into a folder,
 * writing and parsing the zip headers by hand and using DeflateStream only for the payload.
 * FolderToZip writes each local header and its data straight to the output file, keeps the
 * matching central-directory record in a memory buffer, and then appends that buffer and the end
 * record. Crc32 reads the table built once at type load to fill each entry's checksum. ZipToFolder
 * loads the whole archive, finds the end record by scanning backwards, and walks the central
 * directory to find each entry's data. CadLogger appends timestamped lines to a per-day log file
 * under the temp folder.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace MelleRia.Common.Base.Tools
{
    /// <summary>
    /// 目录与 zip 文件的互转（zip 格式，Deflate 压缩）
    /// </summary>
    public static class ZipFile
    {
        /// <summary>
        /// Built once when the type is first used and only read afterwards, so concurrent Crc32
        /// calls share it without writes.
        /// </summary>
        static readonly uint[] s_Crc = MakeCrcTable();

        static uint[] MakeCrcTable()
        {
            var t = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                // Eight reflected shift-and-xor rounds with the standard CRC-32 polynomial, so
                // t[n] is the remainder for the single byte n and Crc32 can then work one byte per
                // lookup.
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
                t[n] = c;
            }
            return t;
        }

        static uint Crc32(byte[] data)
        {
            // Preset to all ones and inverted at the end, as CRC-32 requires; an empty array
            // therefore returns 0xFFFFFFFF ^ 0xFFFFFFFF = 0.
            uint c = 0xFFFFFFFF;
            foreach (byte b in data) c = s_Crc[(c ^ b) & 0xFF] ^ (c >> 8);
            return c ^ 0xFFFFFFFF;
        }

        /// <summary>把目录 folder 下的全部文件（含子目录）压成 zipPath；level 0 为不压缩，bufferSize 不用</summary>
        public static void FolderToZip(string folder, string zipPath, int level = 9, int bufferSize = 4096)
        {
            // Forces exactly one trailing separator so Substring below removes the root and its
            // separator, e.g. root C:\data\ and file C:\data\sub\a.txt give the entry name
            // sub/a.txt.
            string root = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            // Central records can only be written after all file data, so they build up here and
            // are copied out at the end; count becomes the entry total in the end record.
            var central = new MemoryStream();
            var cw = new BinaryWriter(central);
            int count = 0;
            using (var w = new BinaryWriter(File.Create(zipPath)))
            {
                // Only files are listed, so empty subfolders produce no entries.
                foreach (string file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
                {
                    byte[] name = Encoding.UTF8.GetBytes(Path.GetFullPath(file).Substring(root.Length).Replace('\\', '/'));
                    byte[] data = File.ReadAllBytes(file);
                    byte[] packed = data;
                    ushort method = 0;
                    if (level != 0)
                    {
                        var ms = new MemoryStream();
                        // leaveOpen is true so ms can still be read after the DeflateStream is
                        // disposed, and disposing it first flushes the final compressed block into
                        // ms.
                        using (var d = new DeflateStream(ms, CompressionMode.Compress, true)) d.Write(data, 0, data.Length);
                        packed = ms.ToArray();
                        method = 8;
                    }
                    // The checksum covers the uncompressed bytes; offset is where this entry's
                    // local header starts, and the central record stores it so a reader can find
                    // the entry.
                    uint crc = Crc32(data), offset = (uint)w.BaseStream.Position;
                    // Local header: signature, version 20, flag 0x800 (UTF-8 name), method 0
                    // stored or 8 deflated, zero time and date, then CRC, packed and original
                    // sizes, name length and no extra field.
                    w.Write(0x04034b50u); w.Write((ushort)20); w.Write((ushort)0x800); w.Write(method); w.Write(0u);
                    w.Write(crc); w.Write((uint)packed.Length); w.Write((uint)data.Length); w.Write((ushort)name.Length); w.Write((ushort)0);
                    w.Write(name); w.Write(packed);
                    // Central record repeats the local fields and adds version-made-by, zero
                    // comment, disk, and attribute fields, the local header offset, and the name.
                    cw.Write(0x02014b50u); cw.Write((ushort)20); cw.Write((ushort)20); cw.Write((ushort)0x800); cw.Write(method); cw.Write(0u);
                    cw.Write(crc); cw.Write((uint)packed.Length); cw.Write((uint)data.Length); cw.Write((ushort)name.Length);
                    cw.Write((ushort)0); cw.Write((ushort)0); cw.Write((ushort)0); cw.Write((ushort)0); cw.Write(0u); cw.Write(offset); cw.Write(name);
                    count++;
                }
                // Position after the last payload, written into the end record as the start of the
                // central directory.
                uint dirOffset = (uint)w.BaseStream.Position;
                w.Write(central.ToArray());
                // End record: disk numbers 0, this-disk and total entry counts (both count,
                // 16-bit), central directory size and offset (32-bit), and zero comment length.
                w.Write(0x06054b50u); w.Write((ushort)0); w.Write((ushort)0); w.Write((ushort)count); w.Write((ushort)count);
                w.Write((uint)central.Length); w.Write(dirOffset); w.Write((ushort)0);
            }
        }

        /// <summary>把 zipPath 解到目录 folder（同名覆盖）</summary>
        public static void ZipToFolder(string zipPath, string folder, int bufferSize = 4096)
        {
            // The whole archive is held in memory; every offset below indexes this array.
            byte[] zip = File.ReadAllBytes(zipPath);
            // 22 is the size of an end record with no comment, so the backward scan starts at the
            // latest place one can begin; an archive shorter than 22 bytes starts negative and
            // fails at once.
            int end = zip.Length - 22;
            while (end >= 0 && BitConverter.ToUInt32(zip, end) != 0x06054b50) end--;
            if (end < 0) throw new InvalidDataException(zipPath + " 不是 zip 文件");
            // Offset 10 holds the total entry count and offset 16 the central directory start,
            // which p then walks entry by entry.
            int count = BitConverter.ToUInt16(zip, end + 10), p = (int)BitConverter.ToUInt32(zip, end + 16);
            Directory.CreateDirectory(folder);
            for (int i = 0; i < count; i++)
            {
                // Central record fields at fixed offsets: flags +8, method +10, compressed size
                // +20, name/extra/comment lengths +28/+30/+32, local header offset +42, name from
                // +46.
                ushort flags = BitConverter.ToUInt16(zip, p + 8), method = BitConverter.ToUInt16(zip, p + 10);
                int packedSize = (int)BitConverter.ToUInt32(zip, p + 20), nameLen = BitConverter.ToUInt16(zip, p + 28);
                int extraLen = BitConverter.ToUInt16(zip, p + 30), commentLen = BitConverter.ToUInt16(zip, p + 32);
                int local = (int)BitConverter.ToUInt32(zip, p + 42);
                // Names flagged 0x800, as FolderToZip writes them, are read as UTF-8; any other
                // name uses the system default encoding.
                string name = ((flags & 0x800) != 0 ? Encoding.UTF8 : Encoding.Default).GetString(zip, p + 46, nameLen);
                // Moves p past the variable-length tail so it lands on the next central record.
                p += 46 + nameLen + extraLen + commentLen;
                string target = Path.Combine(folder, name.Replace('\\', '/').Replace('/', Path.DirectorySeparatorChar));
                // A name ending in a slash is a folder entry: only the directory is created and no
                // data is read.
                if (name.EndsWith("/") || name.EndsWith("\\")) { Directory.CreateDirectory(target); continue; }
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                // The data start uses the local header's own name and extra lengths (+26, +28),
                // which can differ from those in the central record; e.g. local at 0 with a 9-byte
                // name and no extra gives 39.
                int dataStart = local + 30 + BitConverter.ToUInt16(zip, local + 26) + BitConverter.ToUInt16(zip, local + 28);
                using (FileStream f = File.Create(target))
                {
                    // Method 0 copies the stored bytes; any other method value is inflated through
                    // DeflateStream over the packed slice.
                    if (method == 0) f.Write(zip, dataStart, packedSize);
                    else
                        using (var d = new DeflateStream(new MemoryStream(zip, dataStart, packedSize), CompressionMode.Decompress))
                            d.CopyTo(f);
                }
            }
        }
    }

    /// <summary>
    /// 插件日志：按日写到本机临时目录下的日志文件
    /// </summary>
    public static class CadLogger
    {
        /// <summary>
        /// One file per calendar day, named with the yyyyMMdd pattern, in a fixed subfolder of the
        /// user's temp directory.
        /// </summary>
        public static string GetLogPath()
        {
            return Path.Combine(Path.GetTempPath(), "MelleRiaCADLog", System.DateTime.Now.ToString("yyyyMMdd") + ".log");
        }

        public static void WriteLog(string message)
        {
            string path = GetLogPath();
            // The folder is created first because AppendAllText does not create missing
            // directories; it creates the file itself when absent.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.AppendAllText(path, System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ") + message + System.Environment.NewLine);
        }
    }
}
