/*
 * Gathers reference-drawing settings from the dialog's text boxes and turns the text into numbers,
 * with a fallback per field, so callers never hit a parse error.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MelleRia.Cad.ResourceDialog
{
    /// <summary>
    /// 参照图纸：参照类型、插入点、比例与旋转角（对话框里以度输入，Rotation 为弧度）
    /// </summary>
    public partial class RefDrawingForm : Form
    {
        public RefDrawingForm(string strRelativePath)
        {
            InitializeComponent();
            tb_Path.Text = strRelativePath;
        }

        public bool IsAttach { get { return rb_Attach.Checked; } }

        public bool SelectOnScreen { get { return IsSetPoint.Checked; } }

        public PointF InsertPoint { get { return new PointF(Number(tb_X, 0), Number(tb_Y, 0)); } }

        public SizeF ScaleFactor { get { return new SizeF(Number(tb_ScaleX, 1), Number(tb_ScaleY, 1)); } }

        /// <summary>
        /// Typed degrees become radians: 90 gives 90 × π / 180 ≈ 1.5708.
        /// </summary>
        public double Rotation { get { return Number(tb_Angle, 0) * Math.PI / 180.0; } }

        private static float Number(TextBox box, float defaultValue)
        {
            float value;
            // Blank or unparsable text, after trimming, yields the default, so scale falls back to
            // 1 and coordinates to 0.
            return float.TryParse(box.Text.Trim(), out value) ? value : defaultValue;
        }
    }
}
