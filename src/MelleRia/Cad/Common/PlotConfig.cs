/*
 * Loads and saves the list of PlotConfig entries kept in PlotConfig.xml, where each Plot element
 * holds the printer, style table and active flag as attributes.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace MelleRia.Cad.Common
{
    /// <summary>一套打印设置：打印机（或纸张）、打印样式表、是否当前使用（是/否）</summary>
    public class PlotConfig
    {
        public string printer;
        public string styleTable;
        public string active;
    }

    /// <summary>插件目录下 PlotConfig.xml 中的打印设置</summary>
    public static class Configs
    {
        public static string PlotConfigPath
        {
            // Plain concatenation, so RunEnviRootPath must end with a directory separator.
            get { return GlobalData.RunEnviRootPath + "PlotConfig.xml"; }
        }

        public static List<PlotConfig> GetPlotConfig()
        {
            var list = new List<PlotConfig>();
            // A missing file gives an empty list, and missing attributes read as empty strings.
            if (!File.Exists(PlotConfigPath)) return list;
            var doc = new XmlDocument();
            doc.Load(PlotConfigPath);
            foreach (XmlElement e in doc.GetElementsByTagName("Plot"))
                list.Add(new PlotConfig { printer = e.GetAttribute("Printer"), styleTable = e.GetAttribute("StyleTable"), active = e.GetAttribute("Active") });
            return list;
        }

        public static void SavePlotConfig(List<PlotConfig> configs)
        {
            var doc = new XmlDocument();
            doc.AppendChild(doc.CreateXmlDeclaration("1.0", "utf-8", null));
            XmlElement root = doc.CreateElement("PlotConfigs");
            doc.AppendChild(root);
            foreach (PlotConfig c in configs)
            {
                XmlElement e = doc.CreateElement("Plot");
                e.SetAttribute("Printer", c.printer ?? string.Empty);
                e.SetAttribute("StyleTable", c.styleTable ?? string.Empty);
                // Null fields are written as empty text, except active, which defaults to "否"; the
                // whole file is replaced on each save.
                e.SetAttribute("Active", c.active ?? "否");
                root.AppendChild(e);
            }
            doc.Save(PlotConfigPath);
        }
    }
}
