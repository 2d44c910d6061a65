/*
 * Runs two modal dialogs, using Dialogs.When to act on each form once it is shown, as a user
 * would: changing checks and pressing OK. The results are then read back from the form's public
 * members after ShowDialog returns.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using MelleRia.Cad.ResourceDialog;
using MelleRia.Common.Base.DTO;
using Xunit;

namespace MelleRia.Cad.PlugIn.Tests
{
    public class DialogTests3
    {
        [Fact]
        public void SplitDrawingKeepsOnlyCheckedDrawingsWithTheirHandles()
        {
            var form = new SplitDrawing();
            form.SpResults = new List<SplitDrawingInfo> { new SplitDrawingInfo { _DrawingCode = "A" }, new SplitDrawingInfo { _DrawingCode = "B" } };
            // The handles list runs parallel to SpResults, so dropping a drawing must also drop
            // the handle at the same index.
            form.SpResultsHandles = new List<long> { 10, 20 };
            // Unchecking row 0 must remove drawing A together with its handle 10.
            Dialogs.When<SplitDrawing>(f => { f.dgv_Results.Rows[0].Cells[0].Value = false; f.bt_Ok.PerformClick(); });
            Assert.Equal(DialogResult.OK, form.ShowDialog());
            Assert.Equal("B", form.SpResults.Single()._DrawingCode);
            Assert.Equal(20L, form.SpResultsHandles.Single());
        }

        [Fact]
        public void ResultPackageIsTheOneCheckedAndModeFollowsTheBoxes()
        {
            var nodes = new List<TreeNode> { new TreeNode("P1"), new TreeNode("P2") };
            var form = new SelectResultPackage(nodes) { IsOneKey = true };
            // Checking the second package and the split box must make P2 the chosen package and
            // select the SubmitMainAndAnotherDraw mode.
            Dialogs.When<SelectResultPackage>(f => { f.PackageCheckedList.SetItemChecked(1, true); f.ck_Spilt.Checked = true; f.bt_Ok.PerformClick(); });
            Assert.Equal(DialogResult.OK, form.ShowDialog());
            // CurrentSelectPackageNode is static and must hold the very TreeNode object that was
            // passed in, not a copy.
            Assert.Same(nodes[1], SelectResultPackage.CurrentSelectPackageNode);
            Assert.Equal(SubmitMode.SubmitMainAndAnotherDraw, form.m_UserSel);
        }
    }
}
