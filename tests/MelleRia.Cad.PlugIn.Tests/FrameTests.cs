using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ListView = System.Windows.Forms.ListView;
using ListViewItem = System.Windows.Forms.ListViewItem;
using MelleRia.Cad.Common;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;
using Xunit;

namespace MelleRia.Cad.PlugIn.Tests
{
    [Collection("ActiveDocument")]
    public class FrameTests
    {
        /// <summary>Inserts a frame block with the given attributes into model space or the first paper layout.</summary>
        static ObjectId Frame(Database db, bool paper, params string[] tagValues)
        {
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var table = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForWrite);
                ObjectId blockId = table.Has("G_T_A1_GW") ? table["G_T_A1_GW"] : table.Add(new BlockTableRecord { Name = "G_T_A1_GW" });
                var layouts = (DBDictionary)tr.GetObject(db.LayoutDictionaryId, OpenMode.ForRead);
                ObjectId spaceId = paper ? ((Layout)tr.GetObject(layouts.GetAt("Layout1"), OpenMode.ForRead)).BlockTableRecordId : table[BlockTableRecord.ModelSpace];
                var space = (BlockTableRecord)tr.GetObject(spaceId, OpenMode.ForWrite);
                var frame = new BlockReference(Point3d.Origin, blockId);
                ObjectId id = space.AppendEntity(frame);
                tr.AddNewlyCreatedDBObject(frame, true);
                for (int i = 0; i < tagValues.Length; i += 2)
                {
                    var att = new AttributeReference { Tag = tagValues[i], TextString = tagValues[i + 1], Height = 3.4, WidthFactor = 0.74 };
                    frame.AttributeCollection.AppendAttribute(att);
                    tr.AddNewlyCreatedDBObject(att, true);
                }
                tr.Commit();
                return id;
            }
        }

        static string[] Values(Database db, ObjectId frameId)
        {
            using (Transaction tr = db.TransactionManager.StartTransaction())
                return ((BlockReference)tr.GetObject(frameId, OpenMode.ForRead)).AttributeCollection.Cast<ObjectId>()
                    .Select(id => ((AttributeReference)tr.GetObject(id, OpenMode.ForRead)).TextString).ToArray();
        }

        [Fact]
        public void FrameAttributesAreReadAndBatchSetOnTheFramesOfEveryLayout()
        {
            Document doc = Application.DocumentManager.Add("");
            ObjectId model = Frame(doc.Database, false, "图名", "平面", "比例", "1:100");
            ObjectId paper = Frame(doc.Database, true, "图名", "立面", "比例", "1:100");

            FrameAttributGroup group = new FrameAttributTraverse(doc).GetAttributesGroup(model, doc.Database);
            Assert.Equal("A1", group.size);
            Assert.Equal(new[] { "图名", "比例" }, group.frameAttlst.Select(a => a.attTag));
            Assert.Equal(new[] { 3.0, 0.7 }, new[] { group.frameAttlst[0].height, group.frameAttlst[0].widthFactor });

            new FrameAttributTraverse(doc).SetAttributeValue(new List<BatchModifyAttInfo>
            {
                new BatchModifyAttInfo { AttributeTag = "图名", AttributeValue = "(多个)" },
                new BatchModifyAttInfo { AttributeTag = "比例", AttributeValue = "1:50" }
            });
            Assert.Equal(new[] { "平面", "1:50" }, Values(doc.Database, model));
            Assert.Equal(new[] { "立面", "1:50" }, Values(doc.Database, paper));
        }

        [Fact]
        public void DrawingNumbersChangeOnlyOnTheirOwnLayout()
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".dwg");
            var db = new Database(true, true);
            ObjectId model = Frame(db, false, "图号", "A-01", "图名", "A-01");
            ObjectId paper = Frame(db, true, "图号", "A-01", "图纸目录号1", "A-01");
            db.SaveAs(path, DwgVersion.Current);

            Func<string, string, NumberDataInf> number = (layout, text) => new NumberDataInf { Number = text, Layout = layout, Path = path };
            BatchModifyManage.OpenDwgToModifyNumber(path, new List<List<NumberDataInf>> { new List<NumberDataInf> { number("Layout1", "A-01"), number("Layout1", "A-09") } });

            db = new Database(false, true);
            db.ReadDwgFile(path, FileShare.Read, true, "");
            Assert.Equal(new[] { "A-01", "A-01" }, Values(db, db.GetObjectId(false, model.Handle, 0)));
            Assert.Equal(new[] { "A-09", "A-09" }, Values(db, db.GetObjectId(false, paper.Handle, 0)));
        }

        [Fact]
        public void NumberIncreaseGoesOnFromTheFirstSelectedKeepingItsWidth()
        {
            var numbers = new[] { "A-008", "A-100", "B-7", "A-555" }.Select(n => new NumberDataInf { Number = n, MapName = "图" }).ToList();
            var manage = new BatchModifyManage(numbers);
            manage.ShowDialog();
            ListView list = manage.m_BatchNumberModify.lvNewNumbers;
            foreach (int i in new[] { 0, 2, 3 })
                list.Items[i].Selected = true;
            manage.m_BatchNumberModify.NumberIncreaseModify.PerformClick();
            Assert.Equal(new[] { "A-008", "A-100", "A-009", "A-010" }, list.Items.Cast<ListViewItem>().Select(i => i.Text));
            manage.m_BatchNumberModify.Close();
        }
    }
}
