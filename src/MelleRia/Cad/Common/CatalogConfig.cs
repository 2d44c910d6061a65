/*
 * Reads table formats and frame layouts from XML files in the plug-in folder: config.xml holds
 * catalog formats and candidate frames, and Materialconfig.xml holds material-list formats.
 * DWGCatalogConfig.Read turns a Catalog element and its nested Column elements into a format
 * object, while the managers decide which Catalog elements are read and cache the results. Both
 * GetConfigByType methods also write static state that other code reads after the call: the column
 * list for catalogs and the page layout for material lists. The call must therefore come before
 * those reads. Missing files give empty results, while malformed XML throws from XmlDocument.Load.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;

namespace MelleRia.Cad.Common.Common
{
    /// <summary>图框的一个属性（标签、值）</summary>
    public class FrameAtt
    {
        public string Tag;
        public string Value;
    }

    /// <summary>目录表一格：列标签、值与列的格式，有子列时为子格</summary>
    public class CatalogAtt
    {
        public string Tag;
        public string Value;
        public double Width;
        /// <summary>对齐：0 左，1 中，2 右</summary>
        public string Align;
        /// <summary>表头第一行的字数，超出的分到第二行</summary>
        public int FirstLineCount;
        public bool IsHasChild;
        /// <summary>
        /// Filled by ToAtt from the sub-columns; ToAtt never sets Value.
        /// </summary>
        public List<CatalogAtt> subCatalogAttLst = new List<CatalogAtt>();
    }

    /// <summary>目录表的一列</summary>
    public class CatalogColumn
    {
        public string Name;
        /// <summary>通用表中对应的属性名</summary>
        public string CommonName;
        /// <summary>材料表中对应的数据项</summary>
        public string ValueString;
        public double Width;
        /// <summary>
        /// Defaults to 1 both here and when the attribute is missing, so an unset factor does not
        /// scale.
        /// </summary>
        public double WidthFactor = 1;
        public string Align;
        public int FirstLineCount;
        public bool IsHasChild;
        public List<CatalogColumn> SubCatalogColumnLst = new List<CatalogColumn>();
    }

    /// <summary>一种目录表（图纸目录、材料表…）的格式</summary>
    public class DWGCatalogConfig
    {
        public string Type;
        public string LayerName;
        public int RowCount;
        public double RowHeight, HeadRowHeight;
        public double HeadFontHeight, ContentFontHeight;
        public double HeadWidthFactor = 1, ContentWidthFactor = 1;
        public string HeadTextStyleName, HeadTextFontName, HeadTextBigFontName;
        public string ContentTextStyleName, ContentTextFontName, ContentTextBigFontName;
        public List<CatalogColumn> colInfos = new List<CatalogColumn>();

        /// <summary>
        /// Falls back to def on a missing or unparsable attribute. Parsing uses the invariant
        /// culture, so decimals need a dot, as in "2.5".
        /// </summary>
        static double Num(XmlElement e, string name, double def)
        {
            double v;
            return double.TryParse(e.GetAttribute(name), NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : def;
        }

        static CatalogColumn ReadColumn(XmlElement e)
        {
            var col = new CatalogColumn
            {
                Name = e.GetAttribute("Name"),
                CommonName = e.GetAttribute("CommonName"),
                ValueString = e.GetAttribute("ValueString"),
                Width = Num(e, "Width", 0),
                WidthFactor = Num(e, "WidthFactor", 1),
                Align = e.GetAttribute("Align"),
                FirstLineCount = (int)Num(e, "FirstLineCount", 0)
            };
            // Only direct Column children are read, but each one recurses, so columns can nest to
            // any depth.
            foreach (XmlNode child in e.ChildNodes)
                if (child.Name == "Column") col.SubCatalogColumnLst.Add(ReadColumn((XmlElement)child));
            // Derived from the sub-column list, never read from the file.
            col.IsHasChild = col.SubCatalogColumnLst.Count > 0;
            return col;
        }

        /// <summary>由 &lt;Catalog Type=… &gt;&lt;Column …/&gt;… 读出</summary>
        public static DWGCatalogConfig Read(XmlElement e)
        {
            var c = new DWGCatalogConfig
            {
                Type = e.GetAttribute("Type"),
                LayerName = e.GetAttribute("LayerName"),
                RowCount = (int)Num(e, "RowCount", 0),
                RowHeight = Num(e, "RowHeight", 0),
                HeadRowHeight = Num(e, "HeadRowHeight", 0),
                HeadFontHeight = Num(e, "HeadFontHeight", 0),
                ContentFontHeight = Num(e, "ContentFontHeight", 0),
                HeadWidthFactor = Num(e, "HeadWidthFactor", 1),
                ContentWidthFactor = Num(e, "ContentWidthFactor", 1),
                HeadTextStyleName = e.GetAttribute("HeadTextStyleName"),
                HeadTextFontName = e.GetAttribute("HeadTextFontName"),
                HeadTextBigFontName = e.GetAttribute("HeadTextBigFontName"),
                ContentTextStyleName = e.GetAttribute("ContentTextStyleName"),
                ContentTextFontName = e.GetAttribute("ContentTextFontName"),
                ContentTextBigFontName = e.GetAttribute("ContentTextBigFontName")
            };
            // Only Column children are read; attributes without a matching property, such as Form
            // or OnePageLine in Materialconfig.xml, are ignored here.
            foreach (XmlNode child in e.ChildNodes)
                if (child.Name == "Column") c.colInfos.Add(ReadColumn((XmlElement)child));
            return c;
        }
    }

    /// <summary>目录表可用的图框（名称、目录区在图框中的位置与宽度）</summary>
    public class CommonFrameInfo
    {
        public string FrameName;
        public double XIndex, YIndex, XSpac, Width;
    }

    /// <summary>
    /// 目录配置（插件目录下 config.xml）：&lt;Frames&gt;&lt;Frame …/&gt; 与各 &lt;Catalog&gt;
    /// </summary>
    public class CatalogConfigMananger
    {
        /// <summary>
        /// Created on first GetInstance and kept for the process, so config.xml is read only once
        /// and later edits are not seen by this instance.
        /// </summary>
        static CatalogConfigMananger s_Instance;
        /// <summary>最近取用的目录表的列（GetConfigByType 时设置）</summary>
        public static List<CatalogAtt> m_catalogAtt = new List<CatalogAtt>();
        public List<DWGCatalogConfig> m_DwgCatalogConfig = new List<DWGCatalogConfig>();

        public static string XmlPath
        {
            get { return GlobalData.RunEnviRootPath + "config.xml"; }
        }

        static XmlDocument Load()
        {
            if (!File.Exists(XmlPath)) return null;
            var doc = new XmlDocument();
            doc.Load(XmlPath);
            return doc;
        }

        public static CatalogConfigMananger GetInstance()
        {
            if (s_Instance == null)
            {
                s_Instance = new CatalogConfigMananger();
                XmlDocument doc = Load();
                if (doc != null)
                    foreach (XmlElement e in doc.GetElementsByTagName("Catalog")) s_Instance.m_DwgCatalogConfig.Add(DWGCatalogConfig.Read(e));
            }
            return s_Instance;
        }

        public DWGCatalogConfig GetConfigByType(string type)
        {
            // When several formats share a Type, the first with an exactly equal Type wins.
            DWGCatalogConfig config = m_DwgCatalogConfig.Find(c => c.Type == type);
            m_catalogAtt = new List<CatalogAtt>();
            if (config != null)
                foreach (CatalogColumn col in config.colInfos) m_catalogAtt.Add(ToAtt(col));
            return config;
        }

        static CatalogAtt ToAtt(CatalogColumn col)
        {
            // Copies only the layout fields; CommonName, ValueString and WidthFactor stay on the
            // column.
            var att = new CatalogAtt { Tag = col.Name, Width = col.Width, Align = col.Align, FirstLineCount = col.FirstLineCount, IsHasChild = col.IsHasChild };
            foreach (CatalogColumn sub in col.SubCatalogColumnLst) att.subCatalogAttLst.Add(ToAtt(sub));
            return att;
        }

        public static List<CommonFrameInfo> GetFrameList()
        {
            var list = new List<CommonFrameInfo>();
            // Rereads the file on every call instead of using the cached instance.
            XmlDocument doc = Load();
            if (doc == null) return list;
            foreach (XmlElement e in doc.GetElementsByTagName("Frame"))
            {
                var info = new CommonFrameInfo { FrameName = e.GetAttribute("Name") };
                // TryParse writes 0 on failure, so a missing or bad attribute leaves the field at
                // 0.
                double.TryParse(e.GetAttribute("XIndex"), NumberStyles.Float, CultureInfo.InvariantCulture, out info.XIndex);
                double.TryParse(e.GetAttribute("YIndex"), NumberStyles.Float, CultureInfo.InvariantCulture, out info.YIndex);
                double.TryParse(e.GetAttribute("XSpac"), NumberStyles.Float, CultureInfo.InvariantCulture, out info.XSpac);
                double.TryParse(e.GetAttribute("Width"), NumberStyles.Float, CultureInfo.InvariantCulture, out info.Width);
                list.Add(info);
            }
            return list;
        }
    }

    /// <summary>材料表格式（插件目录下 Materialconfig.xml 的 &lt;Catalog&gt;）</summary>
    public class MaterialListConfigManager
    {
        public DWGCatalogConfig MaterialListConfig;

        public MaterialListConfigManager()
        {
            string path = GlobalData.RunEnviRootPath + "Materialconfig.xml";
            if (!File.Exists(path)) return;
            var doc = new XmlDocument();
            doc.Load(path);
            // Only the first Catalog element is used; MaterialListConfig stays null when the file
            // or the element is missing.
            var e = doc.GetElementsByTagName("Catalog")[0] as XmlElement;
            if (e != null) MaterialListConfig = DWGCatalogConfig.Read(e);
        }
    }
}

namespace MelleRia.Cad.Common.Common
{
    /// <summary>
    /// 材料表图框的配置（插件目录下 Materialconfig.xml）：每个 &lt;Catalog Form="图框块名" Size="图幅" HaveCode="1|0" …&gt;
    /// 给出材料表列与在图框中的排布（每页行数、位置、列高、列数、列距）
    /// </summary>
    public class CatalogConfigMaterialManager
    {
        /// <summary>
        /// One instance per haveCode value, each holding only the Catalog elements of its own kind.
        /// </summary>
        static readonly Dictionary<bool, CatalogConfigMaterialManager> s_Instances = new Dictionary<bool, CatalogConfigMaterialManager>();
        readonly Dictionary<string, XmlElement> m_Forms = new Dictionary<string, XmlElement>();
        public List<string> FormNameList = new List<string>();
        public List<string> SizeList = new List<string>();

        /// <summary>最近一次 GetConfigByType 所取图框的排布</summary>
        public static string SelectedType;
        /// <summary>
        /// These statics are shared by both instances, so the last GetConfigByType call on either
        /// one decides their values.
        /// </summary>
        public static int OnePageLine, ColumnNumber;
        public static double XIndex, YIndex, ColumnHeight, Distance;

        /// <summary>haveCode：材料有无物料编码，两者用不同的图框</summary>
        public static CatalogConfigMaterialManager GetInstance(bool haveCode)
        {
            CatalogConfigMaterialManager m;
            if (!s_Instances.TryGetValue(haveCode, out m))
            {
                s_Instances[haveCode] = m = new CatalogConfigMaterialManager();
                string path = GlobalData.RunEnviRootPath + "Materialconfig.xml";
                if (File.Exists(path))
                {
                    var doc = new XmlDocument();
                    doc.Load(path);
                    foreach (XmlElement e in doc.GetElementsByTagName("Catalog"))
                    {
                        // Any HaveCode other than "0", including a missing attribute, counts as
                        // having codes; elements of the other kind are skipped.
                        if ((e.GetAttribute("HaveCode") != "0") != haveCode) continue;
                        string form = e.GetAttribute("Form");
                        // A repeated Form keeps the later element in the map but appears twice in
                        // FormNameList.
                        m.m_Forms[form] = e;
                        m.FormNameList.Add(form);
                        // Holds each Size once, in first-seen order.
                        if (!m.SizeList.Contains(e.GetAttribute("Size"))) m.SizeList.Add(e.GetAttribute("Size"));
                    }
                }
            }
            return m;
        }

        static double Num(XmlElement e, string name)
        {
            double v;
            return double.TryParse(e.GetAttribute(name), NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0;
        }

        /// <summary>图框块名 form 的材料表格式；同时设置排布（SelectedType、OnePageLine…）</summary>
        public DWGCatalogConfig GetConfigByType(string form)
        {
            XmlElement e;
            // A null or unknown form returns null and leaves the previous layout values in place.
            if (form == null || !m_Forms.TryGetValue(form, out e)) return null;
            SelectedType = e.GetAttribute("Type");
            OnePageLine = (int)Num(e, "OnePageLine");
            ColumnNumber = (int)Num(e, "ColumnNumber");
            XIndex = Num(e, "XIndex");
            YIndex = Num(e, "YIndex");
            ColumnHeight = Num(e, "ColumnHeight");
            Distance = Num(e, "Distance");
            // The same element also supplies the columns and text settings, and a fresh
            // DWGCatalogConfig is built on every call.
            return DWGCatalogConfig.Read(e);
        }
    }
}
