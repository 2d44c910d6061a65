// Stand-in for the host's COM object model (namespace ZWCAD): a drawing as the COM model sees it.
using System;
using System.Collections.Generic;
using System.Linq;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;

namespace ZWCAD
{
    public class ZcadDocument
    {
        private readonly Document m_document;

        internal ZcadDocument(Document document)
        {
            m_document = document;
        }

        /// <summary>Saves the drawing to its file (a new drawing under its name in the working folder).</summary>
        public void Save()
        {
            Database db = m_document.Database;
            db.SaveAs(string.IsNullOrEmpty(db.Filename) ? m_document.Name : db.Filename, DwgVersion.Current);
        }

        /// <summary>Runs the command text once the current command ends.</summary>
        public void SendCommand(string Command) => ZwCadHost.Host.QueueCommand(Command);

        /// <summary>Erases the blocks, layers, text styles and linetypes that nothing uses, until none is left.</summary>
        public void PurgeAll()
        {
            // Dimension styles are never purged here, while the host's PurgeAll purges unused ones
            // too.
            Database db = m_document.Database;
            using (Transaction transaction = db.TransactionManager.StartTransaction())
            {
                while (Purge(db) > 0)
                {
                }
                transaction.Commit();
            }
        }

        private static int Purge(Database db)
        {
            List<DBObject> live = db.Objects.Where(o => !o.IsErased).ToList();
            List<Entity> entities = live.OfType<Entity>().ToList();
            var used = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (Entity entity in entities)
            {
                used.Add("L:" + entity.Layer);
                used.Add("T:" + entity.Linetype);
                if (entity is BlockReference reference)
                    used.Add("B:" + reference.Name);
                if (entity is DBText text)
                    used.Add("S:" + text.TextStyleName);
                if (entity is MText mtext)
                    used.Add("S:" + mtext.TextStyleName);
            }
            foreach (LayerTableRecord layer in live.OfType<LayerTableRecord>())
                used.Add("T:" + (layer.LinetypeObjectId.Target as SymbolTableRecord)?.Name);
            used.Add("L:0");
            used.Add("L:Defpoints");
            used.Add("L:" + ((SymbolTableRecord)db.Clayer.Target).Name);
            used.Add("S:Standard");
            used.Add("S:" + ((SymbolTableRecord)db.Textstyle.Target).Name);
            foreach (string name in new[] { "ByBlock", "ByLayer", "Continuous" })
                used.Add("T:" + name);
            int erased = 0;
            foreach (SymbolTableRecord record in live.OfType<SymbolTableRecord>())
            {
                string key = record is LayerTableRecord ? "L:" : record is LinetypeTableRecord ? "T:" : record is TextStyleTableRecord ? "S:" : record is BlockTableRecord ? "B:" : null;
                var block = record as BlockTableRecord;
                if (key == null || used.Contains(key + record.Name) || record.IsDependent
                    || block != null && (block.IsLayout || block.IsFromExternalReference || block.Name.StartsWith("*")))
                    continue;
                record.UpgradeOpen();
                if (block != null)
                    foreach (ObjectId id in block)
                        id.Target.Erase();
                record.Erase();
                erased++;
            }
            return erased;
        }
    }
}
