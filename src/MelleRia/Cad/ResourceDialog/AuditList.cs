/*
 * Lets the user choose one of their running review workflows and the results to attach to it. The
 * caller fills m_SelResults before the form loads. Load lists only the executing audits returned
 * for the current user, selects the first one, and lists every result already checked. On OK the
 * chosen audit goes to m_SelAudit and the checked results' IDs go to strResultIDs, for the caller
 * to read afterwards.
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
    /// 把成果附加到进行中的校审流程：列出当前用户进行中的流程和要附加的成果（勾选）
    /// </summary>
    public partial class AuditList : Form
    {
        /// <summary>当前工作包</summary>
        public string m_CurWBS = string.Empty;
        /// <summary>
        /// Only the entries present when Load runs are listed, because results added later never
        /// reach lv_Results.
        /// </summary>
        public List<ResultDrawingDTO> m_SelResults = new List<ResultDrawingDTO>();
        public AuditListInfoDTO m_SelAudit = null;
        public List<string> strResultIDs = new List<string>();
        private readonly bool m_IsOneKey;

        /// <param name="isOneKey">一键提交时所有成果都附加，成果不可取消勾选</param>
        public AuditList(bool isOneKey)
        {
            InitializeComponent();
            m_IsOneKey = isOneKey;
        }

        private void AuditList_Load(object sender, EventArgs e)
        {
            List<AuditListInfoDTO> audits = ServerProjectData.GetMyToDoAudits(GlobalData.CurUserDTO.ID);
            if (audits != null)
            {
                foreach (AuditListInfoDTO audit in audits)
                {
                    if (!audit.IsExecuting)
                        continue;
                    ListViewItem item = new ListViewItem(audit.AuditType.GetDescription());
                    item.SubItems.Add(audit.ID);
                    item.SubItems.Add(audit.TaskExecID);
                    item.Tag = audit;
                    lv_Audits.Items.Add(item);
                }
            }
            // When no audit is running, nothing is selected, and OK then leaves m_SelAudit null.
            if (lv_Audits.Items.Count > 0)
                lv_Audits.Items[0].Selected = true;
            foreach (ResultDrawingDTO result in m_SelResults)
            {
                ListViewItem item = new ListViewItem(result.Code);
                item.SubItems.Add(result.Name);
                item.Tag = result;
                item.Checked = true;
                lv_Results.Items.Add(item);
            }
            // In one-key mode the whole list is disabled, so every result stays checked and every
            // ID is returned.
            lv_Results.Enabled = !m_IsOneKey;
        }

        private void bt_Ok_Click(object sender, EventArgs e)
        {
            m_SelAudit = lv_Audits.SelectedItems.Count > 0 ? lv_Audits.SelectedItems[0].Tag as AuditListInfoDTO : null;
            // The list is rebuilt on each OK, so IDs from an earlier click are not kept.
            strResultIDs = new List<string>();
            foreach (ListViewItem item in lv_Results.CheckedItems)
                strResultIDs.Add((item.Tag as ResultDrawingDTO).ID);
        }
    }
}
