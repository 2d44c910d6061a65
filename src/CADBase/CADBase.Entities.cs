using System;
using System.Collections.Generic;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;
using Application = ZwSoft.ZwCAD.ApplicationServices.Application;

namespace MelleRia
{
    /// <summary>Entities of a space or a layer, and plane geometry.</summary>
    public static partial class CADBase
    {
        /// <summary>Where a point lies against a rectangle.</summary>
        public enum RelativePosition
        {
            Inside,
            Outside
        }

        /// <summary>Adds the entity to the current space of the working drawing.</summary>
        public static ObjectId AddToCurrentSpace(Entity ent) => AddToCurrentSpace(ent, HostApplicationServices.WorkingDatabase);

        /// <summary>Adds the entity to the current space of the drawing.</summary>
        public static ObjectId AddToCurrentSpace(Entity ent, Database db)
        {
            ObjectId id = ObjectId.Null;
            Run(db, trans =>
            {
                var space = (BlockTableRecord)trans.GetObject(db.CurrentSpaceId, OpenMode.ForWrite);
                id = space.AppendEntity(ent);
                trans.AddNewlyCreatedDBObject(ent, true);
            });
            return id;
        }

        /// <summary>Erases the entity when it is still in the drawing.</summary>
        public static void DelEnt(ObjectId id, Database db)
        {
            if (!id.IsValid || id.IsErased)
                return;
            Run(db, trans => trans.GetObject(id, OpenMode.ForWrite).Erase());
        }

        public static ObjectIdCollection GetCurSpaceAllEnt(Database db)
        {
            var ids = new ObjectIdCollection();
            Run(db, trans =>
            {
                foreach (ObjectId id in (BlockTableRecord)trans.GetObject(db.CurrentSpaceId, OpenMode.ForRead))
                    ids.Add(id);
            });
            return ids;
        }

        /// <summary>The entities on the layer in every layout (model and paper space) of the active drawing.</summary>
        public static List<ObjectId> GetLayerEnt(string layerName)
        {
            Database db = Application.DocumentManager.MdiActiveDocument.Database;
            var ids = new List<ObjectId>();
            Run(db, trans =>
            {
                foreach (ObjectId blockId in (BlockTable)trans.GetObject(db.BlockTableId, OpenMode.ForRead))
                {
                    var block = (BlockTableRecord)trans.GetObject(blockId, OpenMode.ForRead);
                    if (!block.IsLayout)
                        continue;
                    foreach (ObjectId id in block)
                        if (string.Equals(((Entity)trans.GetObject(id, OpenMode.ForRead)).Layer, layerName, StringComparison.OrdinalIgnoreCase))
                            ids.Add(id);
                }
            });
            return ids;
        }

        public static void SetEntLayer(ObjectId id, string layerName)
        {
            Run(id.Database, trans => ((Entity)trans.GetObject(id, OpenMode.ForWrite)).Layer = layerName);
        }

        /// <summary>Whether any entity of the drawing's own blocks (not of external references) is on the layer.</summary>
        public static bool IsLayerHasEnt(Database db, string layerName)
        {
            bool has = false;
            Run(db, trans =>
            {
                foreach (ObjectId blockId in (BlockTable)trans.GetObject(db.BlockTableId, OpenMode.ForRead))
                {
                    var block = (BlockTableRecord)trans.GetObject(blockId, OpenMode.ForRead);
                    if (block.IsFromExternalReference)
                        continue;
                    foreach (ObjectId id in block)
                        has |= string.Equals(((Entity)trans.GetObject(id, OpenMode.ForRead)).Layer, layerName, StringComparison.OrdinalIgnoreCase);
                }
            });
            return has;
        }

        public static Point3d GetMidPt(Point3d pt1, Point3d pt2) => new Point3d((pt1.X + pt2.X) / 2, (pt1.Y + pt2.Y) / 2, (pt1.Z + pt2.Z) / 2);

        public static Point2d ToPoint2d(Point3d pt) => new Point2d(pt.X, pt.Y);

        /// <summary>Inside when the point lies in the rectangle of the two corners, its edges widened by the tolerance.</summary>
        public static RelativePosition PtInRect(Point2d pt, Point2d minPt, Point2d maxPt, double tolerance)
        {
            bool inX = pt.X >= Math.Min(minPt.X, maxPt.X) - tolerance && pt.X <= Math.Max(minPt.X, maxPt.X) + tolerance;
            bool inY = pt.Y >= Math.Min(minPt.Y, maxPt.Y) - tolerance && pt.Y <= Math.Max(minPt.Y, maxPt.Y) + tolerance;
            return inX && inY ? RelativePosition.Inside : RelativePosition.Outside;
        }
    }
}
