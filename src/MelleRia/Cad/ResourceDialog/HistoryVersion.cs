/*
 * Lists drawing versions in a checkable, multi-column tree list, one row per DTO, with the DTO
 * itself kept in the row's Tag. Either constructor fills the rows through AddRow after
 * InitializeComponent has created the list. The buttons have no handlers here, so the caller works
 * from the checked rows and their Tags.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MelleRia.Common.Base.DTO;

namespace MelleRia.Cad.ResourceDialog
{
    /// <summary>
    /// 历史版本：每个版本一行（Tag 为其 DTO），勾选后由调用方处理查看、下载与对比
    /// </summary>
    public partial class HistoryVersion : Form
    {
        /// <summary>
        /// Only the drawing-info constructor sets this; the result constructor leaves it at its
        /// default.
        /// </summary>
        public BranchTypes m_Branch;
        public string m_FolderPath;

        public HistoryVersion(BranchTypes branch, string folderPath, List<DrawingInfoDTO> drawings)
        {
            InitializeComponent();
            m_Branch = branch;
            m_FolderPath = folderPath;
            foreach (DrawingInfoDTO dto in drawings)
                AddRow(dto.Name, dto.Code, Convert.ToString(dto.Version), dto.Designer, dto.Remark, dto);
        }

        public HistoryVersion(string folderPath, List<ResultDrawingDTO> results)
        {
            InitializeComponent();
            m_FolderPath = folderPath;
            // Lists built from results offer no compare action.
            Btn_Compare.Visible = false;
            foreach (ResultDrawingDTO dto in results)
                AddRow(dto.Name, dto.Code, Convert.ToString(dto.Version), dto.Designer, dto.Remark, dto);
        }

        private void AddRow(string name, string code, string version, string designer, string remark, object tag)
        {
            TreeListViewItem item = new TreeListViewItem(name);
            item.SubItems.Add(code);
            item.SubItems.Add(version);
            item.SubItems.Add(designer);
            item.SubItems.Add(remark);
            item.Tag = tag;
            HistoryTreeListView.Items.Add(item);
        }
    }
}
