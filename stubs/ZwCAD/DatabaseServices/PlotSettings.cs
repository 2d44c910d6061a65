// Stand-in for the host's plot settings of a layout (ZwSoft.ZwCAD.DatabaseServices): the device,
// paper, area, scale and rotation that PlotSettingsValidator sets and a plot reads.
using ZwSoft.ZwCAD.Geometry;

namespace ZwSoft.ZwCAD.DatabaseServices
{
    public enum PlotType
    {
        Display = 0,
        Extents = 1,
        Limits = 2,
        View = 3,
        Window = 4,
        Layout = 5
    }

    public enum PlotRotation
    {
        Degrees000 = 0,
        Degrees090 = 1,
        Degrees180 = 2,
        Degrees270 = 3
    }

    public enum PlotPaperUnit
    {
        Inches = 0,
        Millimeters = 1,
        Pixels = 2
    }

    public sealed class CustomScale
    {
        public CustomScale(double numerator, double denominator)
        {
            Numerator = numerator;
            Denominator = denominator;
        }

        public double Numerator { get; }
        public double Denominator { get; }
        public double Scale => Numerator / Denominator;

        public override string ToString() => Numerator + ":" + Denominator;
    }

    public class PlotSettings : DBObject
    {
        public PlotSettings(bool modelType)
        {
            ModelType = modelType;
        }

        public bool ModelType { get; internal set; }
        public string PlotConfigurationName { get; internal set; } = "None";
        public string CanonicalMediaName { get; internal set; } = "";
        /// <summary>The paper's width and height in millimetres, as the device defines it.</summary>
        public Point2d PlotPaperSize { get; internal set; }
        public string CurrentStyleSheet { get; internal set; } = "";
        public Extents2d PlotWindowArea { get; internal set; }
        public PlotType PlotType { get; internal set; } = PlotType.Layout;
        public bool PlotCentered { get; internal set; }
        public bool UseStandardScale { get; internal set; } = true;
        public PlotPaperUnit PlotPaperUnits { get; internal set; } = PlotPaperUnit.Millimeters;
        public CustomScale CustomPrintScale { get; internal set; } = new CustomScale(1, 1);
        public PlotRotation PlotRotation { get; internal set; }
        public bool PlotPlotStyles { get; set; } = true;

        /// <summary>Copies every plot setting of the other settings (not the model/paper kind).</summary>
        public void CopyFrom(PlotSettings other)
        {
            PlotConfigurationName = other.PlotConfigurationName;
            CanonicalMediaName = other.CanonicalMediaName;
            PlotPaperSize = other.PlotPaperSize;
            CurrentStyleSheet = other.CurrentStyleSheet;
            PlotWindowArea = other.PlotWindowArea;
            PlotType = other.PlotType;
            PlotCentered = other.PlotCentered;
            UseStandardScale = other.UseStandardScale;
            PlotPaperUnits = other.PlotPaperUnits;
            CustomPrintScale = other.CustomPrintScale;
            PlotRotation = other.PlotRotation;
            PlotPlotStyles = other.PlotPlotStyles;
        }
    }
}
