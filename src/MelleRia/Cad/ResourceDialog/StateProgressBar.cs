/*
 * Progress window that shows a stage name from BarState, a main and a sub text, and a bar from 0
 * to 100. Callers update it by calling ShowProcess repeatedly, and it hides itself once a value
 * reaches 100.
 */
using System.Windows.Forms;

namespace MelleRia.Cad.ResourceDialog
{
    /// <summary>
    /// 进度阶段（调用方所用的各步骤）
    /// </summary>
    public enum BarState
    {
        /// <summary>
        /// Only each member's name is used, through ToString, as the stage label.
        /// </summary>
        Init, Wait, waiting, Progress, Process, MostAdvanced, Instance, MarqueeWithProgress,
        Analysis, Check, CHECKING, Validate, Execute, OpenFile, OpenProject, ImportFile, ImportProcess, IMPORT,
        REMOVE, Download, downloadFile, Upload, UPLOAD, UploadProcess, UploadEndProcessDraw, UploadResultDrawing,
        BEGIN_UPLOADING, FETCH_REFERENCE, RESULT_DESIGNBIND, ResultConvert, ResultSpiltProcess, ResultUploadProcess,
        eSumitResult, Plot, PlotFile, ExportPdf, ToCadFile, GetEntitySpace, TotalField,
        上传, 下载, 检查
    }

    /// <summary>
    /// 进度窗：显示当前阶段、处理对象与百分比；到 100 时自行隐藏
    /// </summary>
    public partial class StateProgressBar : Form
    {
        public StateProgressBar(BarState state)
        {
            InitializeComponent();
            label_State.Text = state.ToString();
        }

        public void ShowProcess(BarState state, int value, string text, string subText = null)
        {
            label_State.Text = state.ToString();
            ShowProcess(value, text, subText);
        }

        public void ShowProcess(int value, string text, string subText = null)
        {
            label_SubText.Text = subText ?? string.Empty;
            // Clamps to the bar's 0–100 range, so -5 shows 0 and 130 shows 100.
            progressBar1.Value = value < 0 ? 0 : (value > 100 ? 100 : value);
            label_Text.Text = text ?? string.Empty;
            // Repaints immediately rather than waiting for queued paint messages.
            Refresh();
            // Tests the unclamped value, so 130 also hides the window. The form is only hidden,
            // not closed, so it can be shown again.
            if (value >= 100) Hide();
        }
    }
}
