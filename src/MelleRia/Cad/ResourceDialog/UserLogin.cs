/*
 * Login dialog that pre-fills the user name, and the password when saving is on, from the Account
 * section of GlobalData.IniFile.
 */
using System;
using System.Windows.Forms;
using MelleRia.Cad.Common;

namespace MelleRia.Cad.ResourceDialog
{
    /// <summary>
    /// 用户登录：账号从配置文件读出，登录由调用方挂在 btn_Ok 上完成
    /// </summary>
    public partial class UserLogin : Form
    {
        public UserLogin()
        {
            InitializeComponent();
        }

        private void UserLogin_Load(object sender, EventArgs e)
        {
            IniFile ini = GlobalData.IniFile;
            UserName.Text = ini.IniReadValue("Account", "UserName");
            // Only the exact stored value "是" turns saving on; any other or missing value leaves
            // the password empty.
            checkBox_RememberPd.Checked = ini.IniReadValue("Account", "IsSavePassword") == "是";
            Token.Text = checkBox_RememberPd.Checked ? ini.IniReadValue("Account", "Password") : string.Empty;
        }
    }
}
