/*
 * Collects one review comment. Load fills both drop-downs and selects their first entries, and the
 * OK handler copies the chosen texts and the trimmed comment into public fields before closing
 * with OK. After ShowDialog, callers read those fields and can turn the error-type text back into
 * the enum with GetEnum.
 */
using System;
using System.Windows.Forms;

namespace MelleRia.Cad.ResourceDialog
{
    /// <summary>
    /// 校审意见的错误类型
    /// </summary>
    public enum AuditErrorType
    {
        一般性错误,
        原则性错误,
        违反强制性条文
    }

    /// <summary>
    /// 输入一条校审意见：校审类型、错误类型与意见内容
    /// </summary>
    public partial class ImportMarkDlg : Form
    {
        public string m_AuditType = string.Empty;
        public string m_AuditErrorType = string.Empty;
        public string m_AuditContent = string.Empty;

        public ImportMarkDlg()
        {
            InitializeComponent();
        }

        private void ImportMarkDlg_Load(object sender, EventArgs e)
        {
            cbx_AuditType.Items.AddRange(new object[] { "校对", "审核", "审定" });
            cbx_AuditType.SelectedIndex = 0;
            // The items come from the enum names in declaration order, so any selected text parses
            // back in GetEnum.
            foreach (string name in Enum.GetNames(typeof(AuditErrorType)))
                cbx_ErrorType.Items.Add(name);
            cbx_ErrorType.SelectedIndex = 0;
        }

        /// <summary>
        /// 错误类型的文字转成枚举值
        /// </summary>
        public AuditErrorType GetEnum(string errorType)
        {
            // Enum.Parse throws ArgumentException for text that is not one of the names.
            return (AuditErrorType)Enum.Parse(typeof(AuditErrorType), errorType);
        }

        private void bt_Ok_Click(object sender, EventArgs e)
        {
            // Whitespace-only input is rejected and the dialog stays open, and the fields keep
            // their empty defaults unless OK succeeds.
            if (string.IsNullOrEmpty(rtb_Content.Text.Trim()))
            {
                MessageBox.Show("请输入校审意见！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            m_AuditType = cbx_AuditType.Text;
            m_AuditErrorType = cbx_ErrorType.Text;
            m_AuditContent = rtb_Content.Text.Trim();
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
