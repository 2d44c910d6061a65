using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;

namespace MelleRia
{
    /// <summary>Layouts, their frames and the frame sizes.</summary>
    public static partial class CADBase
    {
        /// <summary>The name of the document's current layout.</summary>
        public static string GetCurLayoutName(Document doc)
        {
            Database db = doc.Database;
            string name = string.Empty;
            Run(db, trans =>
            {
                var space = (BlockTableRecord)trans.GetObject(db.CurrentSpaceId, OpenMode.ForRead);
                name = ((Layout)trans.GetObject(space.LayoutId, OpenMode.ForRead)).LayoutName;
            });
            return name;
        }

        /// <summary>The names of the document's layouts (model included) in tab order.</summary>
        public static List<string> GetAllLayoutName(Document doc) => Layouts(doc.Database).Select(l => l.LayoutName).ToList();

        /// <summary>
        /// The frames of the drawing: of every layout (model and paper spaces) when asked, else of
        /// the current layout alone.
        /// </summary>
        public static List<ObjectId> GetLayoutFrameID(Database db, bool isAllLayout)
        {
            if (isAllLayout)
                return GetAllLayoutFrameID(db).SelectMany(p => p.Value).ToList();
            return Frames(db, db.CurrentSpaceId);
        }

        /// <summary>By layout name, in tab order, the frames of each layout that has any.</summary>
        public static Dictionary<string, List<ObjectId>> GetAllLayoutFrameID(Database db)
        {
            var frames = new Dictionary<string, List<ObjectId>>();
            foreach (Layout layout in Layouts(db))
            {
                List<ObjectId> ids = Frames(db, layout.BlockTableRecordId);
                if (ids.Count > 0)
                    frames[layout.LayoutName] = ids;
            }
            return frames;
        }

        /// <summary>Whether the entity is a frame: a block reference whose block name ends in "_GW" (any case).</summary>
        public static bool IsTemplateEntity(ObjectId id, Database db = null)
        {
            bool isTemplate = false;
            Run(db ?? id.Database, trans => isTemplate = trans.GetObject(id, OpenMode.ForRead, true) is BlockReference br && IsTemplateName(br.Name));
            return isTemplate;
        }

        /// <summary>Whether the block definition is a frame block (its name ends in "_GW", any case).</summary>
        public static bool IsTemplateRecord(ObjectId id, Database db)
        {
            bool isTemplate = false;
            Run(db, trans => isTemplate = trans.GetObject(id, OpenMode.ForRead) is BlockTableRecord btr
                && !btr.IsLayout && !btr.IsFromExternalReference && IsTemplateName(btr.Name));
            return isTemplate;
        }

        /// <summary>
        /// The sheet size as a number of A1 sheets: A0 2, A1 1, A2 0.5, A3 0.25, A4 0.125; a lengthened
        /// size adds its fraction ("A1+1/4" 1.25) or multiplies ("A3x3" 0.75). 0 for other names.
        /// </summary>
        public static decimal GetA1Count(string frameSize)
        {
            Match m = Regex.Match(frameSize ?? "", @"^\s*A([0-4])\s*(?:([+xX*×])\s*(\d+(?:\.\d+)?)(?:\s*/\s*(\d+))?)?\s*$", RegexOptions.IgnoreCase);
            if (!m.Success)
                return 0;
            decimal count = 2m / (decimal)Math.Pow(2, int.Parse(m.Groups[1].Value));
            if (!m.Groups[2].Success)
                return count;
            decimal factor = decimal.Parse(m.Groups[3].Value, System.Globalization.CultureInfo.InvariantCulture);
            if (m.Groups[4].Success)
                factor /= decimal.Parse(m.Groups[4].Value);
            return m.Groups[2].Value == "+" ? count * (1 + factor) : count * factor;
        }

        private static bool IsTemplateName(string blockName)
        {
            string[] parts = blockName.Split('_');
            return parts.Length > 1 && string.Equals(parts[parts.Length - 1], "GW", StringComparison.OrdinalIgnoreCase);
        }

        private static List<Layout> Layouts(Database db)
        {
            var layouts = new List<Layout>();
            Run(db, trans =>
            {
                foreach (DBDictionaryEntry entry in (DBDictionary)trans.GetObject(db.LayoutDictionaryId, OpenMode.ForRead))
                    layouts.Add((Layout)trans.GetObject(entry.Value, OpenMode.ForRead));
            });
            return layouts.OrderBy(l => l.TabOrder).ToList();
        }

        private static List<ObjectId> Frames(Database db, ObjectId spaceId)
        {
            var ids = new List<ObjectId>();
            Run(db, trans =>
            {
                foreach (ObjectId id in (BlockTableRecord)trans.GetObject(spaceId, OpenMode.ForRead))
                    if (trans.GetObject(id, OpenMode.ForRead) is BlockReference br && IsTemplateName(br.Name))
                        ids.Add(id);
            });
            return ids;
        }
    }
}
