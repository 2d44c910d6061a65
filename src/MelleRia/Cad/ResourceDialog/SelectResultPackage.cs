/*
 * Lets the user pick one work package and, outside fetch mode, whether to submit the original
 * drawing, the split drawing or both. The ItemCheck handler makes the checked list behave like a
 * radio group, and the first item starts checked. OK validates the choice and maps the two check
 * boxes plus IsOneKey to a SubmitMode. It also stores the chosen package in static fields that
 * callers read after the dialog returns OK.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MelleRia.Common.Base.DTO;

namespace MelleRia.Cad.ResourceDialog
{
    /// <summary>
    /// 提交成果的方式（原图、拆图或两者；一键提交有自己的三种）
    /// </summary>
    public enum SubmitMode
    {
        OriginalDrawingCommit,
        SplitDrawingCommit,
        OriginalDrawingSplitDrawingCommit,
        OnlySubmitMainDraw,
        SubmitSpiltDraw,
        SubmitMainAndAnotherDraw
    }

    /// <summary>
    /// 选择成品区工作包（只能勾一个）与提交方式；选中的包放在静态的 CurrentSelectPackageNode / CurrentSelectPackageFolder
    /// </summary>
    public partial class SelectResultPackage : Form
    {
        /// <summary>
        /// These fields are static, so all instances share them. Each accepted OK overwrites both,
        /// with null when no package is chosen, and Cancel leaves the previous values.
        /// </summary>
        public static TreeNode CurrentSelectPackageNode = null;
        public static ProjectFolderDTO CurrentSelectPackageFolder = null;

        public SubmitMode m_UserSel = SubmitMode.OriginalDrawingCommit;
        /// <summary>
        /// Set this before OK is pressed, because it is read only there to choose among the one-key
        /// modes.
        /// </summary>
        public bool IsOneKey = false;
        private bool m_IsFetch = false;

        public SelectResultPackage(List<TreeNode> packageNodes)
        {
            InitializeComponent();
            foreach (TreeNode node in packageNodes)
                PackageCheckedList.Items.Add(new PackageItem(node.Text, node, node.Tag as ProjectFolderDTO));
            CheckFirst();
        }

        public SelectResultPackage(List<ProjectFolderDTO> packageFolders)
        {
            InitializeComponent();
            foreach (ProjectFolderDTO folder in packageFolders)
                PackageCheckedList.Items.Add(new PackageItem(folder.Name, null, folder));
            CheckFirst();
        }

        /// <summary>
        /// 提资时选提资包：不勾任何包表示提到专业下（计划外）
        /// </summary>
        public bool IsFetch
        {
            get { return m_IsFetch; }
            set
            {
                m_IsFetch = value;
                if (value)
                    Text = "选择提资包";
            }
        }

        private void CheckFirst()
        {
            if (PackageCheckedList.Items.Count > 0)
                PackageCheckedList.SetItemChecked(0, true);
        }

        private void PackageCheckedList_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            // ItemCheck fires before the state changes. Unchecking the other items re-enters this
            // handler with Unchecked and returns early, so only the item being checked keeps its
            // mark.
            if (e.NewValue != CheckState.Checked)
                return;
            for (int i = 0; i < PackageCheckedList.Items.Count; i++)
            {
                if (i != e.Index && PackageCheckedList.GetItemChecked(i))
                    PackageCheckedList.SetItemChecked(i, false);
            }
        }

        private void bt_Ok_Click(object sender, EventArgs e)
        {
            PackageItem selected = PackageCheckedList.CheckedItems.Count > 0 ? PackageCheckedList.CheckedItems[0] as PackageItem : null;
            // In fetch mode an empty choice is allowed and means no package.
            if (selected == null && !m_IsFetch)
            {
                MessageBox.Show("请选择工作包！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            if (!m_IsFetch)
            {
                if (!ck_Mian.Checked && !ck_Spilt.Checked)
                {
                    MessageBox.Show("请选择提交原图或拆图！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                // For example, both boxes checked with IsOneKey false gives
                // OriginalDrawingSplitDrawingCommit, and only the original checked with IsOneKey
                // true gives OnlySubmitMainDraw.
                if (ck_Mian.Checked && ck_Spilt.Checked)
                    m_UserSel = IsOneKey ? SubmitMode.SubmitMainAndAnotherDraw : SubmitMode.OriginalDrawingSplitDrawingCommit;
                else if (ck_Mian.Checked)
                    m_UserSel = IsOneKey ? SubmitMode.OnlySubmitMainDraw : SubmitMode.OriginalDrawingCommit;
                else
                    m_UserSel = IsOneKey ? SubmitMode.SubmitSpiltDraw : SubmitMode.SplitDrawingCommit;
            }
            CurrentSelectPackageNode = selected != null ? selected.Node : null;
            CurrentSelectPackageFolder = selected != null ? selected.Folder : null;
            // bt_Ok has no DialogResult of its own, so the dialog closes only here, after
            // validation passes.
            DialogResult = DialogResult.OK;
            Close();
        }

        private class PackageItem
        {
            public readonly string Text;
            public readonly TreeNode Node;
            public readonly ProjectFolderDTO Folder;

            public PackageItem(string text, TreeNode node, ProjectFolderDTO folder)
            {
                Text = text;
                Node = node;
                Folder = folder;
            }

            /// <summary>
            /// The checked list shows each item through ToString, so this text is what appears.
            /// Node is null for items built from folders.
            /// </summary>
            public override string ToString() { return Text; }
        }
    }
}
