/*
 * Lists the frame sizes from the FRAMESIZE section and shows the extent's width and height. On OK
 * it builds a TemplateInfo from the selected size, which the caller reads from m_SelInfo. Set the
 * insertion point and extent fields before showing the dialog, because Load and OK read them.
 */
using System;
using System.Windows.Forms;
using MelleRia.Cad.Common;

namespace MelleRia.Cad.ResourceDialog
{
    /// <summary>
    /// 图框范围的宽高比与配置的幅面（ini 的 FRAMESIZE 节，值为 高*宽）都不相符时，由用户选择幅面；
    /// 比例按范围宽度与幅面宽度之比
    /// </summary>
    public partial class SelectTemplateDlg : Form
    {
        public double m_insertPtX;
        public double m_insertPtY;
        public double m_ExtWidth;
        public double m_ExtHeight;
        public TemplateInfo m_SelInfo;

        public SelectTemplateDlg()
        {
            InitializeComponent();
            btn_Ok.Click += btn_Ok_Click;
        }

        private void SelectTemplateDlg_Load(object sender, EventArgs e)
        {
            lb_Extents.Text = string.Format("图框范围 宽 {0}，高 {1}", m_ExtWidth, m_ExtHeight);
            string[] sizes, values;
            GlobalData.IniFile.GetAllKeyValues("FRAMESIZE", out sizes, out values);
            // Keys and values pair by index, giving one row per size.
            for (int i = 0; i < sizes.Length; i++)
                lv_Sizes.Items.Add(new ListViewItem(new[] { sizes[i], values[i] }));
        }

        private void btn_Ok_Click(object sender, EventArgs e)
        {
            if (lv_Sizes.SelectedItems.Count == 0)
            {
                // With nothing selected, the dialog stays open.
                return;
            }
            // The second column holds height*width. For 400*600 with an extent width of 1200, the
            // scale is 1200 / 600 = 2.
            string[] hw = lv_Sizes.SelectedItems[0].SubItems[1].Text.Split('*');
            TemplateInfo info = new TemplateInfo();
            info.size = lv_Sizes.SelectedItems[0].Text;
            info.height = Convert.ToDouble(hw[0]);
            info.width = Convert.ToDouble(hw[1]);
            info.scale = m_ExtWidth / info.width;
            info.insertPtX = m_insertPtX;
            info.insertPtY = m_insertPtY;
            m_SelInfo = info;
            DialogResult = DialogResult.OK;
        }
    }
}
