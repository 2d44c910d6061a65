/*
 * Finds or creates layers and text styles, looks up linetypes and sets a layer's colour, lock and
 * off state, each inside a transaction that Run hands to a callback. The lookups write into a
 * captured local that is returned after Run. The adders return the existing record's id when the
 * name is present and add a new record only when it is absent.
 */
using System.Collections.Generic;
using ZwSoft.ZwCAD.Colors;
using ZwSoft.ZwCAD.DatabaseServices;

namespace MelleRia
{
    /// <summary>Layers, text styles and linetypes.</summary>
    public static partial class CADBase
    {
        /// <summary>The layer of the name, made (with the linetype when it is loaded) when missing.</summary>
        public static ObjectId AddLayer(Database db, string layerName, string lineType = "")
        {
            // The record is built before the name is looked up. When a layer of that name already
            // exists, this record is never added, so the existing layer keeps its own linetype.
            var layer = new LayerTableRecord { Name = layerName };
            // A null or empty name skips the lookup. A name not loaded in the drawing also gives
            // ObjectId.Null from GetLineType, and the layer then keeps its default linetype.
            ObjectId lineTypeId = string.IsNullOrEmpty(lineType) ? ObjectId.Null : GetLineType(lineType, db);
            if (!lineTypeId.IsNull)
                layer.LinetypeObjectId = lineTypeId;
            return AddLayer(layer, db);
        }

        /// <summary>Adds the new layer record; when a layer of its name exists, that one is kept and given.</summary>
        public static ObjectId AddLayer(LayerTableRecord layer, Database db)
        {
            ObjectId id = ObjectId.Null;
            Run(db, trans =>
            {
                var table = (LayerTable)trans.GetObject(db.LayerTableId, OpenMode.ForRead);
                // The name is checked while the table is only open for read, so an existing layer
                // is returned without upgrading the table.
                if (table.Has(layer.Name))
                {
                    id = table[layer.Name];
                    return;
                }
                // Adding needs the table open for write, and it was opened for read above.
                table.UpgradeOpen();
                id = table.Add(layer);
                // Registers the new record with the transaction, which every object added to the
                // database through a transaction needs.
                trans.AddNewlyCreatedDBObject(layer, true);
            });
            // id is set inside the callback through the captured local, so it is read only after
            // Run has returned.
            return id;
        }

        /// <summary>The layer of the name, made when missing, and made current when asked.</summary>
        public static ObjectId AddLayerByName(string layerName, bool setCurrent, Database db)
        {
            // Goes through the name overload with no linetype, so an existing layer is reused
            // unchanged. The id must exist before it can be made the current layer.
            ObjectId id = AddLayer(db, layerName);
            if (setCurrent)
                db.Clayer = id;
            return id;
        }

        public static List<LayerTableRecord> GetLayerTable(Database db)
        {
            var layers = new List<LayerTableRecord>();
            Run(db, trans =>
            {
                // Walks every record id in the layer table and opens each one for read, so the
                // list follows table order.
                foreach (ObjectId id in (LayerTable)trans.GetObject(db.LayerTableId, OpenMode.ForRead))
                    layers.Add((LayerTableRecord)trans.GetObject(id, OpenMode.ForRead));
            });
            return layers;
        }

        public static void SetLayerColorIndex(Database db, ObjectId layerId, int colorIndex)
        {
            // The index is taken as an AutoCAD Color Index and narrowed to short before the colour
            // is built.
            Run(db, trans => ((LayerTableRecord)trans.GetObject(layerId, OpenMode.ForWrite)).Color = Color.FromColorIndex(ColorMethod.ByAci, (short)colorIndex));
        }

        public static void SetLayerIsLock(string layerName, bool isLock, Database db)
        {
            Run(db, trans =>
            {
                LayerTableRecord layer = FindLayer(trans, db, layerName);
                if (layer != null)
                    layer.IsLocked = isLock;
            });
        }

        public static void SetLayerIsoff(string layerName, bool isOff, Database db)
        {
            Run(db, trans =>
            {
                LayerTableRecord layer = FindLayer(trans, db, layerName);
                if (layer != null)
                    layer.IsOff = isOff;
            });
        }

        private static LayerTableRecord FindLayer(Transaction trans, Database db, string layerName)
        {
            var table = (LayerTable)trans.GetObject(db.LayerTableId, OpenMode.ForRead);
            // Opens the found record for write, so callers can set its properties directly.
            // Returns null when the name is absent, which the setters treat as nothing to change.
            return table.Has(layerName) ? (LayerTableRecord)trans.GetObject(table[layerName], OpenMode.ForWrite) : null;
        }

        /// <summary>The loaded linetype of the name, or ObjectId.Null.</summary>
        public static ObjectId GetLineType(string lineTypeName, Database db)
        {
            ObjectId id = ObjectId.Null;
            Run(db, trans =>
            {
                var table = (LinetypeTable)trans.GetObject(db.LinetypeTableId, OpenMode.ForRead);
                // The empty check comes first, so Has is never asked about a null or empty name.
                if (!string.IsNullOrEmpty(lineTypeName) && table.Has(lineTypeName))
                    id = table[lineTypeName];
            });
            return id;
        }

        /// <summary>The text style of the name, made with the font and big font files when missing.</summary>
        public static ObjectId AddTextStyle(Database db, string styleName, string fontFile, string bigFontFile = "")
        {
            ObjectId id = ObjectId.Null;
            Run(db, trans =>
            {
                var table = (TextStyleTable)trans.GetObject(db.TextStyleTableId, OpenMode.ForRead);
                // An existing style is returned as it is, and the font files passed in are not
                // applied to it.
                if (table.Has(styleName))
                {
                    id = table[styleName];
                    return;
                }
                var style = new TextStyleTableRecord { Name = styleName, FileName = fontFile, BigFontFileName = bigFontFile ?? "" };
                table.UpgradeOpen();
                id = table.Add(style);
                trans.AddNewlyCreatedDBObject(style, true);
            });
            return id;
        }
    }
}
