/*
 * Exercises the shared base library against real files: the INI reader and writer, the settings
 * shipped beside the plug-in, the path and file-name helpers, the in-memory drawing cache, PDF
 * merging and stamping, and folder zipping. Most tests build their inputs in a fresh folder from
 * TempDir, so one run never reads another run's files. The cache test and the GlobalData test
 * depend on process-wide static state.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MelleRia.Cad.Common;
using MelleRia.Common.Base.DTO;
using MelleRia.Common.Base.Tools;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using Xunit;

namespace MelleRia.Cad.PlugIn.Tests
{
    public class BaseLibraryTests
    {
        /// <summary>
        /// Creates a uniquely named folder under the system temp path, named with a GUID in "N"
        /// format (32 hex digits, no dashes), so parallel tests never share files; nothing here
        /// deletes these folders afterwards.
        /// </summary>
        static string TempDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "base-" + System.Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        [Fact]
        public void IniFileWritesAndReadsBackSectionsInOrder()
        {
            string path = Path.Combine(TempDir(), "a.ini");
            // The seed file holds a comment line, an Account section and a FRAMESIZE section with
            // two keys. The test therefore covers overwriting a key, adding a key, adding a new
            // section, and reading untouched entries back.
            File.WriteAllText(path, "; note\n[Account]\nUserName=old\n[FRAMESIZE]\nA0=841*1189\nA1=594*841\n");
            var ini = new IniFile(path);
            ini.IniWriteValue("Account", "UserName", "张三");
            ini.IniWriteValue("Account", "IsSavePassword", "是");
            ini.IniWriteValue("Server", "StorePath", "Store");

            // A second IniFile on the same path shows that the writes reached the file on disk
            // rather than only the first object.
            var again = new IniFile(path);
            // The section and key are given here in lower case, so the lookup must ignore case.
            Assert.Equal("张三", again.IniReadValue("account", "username"));
            Assert.Equal("是", again.IniReadValue("Account", "IsSavePassword"));
            Assert.Equal("Store", again.IniReadValue("Server", "StorePath"));
            // A key that was never written reads back as an empty string, not null.
            Assert.Equal("", again.IniReadValue("Account", "Password"));
            string[] keys, values;
            again.GetAllKeyValues("FRAMESIZE", out keys, out values);
            // GetAllKeyValues fills two parallel arrays, keys and values, in the order the file
            // lists them.
            Assert.Equal(new[] { "A0", "A1" }, keys);
            Assert.Equal(new[] { "841*1189", "594*841" }, values);
        }

        [Fact]
        public void ShippedSettingsAreReadBesideThePlugIn()
        {
            // GlobalData reads its settings from files beside the running plug-in, so these checks
            // fail when the shipped settings are not copied to the test output folder.
            Assert.True(File.Exists(GlobalData.RunEnviRootPath + GlobalData.ClientIniName));
            Assert.Equal("Store", GlobalData.SvrFile.IniReadValue("ServerInfo", "StorePath"));
            Assert.Equal("图号", GlobalData.FrameDefaultAttMge.GetStandardLabel("DrawingCode"));
            Assert.Contains("PDF", GlobalData.PlotFileTypes);
            // The template path ends with a directory separator, so a file name can be appended
            // directly.
            Assert.EndsWith("Template" + Path.DirectorySeparatorChar, GlobalData.g_strDrawingTemplatePath);
            Assert.NotEmpty(LayerTableXmlManager.GetInstance().m_LayerMajorInfo);
        }

        [Fact]
        public void PathAndNameRules()
        {
            string host = @"C:\Design\设计区\建筑\a.dwg", xref = @"C:\Design\提资区\结构\b.dwg";
            // Both paths share C:\Design, so the relative path climbs two folders (建筑, then 设计区)
            // before going down into 提资区\结构; GetCalPath must turn it back into the same absolute
            // path.
            string rel = FunctionTools.GetRelativePath(host, xref);
            Assert.Equal(@"..\..\提资区\结构\b.dwg", rel);
            Assert.Equal(xref, FunctionTools.GetCalPath(host, rel));
            // A file in the host's own folder gives a path starting with ".\", not a bare file
            // name.
            Assert.Equal(@".\b.dwg", FunctionTools.GetRelativePath(host, @"C:\Design\设计区\建筑\b.dwg"));

            Assert.True(FunctionTools.CheckInValidFileName("a/b"));
            Assert.False(FunctionTools.CheckInValidFileName("图纸-01"));
            // Characters not allowed in Windows file names are replaced by their full-width forms
            // rather than dropped, so the name keeps its length.
            Assert.Equal("A：B？＜1＞", StringOperate.InvalidFileNameToSBC("A:B?<1>"));
            // A relative design path is joined onto the design root with a backslash between them.
            Assert.Equal(GlobalData.g_strDesignRootPath + @"\设计区\a.dwg", @"设计区\a.dwg".GetSellaNixLocalPath());
        }

        [Fact]
        public void CacheFindsDrawingsByPathNameAndImportCode()
        {
            // The cache is static, so it is cleared first to drop drawings left by other tests.
            CacheTool.ClearByUserChange();
            var major = new ProjectFolderDTO { ID = "m1", Code = "AR" };
            CacheTool.DrawingAdd(new DrawingInfoDTO { ID = "1", Name = "平面", SelfFolderID = "f1", MajorID = "m1", Code = "AR-IMP-002", FilePath = @"设计区\建筑\平面.dwg", Branch = BranchTypes.设计区 });
            CacheTool.DrawingAdd(new DrawingInfoDTO { ID = "2", Name = "立面", SelfFolderID = "f1", MajorID = "m1", Code = "AR-IMP-010", FilePath = @"设计区\建筑\立面.dwg", Branch = BranchTypes.设计区 });

            // The lookup path uses forward slashes and an upper-case extension, while the cached
            // FilePath is relative and uses backslashes, so DrawingGetByFilePath must match across
            // separator, case and root differences.
            string local = (GlobalData.g_strDesignRootPath + "/设计区/建筑/平面.DWG").Replace('\\', '/');
            Assert.Equal("1", CacheTool.DrawingGetByFilePath(local).ID);
            Assert.Equal("2", CacheTool.DrawingGetByDrawingName("f1", "立面").ID);
            // With both drawings cached this returns drawing 2 (AR-IMP-010); once 立面 is deleted it
            // returns drawing 1 (AR-IMP-002).
            Assert.Equal("2", CacheTool.DrawingGetByIMPCode(major).ID);
            Assert.Equal(2, CacheTool.DrawingGetByFolderID("f1", BranchTypes.设计区).Count);

            CacheTool.DrawingDelete("f1", "立面", BranchTypes.设计区);
            Assert.Equal("1", CacheTool.DrawingGetByIMPCode(major).ID);
            // ClearByUserChange empties the whole cache, so a lookup by ID then gives null.
            CacheTool.ClearByUserChange();
            Assert.Null(CacheTool.DrawingGet("1"));
        }

        [Fact]
        public void PdfsAreMergedAndSigned()
        {
            string dir = TempDir();
            string a = MakePdf(dir, "a.pdf", 1), b = MakePdf(dir, "b.pdf", 2), merged = Path.Combine(dir, "m.pdf");
            // Merging a one-page file and a two-page file must give three pages, so every page of
            // every input is kept.
            new PdfOperate().MergePDFFilesToMultiple(new List<string> { a, b }, merged);
            Assert.Equal(3, PdfReader.Open(merged, PdfDocumentOpenMode.Import).PageCount);

            string bmpPath = Path.Combine(dir, "sign.bmp");
            // A blank 20 by 10 pixel bitmap is enough to serve as the stamped image.
            using (var bmp = new System.Drawing.Bitmap(20, 10)) bmp.Save(bmpPath, System.Drawing.Imaging.ImageFormat.Bmp);
            string signed = Path.Combine(dir, "a_sign.pdf");
            new PdfOperate(420, 297).PdfSign(a, signed, new List<PdfImage> { new PdfImage(bmpPath, 16.5f, 7, 300, 20, 0) },
                new List<PdfText> { new PdfText("2024/01/01", "simhei.ttf", 3, 0, 300, 10, 0) });
            PdfDocument doc = PdfReader.Open(signed, PdfDocumentOpenMode.Import);
            Assert.Equal(1, doc.PageCount);
            // Reading the bytes as ISO-8859-1 (code page 28591) maps each byte to exactly one
            // char, so the raw "/Image" token can be found in binary PDF content without decoding
            // errors.
            Assert.Contains("/Image", File.ReadAllText(signed, System.Text.Encoding.GetEncoding(28591)));
        }

        /// <summary>
        /// Writes a PDF with the given number of blank pages through PdfSharp and returns its path.
        /// </summary>
        static string MakePdf(string dir, string name, int pages)
        {
            string path = Path.Combine(dir, name);
            using (var doc = new PdfDocument())
            {
                for (int i = 0; i < pages; i++) doc.AddPage();
                doc.Save(path);
            }
            return path;
        }

        [Fact]
        public void FolderZipsAndUnzipsToTheSameFiles()
        {
            string dir = TempDir(), src = Path.Combine(dir, "src"), zip = Path.Combine(dir, "x.zip"), dest = Path.Combine(dir, "dest");
            Directory.CreateDirectory(Path.Combine(src, "参照"));
            File.WriteAllText(Path.Combine(src, "a.dwg"), new string('a', 5000));
            File.WriteAllText(Path.Combine(src, "参照", "b.dwg"), "b");
            // The 5000-character file is larger than the 4096-byte buffer, and the sub-folder has
            // a non-ASCII name, so the round trip must keep both multi-buffer content and nested
            // non-ASCII paths.
            ZipFile.FolderToZip(src, zip, 9, 4096);
            ZipFile.ZipToFolder(zip, dest);
            Assert.Equal(new string('a', 5000), File.ReadAllText(Path.Combine(dest, "a.dwg")));
            Assert.Equal("b", File.ReadAllText(Path.Combine(dest, "参照", "b.dwg")));
        }
    }
}
