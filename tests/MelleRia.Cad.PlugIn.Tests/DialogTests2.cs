/*
 * Checks two dialogs built from data without being shown. The batch attribute editor merges
 * several frames' attribute lists into one row per tag. The standard layer grid must give back,
 * through GetMajorLayers, the same LayerInfo values it was filled with, in the same order.
 */
using System.Collections.Generic;
using System.Linq;
using MelleRia.Cad.Common;
using MelleRia.Cad.ResourceDialog;
using Xunit;

namespace MelleRia.Cad.PlugIn.Tests
{
    public class DialogTests2
    {
        [Fact]
        public void BatchAttributeRowsKeepCommonValuesAndMarkDifferingOnes()
        {
            var a = new FrameAttributGroup();
            a.frameAttlst.Add(new FrameAttribute { attTag = "图名", attValue = "平面" });
            a.frameAttlst.Add(new FrameAttribute { attTag = "比例", attValue = "1:100" });
            var b = new FrameAttributGroup();
            b.frameAttlst.Add(new FrameAttribute { attTag = "图名", attValue = "立面" });
            b.frameAttlst.Add(new FrameAttribute { attTag = "比例", attValue = "1:100" });
            // Both frames share the value of 比例 but differ in 图名. So the 比例 row keeps the shared
            // value, and the 图名 row shows the marker (多个) instead.
            var form = new BatchAttModifyForm("", "", new List<FrameAttributGroup> { a, b });
            var rows = (List<BatchModifyAttInfo>)form.DgvAttrModify.DataSource;
            Assert.Equal("(多个)", rows.Single(r => r.AttributeTag == "图名").AttributeValue);
            Assert.Equal("1:100", rows.Single(r => r.AttributeTag == "比例").AttributeValue);
        }

        [Fact]
        public void StandardLayerGridGivesBackTheLayersItShows()
        {
            var form = new LayerManagerDlg();
            // The colour is stored as the ARGB integer in text form, and IsFrozen is left at its
            // default of false.
            var layer = new LayerInfo { strLayerName = "WALL", IsOff = true, IsLocked = true, IsPlottable = false, color = System.Drawing.Color.Red.ToArgb().ToString(),
                strLinetypeName = "DASHED", strLineWeight = "-2", strPlotStyleName = "Normal", strDescription = "墙" };
            form.AppendGridViewRow(layer);
            // A second row with mostly default values checks that unset fields survive too, and
            // that rows come back in the order they were added.
            form.AppendGridViewRow(new LayerInfo { strLayerName = "AXIS", IsPlottable = true, color = layer.color, strLineWeight = "0.25" });
            var back = form.GetMajorLayers();
            Assert.Equal(new[] { "WALL", "AXIS" }, back.Select(l => l.strLayerName));
            Assert.True(back[0].IsOff && back[0].IsLocked && !back[0].IsFrozen && !back[0].IsPlottable && back[1].IsPlottable);
            Assert.Equal(new[] { layer.color, "DASHED", "-2", "Normal", "墙" }, new[] { back[0].color, back[0].strLinetypeName, back[0].strLineWeight, back[0].strPlotStyleName, back[0].strDescription });
            Assert.Equal("0.25", back[1].strLineWeight);
        }
    }
}
