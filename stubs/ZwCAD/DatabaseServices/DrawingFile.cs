// Stand-in for the host's drawing file format: the stand-in's own plain XML (root <Drawing>). Table
// records are elements named by their kind (Layer, TextStyle, Linetype, RegApp, View), each block a
// <Block> holding its entities as elements named by their type, layouts <Layout Name Block>, other
// named objects elements with a Key. Properties are attributes; missing ones take their defaults.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using System.Xml.Serialization;
using ZwSoft.ZwCAD.Colors;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.GraphicsInterface;

namespace ZwSoft.ZwCAD.DatabaseServices
{
    /// <summary>
    /// Saves a Database as an XML tree and rebuilds one from it. Each object becomes an element
    /// whose attributes are its public read-write properties of supported kinds, left out when they
    /// equal a freshly constructed object's value, followed by its XData, its extension dictionary
    /// and whatever its WriteData adds. References travel as hex handles: Load first reserves
    /// handles up to the largest one in the file, then creates every object under its saved handle,
    /// and queues ObjectId properties and block names through Later so they resolve only after all
    /// elements exist. Table records whose name already exists are filled in place rather than
    /// added. After reading, layers that entities name but the file lacks are created, the current
    /// layer and text style fall back to "0" and "Standard", and external reference blocks are
    /// loaded.
    /// </summary>
    internal sealed class DrawingFile
    {
        private static readonly Dictionary<Type, string> s_names = new Dictionary<Type, string>
        {
            { typeof(LayerTableRecord), "Layer" }, { typeof(TextStyleTableRecord), "TextStyle" },
            { typeof(LinetypeTableRecord), "Linetype" }, { typeof(RegAppTableRecord), "RegApp" },
            { typeof(ViewTableRecord), "View" }, { typeof(BlockTableRecord), "Block" }, { typeof(DBDictionary), "Dictionary" }
        };
        private static readonly Dictionary<Type, object> s_defaults = new Dictionary<Type, object>();
        private static readonly CultureInfo s_invariant = CultureInfo.InvariantCulture;
        private readonly Database m_db;
        private readonly string m_path;
        private readonly List<Action> m_later = new List<Action>();

        public DrawingFile(Database db, string path)
        {
            m_db = db;
            m_path = path;
        }

        /// <summary>Runs the action once every object of the file is read (for references by name or handle).</summary>
        public void Later(Action action) => m_later.Add(action);

        /// <summary>The object of the drawing with the handle (hex), or null.</summary>
        public ObjectId ByHandle(string handle)
        {
            ObjectId id;
            return m_db.TryGetObjectId(new Handle(long.Parse(handle, NumberStyles.HexNumber)), out id) ? id : ObjectId.Null;
        }

        public void Save()
        {
            var root = new XElement("Drawing",
                new XAttribute("Clayer", ((SymbolTableRecord)m_db.Clayer.Target).Name),
                new XAttribute("Textstyle", ((SymbolTableRecord)m_db.Textstyle.Target).Name),
                new XAttribute("TileMode", m_db.TileMode ? 1 : 0), new XAttribute("CurrentLayout", m_db.CurrentLayoutName));
            // An external reference's layers ("NAME|LAYER") keep their settings in the drawing; its other records come from its file.
            foreach (ObjectId table in new[] { m_db.LinetypeTableId, m_db.LayerTableId, m_db.TextStyleTableId, m_db.RegAppTableId, m_db.ViewTableId, m_db.BlockTableId })
                foreach (SymbolTableRecord record in ((SymbolTable)table.Target).Records.Where(r => !r.IsDependent || r is LayerTableRecord))
                    root.Add(Write(record));
            foreach (DBDictionaryEntry entry in m_db.NamedObjects)
                if (entry.Value == m_db.LayoutDictionaryId)
                    root.Add(((DBDictionary)entry.Value.Target).Select(e => Write(e.Value.Target)));
                else
                {
                    XElement element = Write(entry.Value.Target);
                    element.SetAttributeValue("Key", entry.Key);
                    root.Add(element);
                }
            new XDocument(root).Save(m_path);
        }

        /// <summary>Reads the drawing from the file (the drawing's own path is the one given at construction). A relative name
        /// is opened as named, backslashes and all, as File.Exists finds it: the runtime maps backslashes in full paths only.</summary>
        public void Load(string readFrom)
        {
            XElement root;
            using (Stream stream = Path.IsPathRooted(readFrom) ? (Stream)File.OpenRead(readFrom) : new Mono.Unix.UnixFileInfo(readFrom).OpenRead())
                root = XDocument.Load(stream).Root;
            if (root == null || root.Name != "Drawing")
                throw new InvalidDataException(readFrom + " is not a drawing.");
            long last = root.Descendants().Select(e => (string)e.Attribute("Handle")).Where(h => h != null)
                .Select(h => long.Parse(h, NumberStyles.HexNumber)).DefaultIfEmpty(0).Max();
            m_db.ReserveHandles(last);
            var layouts = (DBDictionary)m_db.LayoutDictionaryId.Target;
            foreach (XElement element in root.Elements())
            {
                Type type = TypeOf(element);
                if (type == null)
                    continue;
                if (typeof(SymbolTableRecord).IsAssignableFrom(type))
                {
                    SymbolTable table = TableOf(type);
                    string name = (string)element.Attribute("Name") ?? "";
                    SymbolTableRecord existing = name.Length == 0 ? null : table.Find(name);
                    if (existing != null)
                        Fill(existing, element);
                    else
                        table.AddLoaded((SymbolTableRecord)Read(element, table.ObjectId));
                }
                else if (type == typeof(Layout))
                {
                    var layout = (Layout)Read(element, layouts.ObjectId);
                    layouts.SetAt(layout.LayoutName, layout);
                }
                else if (!typeof(Entity).IsAssignableFrom(type))
                    m_db.NamedObjects.SetAt((string)element.Attribute("Key") ?? element.Name.LocalName, Read(element, m_db.NamedObjectsDictionaryId));
            }
            m_later.ForEach(action => action());
            m_db.EnsureLayouts();
            foreach (Entity entity in m_db.Objects.OfType<Entity>().ToList())
                if (!m_db.Layers.Has(entity.Layer))
                    m_db.Layers.Add(new LayerTableRecord { Name = entity.Layer });
            m_db.Clayer = m_db.Layers.Find((string)root.Attribute("Clayer") ?? "0")?.ObjectId ?? m_db.Layers["0"];
            m_db.Textstyle = m_db.TextStyles.Find((string)root.Attribute("Textstyle") ?? "Standard")?.ObjectId ?? m_db.TextStyles["Standard"];
            m_db.TileMode = (string)root.Attribute("TileMode") != "0";
            m_db.CurrentLayoutName = (string)root.Attribute("CurrentLayout") ?? "Model";
            m_db.Filename = m_path;
            foreach (BlockTableRecord block in m_db.Blocks.Records.OfType<BlockTableRecord>().Where(b => b.IsFromExternalReference).ToList())
                m_db.LoadXref(block);
        }

        private SymbolTable TableOf(Type recordType)
        {
            ObjectId id = recordType == typeof(LayerTableRecord) ? m_db.LayerTableId : recordType == typeof(TextStyleTableRecord) ? m_db.TextStyleTableId
                : recordType == typeof(LinetypeTableRecord) ? m_db.LinetypeTableId : recordType == typeof(RegAppTableRecord) ? m_db.RegAppTableId
                : recordType == typeof(ViewTableRecord) ? m_db.ViewTableId : recordType == typeof(ViewportTableRecord) ? m_db.ViewportTableId : m_db.BlockTableId;
            return (SymbolTable)id.Target;
        }

        internal static SymbolTable TableOf(Database db, Type recordType) => new DrawingFile(db, "").TableOf(recordType);

        private static Type TypeOf(XElement element)
        {
            string name = element.Name.LocalName, clrType = (string)element.Attribute("Type");
            Type type = clrType != null ? Type.GetType(clrType)
                : name == "ExtensionDictionary" ? typeof(DBDictionary)
                : s_names.FirstOrDefault(n => n.Value == name).Key ?? typeof(DBObject).Assembly.GetType(typeof(DBObject).Namespace + "." + name);
            return type != null && typeof(DBObject).IsAssignableFrom(type) && !type.IsAbstract ? type : null;
        }

        /// <summary>The element of the object: its properties, own data, XData and extension dictionary.</summary>
        public XElement Write(DBObject obj)
        {
            Type type = obj.GetType();
            string name;
            var element = new XElement(s_names.TryGetValue(type, out name) ? name : type.Name);
            if (type.Assembly != typeof(DBObject).Assembly)
                element.SetAttributeValue("Type", type.FullName + ", " + type.Assembly.GetName().Name);
            element.SetAttributeValue("Handle", obj.Handle.ToString());
            object fresh = Default(type);
            foreach (PropertyInfo property in Saved(type))
            {
                object value = property.GetValue(obj);
                if (fresh == null || !Equals(Format(value), Format(property.GetValue(fresh))))
                    element.SetAttributeValue(property.Name, value is ObjectId id ? (id.IsValid ? id.Handle.ToString() : null) : Format(value));
            }
            obj.WriteData(element, this);
            if (obj.RawXData != null && obj.RawXData.Length > 0)
                element.Add(new XElement("XData", obj.RawXData.Select(v => new XElement("Item", new XAttribute("Code", v.TypeCode), new XAttribute("Value", Format(v.Value))))));
            if (obj.ExtensionDictionary.IsValid)
            {
                XElement dictionary = Write(obj.ExtensionDictionary.Target);
                dictionary.Name = "ExtensionDictionary";
                element.Add(dictionary);
            }
            return element;
        }

        /// <summary>Makes the object the element describes, owned by the owner; null when the element is no object.</summary>
        public DBObject Read(XElement element, ObjectId ownerId)
        {
            Type type = TypeOf(element);
            if (type == null)
                return null;
            var obj = (DBObject)Activator.CreateInstance(type, true);
            string handle = (string)element.Attribute("Handle");
            m_db.AddObject(obj, ownerId, handle == null ? 0 : long.Parse(handle, NumberStyles.HexNumber));
            Fill(obj, element);
            return obj;
        }

        private void Fill(DBObject obj, XElement element)
        {
            foreach (PropertyInfo property in Saved(obj.GetType()))
            {
                string text = (string)element.Attribute(property.Name);
                if (text == null)
                    continue;
                if (property.PropertyType == typeof(ObjectId))
                    Later(() => property.SetValue(obj, ByHandle(text)));
                else
                    property.SetValue(obj, Parse(property.PropertyType, text));
            }
            obj.ReadAttributes(element, this);
            foreach (XElement child in element.Elements())
            {
                if (child.Name == "XData")
                    obj.RawXData = child.Elements("Item").Select(ReadXDataItem).ToArray();
                else if (child.Name == "ExtensionDictionary")
                    obj.ExtensionDictionary = Read(child, obj.ObjectId).ObjectId;
                else
                    obj.ReadData(child, this);
            }
        }

        private static TypedValue ReadXDataItem(XElement item)
        {
            int code = (int)item.Attribute("Code");
            string value = (string)item.Attribute("Value");
            Type type = code >= 1010 && code < 1040 ? typeof(Point3d) : code >= 1040 && code < 1060 ? typeof(double)
                : code == 1070 ? typeof(short) : code == 1071 ? typeof(int) : typeof(string);
            return new TypedValue(code, Parse(type, value));
        }

        private static object Default(Type type)
        {
            object fresh;
            if (!s_defaults.TryGetValue(type, out fresh))
            {
                try { fresh = Activator.CreateInstance(type, true); }
                catch (MissingMethodException) { fresh = null; }
                s_defaults[type] = fresh;
            }
            return fresh;
        }

        /// <summary>The public read-write properties of a kind this format writes as attributes.</summary>
        private static IEnumerable<PropertyInfo> Saved(Type type) =>
            type.GetProperties(BindingFlags.Instance | BindingFlags.Public).Where(p => p.GetGetMethod() != null && p.GetSetMethod() != null
                && p.GetIndexParameters().Length == 0 && !Attribute.IsDefined(p, typeof(XmlIgnoreAttribute)) && Supported(p.PropertyType));

        private static bool Supported(Type type) => type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(ObjectId)
            || type == typeof(Point3d) || type == typeof(Point2d) || type == typeof(Vector3d) || type == typeof(Scale3d) || type == typeof(Color)
            || type == typeof(CoordinateSystem3d) || type == typeof(FontDescriptor);

        internal static string Format(double value) => value.ToString("R", s_invariant);

        internal static string Format(Point2d p) => Format(p.X) + "," + Format(p.Y);

        internal static string Format(Point3d p) => Format(p.X) + "," + Format(p.Y) + "," + Format(p.Z);

        internal static string Format(object value)
        {
            if (value is double d) return Format(d);
            if (value is Point3d p) return Format(p);
            if (value is Point2d q) return Format(q);
            if (value is Vector3d v) return Format(new Point3d(v.X, v.Y, v.Z));
            if (value is Scale3d s) return Format(new Point3d(s.X, s.Y, s.Z));
            if (value is CoordinateSystem3d c) return Format(c.Origin) + ";" + Format(c.Xaxis) + ";" + Format(c.Yaxis);
            if (value is FontDescriptor f) return f.TypeFace;
            if (value is bool b) return b ? "1" : "0";
            return Convert.ToString(value, s_invariant);
        }

        internal static object Parse(Type type, string text)
        {
            double[] n = type == typeof(string) || type == typeof(Color) || type == typeof(bool) || type == typeof(FontDescriptor) || type.IsEnum ? null
                : text.Split(',', ';').Select(t => double.Parse(t.Trim(), s_invariant)).ToArray();
            if (type == typeof(string)) return text;
            if (type == typeof(bool)) return text == "1" || text.Equals("true", StringComparison.OrdinalIgnoreCase);
            if (type == typeof(Point3d)) return new Point3d(n[0], n[1], n.Length > 2 ? n[2] : 0);
            if (type == typeof(Point2d)) return new Point2d(n[0], n[1]);
            if (type == typeof(Vector3d)) return new Vector3d(n[0], n[1], n.Length > 2 ? n[2] : 0);
            if (type == typeof(Scale3d)) return new Scale3d(n[0], n.Length > 1 ? n[1] : n[0], n.Length > 2 ? n[2] : n[0]);
            if (type == typeof(CoordinateSystem3d))
                return new CoordinateSystem3d(new Point3d(n[0], n[1], n[2]), new Vector3d(n[3], n[4], n[5]), new Vector3d(n[6], n[7], n[8]));
            if (type == typeof(FontDescriptor)) return new FontDescriptor(text, false, false, 0, 0);
            if (type == typeof(Color)) return ParseColor(text);
            if (type.IsEnum) return Enum.Parse(type, text, true);
            return Convert.ChangeType(text, type, s_invariant);
        }

        private static Color ParseColor(string text)
        {
            if (text.Equals("ByLayer", StringComparison.OrdinalIgnoreCase))
                return Color.FromColorIndex(ColorMethod.ByLayer, 256);
            if (text.Equals("ByBlock", StringComparison.OrdinalIgnoreCase))
                return Color.FromColorIndex(ColorMethod.ByBlock, 0);
            byte[] rgb = text.Split(',').Select(t => byte.Parse(t.Trim(), s_invariant)).ToArray();
            return rgb.Length == 3 ? Color.FromRgb(rgb[0], rgb[1], rgb[2]) : Color.FromColorIndex(ColorMethod.ByAci, short.Parse(text, s_invariant));
        }
    }
}
