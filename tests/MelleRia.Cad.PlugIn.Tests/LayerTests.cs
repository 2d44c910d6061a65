using System.Collections.Generic;
using MelleRia.Cad.Common;
using MelleRia.Cad.ResourceDialog;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.Colors;
using ZwSoft.ZwCAD.DatabaseServices;
using Xunit;

namespace MelleRia.Cad.PlugIn.Tests
{
    [Collection("ActiveDocument")]
    public class LayerTests
    {
        static ObjectId AddLayer(Database db, string name, short colorIndex)
        {
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var table = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForWrite);
                var layer = new LayerTableRecord { Name = name, Color = Color.FromColorIndex(ColorMethod.ByAci, colorIndex) };
                ObjectId id = table.Add(layer);
                tr.AddNewlyCreatedDBObject(layer, true);
                tr.Commit();
                return id;
            }
        }

        static LayerInfo Standard(string name, short colorIndex) => new LayerInfo(name)
        {
            color = Color.FromColorIndex(ColorMethod.ByAci, colorIndex).ColorValue.ToArgb().ToString(),
            strLinetypeName = "Continuous", strLineWeight = "-3", strPlotStyleName = "Normal"
        };

        [Fact]
        public void MatchBringsTheDrawingToTheStandardRule()
        {
            Database db = Application.DocumentManager.Add("").Database;
            ObjectId wall = AddLayer(db, "wall", 1);
            AddLayer(db, "EXTRA", 3);
            var rule = new LayerRuleInfo { RuleName = "R", listLayerInfo = { Standard("WALL", 5), Standard("AXIS", 2) } };
            LayerTableXmlManager.GetInstance().m_LayerMajorInfo.Add(new LayerMajorInfo { Major = "匹配测试", listLayerRuleInfo = { rule } });

            Dialogs.When<LayerMatchDlg>(f =>
            {
                f.cbMajor.SelectedItem = "匹配测试";
                f.cbRule.SelectedItem = "R";
                f.btMatch.PerformClick();
                f.Close();
            });
            LayerMatch.GwLayerMatchComd();

            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var table = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);
                Assert.Equal(5, ((LayerTableRecord)tr.GetObject(wall, OpenMode.ForRead)).Color.ColorIndex);
                Assert.Equal(2, ((LayerTableRecord)tr.GetObject(table["AXIS"], OpenMode.ForRead)).Color.ColorIndex);
                Assert.False(table.Has("EXTRA"));
            }
        }
    }
}
