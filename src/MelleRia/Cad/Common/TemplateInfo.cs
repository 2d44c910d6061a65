/*
 * Two plain data classes, one for a frame area and one for an attribute position. Each is turned
 * to and from an XML string by a single XmlSerializer built once for its type.
 */
using System.IO;
using System.Xml.Serialization;

namespace MelleRia.Cad.Common
{
    /// <summary>图框区域（模板）：图幅、插入点、宽高、比例、所在布局</summary>
    public class TemplateInfo
    {
        public string size;
        public string layoutName;
        public double insertPtX;
        public double insertPtY;
        public double width;
        public double height;
        /// <summary>
        /// Stays 1 after deserializing XML that has no scale element.
        /// </summary>
        public double scale = 1;

        static readonly XmlSerializer s_Serializer = new XmlSerializer(typeof(TemplateInfo));

        public static string SerializeObject(TemplateInfo info)
        {
            using (var w = new StringWriter())
            {
                // Public fields are written as child elements named after the fields.
                s_Serializer.Serialize(w, info);
                return w.ToString();
            }
        }

        public static TemplateInfo DeserializeObject(string text)
        {
            // Null or empty text gives null instead of an exception. Malformed XML still throws
            // from Deserialize.
            if (string.IsNullOrEmpty(text)) return null;
            using (var r = new StringReader(text)) return (TemplateInfo)s_Serializer.Deserialize(r);
        }
    }

    /// <summary>图框区域中的一个属性位置（相对图框右上角，1:1 下的尺寸）</summary>
    public class TemplateAttInfo
    {
        public string name;
        public double insertPtX;
        public double insertPtY;
        public double width;
        public double height;
        /// <summary>
        /// Stays 1 when the XML has no scale element.
        /// </summary>
        public double scale = 1;

        static readonly XmlSerializer s_Serializer = new XmlSerializer(typeof(TemplateAttInfo));

        public static string SerializeObject(TemplateAttInfo info)
        {
            using (var w = new StringWriter())
            {
                s_Serializer.Serialize(w, info);
                return w.ToString();
            }
        }

        public static TemplateAttInfo DeserializeObject(string text)
        {
            if (string.IsNullOrEmpty(text)) return null;
            // Null or empty text gives null. Malformed XML throws from Deserialize.
            using (var r = new StringReader(text)) return (TemplateAttInfo)s_Serializer.Deserialize(r);
        }
    }
}
