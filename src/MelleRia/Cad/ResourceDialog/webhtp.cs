using System.Windows.Forms;

namespace MelleRia.Cad.ResourceDialog
{
    /// <summary>
    /// 网页窗：在浏览器中打开给定地址（地址栏显示该地址）；“完成”返回 OK
    /// </summary>
    public partial class webhtp : Form
    {
        public webhtp(string url)
        {
            InitializeComponent();
            tb_Address.Text = url;
            webBrowser1.Navigate(url);
        }
    }
}
