/*
 * Shows the drawings being fetched and lets the user choose 交审 or 互提, picking fetch plans only
 * under 交审. The plan list is enabled only while rb_Audit is checked. Because bt_Ok carries
 * DialogResult OK, the form closes right after its handler writes m_FetchMode and m_SelPlans for
 * the caller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using MelleRia.Common.Base.DTO;

namespace MelleRia.Cad.ResourceDialog
{
    /// <summary>
    /// 提资方式
    /// </summary>
    public enum FetchTypes
    {
        交审,
        互提
    }

    /// <summary>
    /// 提出资料：提资方式（交审时选提资计划）与是否拆分图纸
    /// </summary>
    public partial class SelectFetchMajor : Form
    {
        public FetchTypes m_FetchMode = FetchTypes.互提;
        public List<ProjectFetchPlanDTO> m_SelPlans = new List<ProjectFetchPlanDTO>();

        public SelectFetchMajor(IList checkItems, List<ProjectFetchPlanDTO> planDTOs, bool isSplit)
            : this(checkItems, false, isSplit)
        {
            if (planDTOs == null)
                return;
            foreach (ProjectFetchPlanDTO plan in planDTOs)
                clb_Plans.Items.Add(new PlanItem(plan));
            // Checking rb_Audit here fires rb_Audit_CheckedChanged and enables the plan list. With
            // no plans, the designer default 互提 stays.
            rb_Audit.Checked = planDTOs.Count > 0;
        }

        /// <param name="isShare">共享提资不分交审和互提</param>
        public SelectFetchMajor(IList checkItems, bool isShare, bool isSplit)
        {
            InitializeComponent();
            foreach (ListViewItem li in checkItems)
            {
                ListViewItem item = new ListViewItem(li.Text);
                DrawingInfoDTO dto = li.Tag as DrawingInfoDTO;
                // Items whose Tag is not a DrawingInfoDTO get an empty code column.
                item.SubItems.Add(dto != null ? dto.Code : string.Empty);
                lv_Drawings.Items.Add(item);
            }
            ck_IsSpilt.Checked = isSplit;
            // In share mode both radio buttons are locked, so the mode stays at the designer
            // default 互提.
            rb_Audit.Enabled = rb_Mutual.Enabled = !isShare;
        }

        private void rb_Audit_CheckedChanged(object sender, EventArgs e)
        {
            clb_Plans.Enabled = rb_Audit.Checked;
        }

        private void bt_Ok_Click(object sender, EventArgs e)
        {
            m_FetchMode = rb_Audit.Checked ? FetchTypes.交审 : FetchTypes.互提;
            // A new list is built on each click, so it stays empty under 互提 even when plans were
            // checked.
            m_SelPlans = new List<ProjectFetchPlanDTO>();
            if (m_FetchMode == FetchTypes.交审)
            {
                foreach (PlanItem item in clb_Plans.CheckedItems)
                    m_SelPlans.Add(item.Plan);
            }
        }

        private class PlanItem
        {
            public readonly ProjectFetchPlanDTO Plan;

            public PlanItem(ProjectFetchPlanDTO plan) { Plan = plan; }

            public override string ToString() { return Plan.Name; }
        }
    }
}
