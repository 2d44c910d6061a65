// Stand-in for the host's plot engine (ZwSoft.ZwCAD.PlottingServices). It draws nothing: a plot to a
// PDF device writes a PDF with one blank page of the paper size per plotted page (PDFsharp); other
// devices write a plain text file naming the pages; a printer without plot-to-file reports the pages
// on the command line.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using ZwSoft.ZwCAD.DatabaseServices;

namespace ZwSoft.ZwCAD.PlottingServices
{
    public enum PreviewEndPlotStatus
    {
        Normal = 0,
        Plot = 1,
        Cancel = 2,
        Next = 3,
        Previous = 4
    }

    public enum MatchingPolicy
    {
        MatchDisabled = 1,
        MatchEnabled = 2,
        MatchEnabledCustom = 3,
        MatchEnabledTmpCustom = 4
    }

    /// <summary>A reactor told of plot previews; the stand-in has no preview.</summary>
    public abstract class PreviewPlotReactor
    {
    }

    public class PlotInfo
    {
        public ObjectId Layout { get; set; }
        public PlotSettings OverrideSettings { get; set; }
        /// <summary>The settings the plot uses, set by PlotInfoValidator.Validate.</summary>
        public PlotSettings ValidatedSettings { get; internal set; }
    }

    public class PlotInfoValidator
    {
        public MatchingPolicy MediaMatchingPolicy { get; set; } = MatchingPolicy.MatchDisabled;

        /// <summary>Checks that the settings (the override, else the layout's) name a plot device and one of its papers.</summary>
        public void Validate(PlotInfo info)
        {
            PlotSettings settings = info.OverrideSettings ?? (PlotSettings)info.Layout.GetObject(OpenMode.ForRead);
            if (PlotSettingsValidator.DeviceOf(settings).Output == PlotOutput.None)
                throw new InvalidOperationException("No plot device is chosen.");
            // The paper must be one the device lists, whatever MediaMatchingPolicy says; the
            // host's validator can match a similar paper instead when that policy allows it.
            PlotSettingsValidator.MediaOf(settings, settings.CanonicalMediaName);
            var validated = new PlotSettings(settings.ModelType);
            validated.CopyFrom(settings);
            info.ValidatedSettings = validated;
        }
    }

    public sealed class PlotPageInfo : IDisposable
    {
        public void Dispose()
        {
        }
    }

    public class PreviewEndPlotInfo
    {
        public PreviewEndPlotStatus Status { get; set; } = PreviewEndPlotStatus.Normal;
    }

    public static class PlotFactory
    {
        public static PlotEngine CreatePublishEngine() => new PlotEngine();
    }

    public class PlotEngine
    {
        private readonly List<PlotSettings> m_pages = new List<PlotSettings>();
        private PlotSettings m_page;
        private string m_documentName;
        private string m_fileName;
        private bool m_toFile;

        internal PlotEngine()
        {
        }

        public void BeginPlot(PlotProgressDialog progress, object parameters)
        {
        }

        /// <summary>
        /// The copies count is ignored, so each page is written once; the host plots as many copies
        /// as asked.
        /// </summary>
        public void BeginDocument(PlotInfo info, string documentName, object parameters, int copies, bool plotToFile, string fileName)
        {
            m_pages.Clear();
            m_documentName = documentName;
            m_toFile = plotToFile;
            m_fileName = fileName;
        }

        public void BeginPage(PlotPageInfo pageInfo, PlotInfo info, bool lastPage, object parameters)
        {
            m_page = info.ValidatedSettings ?? throw new InvalidOperationException("The plot info is not validated.");
        }

        public void BeginGenerateGraphics(object parameters)
        {
        }

        public void EndGenerateGraphics(object parameters)
        {
        }

        public void EndPage(PreviewEndPlotInfo info)
        {
            m_pages.Add(m_page);
            // Status is always Normal, since there is no preview here in which the user could
            // choose Plot, Cancel, Next or Previous.
            info.Status = PreviewEndPlotStatus.Normal;
        }

        /// <summary>Writes the plotted pages; an output folder that does not exist cancels the page, as the host does.</summary>
        public void EndDocument(object parameters)
        {
            if (m_pages.Count == 0)
                return;
            PlotOutput output = PlotSettingsValidator.DeviceOf(m_pages[0]).Output;
            if (output == PlotOutput.Printer && !m_toFile)
            {
                Console.WriteLine(m_pages[0].PlotConfigurationName + ": " + Describe());
                return;
            }
            if (!Directory.Exists(Path.GetDirectoryName(Path.GetFullPath(m_fileName))))
                throw new System.Exception("ePageCancelled");
            if (output == PlotOutput.Pdf)
                WritePdf();
            else
                File.WriteAllText(m_fileName, Describe());
        }

        public void EndPlot(object parameters)
        {
        }

        public void Destroy()
        {
            m_pages.Clear();
        }

        private void WritePdf()
        {
            using (var pdf = new PdfDocument())
            {
                pdf.Info.Title = m_documentName ?? "";
                foreach (PlotSettings page in m_pages)
                {
                    PdfPage pdfPage = pdf.AddPage();
                    bool turned = page.PlotRotation == PlotRotation.Degrees090 || page.PlotRotation == PlotRotation.Degrees270;
                    pdfPage.Width = XUnit.FromMillimeter(turned ? page.PlotPaperSize.Y : page.PlotPaperSize.X);
                    pdfPage.Height = XUnit.FromMillimeter(turned ? page.PlotPaperSize.X : page.PlotPaperSize.Y);
                }
                pdf.Save(m_fileName);
            }
        }

        private string Describe()
        {
            var text = new StringBuilder();
            text.AppendLine(m_documentName + ", " + m_pages.Count + " page(s)");
            foreach (PlotSettings page in m_pages)
                text.AppendLine(PlotSettingsValidator.MediaOf(page, page.CanonicalMediaName).LocaleName + " " + page.PlotPaperSize.X + " x " + page.PlotPaperSize.Y + " mm, window " + page.PlotWindowArea
                    + ", scale " + page.CustomPrintScale + ", " + page.PlotRotation + ", style sheet " + page.CurrentStyleSheet);
            return text.ToString();
        }
    }
}
