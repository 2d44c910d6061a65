// Stand-in for the host's ZwSoft.ZwCAD.DatabaseServices API.
using System;

namespace ZwSoft.ZwCAD.DatabaseServices
{
    /// <summary>Identifies an object of an open drawing during the session.</summary>
    public struct ObjectId
    {
        private readonly long m_value;

        public ObjectId(IntPtr value)
        {
            m_value = value.ToInt64();
        }

        public static ObjectId Null => new ObjectId(IntPtr.Zero);

        public bool IsNull => m_value == 0;

        public IntPtr OldIdPtr => new IntPtr(m_value);

        public static bool operator ==(ObjectId a, ObjectId b) => a.m_value == b.m_value;

        public static bool operator !=(ObjectId a, ObjectId b) => a.m_value != b.m_value;

        public override bool Equals(object obj) => obj is ObjectId other && other.m_value == m_value;

        public override int GetHashCode() => m_value.GetHashCode();

        public override string ToString() => "(" + m_value + ")";
    }
}
