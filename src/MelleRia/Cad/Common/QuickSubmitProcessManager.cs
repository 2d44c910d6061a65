/*
 * Lists the result drawings passed in for one drawing. On submit, it builds a quick-change URL
 * from the server settings, the drawing ID and the root result's ID, shows that URL in a webhtp
 * dialog, and then closes with OK. The list rows are built once in the constructor, and m_Results
 * is read again only when submitting.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Windows.Forms;
using MelleRia.Cad.ResourceDialog;
using MelleRia.Common.Base.DTO;
using ZwSoft.ZwCAD.ApplicationServices;

namespace MelleRia.Cad.Common
{
    /// <summary>
    /// 快捷流程：列出图纸对应的成品，发起时打开快捷变更的流程页面
    /// </summary>
    public partial class QuickSubmitProcessManager : Form
    {
        private readonly DrawingInfoDTO m_Drawing;
        private readonly List<ResultDrawingDTO> m_Results;

        public QuickSubmitProcessManager(Document doc, DrawingInfoDTO dwgDTO, List<ResultDrawingDTO> homoData)
        {
            InitializeComponent();
            m_Drawing = dwgDTO;
            m_Results = homoData;
            lb_Drawing.Text = "图纸：" + dwgDTO.Name + "（" + System.IO.Path.GetFileName(doc.Name) + "）";
            foreach (ResultDrawingDTO result in homoData)
            {
                ListViewItem item = new ListViewItem(result.Code);
                item.SubItems.Add(result.Name);
                item.SubItems.Add(Convert.ToString(result.Version));
                item.SubItems.Add(Convert.ToString(result.State));
                item.Tag = result;
                lv_Results.Items.Add(item);
            }
        }

        private void bt_Submit_Click(object sender, EventArgs e)
        {
            // The root is the first result whose ParentID is null or empty. If there is none,
            // ResultID is sent empty.
            ResultDrawingDTO root = m_Results.Find(r => string.IsNullOrEmpty(r.ParentID));
            string url = GlobalData.SvrFile.IniReadValue("ServerInfo", "QuickChangeUrl")
                + "&DrawingID=" + m_Drawing.ID + "&ResultID=" + (root != null ? root.ID : string.Empty);
            // With no JWT token, the account and password are sent URL-encoded. Otherwise the
            // token is sent under the name held in JWTTokenKey. Both forms append the current time
            // as T.
            if (string.IsNullOrEmpty(GlobalData.CurUserDTO.JWTToken))
                url += "&SystemName=" + HttpUtility.UrlEncode(GlobalData.CurUserDTO.Account) + "&IsDomain=False&PWD=" + HttpUtility.UrlEncode(GlobalData.CurUserDTO.Password) + "&T=" + DateTime.Now;
            else
                url += "&IsDomain=False&" + GlobalData.CurUserDTO.JWTTokenKey + "=" + GlobalData.CurUserDTO.JWTToken + "&T=" + DateTime.Now;
            webhtp web = new webhtp(url);
            web.Text = Text;
            web.ShowDialog();
            // The form closes with OK however the web dialog was closed.
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
