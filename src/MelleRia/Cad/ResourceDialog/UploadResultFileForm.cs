/*
 * Dialog that proposes a name and a code for a result file, both defaulting to the file name
 * without its extension, plus an optional monomer choice. The caller reads ResultName, ResultCode
 * and MonomerName after OK.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace MelleRia.Cad.ResourceDialog
{
    /// <summary>
    /// 导入成果文件：名称、编号（默认取文件名）和单体（有单体列表时）
    /// </summary>
    public partial class UploadResultFileForm : Form
    {
        public UploadResultFileForm(string fileName, List<string> monomerNames, string folderCode)
        {
            InitializeComponent();
            tb_File.Text = fileName;
            tb_Name.Text = Path.GetFileNameWithoutExtension(fileName);
            tb_Code.Text = Path.GetFileNameWithoutExtension(fileName);
            // Appends folderCode to the designer caption.
            Text = Text + " - " + folderCode;
            if (monomerNames != null)
            {
                foreach (string name in monomerNames)
                    cb_Monomer.Items.Add(name);
            }
            // With a null or empty list the box is disabled, and MonomerName returns an empty
            // string because SelectedItem stays null.
            if (cb_Monomer.Items.Count > 0)
                cb_Monomer.SelectedIndex = 0;
            else
                cb_Monomer.Enabled = false;
        }

        /// <summary>
        /// Trimmed, so a name made only of spaces comes back empty.
        /// </summary>
        public string ResultName { get { return tb_Name.Text.Trim(); } }

        public string ResultCode { get { return tb_Code.Text.Trim(); } }

        public string MonomerName { get { return cb_Monomer.SelectedItem as string ?? string.Empty; } }
    }
}
