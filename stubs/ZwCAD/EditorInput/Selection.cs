// Stand-in for the host's ZwSoft.ZwCAD.EditorInput selection sets and selection filters. A filter
// is applied for real to each entity: type (0), block name (2), layer (8), colour (62), XData
// application (1001), with the -4 operators <and <or <not <xor and wildcard patterns.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using ZwSoft.ZwCAD.DatabaseServices;

namespace ZwSoft.ZwCAD.EditorInput
{
    public class SelectedObject
    {
        internal SelectedObject(ObjectId id)
        {
            ObjectId = id;
        }

        public ObjectId ObjectId { get; }
    }

    public class SelectionSet : IEnumerable<SelectedObject>
    {
        private readonly ObjectId[] m_ids;

        internal SelectionSet(IEnumerable<ObjectId> ids)
        {
            m_ids = ids.Distinct().ToArray();
        }

        public int Count => m_ids.Length;

        public SelectedObject this[int index] => new SelectedObject(m_ids[index]);

        public ObjectId[] GetObjectIds() => (ObjectId[])m_ids.Clone();

        public IEnumerator<SelectedObject> GetEnumerator() => m_ids.Select(id => new SelectedObject(id)).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class SelectionFilter
    {
        private readonly TypedValue[] m_values;

        public SelectionFilter(TypedValue[] value)
        {
            m_values = value ?? new TypedValue[0];
        }

        /// <summary>True when the entity passes every condition of the filter.</summary>
        internal bool Admits(Entity entity)
        {
            int index = 0;
            return Group(entity, ref index, "and", null);
        }

        private bool Group(Entity entity, ref int index, string op, string end)
        {
            var results = new List<bool>();
            while (index < m_values.Length)
            {
                TypedValue value = m_values[index++];
                if (value.TypeCode == (int)DxfCode.Operator)
                {
                    string text = ((string)value.Value).Trim().ToLowerInvariant();
                    // Only grouping operators are handled here. The host also accepts relational
                    // operators such as "<", ">=" or "!=" before a numeric or point value. This
                    // stub throws on those or reads them as an opening group.
                    if (text.StartsWith("<"))
                        results.Add(Group(entity, ref index, text.Substring(1), text.Substring(1) + ">"));
                    else if (text == end)
                        break;
                    else
                        throw new ArgumentException("eInvalidInput: " + text);
                }
                else
                {
                    results.Add(Test(entity, value));
                }
            }
            switch (op)
            {
                case "or": return results.Any(r => r);
                case "xor": return results.Count(r => r) == 1;
                case "not": return !results.All(r => r);
                default: return results.All(r => r);
            }
        }

        private static bool Test(Entity entity, TypedValue value)
        {
            switch ((int)value.TypeCode)
            {
                case 0: return Matches(entity.DxfName, value.Value);
                case 2: return entity is BlockReference && Matches(((BlockReference)entity).Name, value.Value);
                case 8: return Matches(entity.Layer, value.Value);
                case 62: return entity.Color.ColorIndex == Convert.ToInt32(value.Value);
                case 1001:
                    ResultBuffer xdata = entity.XData;
                    return xdata != null && xdata.AsArray().Any(v => v.TypeCode == 1001 && Matches((string)v.Value, value.Value));
                // Here any group code other than 0, 2, 8, 62 and 1001 throws. The host accepts
                // further DXF codes, such as 67 or 410.
                default: throw new ArgumentException("eInvalidInput: filter code " + value.TypeCode);
            }
        }

        /// <summary>Matches a name against a wildcard list: "A,B*", "~X" (not X), '*', '?', '#' (digit), '@' (letter); any case.</summary>
        internal static bool Matches(string name, object patterns)
        {
            foreach (string part in Convert.ToString(patterns).Split(','))
            {
                string pattern = part.Trim();
                bool not = pattern.StartsWith("~");
                if (not)
                    pattern = pattern.Substring(1);
                // The host's wildcard syntax also has '.', '[...]' ranges and the '`' escape. This
                // stub escapes these and matches them as literal characters.
                string regex = "^" + Regex.Escape(pattern).Replace("\\*", ".*").Replace("\\?", ".").Replace("\\#", "[0-9]").Replace("@", "[A-Za-z]") + "$";
                if (Regex.IsMatch(name ?? "", regex, RegexOptions.IgnoreCase) != not)
                    return true;
            }
            return false;
        }
    }
}
