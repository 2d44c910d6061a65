// Stand-in for the host's plot progress dialog (ZwSoft.ZwCAD.PlottingServices): it keeps the
// messages and progress ranges a plot sets; the stand-in shows no window for it.
using System;
using System.Collections.Generic;

namespace ZwSoft.ZwCAD.PlottingServices
{
    public enum PlotMessageIndex
    {
        DialogTitle = 0,
        CancelJobButtonMessage = 1,
        CancelSheetButtonMessage = 2,
        SheetSetProgressCaption = 3,
        SheetProgressCaption = 4,
        StatusMsg = 5
    }

    public sealed class PlotProgressDialog : IDisposable
    {
        private readonly Dictionary<PlotMessageIndex, string> m_messages = new Dictionary<PlotMessageIndex, string>();

        /// <summary>
        /// All three arguments are ignored here, while the host uses them for its preview mode,
        /// sheet count and cancel-sheet button.
        /// </summary>
        public PlotProgressDialog(bool isPreview, int numberOfSheets, bool showCancelSheetButton)
        {
        }

        public bool IsVisible { get; set; }
        public int LowerPlotProgressRange { get; set; }
        public int UpperPlotProgressRange { get; set; }
        public int PlotProgressPos { get; set; }
        public int LowerSheetProgressRange { get; set; }
        public int UpperSheetProgressRange { get; set; }
        public int SheetProgressPos { get; set; }

        public string get_PlotMsgString(PlotMessageIndex index) => m_messages.TryGetValue(index, out string text) ? text : "";

        public void set_PlotMsgString(PlotMessageIndex index, string text) => m_messages[index] = text;

        public void OnBeginPlot()
        {
        }

        public void OnEndPlot()
        {
            IsVisible = false;
        }

        public void OnBeginSheet()
        {
        }

        public void OnEndSheet()
        {
        }

        public void Dispose()
        {
            IsVisible = false;
        }
    }
}
