/*
 * Models standard layer settings and keeps two XML stores of them: the layer library, grouped as
 * major, then rule, then layers, and the xref and extract rules, grouped by host major.
 * LayerInfo.Read and Write convert one layer to and from a Layer element, and both managers build
 * their object trees from these and rebuild the whole file on save. Each manager is a lazily
 * created shared instance read from a file under GlobalData.g_strDrawingTemplatePath.
 * LayerTableXmlManager saves after every change, while LayerXrefXmlManager changes only memory
 * until Save or SaveAs is called.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace MelleRia.Cad.Common
{
    /// <summary>
    /// 一个图层的标准设置
    /// </summary>
    public class LayerInfo
    {
        public string strLayerName = string.Empty;
        /// <summary>颜色（ARGB 整数的文字）</summary>
        public string color = string.Empty;
        public string strLinetypeName = string.Empty;
        /// <summary>线宽（毫米数，如 "0.3"；"-1" 随层，"-2" 随块，"-3" 默认）</summary>
        public string strLineWeight = string.Empty;
        public string strPlotStyleName = string.Empty;
        public string strDescription = string.Empty;
        /// <summary>
        /// IsOff, IsFrozen and IsLocked default to false and IsPlottable to true, which matches how
        /// Read treats absent attributes.
        /// </summary>
        public bool IsOff;
        public bool IsFrozen;
        public bool IsLocked;
        public bool IsPlottable = true;

        public LayerInfo() { }

        /// <summary>新的标准图层：Continuous 线型，默认线宽</summary>
        public LayerInfo(string layerName)
        {
            strLayerName = layerName;
            strLinetypeName = "Continuous";
            strLineWeight = "-3";
        }

        public void Read(XmlNode node)
        {
            // The cast throws if the node isn't an element; the callers here only pass element
            // nodes. GetAttribute returns an empty string for a missing attribute, so every string
            // field becomes empty rather than null.
            var e = (XmlElement)node;
            strLayerName = e.GetAttribute("Name");
            color = e.GetAttribute("Color");
            strLinetypeName = e.GetAttribute("LineType");
            strLineWeight = e.GetAttribute("LineWeight");
            strPlotStyleName = e.GetAttribute("PlotStyle");
            strDescription = e.GetAttribute("Description");
            // Only "1" turns these flags on; IsPlottable works the other way, true unless the
            // attribute is exactly "0", so an absent attribute leaves a layer plottable.
            IsOff = e.GetAttribute("IsOff") == "1";
            IsFrozen = e.GetAttribute("IsFrozen") == "1";
            IsLocked = e.GetAttribute("IsLocked") == "1";
            IsPlottable = e.GetAttribute("IsPlottable") != "0";
        }

        public XmlElement Write(XmlDocument doc)
        {
            // Every attribute is written, including empty ones, so reading this element back with
            // Read restores the same values.
            XmlElement e = doc.CreateElement("Layer");
            e.SetAttribute("Name", strLayerName);
            e.SetAttribute("Color", color);
            e.SetAttribute("LineType", strLinetypeName);
            e.SetAttribute("LineWeight", strLineWeight);
            e.SetAttribute("PlotStyle", strPlotStyleName);
            e.SetAttribute("Description", strDescription);
            e.SetAttribute("IsOff", IsOff ? "1" : "0");
            e.SetAttribute("IsFrozen", IsFrozen ? "1" : "0");
            e.SetAttribute("IsLocked", IsLocked ? "1" : "0");
            e.SetAttribute("IsPlottable", IsPlottable ? "1" : "0");
            return e;
        }

        /// <summary>同名（不分大小写）且各项设置相同</summary>
        public override bool Equals(object obj)
        {
            var o = obj as LayerInfo;
            // Only the name ignores case; color, line type, line weight, plot style and
            // description compare exactly, so "0.30" and "0.3" count as different.
            return o != null && string.Equals(strLayerName, o.strLayerName, StringComparison.OrdinalIgnoreCase)
                && color == o.color && strLinetypeName == o.strLinetypeName && strLineWeight == o.strLineWeight
                && strPlotStyleName == o.strPlotStyleName && strDescription == o.strDescription
                && IsOff == o.IsOff && IsFrozen == o.IsFrozen && IsLocked == o.IsLocked && IsPlottable == o.IsPlottable;
        }

        public override int GetHashCode()
        {
            // Hashes only the upper-cased name, so layers that Equals treats as equal, which must
            // share a name up to case, get the same hash.
            return (strLayerName ?? string.Empty).ToUpperInvariant().GetHashCode();
        }
    }

    /// <summary>一个专业的一套图层规则</summary>
    public class LayerRuleInfo
    {
        public string RuleName;
        public List<LayerInfo> listLayerInfo = new List<LayerInfo>();
    }

    /// <summary>一个专业的各套图层规则</summary>
    public class LayerMajorInfo
    {
        public string Major;
        public List<LayerRuleInfo> listLayerRuleInfo = new List<LayerRuleInfo>();
    }

    /// <summary>图层比对结果的分类</summary>
    public enum LayerInfoCategory
    {
        Normal,
        Extra,
        Lack,
        Conflict
    }

    /// <summary>引用（被宿主图引用）或提资的图层规则</summary>
    public enum RuleType
    {
        XrefedByHost,
        Extracted,
        /// <summary>
        /// XREF has the same underlying value as XrefedByHost, so either name selects the same rule
        /// kind.
        /// </summary>
        XREF = XrefedByHost
    }

    /// <summary>宿主专业对某外参专业的一套图层规则</summary>
    public class LayerTableInfo
    {
        /// <summary>外参专业</summary>
        public string m_Subject;
        /// <summary>
        /// Host major; AddLayerTable overwrites it with the key the table is filed under.
        /// </summary>
        public string m_Major;
        public string m_RuleName;
        public List<LayerInfo> m_LayerInfos = new List<LayerInfo>();
    }

    /// <summary>
    /// 标准图层库：layerTable.xml 中 &lt;LayerTable Subject="专业"&gt;&lt;Rule Name="规则"&gt;&lt;Layer .../&gt;
    /// </summary>
    public class LayerTableXmlManager
    {
        /// <summary>
        /// Set by GetInstance and shared by all callers.
        /// </summary>
        static LayerTableXmlManager s_Instance;
        public List<LayerMajorInfo> m_LayerMajorInfo = new List<LayerMajorInfo>();

        public static LayerTableXmlManager GetInstance()
        {
            // The first call creates the instance and reads the file; later calls return the same
            // object without rereading, so outside changes need Refresh.
            if (s_Instance == null)
            {
                s_Instance = new LayerTableXmlManager();
                s_Instance.Read();
            }
            return s_Instance;
        }

        public static string XmlPath
        {
            get { return Path.Combine(GlobalData.g_strDrawingTemplatePath, "local", "layerconfig", "layerTable.xml"); }
        }

        public void Refresh()
        {
            Read();
        }

        public void Read()
        {
            // The list is replaced before the existence check, so a missing file leaves an empty
            // library, and references to the old list no longer see updates.
            m_LayerMajorInfo = new List<LayerMajorInfo>();
            if (!File.Exists(XmlPath)) return;
            var doc = new XmlDocument();
            doc.Load(XmlPath);
            // GetElementsByTagName matches LayerTable elements at any depth under the root.
            foreach (XmlElement table in doc.GetElementsByTagName("LayerTable"))
            {
                var major = new LayerMajorInfo { Major = table.GetAttribute("Subject") };
                // Every element child is taken as a rule and every element grandchild as a layer,
                // whatever its tag; text and comment nodes are skipped.
                foreach (XmlNode ruleNode in table.ChildNodes)
                {
                    var ruleElement = ruleNode as XmlElement;
                    if (ruleElement == null) continue;
                    var rule = new LayerRuleInfo { RuleName = ruleElement.GetAttribute("Name") };
                    foreach (XmlNode layerNode in ruleElement.ChildNodes)
                    {
                        if (!(layerNode is XmlElement)) continue;
                        var layer = new LayerInfo();
                        layer.Read(layerNode);
                        rule.listLayerInfo.Add(layer);
                    }
                    major.listLayerRuleInfo.Add(rule);
                }
                m_LayerMajorInfo.Add(major);
            }
        }

        void Save()
        {
            // Rebuilds the whole file from memory under a LayerTables root, so anything in the
            // file that m_LayerMajorInfo doesn't hold is dropped.
            var doc = new XmlDocument();
            doc.AppendChild(doc.CreateXmlDeclaration("1.0", "utf-8", null));
            XmlElement root = doc.CreateElement("LayerTables");
            doc.AppendChild(root);
            foreach (LayerMajorInfo major in m_LayerMajorInfo)
            {
                XmlElement table = doc.CreateElement("LayerTable");
                table.SetAttribute("Subject", major.Major);
                foreach (LayerRuleInfo rule in major.listLayerRuleInfo)
                {
                    XmlElement ruleElement = doc.CreateElement("Rule");
                    ruleElement.SetAttribute("Name", rule.RuleName);
                    foreach (LayerInfo layer in rule.listLayerInfo) ruleElement.AppendChild(layer.Write(doc));
                    table.AppendChild(ruleElement);
                }
                root.AppendChild(table);
            }
            Directory.CreateDirectory(Path.GetDirectoryName(XmlPath));
            doc.Save(XmlPath);
        }

        LayerMajorInfo FindMajor(string major)
        {
            // Exact, case-sensitive match on the major name; the first match is returned.
            return m_LayerMajorInfo.Find(m => m.Major == major);
        }

        public void AddMajor(string major)
        {
            // The major is added only when absent, and the file is saved in either case.
            if (FindMajor(major) == null) m_LayerMajorInfo.Add(new LayerMajorInfo { Major = major });
            Save();
        }

        public void DeleteMajor(string major)
        {
            // Removes every major with this name, together with its rules and layers.
            m_LayerMajorInfo.RemoveAll(m => m.Major == major);
            Save();
        }

        public void ReMajorName(string oldName, string newName)
        {
            // Only the first major with the old name is renamed; the file is saved even when none
            // was found.
            LayerMajorInfo major = FindMajor(oldName);
            if (major != null) major.Major = newName;
            Save();
        }

        public void AddRule(string major, string rule)
        {
            LayerMajorInfo m = FindMajor(major);
            // A missing major is created, so adding a rule never fails; an existing rule with the
            // same name is left as it is.
            if (m == null) m_LayerMajorInfo.Add(m = new LayerMajorInfo { Major = major });
            if (m.listLayerRuleInfo.Find(r => r.RuleName == rule) == null) m.listLayerRuleInfo.Add(new LayerRuleInfo { RuleName = rule });
            Save();
        }

        public void DeleteRule(string major, string rule)
        {
            LayerMajorInfo m = FindMajor(major);
            if (m != null) m.listLayerRuleInfo.RemoveAll(r => r.RuleName == rule);
            Save();
        }

        public void ReRuleName(string major, string oldName, string newName)
        {
            LayerMajorInfo m = FindMajor(major);
            LayerRuleInfo r = m == null ? null : m.listLayerRuleInfo.Find(x => x.RuleName == oldName);
            if (r != null) r.RuleName = newName;
            Save();
        }

        /// <summary>以 layers 替换专业 major 的规则 rule 的图层并写回文件</summary>
        public void UpXMLData(List<LayerInfo> layers, string major, string rule)
        {
            LayerMajorInfo m = FindMajor(major);
            // Creates the major and the rule when missing, as AddRule does.
            if (m == null) m_LayerMajorInfo.Add(m = new LayerMajorInfo { Major = major });
            LayerRuleInfo r = m.listLayerRuleInfo.Find(x => x.RuleName == rule);
            if (r == null) m.listLayerRuleInfo.Add(r = new LayerRuleInfo { RuleName = rule });
            // The list is copied, so later adds or removes on the caller's list leave the library
            // alone, but the LayerInfo objects themselves are shared.
            r.listLayerInfo = new List<LayerInfo>(layers);
            Save();
        }

        /// <summary>从列表中去掉名为 layerName 的图层（不分大小写）</summary>
        public static void DeleteLayerInfo(string layerName, ref List<LayerInfo> layers)
        {
            // Edits the passed list in place and removes every layer with the name, not only the
            // first; nothing is saved.
            layers.RemoveAll(l => string.Equals(l.strLayerName, layerName, StringComparison.OrdinalIgnoreCase));
        }
    }

    /// <summary>
    /// 图层引用/提资规则：layerXref.xml 中 &lt;Xref|Extract Host="宿主专业" Subject="外参专业" Rule="规则"&gt;&lt;Layer .../&gt;
    /// </summary>
    public class LayerXrefXmlManager
    {
        static LayerXrefXmlManager s_Instance;
        /// <summary>引用规则：宿主专业 → 各外参专业的规则</summary>
        public Dictionary<string, List<LayerTableInfo>> m_layerXrefMap = new Dictionary<string, List<LayerTableInfo>>();
        /// <summary>提资规则：宿主专业 → 各外参专业的规则</summary>
        public Dictionary<string, List<LayerTableInfo>> m_layerShareMap = new Dictionary<string, List<LayerTableInfo>>();

        public static LayerXrefXmlManager GetInstance()
        {
            if (s_Instance == null)
            {
                s_Instance = new LayerXrefXmlManager();
                // Refresh clears both maps first, so a missing file leaves them empty instead of
                // keeping old rules.
                s_Instance.Refresh();
            }
            return s_Instance;
        }

        public static string XmlPath
        {
            get { return Path.Combine(GlobalData.g_strDrawingTemplatePath, "local", "layerconfig", "layerXref.xml"); }
        }

        public void Refresh()
        {
            m_layerXrefMap.Clear();
            m_layerShareMap.Clear();
            if (File.Exists(XmlPath)) ReadFromFile(XmlPath);
        }

        public void ReadFromFile(string fileName)
        {
            var doc = new XmlDocument();
            doc.Load(fileName);
            // Only direct children of the root are read. ReadFromFile doesn't clear the maps, so
            // calling it directly merges the file into the current content.
            foreach (XmlNode node in doc.DocumentElement.ChildNodes)
            {
                var e = node as XmlElement;
                if (e == null) continue;
                var table = new LayerTableInfo { m_Major = e.GetAttribute("Host"), m_Subject = e.GetAttribute("Subject"), m_RuleName = e.GetAttribute("Rule") };
                foreach (XmlNode layerNode in e.ChildNodes)
                {
                    if (!(layerNode is XmlElement)) continue;
                    var layer = new LayerInfo();
                    layer.Read(layerNode);
                    table.m_LayerInfos.Add(layer);
                }
                // An element named "Extract" becomes an extracted rule and any other element name
                // an xref rule. Going through AddLayerTable means a later entry with the same
                // host, subject and rule name replaces an earlier one, and a missing Host
                // attribute files the table under the empty key.
                AddLayerTable(e.Name == "Extract" ? RuleType.Extracted : RuleType.XrefedByHost, table.m_Major, table);
            }
        }

        public void Save()
        {
            SaveAs(XmlPath);
        }

        public void SaveAs(string fileName)
        {
            var doc = new XmlDocument();
            doc.AppendChild(doc.CreateXmlDeclaration("1.0", "utf-8", null));
            XmlElement root = doc.CreateElement("LayerXref");
            doc.AppendChild(root);
            // Xref entries are written before Extract entries; Host comes from the dictionary key,
            // not from m_Major.
            foreach (RuleType type in new[] { RuleType.XrefedByHost, RuleType.Extracted })
                foreach (var pair in GetLayerRuleMap(type))
                    foreach (LayerTableInfo table in pair.Value)
                    {
                        XmlElement e = doc.CreateElement(type == RuleType.Extracted ? "Extract" : "Xref");
                        e.SetAttribute("Host", pair.Key);
                        e.SetAttribute("Subject", table.m_Subject);
                        e.SetAttribute("Rule", table.m_RuleName);
                        foreach (LayerInfo layer in table.m_LayerInfos) e.AppendChild(layer.Write(doc));
                        root.AppendChild(e);
                    }
            // GetFullPath lets a bare file name resolve to a directory for CreateDirectory.
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(fileName)));
            doc.Save(fileName);
        }

        public Dictionary<string, List<LayerTableInfo>> GetLayerRuleMap(RuleType type)
        {
            // Any value other than Extracted selects the xref map.
            return type == RuleType.Extracted ? m_layerShareMap : m_layerXrefMap;
        }

        /// <summary>规则名（不重复）；给出专业时只取该宿主专业对该外参专业的</summary>
        public List<string> GetRuleName(RuleType type, string hostMajor = null, string xrefMajor = null)
        {
            var names = new List<string>();
            // A null hostMajor or xrefMajor turns that filter off. Names are distinct and kept in
            // first-seen order; for example, host H with tables (A, R1), (B, R1) and (B, R2) and a
            // null xrefMajor gives R1, R2.
            foreach (var pair in GetLayerRuleMap(type))
            {
                if (hostMajor != null && pair.Key != hostMajor) continue;
                foreach (LayerTableInfo table in pair.Value)
                    if ((xrefMajor == null || table.m_Subject == xrefMajor) && !names.Contains(table.m_RuleName))
                        names.Add(table.m_RuleName);
            }
            return names;
        }

        public LayerTableInfo GetLayerTableInfo(RuleType type, string hostMajor, string xrefMajor, string ruleName)
        {
            List<LayerTableInfo> tables;
            // A null host is looked up under the empty key, the same key AddLayerTable uses for
            // null.
            if (!GetLayerRuleMap(type).TryGetValue(hostMajor ?? string.Empty, out tables)) return null;
            return tables.Find(t => t.m_Subject == xrefMajor && t.m_RuleName == ruleName);
        }

        /// <summary>加入（同宿主、外参专业、规则名的替换）</summary>
        public void AddLayerTable(RuleType type, string hostMajor, LayerTableInfo table)
        {
            Dictionary<string, List<LayerTableInfo>> map = GetLayerRuleMap(type);
            hostMajor = hostMajor ?? string.Empty;
            if (!map.ContainsKey(hostMajor)) map[hostMajor] = new List<LayerTableInfo>();
            table.m_Major = hostMajor;
            // Removing before adding keeps at most one table per subject and rule name under a
            // host; adding (A, "R") twice leaves only the second table, at the end of the list.
            map[hostMajor].RemoveAll(t => t.m_Subject == table.m_Subject && t.m_RuleName == table.m_RuleName);
            map[hostMajor].Add(table);
        }

        public void RemoveLayerTable(RuleType type, string hostMajor, string xrefMajor, string ruleName)
        {
            List<LayerTableInfo> tables;
            // Changes memory only, so Save must be called to persist; an unknown host does
            // nothing.
            if (GetLayerRuleMap(type).TryGetValue(hostMajor ?? string.Empty, out tables))
                tables.RemoveAll(t => t.m_Subject == xrefMajor && t.m_RuleName == ruleName);
        }
    }
}
