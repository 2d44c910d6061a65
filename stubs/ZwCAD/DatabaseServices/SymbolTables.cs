// Stand-in for the host's symbol tables (ZwSoft.ZwCAD.DatabaseServices): blocks (model space, paper
// spaces, block definitions, external references), layers, text styles, linetypes, registered
// applications, views and viewports; layouts and the layout manager.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;
using ZwSoft.ZwCAD.Colors;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.GraphicsInterface;

namespace ZwSoft.ZwCAD.DatabaseServices
{
    /// <summary>Records by name (names compare without case); enumerates the ids of the records not erased.</summary>
    public abstract class SymbolTable : DBObject, IEnumerable<ObjectId>
    {
        private readonly List<ObjectId> m_records = new List<ObjectId>();

        public ObjectId Add(SymbolTableRecord record)
        {
            // A duplicate name throws ArgumentException in this stub; the host throws its own
            // runtime exception carrying the eDuplicateRecordName status, so a catch for that
            // exception type never sees this one.
            if (record.Name.Length > 0 && Has(record.Name))
                throw new ArgumentException("eDuplicateRecordName: " + record.Name);
            UpgradeOpen();
            ObjectId id = record.ObjectId.IsNull ? Database.AddObject(record, ObjectId) : record.ObjectId;
            m_records.Add(id);
            (record as BlockTableRecord)?.AppendPending();
            return id;
        }

        internal void AddLoaded(SymbolTableRecord record) => m_records.Add(record.ObjectId);

        public bool Has(string name) => Find(name) != null;

        public bool Has(ObjectId id) => Records.Any(r => r.ObjectId == id);

        public ObjectId this[string name]
        {
            get
            {
                SymbolTableRecord record = Find(name);
                // A missing name throws ArgumentException in this stub; the host throws its
                // runtime exception with the eKeyNotFound status instead.
                if (record == null)
                    throw new ArgumentException("eKeyNotFound: " + name);
                return record.ObjectId;
            }
        }

        internal SymbolTableRecord Find(string name) =>
            Records.FirstOrDefault(r => string.Equals(r.Name, name, StringComparison.OrdinalIgnoreCase));

        internal IEnumerable<SymbolTableRecord> Records =>
            m_records.Select(id => id.Target as SymbolTableRecord).Where(r => r != null && !r.IsErased);

        public IEnumerator<ObjectId> GetEnumerator() => Records.Select(r => r.ObjectId).ToList().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public abstract class SymbolTableRecord : DBObject
    {
        private string m_name = "";

        /// <summary>The record's name; a text style renamed in a drawing stays the style of its texts.</summary>
        public string Name
        {
            get { return m_name; }
            set
            {
                if (this is TextStyleTableRecord && Database != null && m_name.Length > 0)
                    foreach (DBObject text in Database.Objects.Where(o => (o as DBText)?.TextStyleName == m_name || (o as MText)?.TextStyleName == m_name).ToList())
                    {
                        text.UpgradeOpen();
                        if (text is DBText dbText)
                            dbText.TextStyleName = value;
                        else
                            ((MText)text).TextStyleName = value;
                    }
                m_name = value;
            }
        }
        public bool IsDependent => Name.Contains("|");
    }

    public class BlockTable : SymbolTable { }
    public class LayerTable : SymbolTable { }
    public class TextStyleTable : SymbolTable { }
    public class LinetypeTable : SymbolTable { }
    public class RegAppTable : SymbolTable { }
    public class ViewTable : SymbolTable { }
    public class ViewportTable : SymbolTable { }

    public class RegAppTableRecord : SymbolTableRecord { }

    /// <summary>A block: model space, a paper space, a block definition or an external reference (PathName).</summary>
    public class BlockTableRecord : SymbolTableRecord, IEnumerable<ObjectId>
    {
        public const string ModelSpace = "*Model_Space";
        public const string PaperSpace = "*Paper_Space";
        private List<ObjectId> m_entities = new List<ObjectId>();
        private List<Entity> m_pending = new List<Entity>();
        private XrefStatus m_xrefStatus;

        public Point3d Origin { get; set; }
        public string PathName { get; set; } = "";
        [XmlIgnore] public ObjectId LayoutId { get; set; }
        public bool IsLayout => !LayoutId.IsNull;
        public bool IsAnonymous => Name.StartsWith("*") && !Name.StartsWith(ModelSpace, StringComparison.OrdinalIgnoreCase) && !Name.StartsWith(PaperSpace, StringComparison.OrdinalIgnoreCase);
        public bool IsFromExternalReference => !string.IsNullOrEmpty(PathName);
        public bool IsFromOverlayReference { get; set; }

        public XrefStatus XrefStatus
        {
            get { return IsFromExternalReference ? (m_xrefStatus == XrefStatus.NotAnXref ? XrefStatus.Unresolved : m_xrefStatus) : XrefStatus.NotAnXref; }
            internal set { m_xrefStatus = value; }
        }

        /// <summary>Adds the entity to the block; to a block not yet in a drawing, once it is added.</summary>
        public ObjectId AppendEntity(Entity entity)
        {
            if (Database == null)
            {
                m_pending.Add(entity);
                return ObjectId.Null;
            }
            UpgradeOpen();
            ObjectId id = Database.AddObject(entity, ObjectId);
            m_entities.Add(id);
            return id;
        }

        internal void AppendPending()
        {
            foreach (Entity entity in m_pending)
                AppendEntity(entity);
            m_pending.Clear();
        }

        /// <summary>The block references (not erased) that insert this block.</summary>
        public ObjectIdCollection GetBlockReferenceIds(bool directOnly, bool forceValidity)
        {
            // Both arguments are ignored. Only references that insert this block itself are
            // collected, which is what the host gives for directOnly true; with directOnly false
            // the host also returns references nested inside other blocks that are themselves
            // inserted.
            var ids = new ObjectIdCollection();
            foreach (BlockReference reference in Database.Objects.OfType<BlockReference>().ToList())
                if (reference.BlockTableRecord == ObjectId && !reference.IsErased && !reference.OwnerId.IsErased)
                    ids.Add(reference.ObjectId);
            return ids;
        }

        public IEnumerator<ObjectId> GetEnumerator() =>
            m_entities.Where(id => id.IsValid && !id.IsErased).ToList().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public override object Clone()
        {
            var copy = (BlockTableRecord)base.Clone();
            copy.m_entities = new List<ObjectId>();
            copy.LayoutId = ObjectId.Null;
            return copy;
        }

        internal override void WriteData(XElement element, DrawingFile file)
        {
            if (!IsFromExternalReference)
                foreach (ObjectId id in this)
                    element.Add(file.Write(id.Target));
        }

        internal override bool ReadData(XElement child, DrawingFile file)
        {
            DBObject entity = file.Read(child, ObjectId);
            if (entity == null)
                return false;
            m_entities.Add(entity.ObjectId);
            return true;
        }
    }

    public class LayerTableRecord : SymbolTableRecord
    {
        public Color Color { get; set; } = Color.FromColorIndex(ColorMethod.ByAci, 7);
        public bool IsFrozen { get; set; }
        public bool IsLocked { get; set; }
        public bool IsOff { get; set; }
        public bool IsPlottable { get; set; } = true;
        public LineWeight LineWeight { get; set; } = LineWeight.ByLineWeightDefault;
        public string Linetype { get; set; } = "Continuous";
        public string Description { get; set; } = "";
        public string PlotStyleName { get; set; } = "Normal";

        [XmlIgnore]
        public ObjectId LinetypeObjectId
        {
            // A linetype name missing from the table gives the Continuous linetype's id in this
            // stub. The host's layer holds the linetype's id itself, so it has no such fallback.
            get { return Database.Linetypes.Find(Linetype)?.ObjectId ?? Database.Linetypes["Continuous"]; }
            set { Linetype = ((SymbolTableRecord)value.Target).Name; }
        }
    }

    public class TextStyleTableRecord : SymbolTableRecord
    {
        public string FileName { get; set; } = "txt.shx";
        public string BigFontFileName { get; set; } = "";
        public bool IsShapeFile { get; set; }
        public FontDescriptor Font { get; set; } = new FontDescriptor("", false, false, 0, 0);
    }

    public class LinetypeTableRecord : SymbolTableRecord
    {
        private List<double> m_dashes = new List<double>();
        private List<ObjectId> m_styles = new List<ObjectId>();

        public string AsciiDescription { get; set; } = "";
        internal List<ObjectId> Styles => m_styles;

        public int NumDashes => m_dashes.Count;

        /// <summary>The text style of the text or shape drawn at the dash (an unnamed one for a shape file), or null.</summary>
        public ObjectId ShapeStyleAt(int index) => m_styles[index];

        /// <summary>Reads a .lin pattern line: A,dash,dash,["text",STYLE,...],[SHAPE,file.shx,...],dash ...</summary>
        internal void ReadPattern(string line, Database db)
        {
            string rest = line.Trim();
            if (rest.StartsWith("A,", StringComparison.OrdinalIgnoreCase))
                rest = rest.Substring(2);
            for (int i = 0; i < rest.Length; i++)
            {
                int end = rest[i] == '[' ? rest.IndexOf(']', i) : rest.IndexOf(',', i);
                if (end < 0)
                    end = rest.Length;
                string token = rest.Substring(i, end - i).Trim();
                double value;
                if (token.StartsWith("[") && m_styles.Count > 0)
                {
                    string[] parts = token.Trim('[', ']').Split(',');
                    if (parts.Length > 1)
                        m_styles[m_styles.Count - 1] = parts[0].Trim().StartsWith("\"") ? db.TextStyles.Find(parts[1].Trim())?.ObjectId ?? ObjectId.Null : ShapeFile(db, parts[1].Trim());
                    end = rest.IndexOf(',', end) < 0 ? rest.Length : rest.IndexOf(',', end);
                }
                else if (double.TryParse(token, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                {
                    m_dashes.Add(value);
                    m_styles.Add(ObjectId.Null);
                }
                i = end;
            }
        }

        /// <summary>The unnamed text style that loads the shape file, made when missing.</summary>
        private static ObjectId ShapeFile(Database db, string fileName)
        {
            TextStyleTableRecord style = db.TextStyles.Records.OfType<TextStyleTableRecord>()
                .FirstOrDefault(r => r.Name.Length == 0 && r.FileName.Equals(fileName, StringComparison.OrdinalIgnoreCase));
            return style?.ObjectId ?? db.TextStyles.Add(new TextStyleTableRecord { Name = "", FileName = fileName, IsShapeFile = true });
        }

        internal override void WriteData(XElement element, DrawingFile file)
        {
            for (int i = 0; i < m_dashes.Count; i++)
                element.Add(new XElement("Dash", new XAttribute("Length", DrawingFile.Format(m_dashes[i])),
                    m_styles[i].IsValid ? new XAttribute("Style", m_styles[i].Handle.ToString()) : null));
        }

        internal override bool ReadData(XElement child, DrawingFile file)
        {
            if (child.Name != "Dash")
                return false;
            int index = m_dashes.Count;
            m_dashes.Add((double)DrawingFile.Parse(typeof(double), (string)child.Attribute("Length") ?? "0"));
            m_styles.Add(ObjectId.Null);
            string style = (string)child.Attribute("Style");
            if (style != null)
                file.Later(() => m_styles[index] = file.ByHandle(style));
            return true;
        }
    }

    public class ViewTableRecord : SymbolTableRecord
    {
        public Point2d CenterPoint { get; set; }
        public double Height { get; set; } = 1;
        public double Width { get; set; } = 1;
        public Point3d Target { get; set; }
        public Vector3d ViewDirection { get; set; } = Vector3d.ZAxis;
        public double ViewTwist { get; set; }
    }

    public class ViewportTableRecord : SymbolTableRecord
    {
        public Point2d CenterPoint { get; set; }
        public double Height { get; set; } = 1;
        public double Width { get; set; } = 1;
    }

    /// <summary>A layout: a named tab showing a paper space block (or model space) with its plot settings.</summary>
    public class Layout : PlotSettings
    {
        public Layout() : base(false)
        {
        }

        internal Layout(bool modelType) : base(modelType)
        {
        }

        [XmlIgnore] public string LayoutName { get; set; } = "";
        public int TabOrder { get; set; }
        [XmlIgnore] public ObjectId BlockTableRecordId { get; internal set; }

        internal override void WriteData(XElement element, DrawingFile file)
        {
            element.SetAttributeValue("Name", LayoutName);
            element.SetAttributeValue("Block", (BlockTableRecordId.Target as BlockTableRecord)?.Name);
        }

        internal override void ReadAttributes(XElement element, DrawingFile file)
        {
            LayoutName = (string)element.Attribute("Name") ?? "";
            string block = (string)element.Attribute("Block");
            file.Later(() =>
            {
                var record = (BlockTableRecord)Database.Blocks.Find(block);
                if (record == null)
                    return;
                BlockTableRecordId = record.ObjectId;
                record.LayoutId = ObjectId;
                ModelType = record.Name.Equals(BlockTableRecord.ModelSpace, StringComparison.OrdinalIgnoreCase);
            });
        }
    }

    /// <summary>The layouts of the working drawing and which one is current.</summary>
    public class LayoutManager
    {
        /// <summary>
        /// Each read builds a new manager in this stub, whereas the host returns its one manager.
        /// These instances hold no state and all act on the working database, so they behave alike.
        /// </summary>
        public static LayoutManager Current => new LayoutManager();

        private static Database Working => HostApplicationServices.WorkingDatabase;

        public string CurrentLayout
        {
            get { return Working.CurrentLayoutName; }
            set
            {
                if (LayoutId(Working, value).IsNull)
                    throw new ArgumentException("eKeyNotFound: " + value);
                Working.CurrentLayoutName = ((Layout)LayoutId(Working, value).Target).LayoutName;
                Working.TileMode = ((Layout)LayoutId(Working, value).Target).ModelType;
            }
        }

        public ObjectId GetLayoutId(string name) => LayoutId(Working, name);

        internal static ObjectId LayoutId(Database db, string name)
        {
            var layouts = (DBDictionary)db.LayoutDictionaryId.Target;
            return layouts.Contains(name) ? layouts.GetAt(name) : ObjectId.Null;
        }
    }
}

namespace ZwSoft.ZwCAD.GraphicsInterface
{
    /// <summary>Stand-in for the host's font description of a text style (a TrueType face, or empty for a shape font).</summary>
    public struct FontDescriptor
    {
        public FontDescriptor(string typeFace, bool bold, bool italic, int characterSet, int pitchAndFamily)
        {
            TypeFace = typeFace ?? "";
            Bold = bold;
            Italic = italic;
            CharacterSet = characterSet;
            PitchAndFamily = pitchAndFamily;
        }

        public string TypeFace { get; }
        public bool Bold { get; }
        public bool Italic { get; }
        public int CharacterSet { get; }
        public int PitchAndFamily { get; }
    }
}
