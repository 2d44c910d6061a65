/*
 * Lets the user pick one stored version of a drawing to compare with the current one. The
 * constructor labels the current drawing and lists each supplied version with its version number,
 * name and update time. Each list item's Tag holds its DTO, and OK returns the selected one in
 * SelectDrawing.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MelleRia.Common.Base.DTO;

namespace MelleRia.Cad.ResourceDialog
{
    /// <summary>
    /// 选择与当前图纸对比的版本：SelectDrawing 为选中的版本
    /// </summary>
    public partial class DrawingCompare : Form
    {
        public DrawingInfoDTO SelectDrawing = null;

        public DrawingCompare(ListViewItem checkItem, TreeNode currentNode, List<DrawingInfoDTO> versions)
        {
            InitializeComponent();
            DrawingInfoDTO current = checkItem.Tag as DrawingInfoDTO;
            if (current != null)
                lb_Current.Text = "当前图纸：" + current.Name + "（版本 " + current.Version + "）";
            // A null version list leaves the list view empty, so OK can only show the prompt.
            if (versions == null)
                return;
            foreach (DrawingInfoDTO dto in versions)
            {
                ListViewItem item = new ListViewItem(Convert.ToString(dto.Version));
                item.SubItems.Add(dto.Name);
                item.SubItems.Add(Convert.ToString(dto.UpdateTime));
                item.Tag = dto;
                lv_Versions.Items.Add(item);
            }
        }

        private void bt_Ok_Click(object sender, EventArgs e)
        {
            // MultiSelect is off, so at most one item is selected and index 0 is the user's
            // choice.
            if (lv_Versions.SelectedItems.Count == 0)
            {
                MessageBox.Show("请选择一个版本！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            SelectDrawing = lv_Versions.SelectedItems[0].Tag as DrawingInfoDTO;
            // Setting DialogResult on a modal form closes it. The Enter key reaches this handler
            // through AcceptButton.
            DialogResult = DialogResult.OK;
        }
    }
}
