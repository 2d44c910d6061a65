/*
 * Shows the materials of the current project and discipline as a grid that the user can tick and
 * edit. The grid's layout comes from the material-list configuration. The constructor loads that
 * configuration, finds the discipline folder in the tree and fetches the materials. It then builds
 * one checkbox column and one text column for each leaf column, in configuration order. On OK, the
 * ticked rows are read back in that same column order into MaterialInfos, one CatalogAtt list per
 * row. The dialog result is set only if at least one row was ticked.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MelleRia.Cad.Common;
using MelleRia.Cad.Common.Common;
using MelleRia.Cad.DataInteraction;
using MelleRia.Common.Base.DTO;

namespace MelleRia.Cad.ResourceDialog.Dialog
{
    /// <summary>
    /// 设计目录下生成材料表：列出所在项目、专业的材料（表头取材料表配置），确定时把勾选的行交给 MaterialInfos
    /// </summary>
    public partial class MaterialList : Form
    {
        /// <summary>
        /// Result for the caller, with one inner list per ticked row. It is rebuilt on each OK
        /// click and stays empty if the dialog is cancelled.
        /// </summary>
        public List<List<CatalogAtt>> MaterialInfos = new List<List<CatalogAtt>>();
        /// <summary>
        /// Column layout shared by the constructor and bt_Ok_Click. Both walk it in the same order,
        /// so grid cell indexes line up with configuration columns.
        /// </summary>
        private readonly List<CatalogColumn> m_Columns;

        public MaterialList(TreeNode curNode)
        {
            InitializeComponent();
            DWGCatalogConfig config = new MaterialListConfigManager().MaterialListConfig;
            if (config == null)
                throw new Exception("获取材料表配置文件失败！");
            m_Columns = config.colInfos;

            // 材料按项目和专业取：向上找到专业节点
            ProjectFolderDTO folder = curNode.Tag as ProjectFolderDTO;
            TreeNode majorNode = curNode;
            // Climbs from the clicked node toward the root until it reaches a node whose folder
            // type is Major. If no ancestor qualifies, the loop ends with majorNode null.
            while (majorNode != null && (majorNode.Tag as ProjectFolderDTO).NodeType != NodeTypes.Major)
                majorNode = majorNode.Parent;
            // With no Major ancestor, the clicked folder's own ID is used as the discipline ID.
            string majorID = majorNode != null ? (majorNode.Tag as ProjectFolderDTO).ID : folder.ID;
            List<MaterialDTO> materials = ServerProjectData.GetMaterialCatalogInfos(folder.PrjID, majorID);
            if (materials == null || materials.Count == 0)
                throw new Exception("此项目，专业下材料表数据为：0");

            // Cell 0 of every row is the selection flag, so data cells start at index 1.
            dgv_Materials.Columns.Add(new DataGridViewCheckBoxColumn { HeaderText = "选择", Width = 40 });
            foreach (CatalogColumn col in m_Columns)
            {
                if (col.IsHasChild)
                {
                    // A parent column with children becomes several grid columns headed
                    // "parent_child". For example, a child with width 10 gets 120 pixels.
                    foreach (CatalogColumn sub in col.SubCatalogColumnLst)
                        dgv_Materials.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = col.Name + "_" + sub.Name, Width = Convert.ToInt32(sub.Width) * 12 });
                }
                else
                {
                    // Plain columns use a factor of 8 instead of 12, so width 10 gives 80 pixels.
                    dgv_Materials.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = col.Name, Width = Convert.ToInt32(col.Width) * 8 });
                }
            }
            foreach (MaterialDTO material in materials)
            {
                // Rows start ticked, which matches the select-all box being checked by default.
                List<object> values = new List<object> { true };
                foreach (CatalogColumn col in m_Columns)
                {
                    if (col.IsHasChild)
                    {
                        foreach (CatalogColumn sub in col.SubCatalogColumnLst)
                            values.Add(ValueOf(material, sub.Name));
                    }
                    else
                    {
                        values.Add(ValueOf(material, col.Name));
                    }
                }
                dgv_Materials.Rows.Add(values.ToArray());
            }
        }

        /// <summary>
        /// 表头名对应的材料字段，名称同批量生成材料表
        /// </summary>
        private static string ValueOf(MaterialDTO m, string columnName)
        {
            // Maps a header name to a material field. Two spellings can map to the same field, and
            // any other name yields an empty cell. Child columns are looked up by the child name
            // alone, without the parent name.
            switch (columnName)
            {
                case "标号": return Convert.ToString(m.SortIndex);
                case "标准号或图号":
                case "标准或图号": return m.Standard;
                case "名称":
                case "物料名称": return m.Name;
                case "规格": return m.Specs;
                case "数量": return Convert.ToString(m.Number);
                case "单位": return m.Unit;
                case "材料": return m.Material;
                case "单重": return Convert.ToString(m.Weight);
                case "总重": return Convert.ToString(m.TotalWeight);
                case "备注": return m.Remark;
                case "物料编码": return m.Code;
                default: return string.Empty;
            }
        }

        private void ck_All_CheckedChanged(object sender, EventArgs e)
        {
            // Overwrites every row's tick, including ones the user changed by hand.
            foreach (DataGridViewRow row in dgv_Materials.Rows)
                row.Cells[0].Value = ck_All.Checked;
        }

        private void bt_Ok_Click(object sender, EventArgs e)
        {
            // Commits a cell still being edited, so its tick or text is included in what is read
            // below.
            dgv_Materials.EndEdit();
            MaterialInfos = new List<List<CatalogAtt>>();
            foreach (DataGridViewRow row in dgv_Materials.Rows)
            {
                if (!Convert.ToBoolean(row.Cells[0].Value))
                    continue;
                List<CatalogAtt> atts = new List<CatalogAtt>();
                // Starts at 1 to skip the checkbox column. For columns A (plain) and B (children
                // b1, b2), cells 1, 2 and 3 hold A, b1 and b2.
                int index = 1;
                foreach (CatalogColumn col in m_Columns)
                {
                    // A parent column's own value stays empty; its data goes into subCatalogAttLst
                    // instead.
                    CatalogAtt att = NewAtt(col, string.Empty);
                    if (col.IsHasChild)
                    {
                        att.IsHasChild = true;
                        foreach (CatalogColumn sub in col.SubCatalogColumnLst)
                            att.subCatalogAttLst.Add(NewAtt(sub, Convert.ToString(row.Cells[index++].Value)));
                    }
                    else
                    {
                        att.Value = Convert.ToString(row.Cells[index++].Value);
                    }
                    atts.Add(att);
                }
                MaterialInfos.Add(atts);
            }
            // With nothing ticked, the dialog stays open and no result is set.
            if (MaterialInfos.Count == 0)
            {
                MessageBox.Show("请勾选材料！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // The OK button has no DialogResult of its own, so it is set here before closing.
            DialogResult = DialogResult.OK;
            Close();
        }

        private static CatalogAtt NewAtt(CatalogColumn col, string value)
        {
            // Copies the column's tag and layout settings, so each output cell carries the
            // formatting of its column.
            CatalogAtt att = new CatalogAtt();
            att.Tag = col.Name;
            att.Value = value;
            att.Width = col.Width;
            att.Align = col.Align;
            att.FirstLineCount = col.FirstLineCount;
            return att;
        }
    }
}
