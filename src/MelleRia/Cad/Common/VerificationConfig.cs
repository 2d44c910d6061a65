/*
 * Loads the drawing-check rules from VerificationConfig.xml once, into three rule lists that each
 * have an enable flag. The root's child elements are groups named Layers, TextStyles or
 * AttContents. Each element inside a group becomes one rule, and groups with other names are
 * skipped. A missing file leaves every list empty and every group disabled.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace MelleRia.Cad.Common.Common
{
    /// <summary>图层检查规则：图层应有的颜色与状态</summary>
    public class LayerRule
    {
        public string Name;
        public int ColorIndex;
        /// <summary>
        /// IsPlottable starts as true, matching the reader, which sets it to false only for "0".
        /// </summary>
        public bool IsOff, IsFrozen, IsLocked, IsPlottable = true;
    }

    /// <summary>文字样式检查规则：应用的字体与大字体（空为不查）</summary>
    public class TextStyleRule
    {
        public string Name, Font, BigFont;
    }

    /// <summary>属性内容检查规则：属性（标签）中不允许出现的字符</summary>
    public class AttContentRule
    {
        public string Name;
        /// <summary>
        /// Each entry is a single disallowed character.
        /// </summary>
        public List<string> NotAllow = new List<string>();
    }

    public class LayerVerificationConfig
    {
        public bool Enable;
        public List<LayerRule> LayerRules = new List<LayerRule>();
    }

    public class TextStyleVerificationConfig
    {
        public bool Enable;
        public List<TextStyleRule> TextStyleRules = new List<TextStyleRule>();
    }

    public class AttContentVerificationConfig
    {
        public bool Enable;
        public List<AttContentRule> AttContentRules = new List<AttContentRule>();
    }

    /// <summary>
    /// 图纸检查配置（插件目录下 VerificationConfig.xml）：&lt;Layers Enable="1"&gt;&lt;Layer …/&gt;、
    /// &lt;TextStyles&gt;&lt;TextStyle …/&gt;、&lt;AttContents&gt;&lt;AttContent Name=… NotAllow="字符…"/&gt;
    /// </summary>
    public class VerificationConfigMananger
    {
        /// <summary>
        /// The only instance. It is created and filled on the first GetInstance, so later changes
        /// to the file are not seen.
        /// </summary>
        static VerificationConfigMananger s_Instance;
        public LayerVerificationConfig m_LayerConfig = new LayerVerificationConfig();
        public TextStyleVerificationConfig m_TextStyleConfig = new TextStyleVerificationConfig();
        public AttContentVerificationConfig m_AttContentRuleConfig = new AttContentVerificationConfig();

        public static VerificationConfigMananger GetInstance()
        {
            if (s_Instance == null)
            {
                s_Instance = new VerificationConfigMananger();
                // The root path is joined directly to the file name, so RunEnviRootPath must
                // already end with a separator.
                s_Instance.Read(GlobalData.RunEnviRootPath + "VerificationConfig.xml");
            }
            return s_Instance;
        }

        void Read(string path)
        {
            if (!File.Exists(path)) return;
            var doc = new XmlDocument();
            doc.Load(path);
            foreach (XmlNode group in doc.DocumentElement.ChildNodes)
            {
                var g = group as XmlElement;
                if (g == null) continue;
                // Only the exact text "1" enables a group. A missing attribute or any other text
                // leaves the group disabled.
                bool enable = g.GetAttribute("Enable") == "1";
                foreach (XmlNode node in g.ChildNodes)
                {
                    var e = node as XmlElement;
                    if (e == null) continue;
                    // A missing Name attribute gives an empty string.
                    string name = e.GetAttribute("Name");
                    if (g.Name == "Layers")
                    {
                        int color;
                        // A missing or unparsable ColorIndex leaves color at 0.
                        int.TryParse(e.GetAttribute("ColorIndex"), out color);
                        // IsOff, IsFrozen and IsLocked are true only for "1". IsPlottable is false
                        // only for "0", so a missing attribute means plottable.
                        m_LayerConfig.LayerRules.Add(new LayerRule
                        {
                            Name = name,
                            ColorIndex = color,
                            IsOff = e.GetAttribute("IsOff") == "1",
                            IsFrozen = e.GetAttribute("IsFrozen") == "1",
                            IsLocked = e.GetAttribute("IsLocked") == "1",
                            IsPlottable = e.GetAttribute("IsPlottable") != "0"
                        });
                    }
                    else if (g.Name == "TextStyles")
                        m_TextStyleConfig.TextStyleRules.Add(new TextStyleRule { Name = name, Font = e.GetAttribute("Font"), BigFont = e.GetAttribute("BigFont") });
                    else if (g.Name == "AttContents")
                    {
                        var rule = new AttContentRule { Name = name };
                        // NotAllow is split into single characters, so NotAllow="#*" gives "#" and
                        // "*". An empty or missing attribute gives no entries.
                        foreach (char c in e.GetAttribute("NotAllow")) rule.NotAllow.Add(c.ToString());
                        m_AttContentRuleConfig.AttContentRules.Add(rule);
                    }
                }
                // The flag is set after the rules are read. A group that appears twice adds its
                // rules to the same list, and the last group's Enable wins.
                if (g.Name == "Layers") m_LayerConfig.Enable = enable;
                else if (g.Name == "TextStyles") m_TextStyleConfig.Enable = enable;
                else if (g.Name == "AttContents") m_AttContentRuleConfig.Enable = enable;
            }
        }
    }
}
