/*
 * Lists the platform's attribute-pickup plans with check boxes and shows the attribute frames of
 * the checked plan. Load fills the left list from ServerProjectData.GetBackstageTemplates and
 * keeps each DTO in its item's Tag. Checking an item unchecks every other item, selects the
 * checked one, and refills the right list by parsing that plan's Info. The m_Checking flag keeps
 * the check handler from re-entering while it clears the other boxes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MelleRia.Cad.DataInteraction;
using MelleRia.Common.Base.DTO;

namespace MelleRia.Cad.ResourceDialog
{
    /// <summary>
    /// 属性拾取方案：左为平台上的方案（勾选一个即选中它），右为所选方案的属性框（名称、位置、宽、高）。
    /// 菜单、按钮与定时器的处理由 AttPickupPlanManage 挂接
    /// </summary>
    public partial class AttPickupPlan : Form
    {
        private bool m_Checking;

        public AttPickupPlan()
        {
            InitializeComponent();
        }

        private void AttPickupPlan_Load(object sender, EventArgs e)
        {
            lv_Templates.BeginUpdate();
            foreach (BackstageTemplateDTO dto in ServerProjectData.GetBackstageTemplates())
            {
                ListViewItem item = new ListViewItem(dto.Name) { Name = dto.Name, Tag = dto };
                item.SubItems.Add(dto.Designer);
                lv_Templates.Items.Add(item);
            }
            lv_Templates.EndUpdate();
        }

        /// <summary>
        /// 只留一个勾选的方案，并选中它、列出它的属性框
        /// </summary>
        private void lv_Templates_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            // Uncheck events are ignored. If every box is cleared, the attribute list still shows
            // the last checked plan.
            if (m_Checking || !e.Item.Checked) return;
            // Setting Checked on the other items raises ItemChecked again, and the flag makes
            // those nested calls return at once.
            m_Checking = true;
            foreach (ListViewItem item in lv_Templates.Items)
                if (item != e.Item) item.Checked = false;
            m_Checking = false;
            e.Item.Selected = true;
            lv_TemplateAtt.BeginUpdate();
            lv_TemplateAtt.Items.Clear();
            BackstageTemplateDTO dto = e.Item.Tag as BackstageTemplateDTO;
            // A plan with no Info leaves the attribute list empty, because the list was cleared
            // just above.
            if (dto != null && !string.IsNullOrEmpty(dto.Info))
            {
                foreach (BackstageTemplateAttDTO att in DTOInfoMethod.GetBackstageTemplateAttJsonObject(dto.Info))
                {
                    ListViewItem item = lv_TemplateAtt.Items.Add(att.Name);
                    // The position column shows X and Y joined by a comma, for example 10,20.
                    item.SubItems.Add(string.Format("{0},{1}", att.PositionX, att.PositionY));
                    item.SubItems.Add(att.Width.ToString());
                    item.SubItems.Add(att.Height.ToString());
                    item.Tag = att;
                }
            }
            lv_TemplateAtt.EndUpdate();
        }
    }
}
