/*
 * Loads the standard frame attribute definitions from an XML file into seven lists, one per group
 * element under the root, and answers key-to-tag lookups for each group. A missing file leaves
 * every list empty, so every lookup then returns the key itself. BlockReferenceExtension matches
 * attribute tags by prefix against these labels.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace MelleRia.Cad.Common
{
    /// <summary>图框标准属性的一项：键、属性标签、个数</summary>
    public class FrameDefaultAttItem
    {
        public string key;
        public string label;
        /// <summary>
        /// Defaults to 1 when the Count attribute is missing or not an integer.
        /// </summary>
        public int count = 1;
        public bool isNeedDate;
        public bool IsNeedMajor;
    }

    /// <summary>
    /// 图框标准属性配置（FrameDefaultAtt.xml）：各类属性（标准、签名、会签、条码、二维码、出图章、其他）的键与标签
    /// </summary>
    public class FrameDefaultAttManager
    {
        public List<FrameDefaultAttItem> m_Standard = new List<FrameDefaultAttItem>();
        public List<FrameDefaultAttItem> m_Sign = new List<FrameDefaultAttItem>();
        public List<FrameDefaultAttItem> m_Cosign = new List<FrameDefaultAttItem>();
        public List<FrameDefaultAttItem> m_Barcode = new List<FrameDefaultAttItem>();
        public List<FrameDefaultAttItem> m_QRcode = new List<FrameDefaultAttItem>();
        public List<FrameDefaultAttItem> m_Stamp = new List<FrameDefaultAttItem>();
        public List<FrameDefaultAttItem> m_Other = new List<FrameDefaultAttItem>();

        public FrameDefaultAttManager(string xmlPath)
        {
            if (!File.Exists(xmlPath)) return;
            var doc = new XmlDocument();
            doc.Load(xmlPath);
            // Root children are matched by exact, case-sensitive group name, so only "Cosign"
            // fills m_Cosign. Unknown groups are skipped.
            foreach (XmlNode group in doc.DocumentElement.ChildNodes)
            {
                List<FrameDefaultAttItem> list = ListOf(group.Name);
                if (list == null) continue;
                foreach (XmlNode node in group.ChildNodes)
                {
                    var e = node as XmlElement;
                    if (e == null) continue;
                    int count;
                    // IsNeedDate and IsNeedMajor are true only for the exact text "1".
                    list.Add(new FrameDefaultAttItem
                    {
                        key = e.GetAttribute("Key"),
                        label = e.GetAttribute("Label"),
                        count = int.TryParse(e.GetAttribute("Count"), out count) ? count : 1,
                        isNeedDate = e.GetAttribute("IsNeedDate") == "1",
                        IsNeedMajor = e.GetAttribute("IsNeedMajor") == "1"
                    });
                }
            }
        }

        List<FrameDefaultAttItem> ListOf(string group)
        {
            switch (group)
            {
                case "Standard": return m_Standard;
                case "Sign": return m_Sign;
                case "Cosign": return m_Cosign;
                case "Barcode": return m_Barcode;
                case "QRcode": return m_QRcode;
                case "Stamp": return m_Stamp;
                case "Other": return m_Other;
                default: return null;
            }
        }

        /// <summary>键的属性标签；未配置的键以键本身为标签</summary>
        static string Label(List<FrameDefaultAttItem> list, string key)
        {
            // With duplicate keys, the first item in file order wins; an unconfigured key such as
            // "Designer" returns "Designer".
            FrameDefaultAttItem item = list.Find(x => x.key == key);
            return item == null ? key : item.label;
        }

        public string GetStandardLabel(string key) { return Label(m_Standard, key); }
        public string GetSignLabel(string key) { return Label(m_Sign, key); }
        public string GetCoSignLabel(string key) { return Label(m_Cosign, key); }
        public string GetBarcodeLabel(string key) { return Label(m_Barcode, key); }
        public string GetQRcodeLabel(string key) { return Label(m_QRcode, key); }
        public string GetStampLabel(string key) { return Label(m_Stamp, key); }
        public string GetOtherLabel(string key) { return Label(m_Other, key); }
    }
}
