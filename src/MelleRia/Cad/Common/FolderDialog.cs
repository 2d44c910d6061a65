/*
 * A small modal form with a path box and a browse button. OK and Cancel close it through their
 * DialogResult, and Path normalises the typed text.
 */
using System.Windows.Forms;

namespace MelleRia.Cad.Common
{
    /// <summary>
    /// 选择目录：输入或浏览一个目录
    /// </summary>
    public class FolderDialog : Form
    {
        public TextBox tb_Path = new TextBox { Left = 8, Top = 12, Width = 300 };
        public Button btn_Browse = new Button { Text = "...", Left = 314, Top = 10, Width = 30 };
        public Button btn_Ok = new Button { Text = "确定", Left = 188, Top = 44, DialogResult = DialogResult.OK };
        public Button btn_Cancel = new Button { Text = "取消", Left = 270, Top = 44, DialogResult = DialogResult.Cancel };

        public FolderDialog()
        {
            Text = "选择目录";
            ClientSize = new System.Drawing.Size(352, 76);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            Controls.AddRange(new Control[] { tb_Path, btn_Browse, btn_Ok, btn_Cancel });
            // Enter and Esc trigger OK and Cancel.
            AcceptButton = btn_Ok;
            CancelButton = btn_Cancel;
            // Browsing starts at the typed folder and writes back only a confirmed choice.
            btn_Browse.Click += (s, e) =>
            {
                using (var dlg = new FolderBrowserDialog { SelectedPath = tb_Path.Text })
                    if (dlg.ShowDialog(this) == DialogResult.OK) tb_Path.Text = dlg.SelectedPath;
            };
        }

        /// <summary>选中的目录，以分隔符结尾</summary>
        public string Path
        {
            // Empty text stays empty; otherwise trailing slashes of either kind collapse to a
            // single backslash, so D:\out/ gives D:\out\.
            get { return tb_Path.Text.Length == 0 ? tb_Path.Text : tb_Path.Text.TrimEnd('\\', '/') + "\\"; }
            set { tb_Path.Text = value; }
        }

        public DialogResult DisplayDialog()
        {
            return ShowDialog();
        }
    }
}
