// Stand-in for the host's ZwSoft.ZwCAD.DatabaseServices API: the objects of a drawing, their XData
// and extension dictionaries, dictionaries and data tables.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace ZwSoft.ZwCAD.DatabaseServices
{
    /// <summary>
    /// Objects keep their XData as one array split by 1001 codes, case-insensitively. Setting it
    /// replaces only the applications named, drops data before the first name, and removes an
    /// application given by its name alone. Clone copies every field by reflection, giving generic
    /// collections their own lists but sharing elements, and clears id, database, handle, owner,
    /// extension dictionary and erased flag. UpgradeOpen only keeps the object in the top
    /// transaction. DowngradeOpen and Dispose do nothing, and Erase only sets a flag, so open modes
    /// are never checked as the host checks them. DataTable.AppendRow ignores validate and column
    /// types.
    /// </summary>
    public abstract class DBObject : IDisposable
    {
        private TypedValue[] m_xdata;

        [XmlIgnore] public ObjectId ObjectId { get; internal set; }
        [XmlIgnore] public ObjectId Id => ObjectId;
        [XmlIgnore] public Database Database { get; internal set; }
        [XmlIgnore] public Handle Handle { get; internal set; }
        [XmlIgnore] public ObjectId OwnerId { get; internal set; }
        [XmlIgnore] public ObjectId ExtensionDictionary { get; internal set; }
        public bool IsErased { get; private set; }

        public void UpgradeOpen() => Database?.TransactionManager.TopTransaction?.Keep(this);

        public void DowngradeOpen()
        {
        }

        public void Erase() => Erase(true);

        public void Erase(bool erasing)
        {
            UpgradeOpen();
            IsErased = erasing;
        }

        /// <summary>The XData of every application; setting it replaces the data of the applications it names.</summary>
        [XmlIgnore]
        public ResultBuffer XData
        {
            get { return m_xdata == null || m_xdata.Length == 0 ? null : new ResultBuffer(m_xdata); }
            set
            {
                var apps = Sections(m_xdata);
                foreach (KeyValuePair<string, List<TypedValue>> section in Sections(value?.AsArray()))
                    apps[section.Key] = section.Value;
                m_xdata = apps.Where(a => a.Value.Count > 1).SelectMany(a => a.Value).ToArray();
            }
        }

        private static Dictionary<string, List<TypedValue>> Sections(TypedValue[] values)
        {
            var apps = new Dictionary<string, List<TypedValue>>(StringComparer.OrdinalIgnoreCase);
            List<TypedValue> current = null;
            foreach (TypedValue value in values ?? new TypedValue[0])
            {
                if (value.TypeCode == 1001)
                    apps[(string)value.Value] = current = new List<TypedValue>();
                current?.Add(value);
            }
            return apps;
        }

        public void CreateExtensionDictionary()
        {
            if (!ExtensionDictionary.IsNull)
                return;
            UpgradeOpen();
            ExtensionDictionary = Database.AddObject(new DBDictionary(), ObjectId);
        }

        public virtual object Clone()
        {
            var copy = (DBObject)MemberwiseClone();
            CopyFields(this, copy, true);
            copy.ObjectId = ObjectId.Null;
            copy.Database = null;
            copy.Handle = new Handle(0);
            copy.OwnerId = copy.ExtensionDictionary = ObjectId.Null;
            copy.IsErased = false;
            return copy;
        }

        public virtual void Dispose()
        {
        }

        /// <summary>Copies every field of one object onto another; lists and dictionaries become copies.</summary>
        internal static void CopyFields(object from, object to, bool copyCollections)
        {
            for (Type type = from.GetType(); type != null; type = type.BaseType)
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = field.GetValue(from);
                    if (copyCollections && value != null && value.GetType().IsGenericType && value is ICollection)
                        value = Activator.CreateInstance(value.GetType(), value);
                    field.SetValue(to, value);
                }
        }

        /// <summary>Writes the object's own data that are not plain properties (children of its element).</summary>
        internal virtual void WriteData(XElement element, DrawingFile file)
        {
        }

        /// <summary>Reads a child element that WriteData wrote; false when the element is not one of them.</summary>
        internal virtual bool ReadData(XElement child, DrawingFile file) => false;

        /// <summary>Reads what the element's attributes say beyond the plain properties.</summary>
        internal virtual void ReadAttributes(XElement element, DrawingFile file)
        {
        }

        internal TypedValue[] RawXData
        {
            get { return m_xdata; }
            set { m_xdata = value; }
        }
    }

    public struct TypedValue
    {
        public TypedValue(int typeCode, object value)
        {
            TypeCode = (short)typeCode;
            Value = value;
        }

        public TypedValue(int typeCode) : this(typeCode, null)
        {
        }

        public short TypeCode { get; }
        public object Value { get; }

        public override string ToString() => "(" + TypeCode + "," + Value + ")";
    }

    public sealed class ResultBuffer : IEnumerable, IDisposable
    {
        private readonly List<TypedValue> m_values = new List<TypedValue>();

        public ResultBuffer()
        {
        }

        public ResultBuffer(params TypedValue[] values)
        {
            m_values.AddRange(values);
        }

        public void Add(object value)
        {
            if (value is ResultBuffer buffer)
                m_values.AddRange(buffer.m_values);
            else
                m_values.Add((TypedValue)value);
        }

        public TypedValue[] AsArray() => m_values.ToArray();

        public IEnumerator GetEnumerator() => m_values.GetEnumerator();

        public void Dispose()
        {
        }
    }

    public enum DxfCode
    {
        Operator = -4, Start = 0, Text = 1, BlockName = 2, LayerName = 8, ExtendedDataAsciiString = 1000,
        ExtendedDataRegAppName = 1001
    }

    public struct DBDictionaryEntry
    {
        public DBDictionaryEntry(string key, ObjectId value)
        {
            Key = key;
            Value = value;
        }

        public string Key { get; }
        public ObjectId Value { get; }
    }

    /// <summary>Named entries owning other objects of the drawing (names compare without case).</summary>
    public class DBDictionary : DBObject, IEnumerable<DBDictionaryEntry>
    {
        private readonly List<DBDictionaryEntry> m_entries = new List<DBDictionaryEntry>();

        public int Count => Live().Count();

        public bool Contains(string key) => Find(key) >= 0;

        public bool Contains(ObjectId id) => Live().Any(e => e.Value == id);

        public ObjectId GetAt(string key)
        {
            int i = Find(key);
            if (i < 0)
                throw new KeyNotFoundException(key);
            return m_entries[i].Value;
        }

        public ObjectId this[string key] => GetAt(key);

        public ObjectId SetAt(string key, DBObject value)
        {
            UpgradeOpen();
            int i = Find(key);
            if (i >= 0)
            {
                m_entries[i].Value.Target?.Erase();
                m_entries.RemoveAt(i);
            }
            ObjectId id = value.ObjectId.IsNull ? Database.AddObject(value, ObjectId) : value.ObjectId;
            value.OwnerId = ObjectId;
            m_entries.Add(new DBDictionaryEntry(key, id));
            return id;
        }

        public ObjectId Remove(string key)
        {
            UpgradeOpen();
            int i = Find(key);
            if (i < 0)
                throw new KeyNotFoundException(key);
            ObjectId id = m_entries[i].Value;
            m_entries.RemoveAt(i);
            return id;
        }

        public void Remove(ObjectId id)
        {
            UpgradeOpen();
            m_entries.RemoveAll(e => e.Value == id);
        }

        private int Find(string key) => m_entries.FindIndex(e => string.Equals(e.Key, key, StringComparison.OrdinalIgnoreCase) && !e.Value.IsErased);

        private IEnumerable<DBDictionaryEntry> Live() => m_entries.Where(e => e.Value.IsValid && !e.Value.IsErased);

        public IEnumerator<DBDictionaryEntry> GetEnumerator() => Live().ToList().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        internal override void WriteData(XElement element, DrawingFile file)
        {
            foreach (DBDictionaryEntry entry in Live())
            {
                XElement child = file.Write(entry.Value.Target);
                child.SetAttributeValue("Key", entry.Key);
                element.Add(child);
            }
        }

        internal override bool ReadData(XElement child, DrawingFile file)
        {
            DBObject value = file.Read(child, ObjectId);
            if (value == null)
                return false;
            m_entries.Add(new DBDictionaryEntry((string)child.Attribute("Key") ?? "", value.ObjectId));
            return true;
        }
    }

    public class DataCell
    {
        public object Value { get; set; }

        public void SetString(string value) => Value = value;

        public override string ToString() => Convert.ToString(Value);
    }

    public class DataCellCollection : System.Collections.ObjectModel.Collection<DataCell>
    {
    }

    /// <summary>A table of cells kept as an object of the drawing (columns with a type and a name).</summary>
    public class DataTable : DBObject
    {
        private readonly List<KeyValuePair<string, CellType>> m_columns = new List<KeyValuePair<string, CellType>>();
        private readonly List<List<DataCell>> m_rows = new List<List<DataCell>>();

        public string TableName { get; set; } = "";

        public void AppendColumn(CellType type, string name) => m_columns.Add(new KeyValuePair<string, CellType>(name, type));

        public void AppendRow(DataCellCollection row, bool validate) => m_rows.Add(row.ToList());

        public DataCell GetCellAt(int row, int column) => m_rows[row][column];

        public void SetCellAt(int row, int column, DataCell value)
        {
            UpgradeOpen();
            m_rows[row] = new List<DataCell>(m_rows[row]) { [column] = value };
        }

        public override object Clone()
        {
            var copy = (DataTable)base.Clone();
            for (int i = 0; i < copy.m_rows.Count; i++)
                copy.m_rows[i] = copy.m_rows[i].Select(c => new DataCell { Value = c.Value }).ToList();
            return copy;
        }

        internal override void WriteData(XElement element, DrawingFile file)
        {
            foreach (KeyValuePair<string, CellType> column in m_columns)
                element.Add(new XElement("Column", new XAttribute("Name", column.Key), new XAttribute("Type", column.Value)));
            foreach (List<DataCell> row in m_rows)
                element.Add(new XElement("Row", row.Select(c => new XElement("Cell", new XAttribute("Value", Convert.ToString(c.Value))))));
        }

        internal override bool ReadData(XElement child, DrawingFile file)
        {
            if (child.Name == "Column")
                AppendColumn((CellType)Enum.Parse(typeof(CellType), (string)child.Attribute("Type") ?? "Text"), (string)child.Attribute("Name"));
            else if (child.Name == "Row")
                m_rows.Add(child.Elements("Cell").Select(c => new DataCell { Value = (string)c.Attribute("Value") }).ToList());
            else
                return false;
            return true;
        }
    }
}
