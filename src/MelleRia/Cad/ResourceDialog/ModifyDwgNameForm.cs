/*
 * The old name and code seed both the public fields and the text boxes, so the fields keep the old
 * values unless OK is clicked.
 */
using System;
using System.Windows.Forms;

namespace MelleRia.Cad.ResourceDialog
{
    /// <summary>
    /// 修改图名、图号：确定时把输入写到 strNewDwgName、strNewDwgCode，调用方随后检查并关闭窗口
    /// </summary>
    public partial class ModifyDwgNameForm : Form
    {
        public string strNewDwgName;
        public string strNewDwgCode;

        public ModifyDwgNameForm(string strOldDwgName, string strOldDwgCode)
        {
            InitializeComponent();
            strNewDwgName = strOldDwgName;
            strNewDwgCode = strOldDwgCode;
            tb_Name.Text = strOldDwgName;
            tb_Code.Text = strOldDwgCode;
        }

        /// <summary>
        /// Stores the trimmed text only; the button sets no DialogResult, so closing is left to
        /// other handlers.
        /// </summary>
        private void btn_Ok_Click(object sender, EventArgs e)
        {
            strNewDwgName = tb_Name.Text.Trim();
            strNewDwgCode = tb_Code.Text.Trim();
        }
    }
}
