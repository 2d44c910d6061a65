/*
 * Picks a frame template through chained combo boxes and a scale. The caller fills
 * m_LocalFrameInfo before the form loads. Parts splits that type's names into direction, size and
 * title block. Each selection change calls Refill for the next level. After OK, the caller reads
 * the public fields.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using MelleRia.Cad.Common;

namespace MelleRia.Cad.ResourceDialog
{
    /// <summary>
    /// 选择要插入的图框：模板名为 类型_方向_幅面_图签（本地模板带 .dwg），按类型、方向、幅面逐级列出，另选比例
    /// </summary>
    public partial class GwCreateTemplateDlg : Form
    {
        /// <summary>图框类型 → 该类型的模板名</summary>
        public Dictionary<string, List<string>> m_LocalFrameInfo = new Dictionary<string, List<string>>();
        /// <summary>
        /// These results are set only by a valid OK click and keep these defaults until then.
        /// </summary>
        public string frameType = string.Empty;
        public string direction = string.Empty;
        public string size = string.Empty;
        public string tuqianName = string.Empty;
        public double scaleFactor = 1;
        /// <summary>比例文字，如 "1:100"</summary>
        public string strOneToScale = "1:1";

        public GwCreateTemplateDlg()
        {
            InitializeComponent();
            // Refill selects index 0 in the next combo, which raises that combo's own change
            // event, so one type change runs down to the title block.
            cbFrameType.SelectedIndexChanged += (s, e) => Refill(cbDirection, 0);
            cbDirection.SelectedIndexChanged += (s, e) => Refill(cbSize, 1);
            cbSize.SelectedIndexChanged += (s, e) => Refill(cbTuqian, 2);
            btn_Ok.Click += btn_Ok_Click;
        }

        private void GwCreateTemplateDlg_Load(object sender, EventArgs e)
        {
            foreach (string type in m_LocalFrameInfo.Keys) cbFrameType.Items.Add(type);
            if (cbFrameType.Items.Count > 0) cbFrameType.SelectedIndex = 0;
            if (!string.IsNullOrEmpty(GlobalData.Scale)) cbScale.Items.AddRange(GlobalData.Scale.Split(','));
            // cbScale is editable, so this default need not be one of the listed scales.
            cbScale.Text = string.IsNullOrEmpty(GlobalData.FrameDefeatScale) ? "1" : GlobalData.FrameDefeatScale;
        }

        /// <summary>
        /// 当前类型下模板名去掉类型前缀后的 方向、幅面、图签 三段
        /// </summary>
        private List<string[]> Parts()
        {
            List<string[]> parts = new List<string[]>();
            List<string> names;
            if (!m_LocalFrameInfo.TryGetValue(cbFrameType.Text, out names)) return parts;
            foreach (string name in names)
            {
                string rest = Path.GetFileNameWithoutExtension(name);
                if (!rest.StartsWith(cbFrameType.Text + "_")) continue;
                // Split stops at three parts, so underscores stay inside the title block. Under
                // type "T", "T_H_A3_x_y.dwg" gives H, A3 and x_y. Names with fewer parts are
                // dropped.
                string[] split = rest.Substring(cbFrameType.Text.Length + 1).Split(new[] { '_' }, 3);
                if (split.Length == 3) parts.Add(split);
            }
            return parts;
        }

        /// <summary>
        /// 按上级的选择重新列出第 level 段（0 方向，1 幅面，2 图签）
        /// </summary>
        private void Refill(ComboBox combo, int level)
        {
            combo.Items.Clear();
            foreach (string[] part in Parts())
            {
                // Lower levels keep only names that match the chosen direction and, for title
                // blocks, the chosen size.
                if (level > 0 && part[0] != cbDirection.Text) continue;
                if (level > 1 && part[1] != cbSize.Text) continue;
                if (!combo.Items.Contains(part[level])) combo.Items.Add(part[level]);
            }
            // An empty combo raises no change event, so the next level is refilled directly to
            // clear its old entries.
            if (combo.Items.Count > 0) combo.SelectedIndex = 0;
            else if (level < 2) Refill(level == 0 ? cbSize : cbTuqian, level + 1);
        }

        private void btn_Ok_Click(object sender, EventArgs e)
        {
            double scale;
            // A missing title block or a scale that is not a positive number keeps the dialog
            // open.
            if (cbTuqian.SelectedIndex < 0 || !double.TryParse(cbScale.Text, out scale) || scale <= 0)
            {
                MessageBox.Show("请选择图框并填写比例！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            frameType = cbFrameType.Text;
            direction = cbDirection.Text;
            size = cbSize.Text;
            tuqianName = cbTuqian.Text;
            scaleFactor = scale;
            // The scale text is kept as typed, so "100" gives "1:100".
            strOneToScale = "1:" + cbScale.Text;
            // btn_Ok has no DialogResult of its own, so only this line closes the dialog with OK.
            DialogResult = DialogResult.OK;
        }
    }
}
