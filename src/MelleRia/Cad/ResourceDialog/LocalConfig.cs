/*
 * Edits local settings kept in two ini files. On load, the store path is read from
 * GlobalData.SvrFile and the design root path from GlobalData.IniFile. Each check box is ticked
 * only when its GlobalData flag is exactly 是. On OK, the paths are trimmed, the boxes are written
 * as 是 or 否, and GlobalData.Load is called.
 */
using System;
using System.Windows.Forms;
using MelleRia.Cad.Common;

namespace MelleRia.Cad.ResourceDialog
{
    /// <summary>
    /// 本地设置：服务器数据目录、本地工作目录、消息提醒、自动更新；确定时写回 ini 并重新读入设置
    /// </summary>
    public partial class LocalConfig : Form
    {
        public LocalConfig()
        {
            InitializeComponent();
        }

        private void LocalConfig_Load(object sender, EventArgs e)
        {
            tb_StorePath.Text = GlobalData.SvrFile.IniReadValue("ServerInfo", "StorePath");
            tb_DesignRootPath.Text = GlobalData.IniFile.IniReadValue("Path", "DesignRootPath");
            ck_MessageTip.Checked = GlobalData.MessageTip == "是";
            ck_UseUpdate.Checked = GlobalData.IsUseUpdate == "是";
        }

        private void bt_Browse_Click(object sender, EventArgs e)
        {
            // Both browse buttons share this handler; any sender other than bt_BrowseStore fills
            // the design root box.
            TextBox target = sender == bt_BrowseStore ? tb_StorePath : tb_DesignRootPath;
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                dialog.SelectedPath = target.Text;
                if (dialog.ShowDialog() == DialogResult.OK) target.Text = dialog.SelectedPath;
            }
        }

        private void bt_Ok_Click(object sender, EventArgs e)
        {
            GlobalData.SvrFile.IniWriteValue("ServerInfo", "StorePath", tb_StorePath.Text.Trim());
            GlobalData.IniFile.IniWriteValue("Path", "DesignRootPath", tb_DesignRootPath.Text.Trim());
            GlobalData.IniFile.IniWriteValue("Setting", "MessageTip", ck_MessageTip.Checked ? "是" : "否");
            GlobalData.IniFile.IniWriteValue("Setting", "IsUseUpdate", ck_UseUpdate.Checked ? "是" : "否");
            // Called after all four writes, so the reload sees the values just stored.
            GlobalData.Load();
        }
    }
}
