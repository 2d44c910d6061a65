/*
 * Shows project members one per row, name then ID, with each member kept in the row's Tag. The OK
 * handler copies the selected row's member into ChangedUserInfo.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MelleRia.Common.Base.DTO;

namespace MelleRia.Cad.ResourceDialog
{
    /// <summary>
    /// 选择接收编辑权的人员：ChangedUserInfo 为选中的人员
    /// </summary>
    public partial class SelectDesigner : Form
    {
        public ProjectMember ChangedUserInfo = null;

        public SelectDesigner(List<ProjectMember> users)
        {
            InitializeComponent();
            foreach (ProjectMember user in users)
            {
                ListViewItem item = new ListViewItem(user.UserName);
                item.SubItems.Add(user.ID);
                item.Tag = user;
                lv_Users.Items.Add(item);
            }
        }

        private void bt_Ok_Click(object sender, EventArgs e)
        {
            // OK closes the dialog even with nothing selected, which leaves ChangedUserInfo null,
            // so callers must check it.
            ChangedUserInfo = lv_Users.SelectedItems.Count > 0 ? lv_Users.SelectedItems[0].Tag as ProjectMember : null;
        }
    }
}
