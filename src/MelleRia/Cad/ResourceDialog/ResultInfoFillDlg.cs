/*
 * Collects a result's name, code and file path in three text boxes. Browsing for a file fills the
 * path and seeds the name and code fields from the file name when they are empty.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace MelleRia.Cad.ResourceDialog
{
    /// <summary>
    /// 填写成果信息：调用方读取 tb_Name、tb_Code、tb_FilePath
    /// </summary>
    public partial class ResultInfoFillDlg : Form
    {
        public ResultInfoFillDlg()
        {
            InitializeComponent();
        }

        private void bt_Browse_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                if (dlg.ShowDialog() != DialogResult.OK)
                    return;
                tb_FilePath.Text = dlg.FileName;
                // For plan01.dwg this gives plan01. Name and code take it only while still empty,
                // so values the user typed are kept.
                string name = Path.GetFileNameWithoutExtension(dlg.FileName);
                if (string.IsNullOrEmpty(tb_Name.Text))
                    tb_Name.Text = name;
                if (string.IsNullOrEmpty(tb_Code.Text))
                    tb_Code.Text = name;
            }
        }
    }
}
