/*
 * Shows the name and version of the assembly that contains this form.
 */
using System.Reflection;
using System.Windows.Forms;

namespace MelleRia.Cad.ResourceDialog
{
    /// <summary>
    /// 关于：插件名称与版本
    /// </summary>
    public partial class AboutBox : Form
    {
        public AboutBox()
        {
            InitializeComponent();
            // GetExecutingAssembly is the assembly holding this code, not the host application.
            AssemblyName plugIn = Assembly.GetExecutingAssembly().GetName();
            labelProductName.Text = plugIn.Name;
            labelVersion.Text = "版本 " + plugIn.Version;
        }
    }
}
