// Stand-in for the host's deep clone between drawings (Wblock, Insert, WblockCloneObjects, external
// references): entities are copied with the layers, linetypes, text styles, blocks, images and
// extension dictionaries they name.
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZwSoft.ZwCAD.DatabaseServices
{
    /// <summary>
    /// Copies symbol table records and entities from one Database into another. Each source record
    /// is copied at most once per Copier, and later requests get the cached id. A record already in
    /// the target under the same name is reused. The exception is Replace for a record that is not
    /// a block: the old one is erased and a clone is added. Prefix is put before copied names
    /// except 0, ByLayer, ByBlock, Continuous and Defpoints. Entities take their records before
    /// they are appended, attributes follow their reference, and only objects of the source drawing
    /// enter the IdMapping.
    /// </summary>
    internal sealed class Copier
    {
        private static readonly string[] s_shared = { "0", "ByLayer", "ByBlock", "Continuous", "Defpoints" };
        private readonly Database m_from, m_to;
        private readonly DuplicateRecordCloning m_cloning;
        private readonly IdMapping m_mapping;
        private readonly Dictionary<ObjectId, ObjectId> m_records = new Dictionary<ObjectId, ObjectId>();

        public Copier(Database from, Database to, DuplicateRecordCloning cloning, IdMapping mapping)
        {
            m_from = from;
            m_to = to;
            m_cloning = cloning;
            m_mapping = mapping ?? new IdMapping();
        }

        /// <summary>Put before the names of the records copied (an external reference's "NAME|").</summary>
        public string Prefix { get; set; } = "";

        private string Rename(string name) =>
            Prefix.Length == 0 || s_shared.Any(s => s.Equals(name, StringComparison.OrdinalIgnoreCase)) ? name : Prefix + name;

        /// <summary>The record of the same kind and name in the target, copied there when missing.</summary>
        public ObjectId CopyRecord(SymbolTableRecord record)
        {
            ObjectId copyId;
            if (m_records.TryGetValue(record.ObjectId, out copyId))
                return copyId;
            SymbolTable table = DrawingFile.TableOf(m_to, record.GetType());
            string name = Rename(record.Name);
            SymbolTableRecord existing = name.Length > 0 || !(record is TextStyleTableRecord shapes) ? table.Find(name)
                : table.Records.OfType<TextStyleTableRecord>().FirstOrDefault(r => r.Name.Length == 0 && r.FileName.Equals(shapes.FileName, StringComparison.OrdinalIgnoreCase));
            if (existing != null && (m_cloning != DuplicateRecordCloning.Replace || record is BlockTableRecord))
                return m_records[record.ObjectId] = Map(record, existing.ObjectId);
            var copy = (SymbolTableRecord)record.Clone();
            copy.Name = name;
            if (existing != null)
                existing.Erase();
            table.Add(copy);
            m_to.TransactionManager.AddNewlyCreatedDBObject(copy, true);
            m_records[record.ObjectId] = Map(record, copy.ObjectId);
            if (copy is LinetypeTableRecord linetype)
                for (int i = 0; i < linetype.Styles.Count; i++)
                    if (linetype.Styles[i].Target is SymbolTableRecord style)
                        linetype.Styles[i] = CopyRecord(style);
            if (record is BlockTableRecord block)
                foreach (ObjectId id in block)
                    CopyEntity((Entity)id.Target, copy.ObjectId);
            return copy.ObjectId;
        }

        private string CopyRecord(SymbolTable table, string name)
        {
            SymbolTableRecord record = string.IsNullOrEmpty(name) ? null : table.Find(name);
            return record == null ? name : ((SymbolTableRecord)CopyRecord(record).Target).Name;
        }

        private ObjectId Map(DBObject source, ObjectId copy)
        {
            if (source.Database == m_from)
                m_mapping.Map[source.ObjectId] = copy;
            return copy;
        }

        /// <summary>Copies the entity into the owner block of the target, with what it names.</summary>
        public Entity CopyEntity(Entity source, ObjectId ownerId)
        {
            Entity copy = Prepare(source);
            ((BlockTableRecord)ownerId.Target).AppendEntity(copy);
            Finish(source, copy);
            if (source is BlockReference reference)
                foreach (ObjectId id in reference.AttributeCollection)
                {
                    var attribute = (AttributeReference)Prepare((Entity)id.Target);
                    ((BlockReference)copy).AttributeCollection.AppendAttribute(attribute);
                    Finish((Entity)id.Target, attribute);
                }
            return copy;
        }

        private Entity Prepare(Entity source)
        {
            var copy = (Entity)source.Clone();
            copy.Layer = CopyRecord(m_from.Layers, source.Layer);
            copy.Linetype = CopyRecord(m_from.Linetypes, source.Linetype);
            if (copy is DBText text)
                text.TextStyleName = CopyRecord(m_from.TextStyles, text.TextStyleName);
            if (copy is MText mtext)
                mtext.TextStyleName = CopyRecord(m_from.TextStyles, mtext.TextStyleName);
            if (copy is BlockReference insert && insert.BlockTableRecord.Target is BlockTableRecord block)
                insert.BlockTableRecord = CopyRecord(block);
            if (copy is RasterImage image && image.ImageDefId.Target is RasterImageDef definition)
            {
                var images = (DBDictionary)RasterImageDef.CreateImageDictionary(m_to).Target;
                string key = ((DBDictionary)definition.OwnerId.Target).First(e => e.Value == definition.ObjectId).Key;
                image.ImageDefId = images.Contains(key) ? images.GetAt(key) : images.SetAt(key, (DBObject)definition.Clone());
            }
            return copy;
        }

        private void Finish(Entity source, Entity copy)
        {
            m_to.TransactionManager.AddNewlyCreatedDBObject(copy, true);
            Map(source, copy.ObjectId);
            if (!source.ExtensionDictionary.IsValid)
                return;
            copy.CreateExtensionDictionary();
            var dictionary = (DBDictionary)copy.ExtensionDictionary.Target;
            foreach (DBDictionaryEntry entry in (DBDictionary)source.ExtensionDictionary.Target)
                dictionary.SetAt(entry.Key, (DBObject)entry.Value.Target.Clone());
        }
    }
}
