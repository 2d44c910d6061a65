// Stand-in for the host's plot configuration (ZwSoft.ZwCAD.PlottingServices): a short fixed list of
// plot devices and their paper sizes, and the validator that sets plot settings against it.
using System;
using System.Collections.Specialized;
using System.Linq;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;

namespace ZwSoft.ZwCAD.PlottingServices
{
    internal enum PlotOutput
    {
        None,
        Pdf,
        File,
        Printer
    }

    internal sealed class PlotMedia
    {
        public PlotMedia(string localeName, double width, double height)
        {
            LocaleName = localeName;
            Size = new Point2d(width, height);
            CanonicalName = localeName + "_(" + width.ToString("0.00") + "_x_" + height.ToString("0.00") + "_MM)";
        }

        public string LocaleName { get; }
        public string CanonicalName { get; }
        public Point2d Size { get; }
    }

    internal sealed class PlotDevice
    {
        private static readonly PlotMedia[] s_sheets =
        {
            new PlotMedia("GWA0", 1189, 841), new PlotMedia("GWA1", 841, 594), new PlotMedia("GWA2", 594, 420),
            new PlotMedia("GWA3", 420, 297), new PlotMedia("GWA4", 297, 210)
        };

        public static readonly PlotDevice[] All =
        {
            new PlotDevice("None", PlotOutput.None),
            new PlotDevice("GW_DWG_To_PDF.pc5", PlotOutput.Pdf),
            new PlotDevice("GW_DWG_To_PLT.pc5", PlotOutput.File),
            new PlotDevice("GW_DWG_To_DWF.pc5", PlotOutput.File),
            new PlotDevice("GW_DWG_To_TIF.pc5", PlotOutput.File),
            new PlotDevice("Default Windows System Printer.pc5", PlotOutput.Printer)
        };

        private PlotDevice(string name, PlotOutput output)
        {
            Name = name;
            Output = output;
            // Every device except None offers the same five sheets, whereas the host reads each
            // device's own paper list from its configuration.
            Media = output == PlotOutput.None ? new PlotMedia[0] : s_sheets;
        }

        public string Name { get; }
        public PlotOutput Output { get; }
        public PlotMedia[] Media { get; }

        public static PlotDevice Find(string name) =>
            All.FirstOrDefault(d => string.Equals(d.Name, name, StringComparison.OrdinalIgnoreCase));

        public PlotMedia FindMedia(string canonicalName) => Media.FirstOrDefault(m => m.CanonicalName == canonicalName);
    }

    public sealed class PlotSettingsValidator
    {
        private PlotSettingsValidator()
        {
        }

        public static PlotSettingsValidator Current { get; } = new PlotSettingsValidator();

        /// <summary>The device and media lists are fixed, so there is nothing to reread.</summary>
        public void RefreshLists(PlotSettings settings)
        {
        }

        /// <summary>Chooses the device; a null media name keeps the paper where the device offers it, else takes its first.</summary>
        public void SetPlotConfigurationName(PlotSettings settings, string plotDeviceName, string mediaName)
        {
            PlotDevice device = DeviceNamed(plotDeviceName);
            PlotMedia media = mediaName != null ? MediaOn(device, mediaName)
                : device.FindMedia(settings.CanonicalMediaName) ?? device.Media.FirstOrDefault();
            settings.PlotConfigurationName = device.Name;
            settings.CanonicalMediaName = media == null ? "" : media.CanonicalName;
            settings.PlotPaperSize = media == null ? new Point2d(0, 0) : media.Size;
        }

        public StringCollection GetCanonicalMediaNameList(PlotSettings settings)
        {
            var names = new StringCollection();
            names.AddRange(DeviceOf(settings).Media.Select(m => m.CanonicalName).ToArray());
            return names;
        }

        public string GetLocaleMediaName(PlotSettings settings, string canonicalName) => MediaOf(settings, canonicalName).LocaleName;

        public void SetCanonicalMediaName(PlotSettings settings, string canonicalName)
        {
            PlotMedia media = MediaOf(settings, canonicalName);
            settings.CanonicalMediaName = media.CanonicalName;
            settings.PlotPaperSize = media.Size;
        }

        public void SetCurrentStyleSheet(PlotSettings settings, string styleSheetName) => settings.CurrentStyleSheet = styleSheetName ?? "";

        public void SetPlotWindowArea(PlotSettings settings, Extents2d window) => settings.PlotWindowArea = window;

        public void SetPlotType(PlotSettings settings, PlotType plotType) => settings.PlotType = plotType;

        public void SetPlotCentered(PlotSettings settings, bool isCentered) => settings.PlotCentered = isCentered;

        public void SetUseStandardScale(PlotSettings settings, bool useStandard) => settings.UseStandardScale = useStandard;

        public void SetPlotPaperUnits(PlotSettings settings, PlotPaperUnit units) => settings.PlotPaperUnits = units;

        public void SetCustomPrintScale(PlotSettings settings, CustomScale scale) => settings.CustomPrintScale = scale;

        public void SetPlotRotation(PlotSettings settings, PlotRotation rotation) => settings.PlotRotation = rotation;

        internal static PlotDevice DeviceOf(PlotSettings settings) => DeviceNamed(settings.PlotConfigurationName);

        private static PlotDevice DeviceNamed(string name) => PlotDevice.Find(name) ?? throw new ArgumentException("No plot device " + name + ".");

        internal static PlotMedia MediaOf(PlotSettings settings, string canonicalName) => MediaOn(DeviceOf(settings), canonicalName);

        private static PlotMedia MediaOn(PlotDevice device, string canonicalName) =>
            device.FindMedia(canonicalName) ?? throw new ArgumentException("No media " + canonicalName + " on " + device.Name + ".");
    }
}
