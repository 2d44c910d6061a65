/*
 * Opens the given address in an embedded browser and echoes it in the read-only address box; both
 * buttons also get a click handler so they close the window when it is shown modeless.
 */
using System.Windows.Forms;

namespace MelleRia.Cad.ResourceDialog
{
    /// <summary>
    /// 网页窗：在浏览器中打开给定地址（地址栏显示该地址）；“完成”返回 OK，非模态时“完成”“关闭”关闭窗口
    /// </summary>
    public partial class webhtp : Form
    {
        public webhtp(string url)
        {
            InitializeComponent();
            tb_Address.Text = url;
            webBrowser1.Navigate(url);
            // 模态时按钮的 DialogResult 结束对话框；非模态显示（Show）时由此关闭
            bt_Ok.Click += CloseModeless;
            bt_Close.Click += CloseModeless;
        }

        private void CloseModeless(object sender, System.EventArgs e)
        {
            if (!Modal) Close();
        }
    }
}
