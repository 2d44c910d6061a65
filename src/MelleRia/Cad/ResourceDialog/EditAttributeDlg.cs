/*
 * Edits title-block attribute values, one grid row per attribute of each frame. Each row's Tag
 * holds the FrameAttribute object itself. On OK, the edited text is written straight into those
 * objects, so the groups returned by GetFrameAttributGroups carry the changes. Reading project
 * information only changes grid cells, so nothing reaches the attributes unless OK is pressed.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MelleRia.Cad.Common;
using MelleRia.Cad.DataInteraction;
using MelleRia.Common.Base.DTO;

namespace MelleRia.Cad.ResourceDialog
{
    /// <summary>
    /// 编辑图框属性：每个图框的每个属性一行。“读取项目信息”按项目填入项目名称，并填入比例；确定后写回属性组
    /// </summary>
    public partial class EditAttributeDlg : Form
    {
        private readonly string m_PrjID;
        private readonly string m_Scale;
        private readonly List<FrameAttributGroup> m_Groups;

        public EditAttributeDlg(string prjID, string wbsID, string scale, List<FrameAttributGroup> groups, bool canReadMis)
        {
            InitializeComponent();
            m_PrjID = prjID;
            m_Scale = scale;
            m_Groups = groups;
            button_ReadMis.Enabled = canReadMis;
            foreach (FrameAttributGroup group in groups)
                foreach (FrameAttribute att in group.frameAttlst)
                {
                    // Column 0 names the frame by layout and size, column 1 is the tag and column
                    // 2 is the editable value.
                    int index = dgvAttributes.Rows.Add(group.layoutName + " " + group.size, att.attTag, att.attValue);
                    dgvAttributes.Rows[index].Tag = att;
                }
        }

        public List<FrameAttributGroup> GetFrameAttributGroups()
        {
            // Returns the same list passed in, not a copy, so its attributes reflect any OK edits.
            return m_Groups;
        }

        public void button_ReadMis_Click(object sender, EventArgs e)
        {
            // The project name is fetched only when a project ID was given and the server returned
            // a project.
            if (!string.IsNullOrEmpty(m_PrjID))
            {
                ProjectInfoDTO project = ServerProjectData.GetFullProjectInfo(m_PrjID);
                if (project != null) SetValue(GlobalData.FrameDefaultAttMge.GetStandardLabel("ProjectName"), project.Name);
            }
            if (!string.IsNullOrEmpty(m_Scale)) SetValue(GlobalData.FrameDefaultAttMge.GetStandardLabel("Scale"), m_Scale);
        }

        private void SetValue(string tag, string value)
        {
            // An empty label matches nothing. Otherwise every row whose tag equals the label is
            // set, across all frames.
            if (string.IsNullOrEmpty(tag)) return;
            foreach (DataGridViewRow row in dgvAttributes.Rows)
                if (Convert.ToString(row.Cells[1].Value) == tag) row.Cells[2].Value = value;
        }

        /// <summary>
        /// 表格中的值写回各属性
        /// </summary>
        public void button_OK_Click(object sender, EventArgs e)
        {
            dgvAttributes.EndEdit();
            // Every row is written back, whether or not it was edited.
            foreach (DataGridViewRow row in dgvAttributes.Rows)
                ((FrameAttribute)row.Tag).attValue = Convert.ToString(row.Cells[2].Value);
            DialogResult = DialogResult.OK;
        }
    }
}
