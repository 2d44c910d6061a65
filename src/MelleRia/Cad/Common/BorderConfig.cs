/*
 * Reads the per-frame-group signing layout from an XML file under the drawing template folder and
 * turns one orientation and paper-size branch into a BorderConfig. BorderConfigManager.Run must be
 * called first, because GetBorderConfig returns null until a document is loaded. GetBorderConfig
 * walks the size element's children and hands each one to Read. Read fills a SignElementConfigInfo
 * and recurses into ChildStamp elements. Missing or unparsable numbers become 0, so absent
 * elements leave all-zero defaults.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;

namespace MelleRia.Cad.Common
{
    /// <summary>签名、会签、条码、二维码、出图章在图框中的尺寸与位置修正</summary>
    public class SignElementConfigInfo
    {
        public double Width;
        public double Height;
        /// <summary>签名日期等文字的高度</summary>
        public double TextHeight;
        public double Angle;
        public double CorrectPosX;
        public double CorrectPosY;
        /// <summary>随章相对主章的位置</summary>
        public double PointX;
        public double PointY;
        /// <summary>
        /// Filled from ChildStamp child elements; Read recurses, so nested ChildStamps also land in
        /// these lists.
        /// </summary>
        public List<SignElementConfigInfo> ChildStampConfigInfos = new List<SignElementConfigInfo>();
    }

    /// <summary>一种图框（方向、图幅）的签章配置</summary>
    public class BorderConfig
    {
        public SignElementConfigInfo m_BarcodeConfigInfo = new SignElementConfigInfo();
        public SignElementConfigInfo m_QRCodeConfigInfo = new SignElementConfigInfo();
        public SignElementConfigInfo m_SignConfigInfo = new SignElementConfigInfo();
        public SignElementConfigInfo m_CoSignConfigInfo = new SignElementConfigInfo();
        /// <summary>
        /// Every Stamp element adds an entry, while a repeated Barcode, QRcode, Sign or CoSign
        /// element replaces the earlier one.
        /// </summary>
        public List<SignElementConfigInfo> m_StampConfigInfos = new List<SignElementConfigInfo>();
    }

    /// <summary>
    /// 图框类型（方案组）的签章配置：图框目录\类型\Border\borderconfig.xml，
    /// &lt;border&gt;&lt;Horizontal|Vertical&gt;&lt;A0..A4&gt;&lt;Barcode/&gt;&lt;QRcode/&gt;&lt;Sign/&gt;&lt;CoSign/&gt;&lt;Stamp&gt;&lt;ChildStamp/&gt;…
    /// </summary>
    public class BorderConfigManager
    {
        readonly string m_XmlPath;
        XmlDocument m_Doc;

        public BorderConfigManager(string frameGroup)
        {
            // Fixed per frame group; Run rereads this path each time it is called.
            m_XmlPath = GlobalData.g_strDrawingTemplatePath + "local/图框目录/" + frameGroup + "/Border/borderconfig.xml";
        }

        /// <summary>读入配置文件（没有时无配置）</summary>
        public void Run()
        {
            // Cleared first so that a deleted file leaves no stale configuration behind.
            m_Doc = null;
            if (!File.Exists(m_XmlPath)) return;
            m_Doc = new XmlDocument();
            m_Doc.Load(m_XmlPath);
        }

        static double Num(XmlElement e, string name)
        {
            double v;
            return double.TryParse(e.GetAttribute(name), NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0;
        }

        static SignElementConfigInfo Read(XmlElement e, string widthAtt, string heightAtt)
        {
            var info = new SignElementConfigInfo
            {
                Angle = Num(e, "Angle"),
                CorrectPosX = Num(e, "CorrectPosX"),
                CorrectPosY = Num(e, "CorrectPosY"),
                PointX = Num(e, "RelativePosX"),
                PointY = Num(e, "RelativePosY")
            };
            info.Width = Num(e, widthAtt);
            info.Height = Num(e, heightAtt);
            // For Sign, CoSign and Stamp, the size comes from the Ext attributes and the plain
            // Height attribute is the text height. For Barcode and QRcode, Height is the element
            // height and TextHeight stays 0.
            if (heightAtt != "Height") info.TextHeight = Num(e, "Height");
            foreach (XmlNode child in e.ChildNodes)
                if (child.Name == "ChildStamp") info.ChildStampConfigInfos.Add(Read((XmlElement)child, "StampExtWidth", "StampExtHeight"));
            return info;
        }

        /// <summary>方向（Horizontal / Vertical）与图幅（A0…）的配置；没有配置时为 null</summary>
        public BorderConfig GetBorderConfig(string frameType, string frameSize)
        {
            // If Load threw on malformed XML, m_Doc is an empty document without a root, and this
            // check returns null.
            if (m_Doc == null || m_Doc.DocumentElement == null) return null;
            // XPath relative to the root; for example, ("Horizontal", "A1") selects the A1 element
            // under Horizontal. Names are case-sensitive and the first match is used.
            var size = m_Doc.DocumentElement.SelectSingleNode(frameType + "/" + frameSize) as XmlElement;
            if (size == null) return null;
            var config = new BorderConfig();
            foreach (XmlNode node in size.ChildNodes)
            {
                var e = node as XmlElement;
                // Comments and text nodes between the elements are skipped.
                if (e == null) continue;
                switch (e.Name)
                {
                    case "Barcode": config.m_BarcodeConfigInfo = Read(e, "Width", "Height"); break;
                    case "QRcode": config.m_QRCodeConfigInfo = Read(e, "Width", "Height"); break;
                    case "Sign": config.m_SignConfigInfo = Read(e, "SignExtWidth", "SignExtHeight"); break;
                    case "CoSign": config.m_CoSignConfigInfo = Read(e, "CoSignExtWidth", "CoSignExtHeight"); break;
                    case "Stamp": config.m_StampConfigInfos.Add(Read(e, "StampExtWidth", "StampExtHeight")); break;
                }
            }
            return config;
        }
    }
}
