/*
 * Runs the layer match command on a two-layer drawing, using a rule that is added to the layer
 * table manager for this test only, then reads the layer table back. The dialog is answered by a
 * handler queued before the command runs. The test's major is removed after the run, so later
 * tests find the manager's list as before.
 */
using System;
using MelleRia.Cad.Common;
using MelleRia.Cad.ResourceDialog;
using ZwSoft.ZwCAD.Colors;
using ZwSoft.ZwCAD.DatabaseServices;
using Xunit;

namespace MelleRia.Cad.PlugIn.Tests
{
    [Collection("ActiveDocument")]
    public class LayerTests
    {
        /// <summary>
        /// Builds a rule layer whose colour is the ARGB integer of the given colour index, written
        /// as a string. Linetype, lineweight and plot style are the same for every rule layer.
        /// </summary>
        static LayerInfo Standard(string name, short colorIndex) => new LayerInfo(name)
        {
            color = Color.FromColorIndex(ColorMethod.ByAci, colorIndex).ColorValue.ToArgb().ToString(),
            strLinetypeName = "Continuous", strLineWeight = "-3", strPlotStyleName = "Normal"
        };

        [Fact]
        public void MatchAddsTheMissingLayersAndSetsConflictingOnesToTheStandard()
        {
            Database db = TestHost.Open(Guid.NewGuid().ToString("N") + ".dwg",
                "<Drawing><Layer Name=\"0\" Color=\"7\" /><Layer Name=\"wall\" Color=\"1\" /><Block Name=\"*Model_Space\" /></Drawing>").Database;
            var major = new LayerMajorInfo { Major = "M" + Guid.NewGuid().ToString("N"), listLayerRuleInfo = { new LayerRuleInfo { RuleName = "R", listLayerInfo = { Standard("WALL", 5), Standard("AXIS", 2) } } } };
            // The major has a GUID-based name so it cannot clash with one already in the manager's
            // list.
            LayerTableXmlManager.GetInstance().m_LayerMajorInfo.Add(major);
            Dialogs.When<LayerMatchDlg>(f =>
            {
                f.cbMajor.SelectedItem = major.Major;
                f.cbRule.SelectedItem = "R";
                f.btMatch.PerformClick();
                f.Close();
            });
            TestHost.Run("CoGwLayerMatch");
            // The major is removed before the asserts, so a failed assert does not leave it
            // behind.
            LayerTableXmlManager.GetInstance().m_LayerMajorInfo.Remove(major);

            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var table = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);
                // The existing lower-case "wall" takes the index 5 of the rule's "WALL", so the
                // match ignores case. "AXIS" did not exist before the run and is added with index
                // 2.
                Assert.Equal(5, ((LayerTableRecord)tr.GetObject(table["wall"], OpenMode.ForRead)).Color.ColorIndex);
                Assert.Equal(2, ((LayerTableRecord)tr.GetObject(table["AXIS"], OpenMode.ForRead)).Color.ColorIndex);
            }
        }
    }
}
