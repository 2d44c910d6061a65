// Stand-in for the host's ZwSoft.ZwCAD.DatabaseServices API: object ids, handles, id collections
// and the plain enums the plug-in names.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ZwSoft.ZwCAD.DatabaseServices
{
    /// <summary>Identifies an object of an open drawing during the session.</summary>
    public struct ObjectId
    {
        private static readonly Dictionary<long, DBObject> s_objects = new Dictionary<long, DBObject>();
        private static long s_last;
        private readonly long m_value;

        public ObjectId(IntPtr value)
        {
            m_value = value.ToInt64();
        }

        public static ObjectId Null => new ObjectId(IntPtr.Zero);

        public bool IsNull => m_value == 0;

        public IntPtr OldIdPtr => new IntPtr(m_value);

        internal DBObject Target
        {
            get
            {
                DBObject obj;
                return m_value != 0 && s_objects.TryGetValue(m_value, out obj) ? obj : null;
            }
        }

        public bool IsValid => Target != null;

        public bool IsErased => Target?.IsErased ?? false;

        public Database Database => Target?.Database;

        public Handle Handle => Target?.Handle ?? new Handle(0);

        public DBObject GetObject(OpenMode mode) => GetObject(mode, false);

        /// <summary>
        /// With no top transaction, this stub returns the registered object itself and ignores the
        /// open mode. The host API opens the object through the active top transaction instead, and
        /// fails when there is none.
        /// </summary>
        public DBObject GetObject(OpenMode mode, bool openErased)
        {
            DBObject obj = Target;
            if (obj == null)
                throw new InvalidOperationException("eNullObjectId");
            Transaction top = obj.Database?.TransactionManager.TopTransaction;
            return top != null ? top.GetObject(this, mode, openErased) : obj;
        }

        /// <summary>
        /// In this stub, ids are numbers from a static registry that start at 1 and are never
        /// reused, so OldIdPtr returns that number and not a native object pointer as in ZwCAD.
        /// </summary>
        internal static ObjectId Register(DBObject obj)
        {
            s_objects[++s_last] = obj;
            return new ObjectId(new IntPtr(s_last));
        }

        internal void Unregister() => s_objects.Remove(m_value);

        public static bool operator ==(ObjectId a, ObjectId b) => a.m_value == b.m_value;

        public static bool operator !=(ObjectId a, ObjectId b) => a.m_value != b.m_value;

        public override bool Equals(object obj) => obj is ObjectId other && other.m_value == m_value;

        public override int GetHashCode() => m_value.GetHashCode();

        public override string ToString() => "(" + m_value + ")";
    }

    /// <summary>An object's number within its drawing, kept in the drawing file (hex).</summary>
    public struct Handle
    {
        public Handle(long value)
        {
            Value = value;
        }

        public long Value { get; }

        public static bool operator ==(Handle a, Handle b) => a.Value == b.Value;

        public static bool operator !=(Handle a, Handle b) => a.Value != b.Value;

        public override bool Equals(object obj) => obj is Handle other && other.Value == Value;

        public override int GetHashCode() => Value.GetHashCode();

        public override string ToString() => Value.ToString("X");
    }

    public class ObjectIdCollection : Collection<ObjectId>
    {
        public ObjectIdCollection()
        {
        }

        public ObjectIdCollection(ObjectId[] ids)
        {
            foreach (ObjectId id in ids)
                Add(id);
        }
    }

    public class DBObjectCollection : Collection<DBObject>, IDisposable
    {
        public void Dispose()
        {
        }
    }

    public sealed class IdPair
    {
        internal IdPair(ObjectId key, ObjectId value)
        {
            Key = key;
            Value = value;
        }

        public ObjectId Key { get; }
        public ObjectId Value { get; }
    }

    /// <summary>The source id to clone id pairs of a deep clone.</summary>
    public class IdMapping : IEnumerable<IdPair>, IDisposable
    {
        internal readonly Dictionary<ObjectId, ObjectId> Map = new Dictionary<ObjectId, ObjectId>();

        public IdPair this[ObjectId key] => new IdPair(key, Map[key]);

        public bool Contains(ObjectId key) => Map.ContainsKey(key);

        public IEnumerator<IdPair> GetEnumerator()
        {
            foreach (KeyValuePair<ObjectId, ObjectId> pair in Map)
                yield return new IdPair(pair.Key, pair.Value);
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

        public void Dispose()
        {
        }
    }

    public enum OpenMode { ForRead = 0, ForWrite = 1, ForNotify = 2 }

    public enum DwgVersion { AC1015 = 23, AC1018 = 25, AC1021 = 27, AC1024 = 29, AC1027 = 31, Current = 31, Newest = 31 }

    public enum FileOpenMode { OpenForReadAndReadShare = 1, OpenForReadAndWriteNoShare = 2, OpenForReadAndAllShare = 3, OpenTryForReadShare = 4, OpenForReadAndWriteShare = 5 }

    public enum DuplicateRecordCloning { NotApplicable = 0, Ignore = 1, Replace = 2, XrefMangleName = 3, MangleName = 4 }

    public enum XrefStatus { NotAnXref = 0, Resolved = 1, Unloaded = 2, Unreferenced = 3, FileNotFound = 4, Unresolved = 5 }

    public enum TextHorizontalMode { TextLeft = 0, TextCenter = 1, TextRight = 2, TextAlign = 3, TextMid = 4, TextFit = 5 }

    public enum TextVerticalMode { TextBase = 0, TextBottom = 1, TextVerticalMid = 2, TextTop = 3 }

    public enum AttachmentPoint
    {
        TopLeft = 1, TopCenter = 2, TopRight = 3, MiddleLeft = 4, MiddleCenter = 5, MiddleRight = 6,
        BottomLeft = 7, BottomCenter = 8, BottomRight = 9
    }

    public enum SegmentType { Line = 0, Arc = 1, Coincident = 2, Point = 3, Empty = 4 }

    public enum Intersect { OnBothOperands = 0, ExtendThis = 1, ExtendArgument = 2, ExtendBoth = 3 }

    public enum CellType { Unknown = 0, Bool = 1, Integer = 2, Double = 3, Text = 4, Point = 5, ObjectId = 6 }

    public enum Unit { None = 0, Millimeter = 2, Centimeter = 3, Meter = 4, Kilometer = 5, Inch = 6, Foot = 7 }

    public enum LineWeight
    {
        ByLayerDefault = -3, ByLineWeightDefault = -3, ByBlock = -2, ByLayer = -1,
        LineWeight000 = 0, LineWeight005 = 5, LineWeight009 = 9, LineWeight013 = 13, LineWeight015 = 15,
        LineWeight018 = 18, LineWeight020 = 20, LineWeight025 = 25, LineWeight030 = 30, LineWeight035 = 35,
        LineWeight040 = 40, LineWeight050 = 50, LineWeight053 = 53, LineWeight060 = 60, LineWeight070 = 70,
        LineWeight080 = 80, LineWeight090 = 90, LineWeight100 = 100, LineWeight106 = 106, LineWeight120 = 120,
        LineWeight140 = 140, LineWeight158 = 158, LineWeight200 = 200, LineWeight211 = 211
    }
}
