/*
 * Finds text styles in a DWG whose SHX or font files can't be found, and repairs them either with
 * fixed SHX defaults or with choices the user makes in a modeless dialog. The constructor lists
 * the .ttf and .ttc files in the Windows fonts folder. CheckAndReplace fills the static font
 * lists, collects the styles with missing fonts into textStyleInfs, and opens the ReplaceFont
 * form. From then on the form's event handlers drive everything: they edit those entries, save
 * them to TextStyleSet.xml, or write them into the drawing, optionally falling back to entries
 * saved earlier. Each DWG pass works either on the document already open, under a lock, or on a
 * side database read from the file, and saves over the same path.
 */
using MelleRia.Cad.ResourceDialog;
using System;
using System.Collections.Generic;
using System.Drawing.Text;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using Application = ZwSoft.ZwCAD.ApplicationServices.Application;

namespace MelleRia.Cad.PlugIn
{

    public class CheckReplaceFonts
    {
        /// <summary>
        /// These three lists are static, so fonts scanned by one instance stay visible to every
        /// later instance. The Count checks elsewhere decide whether to scan again.
        /// </summary>
        public static List<FontInf> windowsFontInfs = new List<FontInf>();//windows字体信息
        public static List<FontInf> cadFontsInfs = new List<FontInf>();//CAD字体信息
        public static List<FontInf> cadBigFontInfs = new List<FontInf>();//CAD 大字体信息
        /// <summary>
        /// Holds one entry per style with a missing font, filled by GetTextStyleInfs. The dialog's
        /// list box, the combo-box handlers, CheckUserSet, BtnSave_Click and BtnReplace_Click all
        /// read and change these same entries, looked up by style name.
        /// </summary>
        private List<TextStyleInf> textStyleInfs = new List<TextStyleInf>();
        private string folderFullName = "";
        /// <summary>
        /// This is the raw list of font files from the constructor. GetFontFileName searches it to
        /// map a family name back to its file.
        /// </summary>
        List<FileInfo> windowsFileInfs = new List<FileInfo>();
        string dwgFileName = "";
        /// <summary>
        /// The path of the XML file that stores the replacement choices, set in the constructor.
        /// BtnSave_Click writes it; StartReplaceIsLoadFontFile and GetSaveXmlPathTextStyleInf read
        /// it.
        /// </summary>
        string saveXmlPath = "";
        /// <summary>
        /// These names fix the XML layout: a root element carrying a LoadFont attribute of "1" or
        /// "0", and one TextStyle element per style, with a child element for each TextStyleInf
        /// property.
        /// </summary>
        string nodeName = "TextStyle";
        string rootName = "Root";
        string loadFontFileAttributeName = "LoadFont";
        /// <summary>
        /// The dialog created by ShowDialog. It is null until then, and every event handler below
        /// assumes it exists.
        /// </summary>
        ReplaceFont m_ReplaceFont = null;
        public CheckReplaceFonts(string dwgFileName)
        {
            // The path is only stored here; each public method checks that the file exists before
            // using it.
            this.dwgFileName = dwgFileName;
            // The XML file sits in the process's current working directory, not beside the DWG, so
            // which file is used depends on that directory at construction time.
            saveXmlPath = System.Environment.CurrentDirectory + @"\" + "TextStyleSet.xml";
            // The fonts folder is built from the windir environment variable, for example
            // C:\Windows\fonts.
            folderFullName = System.Environment.GetEnvironmentVariable("windir") + @"\fonts";
            DirectoryInfo di = new DirectoryInfo(folderFullName);
            // Both .ttf and .ttc files are collected; .ttc collections can hold several families,
            // which GetFontName handles separately.
            windowsFileInfs = di.GetFiles("*.ttf").ToList();
            List<FileInfo> fis = di.GetFiles("*.ttc").ToList();
            if (fis.Count > 0)
            {
                windowsFileInfs.AddRange(fis);
            }

        }

        /// <summary>
        /// 检查dwg文件中文字样式的字体是否丢失
        /// </summary>
        /// <returns>true 文字样式的字体都存在，不需要替换字体；false文字样式字体丢失,需要替换字体。</returns>
        public bool CheckFont()
        {
            try
            {
                // A missing or empty path counts as "fonts not all present", the same false that a
                // lost font gives.
                if (string.IsNullOrEmpty(dwgFileName) || !File.Exists(dwgFileName))
                {
                    return false;
                }
                // Only the SHX lists are filled here. Windows fonts are matched only if
                // windowsFontInfs was filled earlier, for example by CheckAndReplace; otherwise a
                // style naming a .ttf file is reported lost.
                if (cadFontsInfs.Count == 0 || cadBigFontInfs.Count == 0)
                {
                    GetCadFonts();
                }
                bool isLostFont = false;
                // A non-null result is used as the already-open document; a null one means the
                // file is read into a side database instead.
                var doc = CADBase.IsDwgOpen(dwgFileName);
                if (doc == null)
                {
                    // The arguments false, true create an empty database with no default drawing
                    // and no document attached, ready for ReadDwgFile.
                    using (Database db = new Database(false, true))
                    {
                        db.ReadDwgFile(dwgFileName, FileShare.ReadWrite, true, string.Empty);
                        // CloseInput(true) loads every object into memory and releases the file,
                        // so the same path can be overwritten later.
                        db.CloseInput(true);
                        using (Transaction t = db.TransactionManager.StartTransaction())
                        {
                            var tb = t.GetObject(db.TextStyleTableId, OpenMode.ForRead) as TextStyleTable;
                            foreach (ObjectId id in tb)
                            {
                                var record = t.GetObject(id, OpenMode.ForRead) as TextStyleTableRecord;
                                if (string.IsNullOrEmpty(record.Name)) continue;
                                // Styles with a TrueType typeface set are skipped, so only SHX and
                                // file-based styles are checked.
                                if (!string.IsNullOrEmpty(record.Font.TypeFace)) continue;

                                // The loop does not stop at the first missing font; it only sets
                                // the flag, so every record is still read.
                                if (CheckFontNameIsLost(record.FileName) || CheckBigFontFileNameIsLost(record.BigFontFileName))
                                {
                                    isLostFont = true;
                                }
                            }
                        }
                    }
                    // The result is true only when no record among those checked had a lost font
                    // or big font.
                    if (isLostFont) return false;
                }
                else
                {
                    // Reading the open document's database needs no document lock, unlike the
                    // writes in ReplaceFont.
                    using (Transaction t = doc.Database.TransactionManager.StartTransaction())
                    {
                        var tb = t.GetObject(doc.Database.TextStyleTableId, OpenMode.ForRead) as TextStyleTable;
                        foreach (ObjectId id in tb)
                        {
                            var record = t.GetObject(id, OpenMode.ForRead) as TextStyleTableRecord;
                            if (string.IsNullOrEmpty(record.Name)) continue;
                            if (!string.IsNullOrEmpty(record.Font.TypeFace)) continue;
                            if (CheckFontNameIsLost(record.FileName) || CheckBigFontFileNameIsLost(record.BigFontFileName))
                            {
                                isLostFont = true;
                            }
                        }
                    }
                    if (isLostFont)
                    {
                        return false;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show("CheckFont：" + ex.Message);
                return false;
            }

        }


        /// <summary>
        /// Replaces every missing font without asking: each affected style gets txt.shx as its font
        /// and gbcbig.shx as its big font, and the drawing is saved over its own file. The method
        /// returns true after a save, and false on a missing file or on any exception, which it
        /// also shows in a message box.
        /// </summary>
        public bool ReplaceFont()
        {
            try
            {
                if (string.IsNullOrEmpty(dwgFileName) || !File.Exists(dwgFileName))
                {
                    return false;
                }
                // The lost checks depend on the SHX lists, so these are scanned first if either is
                // empty. Windows fonts are not scanned here.
                if (cadFontsInfs.Count == 0 || cadBigFontInfs.Count == 0)
                {
                    GetCadFonts();
                }
                bool isLostFont = false;
                var doc = CADBase.IsDwgOpen(dwgFileName);
                if (doc == null)
                {
                    using (Database db = new Database(false, true))
                    {
                        db.ReadDwgFile(dwgFileName, FileShare.ReadWrite, true, string.Empty);
                        db.CloseInput(true);

                        using (Transaction t = db.TransactionManager.StartTransaction())
                        {
                            var tb = t.GetObject(db.TextStyleTableId, OpenMode.ForRead) as TextStyleTable;
                            foreach (ObjectId id in tb)
                            {
                                var record = t.GetObject(id, OpenMode.ForRead) as TextStyleTableRecord;
                                if (string.IsNullOrEmpty(record.Name)) continue;
                                if (!string.IsNullOrEmpty(record.Font.TypeFace)) continue;

                                // A style counts as lost when either its font or its big font is
                                // missing. Both names are then replaced, so a style that had no
                                // big font gets gbcbig.shx too.
                                if (CheckFontNameIsLost(record.FileName) || CheckBigFontFileNameIsLost(record.BigFontFileName))
                                {
                                    // The record was opened for read; UpgradeOpen makes it
                                    // writable inside the same transaction, and DowngradeOpen
                                    // returns it to read.
                                    record.UpgradeOpen();
                                    record.FileName = "txt.shx";
                                    record.BigFontFileName = "gbcbig.shx";
                                    record.DowngradeOpen();
                                }
                            }
                            // Without Commit the changed records would be rolled back when the
                            // transaction is disposed, and SaveAs would write the unchanged
                            // styles.
                            t.Commit();
                        }
                        // The file is overwritten in place in the DwgVersion.AC1027 format.
                        // BtnReplace_Click saves in AC1021 instead.
                        db.SaveAs(dwgFileName, true, DwgVersion.AC1027, db.SecurityParameters);
                    }
                }
                else
                {
                    // Changing an open document's database from outside a command requires the
                    // document lock; it is held for the whole edit and save.
                    using (doc.LockDocument())
                    {
                        using (Transaction t = doc.Database.TransactionManager.StartTransaction())
                        {
                            var tb = t.GetObject(doc.Database.TextStyleTableId, OpenMode.ForRead) as TextStyleTable;
                            foreach (ObjectId id in tb)
                            {
                                var record = t.GetObject(id, OpenMode.ForRead) as TextStyleTableRecord;
                                if (string.IsNullOrEmpty(record.Name)) continue;
                                if (!string.IsNullOrEmpty(record.Font.TypeFace)) continue;

                                if (CheckFontNameIsLost(record.FileName) || CheckBigFontFileNameIsLost(record.BigFontFileName))
                                {
                                    record.UpgradeOpen();
                                    record.FileName = "txt.shx";
                                    record.BigFontFileName = "gbcbig.shx";
                                    record.DowngradeOpen();
                                }
                            }
                            t.Commit();
                        }
                        // The save runs while the lock is held. It writes the open document's
                        // database over its own file.
                        doc.Database.SaveAs(dwgFileName, true, DwgVersion.AC1027, doc.Database.SecurityParameters);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show("ReplaceFont：" + ex.Message);
                return false;
            }
        }




        /// <summary>
        /// Runs the whole interactive flow: it fills the font lists when needed, finds the styles
        /// with missing fonts, and shows the dialog only if at least one was found. The dialog is
        /// modeless, so this method returns while the form is still open.
        /// </summary>
        public void CheckAndReplace()
        {
            try
            {
                //查找当前计算机的字体与cad字体信息
                bool isGetFont = false;
                // The lists are scanned again if any is empty, or, when all are filled, if the
                // saved XML has LoadFont unset or not equal to "0". A missing XML file also counts
                // as a request to scan.
                if (windowsFontInfs.Count == 0 || cadFontsInfs.Count == 0 || cadBigFontInfs.Count == 0)
                {
                    isGetFont = true;
                }
                if (!isGetFont)
                {
                    // StartReplaceIsLoadFontFile returns true by default, so a fresh setup with no
                    // XML file always rescans.
                    isGetFont = StartReplaceIsLoadFontFile();
                }
                if (isGetFont)
                {
                    // GetWindowsFonts and GetCadFonts add to the static lists without clearing
                    // them first.
                    GetWindowsFonts();
                    GetCadFonts();
                }

                //检查dwg文件中的样式字体是否丢失
                GetTextStyleInfs();
                //显示提示框
                if (textStyleInfs.Count > 0)
                {
                    // Without styles to list the dialog never opens; M_ReplaceFont_Load relies on
                    // this when it selects index 0.
                    ShowDialog();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }



        /// <summary>
        /// 获取字体样式信息
        /// </summary>
        private void GetTextStyleInfs()
        {
            // Unlike CheckFont, this always reads the file from disk into a side database, even
            // when the drawing is open, so unsaved changes in an open document are not seen.
            if (string.IsNullOrEmpty(dwgFileName) || !File.Exists(dwgFileName))
            {
                return;
            }
            using (Database db = new Database(false, true))
            {
                db.ReadDwgFile(dwgFileName, FileShare.ReadWrite, true, "");
                db.CloseInput(true);
                using (Transaction t = db.TransactionManager.StartTransaction())
                {
                    var tb = t.GetObject(db.TextStyleTableId, OpenMode.ForRead) as TextStyleTable;
                    foreach (ObjectId id in tb)
                    {
                        var record = t.GetObject(id, OpenMode.ForRead) as TextStyleTableRecord;
                        if (string.IsNullOrEmpty(record.Name)) continue;

                        // Like CheckFont, styles that set a TrueType typeface are skipped.
                        if (!string.IsNullOrEmpty(record.Font.TypeFace)) continue;
                        if (CheckFontNameIsLost(record.FileName) || CheckBigFontFileNameIsLost(record.BigFontFileName))
                        {
                            TextStyleInf tsInf = new TextStyleInf();
                            tsInf.StyleName = record.Name;
                            tsInf.OldFontName = record.FileName;
                            tsInf.OldBigFontName = record.BigFontFileName;
                            // Each "new" value starts as the old value, so a style the user never
                            // touches keeps its missing font name. CheckUserSet then reports it as
                            // lost.
                            tsInf.NewFontName = record.FileName;
                            tsInf.NewFontStyle = "";
                            tsInf.NewBigFontName = record.BigFontFileName;
                            // UseBigFont is stored as the string "1" or "0", the form the XML file
                            // uses, and it is set to "1" only when the style already had a big
                            // font.
                            if (!string.IsNullOrEmpty(tsInf.NewBigFontName))
                            {
                                tsInf.UseBigFont = "1";
                            }
                            else
                            {
                                tsInf.UseBigFont = "0";
                            }
                            textStyleInfs.Add(tsInf);
                        }
                    }
                    // Nothing is changed in this transaction; Commit just ends it normally before
                    // the side database is disposed.
                    t.Commit();
                }
            }
        }

        /// <summary>
        /// 检查文字样式中使用的字体是否在系统或cad字体中存在
        /// </summary>
        /// <param name="fontName"></param>
        /// <returns></returns>
        private bool CheckFontNameIsLost(string fontName)
        {
            bool isLost = false;
            // Treating an empty name as lost makes a style with no font file count as missing. It
            // also makes CheckUserSet reject an empty or unset new font name.
            if (string.IsNullOrEmpty(fontName))
            {
                return true;
            }
            // A name counts as present when a Windows font file name equals it, with or without
            // the ".TTF" or ".TTC" extension, ignoring case. So "simsun" matches "simsun.ttc".
            var wFis = windowsFontInfs.Where(item => item.Name.ToUpper().Equals(fontName.ToUpper())
             || item.Name.ToUpper().Equals(fontName.ToUpper() + ".TTF")
             || item.Name.ToUpper().Equals(fontName.ToUpper() + ".TTC"));
            // A Windows match ends the check before the SHX list is searched. Windows entries are
            // file names such as "simhei.ttf" produced by GetWindowsFonts.
            if (wFis != null && wFis.Count() > 0)
            {
                return false;
            }
            // SHX fonts must match a file name exactly, with or without the ".SHX" extension,
            // ignoring case.
            var fis = cadFontsInfs.Where(item => item.Name.ToUpper().Equals(fontName.ToUpper()) || item.Name.ToUpper().Equals(fontName.ToUpper() + ".SHX"));
            // For example, "txt" matches an SHX entry named "txt.shx". "txt.shx.shx" or a partial
            // name such as "tx" matches nothing and counts as lost.
            if (fis == null || fis.Count() == 0)
            {
                isLost = true;
            }
            return isLost;
        }
        /// <summary>
        /// 检查文字样式中使用的大字体是否在cad大字体中存在
        /// </summary>
        /// <param name="bigFontFileName"></param>
        /// <returns></returns>
        private bool CheckBigFontFileNameIsLost(string bigFontFileName)
        {
            bool isLost = false;
            // An empty big font is not lost, the opposite of CheckFontNameIsLost, because a style
            // may have no big font at all.
            if (string.IsNullOrEmpty(bigFontFileName))
            {
                return isLost;
            }
            // Only the big-font list is searched, so a plain SHX font given as a big font counts
            // as lost.
            var fis = cadBigFontInfs.Where(item => item.Name.ToUpper().Equals(bigFontFileName.ToUpper()) || item.Name.ToUpper().Equals(bigFontFileName.ToUpper() + ".SHX"));
            if (fis == null || fis.Count() == 0)
            {
                isLost = true;
            }
            return isLost;
        }
        /// <summary>
        /// 获取windows字体集合
        /// </summary>
        private void GetWindowsFonts()
        {

            // Each installed family name is mapped back to a file. An entry is added only when a
            // file is found, so families whose files are outside the fonts folder are left out.
            System.Drawing.Text.InstalledFontCollection fonts = new InstalledFontCollection();
            string fileName = "";
            foreach (var f in fonts.Families)
            {
                if (f.Name == "")
                {
                    continue;
                }
                fileName = "";
                // GetFontFileName opens every listed font file until it finds a match, so this
                // loop loads the font files many times over.
                string fontFileName = GetFontFileName(f.Name);
                if (!string.IsNullOrEmpty(fontFileName))
                {
                    FileInfo dest = new FileInfo(fontFileName);
                    if (dest.Exists)
                    {
                        // Name becomes the bare file name, for example "simsun.ttc", which is what
                        // CheckFontNameIsLost compares against; ShowName keeps the family name
                        // shown in the combo box.
                        fileName = dest.Name;
                    }
                    if (string.IsNullOrEmpty(fileName))
                    {
                        // This keeps the family name when the file found earlier no longer exists
                        // on disk.
                        fileName = f.Name;
                    }
                }
                if (!string.IsNullOrEmpty(fileName) && !string.IsNullOrEmpty(fontFileName))
                {
                    FontInf fInf = new FontInf
                    {
                        Name = fileName,
                        Path = fontFileName,
                        ShowName = f.Name
                    };
                    windowsFontInfs.Add(fInf);
                }

            }
            fonts.Dispose();
        }

        /// <summary>
        /// 通过系统ttf/ttc字体文件中的字体名字查找字体文件路径
        /// </summary>
        /// <param name="fontName"></param>
        /// <returns></returns>
        private string GetFontFileName(string fontName)
        {
            // Returns the full path of the first file whose font family is fontName, or "" when
            // none matches.
            string fileName = "";

            List<string> names = new List<string>();
            foreach (var item in windowsFileInfs)
            {
                if (item.Exists)
                {
                    // The name GetFontName returns is non-empty only for single-family files, and
                    // names is filled only for multi-family files. The two checks together cover
                    // both kinds of file.
                    if (fontName == GetFontName(item.FullName, out names))
                    {
                        fileName = item.FullName;
                        break;
                    }
                    // names is replaced on every GetFontName call, so this tests only the file
                    // just opened.
                    if (names.IndexOf(fontName) >= 0)
                    {
                        fileName = item.FullName;
                        break;
                    }
                }
            }
            return fileName;
        }
        /// <summary>
        /// 获取字体名称
        /// </summary>
        /// <param name="fontfilename"></param>
        /// <returns></returns>
        private static string GetFontName(string fontfilename, out List<string> names)
        {
            // names stays empty unless the file holds more than one family.
            names = new List<string>();
            // The collection is disposed on return, releasing the font file loaded here.
            using (PrivateFontCollection pfc = new PrivateFontCollection())
            {
                // The extension test matches only all-lowercase or all-uppercase extensions, so a
                // file ending in ".Ttf" is never loaded and yields no families.
                if (fontfilename.EndsWith(".ttf") || fontfilename.EndsWith(".TTF") || fontfilename.EndsWith(".ttc") || fontfilename.EndsWith(".TTC"))
                {
                    pfc.AddFontFile(fontfilename);
                }
                // One family: its name is the result and names stays empty.
                if (pfc.Families.Length == 1)
                {
                    return pfc.Families[0].Name;
                }
                else if (pfc.Families.Length > 1)
                {
                    // Several families, as in a .ttc collection: all non-empty names go to names
                    // and the return value is "".
                    foreach (var item in pfc.Families)
                    {
                        if (!string.IsNullOrEmpty(item.Name))
                        {
                            names.Add(item.Name);
                        }
                    }
                }
                // This is also reached when nothing was loaded, giving "" and an empty list.
                return "";
            }
        }

        /// <summary>
        /// 获取cad字体集合
        /// </summary>
        private void GetCadFonts()
        {
            // ACADPREFIX holds the support search paths joined by semicolons, for example
            // "C:\CAD\Support;C:\CAD\Fonts;". The trailing empty piece is skipped below.
            var acadpre = Application.GetSystemVariable("acadprefix");
            string pVper = Application.GetSystemVariable("acadver").ToString();
            string pCP = acadpre.ToString();
            List<string> cps = pCP.Split(';').ToList();
            foreach (string s in cps)
            {
                if (string.IsNullOrEmpty(s))
                {
                    continue;
                }
                DirectoryInfo dir = new DirectoryInfo(s);
                if (!dir.Exists)
                {
                    continue;
                }
                // Only the top level of each support folder is searched, not its subfolders.
                FileInfo[] filenames = dir.GetFiles("*.shx");
                foreach (FileInfo f in filenames)
                {
                    FontInf fontinf = new FontInf
                    {
                        Name = f.Name,
                        ShowName = f.Name,
                        Path = f.FullName
                    };
                    // Each SHX file goes to exactly one list according to its header, so a file
                    // found on two support paths is added twice to the same list.
                    if (IsBigFontName(fontinf.Path))
                    {
                        //大字体
                        cadBigFontInfs.Add(fontinf);
                    }
                    else
                    {
                        // Entries keep their extension, for example "txt.shx"; the lost checks
                        // accept names with or without ".SHX".
                        cadFontsInfs.Add(fontinf);
                    }

                }
            }
        }

        /// <summary>
        /// 判断字体文件名是否属于大字体：https://www.autodesk.com/support/technical/article/caas/tsarticles/ts/3fNcErZBRLKjLZ3n99E4Ls.html
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public bool IsBigFontName(string path)
        {
            // Decides by content rather than by name: a file is a big font when the first line of
            // its header contains "BIGFONT" in any case. A missing file is not a big font.
            bool isBigFontName = false;
            if (!File.Exists(path))
            {
                return isBigFontName;
            }
            // The SHX header is read as text in the system default encoding; the binary data that
            // follows is never reached because only one line is read.
            using (StreamReader sr = new StreamReader(path, Encoding.Default))
            {
                // ReadLine returns null on an empty file; the null-conditional then makes the
                // comparison false, so an empty file counts as a normal font.
                string line = sr.ReadLine();
                if (line?.ToUpper().IndexOf("BIGFONT") >= 0)
                {
                    isBigFontName = true;
                }
            }
            return isBigFontName;
        }




        /// <summary>
        /// 正则表达式获取系统字体（未使用）
        /// </summary>
        private void GetWindowFontsFromRegrex()
        {
            // The Fonts folder path is read from the current user's Shell Folders registry key
            // rather than from windir.
            var cu = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\Shell Folders");
            var windows_fonts_path = cu.GetValue("Fonts") as string;
            DirectoryInfo di = new DirectoryInfo(windows_fonts_path);
            if (!di.Exists)
            {
                return;
            }
            DirectoryInfo[] fileDi = di.GetDirectories();
            // Only .ttf files are listed here, and subfolders are not searched.
            FileInfo[] fis = di.GetFiles("*.TTF");
            foreach (var item in fis)
            {
                FontInf fInf = new FontInf
                {
                    Name = item.Name,
                    ShowName = item.Name,
                    Path = item.FullName
                };
            }
        }

        /// <summary>
        /// Builds the form, hooks every handler, and shows it modeless through the CAD application.
        /// It returns true as soon as the form is shown, and false if creating or showing it
        /// throws.
        /// </summary>
        private bool ShowDialog()
        {
            try
            {
                m_ReplaceFont = new ReplaceFont();
                m_ReplaceFont.StartPosition = FormStartPosition.CenterScreen;
                // Load must be hooked before showing, since M_ReplaceFont_Load fills the style
                // list and triggers the first selection.
                m_ReplaceFont.Load += M_ReplaceFont_Load;

                m_ReplaceFont.btnReplace.Click += BtnReplace_Click;
                m_ReplaceFont.btnExit.Click += BtnExit_Click;
                m_ReplaceFont.btnSave.Click += BtnSave_Click;
                m_ReplaceFont.cbUseBigFont.CheckedChanged += CbUseBigFont_CheckedChanged;
                m_ReplaceFont.cbNewFontName.SelectedIndexChanged += CbNewFontName_SelectedIndexChanged;
                m_ReplaceFont.cbNewFontStyle.SelectedIndexChanged += CbNewFontStyle_SelectedIndexChanged;
                m_ReplaceFont.lbTextStyle.SelectedIndexChanged += LbTextStyle_SelectedIndexChanged;
                // The modeless show returns at once; from here on all work happens in the event
                // handlers, using this instance's fields.
                Application.ShowModelessDialog(m_ReplaceFont);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }





        /// <summary>
        /// 字体样式改变事件处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LbTextStyle_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedItem is the style name added in M_ReplaceFont_Load, and it is used as the
            // key into textStyleInfs.
            SetTextStyle(m_ReplaceFont.lbTextStyle.SelectedItem.ToString());
        }

        /// <summary>
        /// 获取文字样式信息
        /// </summary>
        /// <param name="textStyleName">文字样式名</param>
        /// <returns></returns>
        private TextStyleInf GetTextStyleInf(string textStyleName)
        {
            // Returns the first entry with exactly this style name, case sensitive. First throws
            // InvalidOperationException when no entry matches, so only names taken from
            // textStyleInfs are safe to pass.
            TextStyleInf tsInf = new TextStyleInf();
            var tss = textStyleInfs.Where(item => item.StyleName == textStyleName);
            tsInf = tss.First();
            return tsInf;
        }

        /// <summary>
        /// 设置字体样式
        /// </summary>
        /// <param name="textStyleName"></param>
        private void SetTextStyle(string textStyleName)
        {
            // Refreshes both halves of the dialog for one style: the read-only old font fields and
            // the new-font combo boxes. It then preselects the entry's current choice in each
            // combo box.
            TextStyleInf tsInf = GetTextStyleInf(textStyleName);
            // A style with an old big font is shown as SHX font plus big font; otherwise the
            // second box shows the font style.
            if (!string.IsNullOrEmpty(tsInf.OldBigFontName))
            {
                m_ReplaceFont.lblOldFontName.Text = "SHX 字体(&X)";
                m_ReplaceFont.lblOldFontStyle.Text = "大字体(&B)";
                m_ReplaceFont.tbOldFontName.Text = tsInf.OldFontName;
                m_ReplaceFont.tbOldFontStyle.Text = tsInf.OldBigFontName;
            }
            else
            {
                m_ReplaceFont.lblOldFontName.Text = "字体名(&F)";
                m_ReplaceFont.lblOldFontStyle.Text = "字体样式(&Y)";
                m_ReplaceFont.tbOldFontName.Text = tsInf.OldFontName;
                m_ReplaceFont.tbOldFontStyle.Text = tsInf.OldFontStyle;
            }
            //新字体名
            if (tsInf.UseBigFont == "1")
            {
                // Changing Checked raises CbUseBigFont_CheckedChanged, which refills and reselects
                // the combo boxes too. The Fill calls below then fill them again.
                m_ReplaceFont.cbUseBigFont.Checked = true;
                FillcbNewFontName(true);
                FillcbNewFontStyle(true, new List<string>());
            }
            else
            {
                m_ReplaceFont.cbUseBigFont.Checked = false;
                FillcbNewFontName(false);
                FillcbNewFontStyle(false, new List<string>());
            }
            // Selection uses Contains, so the first item that contains the name wins. For example,
            // "txt" would select any item containing "TXT" that comes first; an empty NewFontName
            // matches the first item.
            foreach (var item in m_ReplaceFont.cbNewFontName.Items)
            {
                if (item.ToString().ToUpper().Contains(tsInf.NewFontName.ToUpper())
                    || item.ToString().ToUpper().Contains(tsInf.NewFontName.ToUpper() + ".SHX")
                     || item.ToString().ToUpper().Contains(tsInf.NewFontName.ToUpper() + ".TTC")
                    || item.ToString().ToUpper().Contains(tsInf.NewFontName.ToUpper() + ".TTF"))
                {
                    // Setting SelectedItem raises CbNewFontName_SelectedIndexChanged, which writes
                    // the item text back to NewFontName, for example turning "txt" into "txt.shx".
                    m_ReplaceFont.cbNewFontName.SelectedItem = item.ToString();
                    break;
                }
            }
            //新字体样式
            if (tsInf.UseBigFont == "1")
            {
                // The big font box is preselected only in big font mode; otherwise the font style
                // list is empty and nothing can be selected.
                foreach (var item in m_ReplaceFont.cbNewFontStyle.Items)
                {
                    if (item.ToString().ToUpper().Contains(tsInf.NewBigFontName.ToUpper())
                        || item.ToString().ToUpper().Contains(tsInf.NewBigFontName.ToUpper() + ".SHX"))
                    {
                        m_ReplaceFont.cbNewFontStyle.SelectedItem = item.ToString();
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// 向新字体名下拉列表中填充数据
        /// </summary>
        /// <param name="isBigFont"></param>
        private void FillcbNewFontName(bool isBigFont)
        {
            // Clearing the list also clears the current selection. In big font mode only SHX fonts
            // are offered; otherwise SHX fonts come first, then Windows family names.
            m_ReplaceFont.cbNewFontName.Items.Clear();
            if (isBigFont)
            {
                var cadFonts = cadFontsInfs.Select(item => item.ShowName);
                m_ReplaceFont.cbNewFontName.Items.AddRange(cadFonts.ToArray());
            }
            else
            {
                // Windows entries use ShowName, the family name, while CheckFontNameIsLost
                // compares against file names.
                var cadFonts = cadFontsInfs.Select(item => item.ShowName);
                var winFonts = windowsFontInfs.Select(item => item.ShowName);
                if (cadFonts != null && cadFonts.Count() > 0)
                {
                    m_ReplaceFont.cbNewFontName.Items.AddRange(cadFonts.ToArray());
                }
                if (winFonts != null && winFonts.Count() > 0)
                {
                    m_ReplaceFont.cbNewFontName.Items.AddRange(winFonts.ToArray());
                }
            }

        }

        /// <summary>
        /// 向新字体样式下拉列表中填充数据
        /// </summary>
        /// <param name="useBigFont"></param>
        /// <param name="fontStyleList"></param>
        private void FillcbNewFontStyle(bool useBigFont, List<string> fontStyleList)
        {
            // In big font mode the second box lists the big-font SHX files; otherwise it lists
            // fontStyleList. Every caller here passes an empty list, so that box stays empty when
            // big fonts are off.
            m_ReplaceFont.cbNewFontStyle.Items.Clear();
            if (useBigFont)
            {
                var cadShowBigFonts = cadBigFontInfs.Select(item => item.ShowName);
                if (cadShowBigFonts != null && cadShowBigFonts.Count() > 0)
                {
                    m_ReplaceFont.cbNewFontStyle.Items.AddRange(cadShowBigFonts.ToArray());
                }

            }
            else
            {
                if (fontStyleList.Count > 0)
                {
                    m_ReplaceFont.cbNewFontStyle.Items.AddRange(fontStyleList.ToArray());
                }
            }

        }

        /// <summary>
        /// 新字体样式选项发生变化事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CbNewFontStyle_SelectedIndexChanged(object sender, EventArgs e)
        {
            // With no style selected there is nothing to update.
            if (m_ReplaceFont.lbTextStyle.SelectedItem != null)
            {
                TextStyleInf tsInf = GetTextStyleInf(m_ReplaceFont.lbTextStyle.SelectedItem.ToString());
                if (m_ReplaceFont.cbNewFontStyle.SelectedItem != null)
                {
                    // The checkbox decides which field of the entry receives the choice: the big
                    // font name or the font style.
                    if (m_ReplaceFont.cbUseBigFont.Checked)
                    {
                        tsInf.NewBigFontName = m_ReplaceFont.cbNewFontStyle.SelectedItem.ToString();
                    }
                    else
                    {
                        tsInf.NewFontStyle = m_ReplaceFont.cbNewFontStyle.SelectedItem.ToString();
                    }
                }
            }
        }

        /// <summary>
        /// 新字体名选项发生变化事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CbNewFontName_SelectedIndexChanged(object sender, EventArgs e)
        {
            //修改选定样式对应的新字体名
            if (m_ReplaceFont.lbTextStyle.SelectedItem != null)
            {
                TextStyleInf tsInf = GetTextStyleInf(m_ReplaceFont.lbTextStyle.SelectedItem.ToString());
                // The combo box text is stored as is: an SHX file name with its extension, or a
                // Windows family name.
                tsInf.NewFontName = m_ReplaceFont.cbNewFontName.SelectedItem.ToString();
            }
        }


        /// <summary>
        /// 保存按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnSave_Click(object sender, EventArgs e)
        {
            try
            {
                // CheckUserSet returns false when any entry is empty or lost, and then nothing is
                // written to the file.
                bool isComplete = CheckUserSet();
                if (!isComplete)
                {
                    return;
                }
                // A new file starts with only the root and LoadFont="1"; the attribute is set
                // again just below from the checkbox.
                if (!File.Exists(saveXmlPath))
                {
                    CreateEmptyXmlFile(saveXmlPath);
                }
                XDocument doc = XDocument.Load(saveXmlPath);
                XElement root = doc.Root;
                // LoadFont records the checkbox: "1" or "0" on the root.
                // StartReplaceIsLoadFontFile reads it on the next CheckAndReplace to decide
                // whether fonts are scanned again.
                if (m_ReplaceFont.cbLoadFontFile.Checked)
                {
                    if (root.Attribute(loadFontFileAttributeName) != null)
                    {
                        root.Attribute(loadFontFileAttributeName).Value = "1";
                    }
                    else
                    {
                        root.Add(new XAttribute(loadFontFileAttributeName, "1"));
                    }
                }
                else
                {
                    if (root.Attribute(loadFontFileAttributeName) != null)
                    {
                        root.Attribute(loadFontFileAttributeName).Value = "0";
                    }
                    else
                    {
                        root.Add(new XAttribute(loadFontFileAttributeName, "0"));
                    }
                }
                foreach (var tsInf in textStyleInfs)
                {
                    // Existing elements are matched on exact, case-sensitive style name, while
                    // GetSaveXmlPathTextStyleInf looks them up ignoring case.
                    var tss = root.Elements(nodeName).Where(item => item.Element("StyleName").Value == tsInf.StyleName);
                    if (tss != null && tss.Count() > 0)//存在则更新
                    {
                        var styleElement = tss.First();
                        // Only the first matching element is updated; any later duplicates stay as
                        // they were.
                        UpdateTextStyleXElement(tsInf, styleElement);
                    }
                    else//不存在则新增
                    {
                        XElement node = GenerateTextStyleXElement(tsInf);
                        root.Add(node);
                    }
                }
                // The whole document is written back, so elements for styles not in this drawing
                // are kept.
                doc.Save(saveXmlPath);
                MessageBox.Show("文字替换样式保存成功！");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 检查用户设置是否完整
        /// </summary>
        /// <returns>false 不完整</returns>
        private bool CheckUserSet()
        {
            // Checks every entry and prompts once per problem. Answering Yes goes on with the next
            // check and answering No returns false at once. The result is true only if no problem
            // was found.
            bool isComplete = true;
            foreach (var item in textStyleInfs)
            {
                if (string.IsNullOrEmpty(item.NewFontName))
                {
                    isComplete = false;
                    // The Yes/No question only asks whether to keep being prompted; the result is
                    // false either way.
                    DialogResult dr = MessageBox.Show("样式：" + item.StyleName + ",新字体名：" + item.NewFontName + "为空！\n是否继续提示？", "保存提示", MessageBoxButtons.YesNo, MessageBoxIcon.Information);
                    if (dr == DialogResult.No)
                    {
                        return isComplete;
                    }
                }
                else
                {
                    // 判断新字体名是否是丢失状态，若丢失，提示用户，让用户修改新字体名
                    if (CheckFontNameIsLost(item.NewFontName))
                    {
                        isComplete = false;
                        DialogResult dr = MessageBox.Show("样式：" + item.StyleName + ",新字体名：" + item.NewFontName + "丢失！\n是否继续提示？", "保存提示", MessageBoxButtons.YesNo, MessageBoxIcon.Information);
                        if (dr == DialogResult.No)
                        {
                            return isComplete;
                        }
                    }
                }
                // The big font is checked only for entries marked "1". For others an empty or lost
                // big font name is ignored.
                if (item.UseBigFont == "1")
                {
                    if (string.IsNullOrEmpty(item.NewBigFontName))
                    {
                        isComplete = false;
                        DialogResult dr = MessageBox.Show("样式：" + item.StyleName + ",新大字体名：" + item.NewBigFontName + "为空！\n是否继续提示？", "保存提示", MessageBoxButtons.YesNo, MessageBoxIcon.Information);
                        if (dr == DialogResult.No)
                        {
                            return isComplete;
                        }
                    }
                    else
                    {
                        //判断新大字体名是否是丢失状态，若丢失，提示用户，让用户修改新大字体名
                        if (CheckBigFontFileNameIsLost(item.NewBigFontName))
                        {
                            isComplete = false;
                            DialogResult dr = MessageBox.Show("样式：" + item.StyleName + ",新大字体名：" + item.NewBigFontName + "丢失！\n是否继续提示？", "保存提示", MessageBoxButtons.YesNo, MessageBoxIcon.Information);
                            if (dr == DialogResult.No)
                            {
                                return isComplete;
                            }
                        }
                    }
                }
            }
            return isComplete;
        }

        /// <summary>
        /// 使用大字体复选框CheckedChanged事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CbUseBigFont_CheckedChanged(object sender, EventArgs e)
        {
            // The labels follow the mode; both combo boxes are then refilled for it and the
            // selected style's choices restored.
            if (m_ReplaceFont.cbUseBigFont.Checked)
            {
                m_ReplaceFont.lblNewFontName.Text = "SHX 字体(&X)";
                m_ReplaceFont.lblNewFontStyle.Text = "大字体(&B)";

            }
            else
            {
                m_ReplaceFont.lblNewFontName.Text = "字体名(&F)";
                m_ReplaceFont.lblNewFontStyle.Text = "字体样式(&Y)";
            }
            // The refill clears both selections, so the saved choices must be reselected
            // afterwards.
            FillcbNewFontName(m_ReplaceFont.cbUseBigFont.Checked);
            FillcbNewFontStyle(m_ReplaceFont.cbUseBigFont.Checked, new List<string>());
            if (m_ReplaceFont.lbTextStyle.SelectedItem != null)
            {
                TextStyleInf tsInf = GetTextStyleInf(m_ReplaceFont.lbTextStyle.SelectedItem.ToString());
                //新字体名
                int index = m_ReplaceFont.cbNewFontName.Items.IndexOf(tsInf.NewFontName);
                // IndexOf needs an exact match, unlike the Contains test in SetTextStyle. A
                // NewFontName of "txt" would not select an item "txt.shx" here.
                if (index >= 0)
                {
                    m_ReplaceFont.cbNewFontName.SelectedIndex = index;
                }
                //新字体样式
                if (m_ReplaceFont.cbUseBigFont.Checked)
                {
                    if (!string.IsNullOrEmpty(tsInf.NewBigFontName))
                    {
                        index = m_ReplaceFont.cbNewFontStyle.Items.IndexOf(tsInf.NewBigFontName);
                        if (index >= 0)
                        {
                            m_ReplaceFont.cbNewFontStyle.SelectedIndex = index;
                        }
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(tsInf.NewFontStyle))
                    {
                        index = m_ReplaceFont.cbNewFontStyle.Items.IndexOf(tsInf.NewFontStyle);
                        if (index >= 0)
                        {
                            m_ReplaceFont.cbNewFontStyle.SelectedIndex = index;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 退出按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnExit_Click(object sender, EventArgs e)
        {
            // Close followed by Dispose releases the form. The handlers still refer to
            // m_ReplaceFont, which is not reset.
            m_ReplaceFont.Close();
            m_ReplaceFont.Dispose();
        }

        /// <summary>
        /// 替换按钮点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnReplace_Click(object sender, EventArgs e)
        {
            try
            {
                // The value is true when every entry passed CheckUserSet, despite its name; the
                // prompt below appears only when a check failed.
                bool isnotComplete = CheckUserSet();
                bool replaceFontFromLocal = false;
                if (!isnotComplete)
                {
                    // Answering Yes allows an entry whose new font is lost to be replaced by the
                    // entry saved under the same style name in the XML file.
                    DialogResult dr = MessageBox.Show("用户设置的字形或不存在，是否使用已保存的字体样式文件来替换?", "替换提示", MessageBoxButtons.YesNo, MessageBoxIcon.Information);
                    if (dr == DialogResult.Yes)
                    {
                        replaceFontFromLocal = true;
                    }
                }
                // The dialog is closed before the drawing is edited, so the form is not shown
                // during the save or any error message.
                m_ReplaceFont.Close();
                var doc = CADBase.IsDwgOpen(dwgFileName);
                // A using over null is allowed in C#: only one of the lock and the side database
                // exists, and only that one is disposed at the end.
                using (doc?.LockDocument())
                using (Database sideDb = doc == null ? new Database(false, true) : null)
                {
                    // From here both cases share one code path over db: the open document's
                    // database or the freshly read side database.
                    Database db = doc == null ? sideDb : doc.Database;
                    if (doc == null)
                    {
                        // Only the side database is read from disk; the open document is edited as
                        // it is in memory.
                        db.ReadDwgFile(dwgFileName, FileShare.ReadWrite, true, "");
                        db.CloseInput(true);
                    }
                    using (Transaction t = db.TransactionManager.StartTransaction())
                    {
                        var tb = t.GetObject(db.TextStyleTableId, OpenMode.ForRead) as TextStyleTable;
                        foreach (ObjectId id in tb)
                        {
                            var record = t.GetObject(id, OpenMode.ForRead) as TextStyleTableRecord;
                            // Like CheckFont, this loop skips TrueType styles, but not unnamed
                            // styles. Every style with a missing font goes through
                            // GetTextStyleInf, which throws if the style was not in the dialog
                            // list.
                            if (!string.IsNullOrEmpty(record.Font.TypeFace)) continue;
                            if (CheckFontNameIsLost(record.FileName) || CheckBigFontFileNameIsLost(record.BigFontFileName))
                            {
                                record.UpgradeOpen();
                                // The same lost test as GetTextStyleInfs decides which records to
                                // edit, so the styles here match the dialog's list for named
                                // styles.
                                TextStyleInf tsInf = GetTextStyleInf(record.Name);
                                // The saved XML entry replaces the dialog entry only when the user
                                // agreed and the dialog's new font is itself lost.
                                if (CheckFontNameIsLost(tsInf.NewFontName)
                                    && replaceFontFromLocal)
                                {
                                    // When the XML file or the style is missing this gives an
                                    // empty entry, whose font counts as lost. The record's font is
                                    // then left unchanged.
                                    tsInf = GetSaveXmlPathTextStyleInf(record.Name);
                                }
                                // A font name is written only if it can be found. For example, a
                                // NewFontName of "simhei.ttf" present in windowsFontInfs is stored
                                // as the style's file name.
                                if (!CheckFontNameIsLost(tsInf.NewFontName))
                                {
                                    record.FileName = tsInf.NewFontName;
                                }
                                // The big font is written only in big font mode and only when it
                                // can be found, so a style may get a new font but keep its old big
                                // font.
                                if (tsInf.UseBigFont == "1" && !string.IsNullOrEmpty(tsInf.NewBigFontName)
                                    && !CheckBigFontFileNameIsLost(tsInf.NewBigFontName)
                                    )
                                {
                                    record.BigFontFileName = tsInf.NewBigFontName;
                                }
                                record.DowngradeOpen();
                            }
                        }
                        t.Commit();
                    }
                    // The DWG is overwritten in place, here in the DwgVersion.AC1021 format, not
                    // AC1027 as in ReplaceFont.
                    db.SaveAs(dwgFileName, true, DwgVersion.AC1021, db.SecurityParameters);
                }
                MessageBox.Show("文字样式替换成功！");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 对话框loald事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void M_ReplaceFont_Load(object sender, EventArgs e)
        {
            // Style names are listed in textStyleInfs order, and each list item's text is the key
            // later passed to GetTextStyleInf.
            foreach (TextStyleInf item in textStyleInfs)
            {
                m_ReplaceFont.lbTextStyle.Items.Add(item.StyleName);
            }
            // Selecting index 0 raises LbTextStyle_SelectedIndexChanged, so the first style is
            // shown at once. ShowDialog is called only with a non-empty list, which keeps index 0
            // valid.
            m_ReplaceFont.lbTextStyle.SelectedIndex = 0;
            // The checkbox mirrors the saved LoadFont attribute and is checked by default when the
            // file or attribute is missing.
            bool isLoadFont = StartReplaceIsLoadFontFile();
            if (isLoadFont)
            {
                m_ReplaceFont.cbLoadFontFile.Checked = true;
            }
            else
            {
                m_ReplaceFont.cbLoadFontFile.Checked = false;
            }
        }


        /// <summary>
        /// 创建空的替换样式文件
        /// </summary>
        /// <param name="filePath"></param>
        private void CreateEmptyXmlFile(string filePath)
        {
            // The file gets the UTF-8 declaration and only the root element with LoadFont="1";
            // BtnSave_Click adds the TextStyle elements.
            XDocument doc = new XDocument(
                new XDeclaration("1.0", "UTF-8", "yes"),
                new XElement(rootName, new XAttribute(loadFontFileAttributeName, "1")));
            doc.Save(filePath);
        }

        private bool StartReplaceIsLoadFontFile()
        {
            // Returns true unless the XML file exists and its root has LoadFont exactly "0". A
            // missing file, a missing root, a missing attribute, an empty value or any other value
            // all give true.
            bool isLoadFontFile = true;
            if (!File.Exists(saveXmlPath))
            {
                return isLoadFontFile;
            }
            XDocument xDoc = XDocument.Load(saveXmlPath);
            XElement root = xDoc.Root;
            if (root == null)
            {
                return isLoadFontFile;
            }
            XAttribute atb = root.Attribute(loadFontFileAttributeName);
            if (atb != null)
            {
                string atbValue = atb.Value.ToString();
                if (!string.IsNullOrEmpty(atbValue))
                {
                    // Any value other than "0", such as "false", still means the fonts are loaded.
                    if (atbValue == "0")
                    {
                        isLoadFontFile = false;
                    }
                }
            }
            return isLoadFontFile;
        }

        /// <summary>
        /// 生成文字样式信息XElement。
        /// </summary>
        /// <param name="tsInf"></param>
        /// <returns></returns>
        private XElement GenerateTextStyleXElement(TextStyleInf tsInf)
        {
            // Builds one TextStyle element with a child per public property of TextStyleInf, named
            // after the property and holding its value as text.
            XElement node = new XElement(nodeName);
            var infType = tsInf.GetType();
            PropertyInfo[] infProp = infType.GetProperties();
            foreach (var p in infProp)
            {
                // The property value's ToString is called directly, so every property read here
                // must hold a value when saving.
                XElement xe = new XElement(p.Name, p.GetValue(tsInf, null).ToString());
                node.Add(xe);
            }
            return node;
        }
        /// <summary>
        /// 更新文字样式信息XElement
        /// </summary>
        /// <param name="tsInf"></param>
        /// <param name="textStyle"></param>
        /// <returns></returns>
        private XElement UpdateTextStyleXElement(TextStyleInf tsInf, XElement textStyle)
        {
            // A null element is replaced by a new, detached one that is returned; the only caller
            // passes an element already in the document.
            if (textStyle == null)
                textStyle = new XElement(nodeName);
            var infType = tsInf.GetType();
            PropertyInfo[] infProp = infType.GetProperties();
            foreach (var p in infProp)
            {
                // Existing children are overwritten and missing ones added; children with names
                // that are not properties are left as they are.
                if (textStyle.Element(p.Name) != null)
                {
                    textStyle.Element(p.Name).Value = p.GetValue(tsInf, null).ToString();
                }
                else
                {
                    XElement xe = new XElement(p.Name, p.GetValue(tsInf, null).ToString());
                    textStyle.Add(xe);
                }
            }
            return textStyle;
        }



        /// <summary>
        /// Get TextsytleTable information from saved XMLPath file，返回与文字样式名对应的样式信息
        /// </summary>
        /// <param name="textStyleName">textstyle name</param>
        /// <returns>textstyle information/return empty</returns>
        private TextStyleInf GetSaveXmlPathTextStyleInf(string textStyleName)
        {
            TextStyleInf tsInf = new TextStyleInf();
            if (string.IsNullOrEmpty(textStyleName))
            {
                return tsInf;
            }
            // A missing file returns an empty entry.
            if (!File.Exists(saveXmlPath))
            {
                return tsInf;
            }
            XDocument xDoc = XDocument.Load(saveXmlPath);
            if (xDoc == null)
            {
                return tsInf;
            }
            XElement root = xDoc.Root;
            if (root == null)
            {
                return tsInf;
            }
            // The match ignores case, so a saved entry for "Standard" is also used for a style
            // named "STANDARD".
            var tss = root.Elements(nodeName).Where(item => item.Element("StyleName").Value.ToUpper() == textStyleName.ToUpper());
            XElement textStyle = null;
            if (tss != null && tss.Count() > 0)
            {
                textStyle = tss.First();
            }
            if (textStyle == null)
            {
                return tsInf;
            }
            // Copies each child element's text into the property of the same name; properties with
            // no child or empty text keep the new entry's defaults.
            var infType = tsInf.GetType();
            PropertyInfo[] infProp = infType.GetProperties();
            string value = "";
            foreach (var p in infProp)
            {
                value = "";
                if (textStyle.Element(p.Name) != null)
                {
                    value = textStyle.Element(p.Name).Value.ToString();
                }
                if (!string.IsNullOrEmpty(value))
                {
                    // The value is passed as a string, so this works only for string-typed
                    // properties such as StyleName and UseBigFont.
                    p.SetValue(tsInf, value, null);
                }
            }
            return tsInf;
        }
    }
}
