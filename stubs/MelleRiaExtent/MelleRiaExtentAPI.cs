// Stand-in for the core extension MelleRiaExtent, a native module of the host that Command.Initialize
// loads (LoadArx). It keeps audit marks, frame areas and frame fields as entities of the drawing
// (selection names GWAUDITMARK, GWFRAMEAREA, GWFRAMEATT) whose data are saved with the drawing;
// nothing is drawn. LoadArx only records the module as loaded.
using System;
using System.Collections.Generic;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;

namespace MelleRiaExtent.UI
{
}

namespace MelleRiaExtent.CecapMark.MelleRiaMultilineEXT
{
}

namespace MelleRiaExtent.MiddlewareZW21X64
{
}

namespace MelleRiaExtent
{
    public static class MelleRiaExtentAPI
    {
        private const string MarkLayerSuffix = "_GW_Audit_MARK";
        private const string TemplateLayer = "GW_TEMPLATE";
        private static readonly HashSet<string> s_loaded = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        public static void LoadArx(string path) => s_loaded.Add(path);

        public static void UnloadArx(string path) => s_loaded.Remove(path);

        public static bool IsLoaded(string path) => s_loaded.Contains(path);

        /// <summary>A box mark (the rectangle of the two corners) on the user's mark layer, in the layout (empty: the current space).</summary>
        public static ObjectId AddMark(string markType, Point3d minPt, Point3d maxPt, double scale, string errorType, string content,
            string userName, string date, string index, string opinionState, string guid, string layoutName)
        {
            var mark = NewMark(markType, scale, errorType, content, userName, date, index, opinionState, guid);
            mark.InsertPt = mark.InsertExtentPt = minPt;
            mark.InsertDiagonalPt = maxPt;
            return AddMarkEntity(mark, userName, layoutName);
        }

        /// <summary>A leader mark from the start point (the point marked) to the end point (where the text sits).</summary>
        public static ObjectId AddLeaderMark(string markType, Point3d startPt, Point3d endPt, double scale, string errorType, string content,
            string userName, string date, string index, string opinionState, string guid, string layoutName)
        {
            var mark = NewMark(markType, scale, errorType, content, userName, date, index, opinionState, guid);
            mark.IsLead = true;
            mark.InsertPt = mark.InsertDiagonalPt = startPt;
            mark.InsertExtentPt = endPt;
            return AddMarkEntity(mark, userName, layoutName);
        }

        /// <summary>A box mark with a leader.</summary>
        public static ObjectId AddRectLeaderMark(string markType, Point3d minPt, Point3d maxPt, Point3d startPt, Point3d endPt, double scale,
            string errorType, string content, string userName, string date, string index, string opinionState, string guid, string layoutName)
        {
            var mark = NewMark(markType, scale, errorType, content, userName, date, index, opinionState, guid);
            mark.IsLead = mark.IsRect = true;
            mark.RectMinPt = minPt;
            mark.RectMaxPt = maxPt;
            mark.InsertPt = mark.InsertDiagonalPt = startPt;
            mark.InsertExtentPt = endPt;
            return AddMarkEntity(mark, userName, layoutName);
        }

        public static void DelMark(ObjectId id) => Run(id.Database, trans => trans.GetObject(id, OpenMode.ForWrite).Erase());

        public static bool IsMark(ObjectId id) => Get<AuditMarkEntity>(id) != null;

        /// <summary>The Guid of a mark, frame area or frame field; empty for other objects.</summary>
        public static string GetGuid(ObjectId id) => Get<ExtensionEntity>(id)?.Guid ?? string.Empty;

        /// <summary>A frame area: the rectangle of the frame (width and height at scale 1) with the frame's template data.</summary>
        public static ObjectId AddFrameArea(Point3d insertPt, double width, double height, double rotation, double scale, string size,
            string templateInfo, string attValues, string templateName, string guid)
        {
            var area = new FrameAreaEntity
            {
                InsertPt = insertPt, Width = width, Height = height, Rotation = rotation, Scale = scale, Size = size,
                TemplateInfo = templateInfo, AttValues = attValues, TemplateName = templateName, Guid = guid
            };
            return AddToSpace(area, TemplateLayer, 7, "");
        }

        public static bool IsFrameArea(ObjectId id) => Get<FrameAreaEntity>(id) != null;

        /// <summary>Keeps the frame's field values ("name&lt;-&gt;value^..."), read from the drawing, on the area.</summary>
        public static void SetFrameAreaAtt(ObjectId id, string attValues) =>
            Run(id.Database, trans => ((FrameAreaEntity)trans.GetObject(id, OpenMode.ForWrite)).AttValues = attValues);

        public static string GetFrameTemplateInfo(ObjectId id) => Get<FrameAreaEntity>(id)?.TemplateInfo ?? string.Empty;

        /// <summary>A frame field: the box at the offset (scale 1) from the frame's reference point, with its data.</summary>
        public static ObjectId AddFrameAtt(Point3d basePt, Point3d offset, double width, double height, double scale, string name, string attInfo, string guid)
        {
            var att = new FrameAttEntity
            {
                BasePt = basePt, Offset = offset, Width = width, Height = height, Scale = scale, Name = name, AttInfo = attInfo, Guid = guid
            };
            return AddToSpace(att, TemplateLayer, 7, "");
        }

        public static string GetFrameAttInfo(ObjectId id) => Get<FrameAttEntity>(id)?.AttInfo ?? string.Empty;

        private static AuditMarkEntity NewMark(string markType, double scale, string errorType, string content, string userName,
            string date, string index, string opinionState, string guid) => new AuditMarkEntity
            {
                MarkType = markType, Scale = scale, ErrorType = errorType, AuditContent = content, UserName = userName, Date = date,
                FlagIndex = index, OpinionState = opinionState, Guid = guid
            };

        private static ObjectId AddMarkEntity(AuditMarkEntity mark, string userName, string layoutName) =>
            AddToSpace(mark, userName + MarkLayerSuffix, 1, layoutName);

        /// <summary>Adds the entity on the layer (made with the colour when missing) to the layout's space of the working drawing.</summary>
        private static ObjectId AddToSpace(Entity entity, string layerName, short colorIndex, string layoutName)
        {
            Database db = HostApplicationServices.WorkingDatabase;
            ObjectId id = ObjectId.Null;
            Run(db, trans =>
            {
                var layers = (LayerTable)trans.GetObject(db.LayerTableId, OpenMode.ForRead);
                if (!layers.Has(layerName))
                {
                    var layer = new LayerTableRecord { Name = layerName, Color = ZwSoft.ZwCAD.Colors.Color.FromColorIndex(ZwSoft.ZwCAD.Colors.ColorMethod.ByAci, colorIndex) };
                    layers.UpgradeOpen();
                    layers.Add(layer);
                    trans.AddNewlyCreatedDBObject(layer, true);
                }
                ObjectId spaceId = db.CurrentSpaceId;
                var layouts = (DBDictionary)trans.GetObject(db.LayoutDictionaryId, OpenMode.ForRead);
                if (!string.IsNullOrEmpty(layoutName) && layouts.Contains(layoutName))
                    spaceId = ((Layout)trans.GetObject(layouts.GetAt(layoutName), OpenMode.ForRead)).BlockTableRecordId;
                entity.SetDatabaseDefaults(db);
                entity.Layer = layerName;
                id = ((BlockTableRecord)trans.GetObject(spaceId, OpenMode.ForWrite)).AppendEntity(entity);
                trans.AddNewlyCreatedDBObject(entity, true);
            });
            return id;
        }

        /// <summary>The entity of the kind, or null when the id names no such object (or an erased one).</summary>
        internal static T Get<T>(ObjectId id) where T : Entity
        {
            if (!id.IsValid || id.IsErased)
                return null;
            T entity = null;
            Run(id.Database, trans => entity = trans.GetObject(id, OpenMode.ForRead) as T);
            return entity;
        }

        internal static void Run(Database db, Action<Transaction> work)
        {
            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                work(trans);
                trans.Commit();
            }
        }
    }
}
