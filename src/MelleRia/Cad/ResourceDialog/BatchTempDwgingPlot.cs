/*
 * Lets the user pick the output folder for batch plotting and stores it in tb_Folder with a
 * trailing separator.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace MelleRia.Cad.ResourceDialog
{
    /// <summary>
    /// 批量打印（文件、图框列表与启停由 BatchTempDwgingPlotManage 处理）
    /// </summary>
    public partial class BatchTempDwgingPlot : Form
    {
        public BatchTempDwgingPlot()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 选择输出目录；输出文件名直接接在目录后面，所以目录以分隔符结尾
        /// </summary>
        private void bt_Folder_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog dlg = new FolderBrowserDialog())
            {
                if (dlg.ShowDialog() != DialogResult.OK)
                    return;
                string path = dlg.SelectedPath;
                // On Windows DirectorySeparatorChar is the backslash, so both checks test the same
                // thing; a drive root such as C:\ already ends with one and is left unchanged.
                if (!path.EndsWith("\\") && !path.EndsWith(Path.DirectorySeparatorChar.ToString()))
                    path += "\\";
                tb_Folder.Text = path;
            }
        }
    }
}
