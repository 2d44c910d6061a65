/*
 * Asks how a new drawing is made and for its name and code, listing the .dwg templates found in
 * TemplateFolder. Each public constructor runs the private one first, then fills the info label
 * and text boxes. After OK the caller reads CreateType, FileName, FileCode, strTemplatePath and
 * ChooseFile.
 */
using System;
using System.IO;
using System.Windows.Forms;
using MelleRia.Cad.Common;

namespace MelleRia.Cad.ResourceDialog
{
    /// <summary>
    /// 新建图纸：从模板新建（New）、当前图纸另存（Current）或复制选定文件（File）。
    /// 确定时先检查输入并设置 isClose，调用方的确定处理随后建文件并关闭窗口。
    /// </summary>
    public partial class CreateDwgFile : Form
    {
        /// <summary>模板图纸所在目录</summary>
        public static string TemplateFolder { get { return GlobalData.g_strDrawingTemplatePath + "local\\图纸模板\\"; } }

        /// <summary>
        /// Only btn_Ok_Click sets this. The OK button has no DialogResult, so the form stays open
        /// and the caller must check this flag.
        /// </summary>
        public bool isClose = false;
        public string m_NewFullPath = string.Empty;

        /// <summary>
        /// lastFileName doubles as the active-drawing name, so an empty value disables the
        /// save-current option.
        /// </summary>
        public CreateDwgFile(TreeNode currentNode, string folderName, string drawingNo, string folderCode, string lastFileName, string projectName)
            : this(lastFileName)
        {
            lb_Info.Text = projectName + " / " + folderName + "（" + folderCode + "）";
            tb_FileName.Text = lastFileName;
            tb_FileCode.Text = drawingNo;
        }

        /// <summary>
        /// modelName controls rb_Current here, and the folder code becomes the default drawing
        /// code.
        /// </summary>
        public CreateDwgFile(TreeNode currentNode, string folderName, string folderCode, TreeNode folderNode, string modelName)
            : this(modelName)
        {
            lb_Info.Text = folderName + "（" + folderCode + "）";
            tb_FileName.Text = modelName;
            tb_FileCode.Text = folderCode;
        }

        private CreateDwgFile(string activeDrawingName)
        {
            InitializeComponent();
            // 另存当前图纸需要有打开的图纸
            rb_Current.Enabled = !string.IsNullOrEmpty(activeDrawingName);
            // Without the folder the list is empty, strTemplatePath is just the folder, and New
            // fails validation.
            if (Directory.Exists(TemplateFolder))
            {
                foreach (string file in Directory.GetFiles(TemplateFolder, "*.dwg"))
                    cb_Template.Items.Add(Path.GetFileName(file));
            }
            if (cb_Template.Items.Count > 0)
                cb_Template.SelectedIndex = 0;
        }

        public string CreateType
        {
            // Current takes priority over File; when neither is checked the result is New.
            get { return rb_Current.Checked ? "Current" : rb_File.Checked ? "File" : "New"; }
        }

        public string FileName { get { return tb_FileName.Text.Trim(); } }

        public string FileCode { get { return tb_FileCode.Text.Trim(); } }

        public string strTemplatePath { get { return TemplateFolder + cb_Template.Text; } }

        public string ChooseFile { get { return tb_ChooseFile.Text.Trim(); } }

        private void bt_Browse_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.Filter = "图纸|*.dwg";
                if (dlg.ShowDialog() != DialogResult.OK)
                    return;
                tb_ChooseFile.Text = dlg.FileName;
                // Picking a file switches the mode to File, so this path is the one that gets
                // validated.
                rb_File.Checked = true;
            }
        }

        private void btn_Ok_Click(object sender, EventArgs e)
        {
            string error = null;
            // Only the first failure is reported, and the Current mode has no file check.
            if (FileName.Length == 0 || FileCode.Length == 0)
                error = "请输入图名和图号！";
            else if (CreateType == "New" && !File.Exists(strTemplatePath))
                error = "请选择模板！";
            else if (CreateType == "File" && !File.Exists(ChooseFile))
                error = "请选择图纸文件！";
            isClose = error == null;
            if (!isClose)
                MessageBox.Show(error, "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}
