/*
 * Tests the font and linetype checkers on drawings saved into a temp support folder. SupportFolder
 * puts that folder first on the support search path, with two small SHX files, and clears the
 * checkers' static font caches, so every test starts from the same set of fonts. Answer clicks
 * through the message boxes the replace step shows. The ActiveDocument collection keeps these
 * tests from running in parallel with others that change system variables or the active document.
 */
using System;
using System.IO;
using System.Linq;
using MelleRia.PlugIn.DrawingCollection;
using ZwSoft.ZwCAD.DatabaseServices;
using Xunit;
using CadApp = ZwSoft.ZwCAD.ApplicationServices.Application;
using Forms = System.Windows.Forms;

namespace MelleRia.Cad.PlugIn.Tests
{
    [Collection("ActiveDocument")]
    public class FontTests
    {
        /// <summary>A support folder holding one plain and one big SHX font, put first on the search path.</summary>
        static string SupportFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "fonts-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // Each file holds only a shape-file header line, which is enough for the checker to
            // find it by name.
            File.WriteAllText(Path.Combine(dir, "hztxt.shx"), "AutoCAD-86 shapes 1.0\n");
            File.WriteAllText(Path.Combine(dir, "hzbig.shx"), "AutoCAD-86 bigfont 1.0\n");
            // ACADPREFIX holds the support search path. The test folder goes before the test's
            // base folder, so fonts are looked up there first.
            CadApp.SetSystemVariable("ACADPREFIX", dir + ";" + AppDomain.CurrentDomain.BaseDirectory);
            // The caches are static and would otherwise keep fonts found by earlier tests.
            CheckReplaceFonts.cadFontsInfs.Clear();
            CheckReplaceFonts.cadBigFontInfs.Clear();
            return dir;
        }

        /// <summary>
        /// Opens the named text style record for reading inside the given transaction.
        /// </summary>
        static TextStyleTableRecord Style(Transaction tr, Database db, string name) =>
            (TextStyleTableRecord)tr.GetObject(((TextStyleTable)tr.GetObject(db.TextStyleTableId, OpenMode.ForRead))[name], OpenMode.ForRead);

        /// <summary>Answers the message boxes a handler shows, in turn.</summary>
        internal static void Answer(params Forms.DialogResult[] answers)
        {
            // next counts the answers already given and is shared by every tick of the timer.
            int next = 0;
            var timer = new Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                // Every 50 ms the timer looks for a visible form of type MessageBoxForm; setting
                // its DialogResult closes that modal box with the next answer.
                Forms.Form box = Forms.Application.OpenForms.Cast<Forms.Form>().FirstOrDefault(f => f.Visible && f.GetType().Name == "MessageBoxForm");
                if (box != null)
                    box.DialogResult = answers[next++];
                // The timer disposes itself once every answer is used; while boxes are still owed,
                // it keeps polling.
                if (next == answers.Length)
                    timer.Dispose();
            };
            timer.Start();
        }

        [Fact]
        public void StylesWithALostShxFontTakeTheDefaultFonts()
        {
            string dir = SupportFolder(), path = Path.Combine(dir, "a.dwg");
            var db = new Database(true, true);
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var table = (TextStyleTable)tr.GetObject(db.TextStyleTableId, OpenMode.ForWrite);
                // KEPT names files that exist in the support folder, one given without an
                // extension. LOST names a missing file. PART names ztxt.shx, which is missing even
                // though it is the tail of hztxt.shx. TT is a TrueType style with no SHX file.
                table.Add(new TextStyleTableRecord { Name = "KEPT", FileName = "hztxt", BigFontFileName = "hzbig.shx" });
                table.Add(new TextStyleTableRecord { Name = "LOST", FileName = "lost.shx" });
                table.Add(new TextStyleTableRecord { Name = "PART", FileName = "ztxt.shx" });
                table.Add(new TextStyleTableRecord { Name = "TT", FileName = "", Font = new ZwSoft.ZwCAD.GraphicsInterface.FontDescriptor("SimSun", false, false, 0, 0) });
                tr.Commit();
            }
            db.SaveAs(path, DwgVersion.Current);

            var check = new CheckReplaceFonts(path);
            // CheckFont reports false because it finds missing fonts, and ReplaceFont then returns
            // true after changing them.
            Assert.False(check.CheckFont());
            Assert.True(check.ReplaceFont());

            db = new Database(false, true);
            db.ReadDwgFile(path, FileShare.Read, true, "");
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                // Styles with a missing font get txt.shx and gbcbig.shx, the big font included,
                // while the found style and the TrueType style are left as they were.
                Assert.Equal(new[] { "txt.shx", "gbcbig.shx" }, new[] { Style(tr, db, "LOST").FileName, Style(tr, db, "LOST").BigFontFileName });
                Assert.Equal(new[] { "hztxt", "hzbig.shx" }, new[] { Style(tr, db, "KEPT").FileName, Style(tr, db, "KEPT").BigFontFileName });
                Assert.Equal(new[] { "txt.shx", "gbcbig.shx" }, new[] { Style(tr, db, "PART").FileName, Style(tr, db, "PART").BigFontFileName });
                Assert.Equal("", Style(tr, db, "TT").FileName);
            }
        }

        [Fact]
        public void LinetypeWithALostShapeFileTakesTheSavedShape()
        {
            string dir = SupportFolder(), path = Path.Combine(dir, "b.dwg"), lin = Path.Combine(dir, "a.lin");
            // The .lin file defines two complex linetypes whose shape element names an SHX file:
            // lost.shx is missing and hztxt.shx exists.
            File.WriteAllText(lin, "*LOSTSHAPE,a\nA,.5,-.2,[BOX,lost.shx],-.2\n*GOODSHAPE,b\nA,.5,-.2,[BOX,hztxt.shx],-.2\n");
            File.WriteAllText(Path.Combine(dir, "new.shx"), "AutoCAD-86 shapes 1.0\n");
            var db = new Database(true, true);
            db.LoadLineTypeFile("LOSTSHAPE", lin);
            db.LoadLineTypeFile("GOODSHAPE", lin);
            db.SaveAs(path, DwgVersion.Current);
            Directory.CreateDirectory(Path.Combine(dir, "map"));
            // DGNMAPPINGPATH is pointed at the map folder, and at the end the test expects the
            // replacement shape file to have been copied there.
            CadApp.SetSystemVariable("DGNMAPPINGPATH", Path.Combine(dir, "map") + Path.DirectorySeparatorChar);
            // The saved replacement list is read from the current directory. Its linetype name is
            // in lower case, so matching must ignore case, and the file is deleted in finally so
            // other tests never see it.
            string saved = Path.Combine(Environment.CurrentDirectory, "LineStyleSet.xml");
            File.WriteAllText(saved, "<Root><LineStyle><LineTypeName>lostshape</LineTypeName><NewShxName>new.shx</NewShxName><NewShxPath>"
                + Path.Combine(dir, "new.shx") + "</NewShxPath></LineStyle></Root>");
            try
            {
                var check = new CheckReplaceLineTypes(path);
                check.CheckAndReplace();
                // Only the linetype with the missing shape file is listed, and the old shape file
                // name is shown for it.
                Assert.Equal(new object[] { "LOSTSHAPE" }, check.m_ReplaceLineType.lbLineTypeStyle.Items.Cast<object>());
                Assert.Equal("lost.shx", check.m_ReplaceLineType.tbOldShxFileName.Text);
                // The answers are set up before the click, because the click blocks inside modal
                // message boxes; the first box gets No and the second gets Yes.
                Answer(Forms.DialogResult.No, Forms.DialogResult.Yes);
                check.m_ReplaceLineType.btnReplace.PerformClick();
                check.m_ReplaceLineType.Close();
            }
            finally
            {
                File.Delete(saved);
            }

            db = new Database(false, true);
            db.ReadDwgFile(path, FileShare.Read, true, "");
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var table = (LinetypeTable)tr.GetObject(db.LinetypeTableId, OpenMode.ForRead);
                // ShapeStyleAt(1) is the text style holding the shape file of the dash at index 1,
                // which is the bracketed shape element in both definitions.
                Func<string, string> shape = name => ((TextStyleTableRecord)tr.GetObject(((LinetypeTableRecord)tr.GetObject(table[name], OpenMode.ForRead)).ShapeStyleAt(1), OpenMode.ForRead)).FileName;
                Assert.Equal("new.shx", shape("LOSTSHAPE"));
                Assert.Equal("hztxt.shx", shape("GOODSHAPE"));
            }
            // The replacement shape file must also have been copied into the mapping folder.
            Assert.True(File.Exists(Path.Combine(dir, "map", "new.shx")));
        }
    }
}
