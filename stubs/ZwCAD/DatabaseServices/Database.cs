// Stand-in for the host's drawing database (ZwSoft.ZwCAD.DatabaseServices): the objects of one
// drawing by id and handle, its tables and dictionaries; drawings are read and written in the
// stand-in's own plain XML at the path given (see DrawingFile.cs); no real DWG is read or written.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZwSoft.ZwCAD.Geometry;

namespace ZwSoft.ZwCAD.DatabaseServices
{
    public delegate void DatabaseIOEventHandler(object sender, DatabaseIOEventArgs e);

    public class DatabaseIOEventArgs : EventArgs
    {
        internal DatabaseIOEventArgs(string fileName)
        {
            FileName = fileName;
        }

        public string FileName { get; }
    }

    /// <summary>
    /// Has no members in this stub; the host's class carries the password and digital signature
    /// settings that SaveAs applies.
    /// </summary>
    public sealed class SecurityParameters
    {
    }

    public static class HostApplicationServices
    {
        private static Database s_working;

        /// <summary>The drawing commands work on: the one set, else the active document's.</summary>
        public static Database WorkingDatabase
        {
            get { return s_working ?? ApplicationServices.Application.DocumentManager.MdiActiveDocument?.Database; }
            set { s_working = value; }
        }
    }

    public static class SymbolUtilityServices
    {
        public static ObjectId GetBlockModelSpaceId(Database db) => db.ModelSpaceId;
        public static ObjectId GetBlockPaperSpaceId(Database db) => db.PaperSpaceId;
    }

    public class Database : IDisposable
    {
        private readonly Dictionary<long, DBObject> m_objects = new Dictionary<long, DBObject>();
        private long m_handSeed = 1;

        /// <summary>
        /// Both flags are ignored. Every database here starts with the default tables, layer 0,
        /// model and paper space and their layouts. The host gives an empty database when
        /// buildDefaultDrawing is false, meant to be filled by ReadDwgFile.
        /// </summary>
        public Database(bool buildDefaultDrawing, bool noDocument)
        {
            TransactionManager = new TransactionManager(this);
            BuildDefaults();
            EnsureLayouts();
        }

        public Database() : this(true, false)
        {
        }

        public TransactionManager TransactionManager { get; }
        public string Filename { get; internal set; } = "";

        /// <summary>Changed since read or saved (DBMOD).</summary>
        internal bool Modified { get; set; }
        public SecurityParameters SecurityParameters => null;

        public ObjectId BlockTableId { get; private set; }
        public ObjectId LayerTableId { get; private set; }
        public ObjectId TextStyleTableId { get; private set; }
        public ObjectId LinetypeTableId { get; private set; }
        public ObjectId RegAppTableId { get; private set; }
        public ObjectId ViewTableId { get; private set; }
        public ObjectId ViewportTableId { get; private set; }
        public ObjectId NamedObjectsDictionaryId { get; private set; }
        public ObjectId LayoutDictionaryId { get; private set; }
        public ObjectId LayerZero => Layers["0"];
        public ObjectId Clayer { get; set; }
        public ObjectId Textstyle { get; set; }
        public bool TileMode { get; set; } = true;

        /// <summary>The name of the layout that is current (CTAB).</summary>
        internal string CurrentLayoutName { get; set; } = "Model";

        public ObjectId CurrentSpaceId
        {
            get
            {
                if (TileMode)
                    return ModelSpaceId;
                ObjectId layout = LayoutManager.LayoutId(this, CurrentLayoutName);
                return layout.IsNull ? ModelSpaceId : ((Layout)layout.Target).BlockTableRecordId;
            }
        }

        internal ObjectId ModelSpaceId => Blocks[BlockTableRecord.ModelSpace];
        internal BlockTable Blocks => (BlockTable)BlockTableId.Target;
        internal LayerTable Layers => (LayerTable)LayerTableId.Target;
        internal TextStyleTable TextStyles => (TextStyleTable)TextStyleTableId.Target;
        internal LinetypeTable Linetypes => (LinetypeTable)LinetypeTableId.Target;
        internal DBDictionary NamedObjects => (DBDictionary)NamedObjectsDictionaryId.Target;
        internal IEnumerable<DBObject> Objects => m_objects.Values;

        /// <summary>
        /// Computed afresh from the entities of the space on every read. The host keeps EXTMIN and
        /// EXTMAX as saved values that are only brought up to date at times such as a regeneration.
        /// An empty space gives 1e20 and -1e20 here.
        /// </summary>
        public Point3d Extmin => SpaceExtents(ModelSpaceId).MinPoint;
        public Point3d Extmax => SpaceExtents(ModelSpaceId).MaxPoint;
        public Point3d Pextmin => SpaceExtents(PaperSpaceId).MinPoint;
        public Point3d Pextmax => SpaceExtents(PaperSpaceId).MaxPoint;

        internal ObjectId PaperSpaceId => TileMode ? Blocks[BlockTableRecord.PaperSpace] : CurrentSpaceId;

        private static Extents3d SpaceExtents(ObjectId spaceId)
        {
            var extents = new Extents3d();
            bool any = false;
            foreach (ObjectId id in (BlockTableRecord)spaceId.Target)
                if (id.Target is Entity entity && entity.HasExtents)
                {
                    extents.AddExtents(entity.GeometricExtents);
                    any = true;
                }
            return any ? extents : new Extents3d(new Point3d(1e20, 1e20, 1e20), new Point3d(-1e20, -1e20, -1e20));
        }

        public event DatabaseIOEventHandler SaveComplete;

        /// <summary>Adds the object to this drawing, owned by the owner, under the handle given or the next one.</summary>
        internal ObjectId AddObject(DBObject obj, ObjectId ownerId, long handle = 0)
        {
            if (handle == 0 || m_objects.ContainsKey(handle))
                handle = m_handSeed;
            m_handSeed = Math.Max(m_handSeed, handle + 1);
            obj.Database = this;
            obj.Handle = new Handle(handle);
            obj.OwnerId = ownerId;
            obj.ObjectId = ObjectId.Register(obj);
            m_objects[handle] = obj;
            return obj.ObjectId;
        }

        internal long HandSeed => m_handSeed;

        /// <summary>Drops the objects made from the handle on (those of a transaction that is aborted).</summary>
        internal void RemoveObjectsFrom(long handle)
        {
            foreach (DBObject obj in m_objects.Values.Where(o => o.Handle.Value >= handle).ToList())
                RemoveObject(obj);
        }

        internal void ReserveHandles(long last) => m_handSeed = Math.Max(m_handSeed, last + 1);

        internal void RemoveObject(DBObject obj)
        {
            m_objects.Remove(obj.Handle.Value);
            obj.ObjectId.Unregister();
            obj.Database = null;
        }

        internal void Clear()
        {
            foreach (DBObject obj in m_objects.Values.ToList())
                RemoveObject(obj);
            m_handSeed = 1;
        }

        /// <summary>Makes the tables, dictionaries, layer 0, the standard style and linetypes, model and paper space.</summary>
        private void BuildDefaults()
        {
            BlockTableId = AddObject(new BlockTable(), ObjectId.Null);
            LayerTableId = AddObject(new LayerTable(), ObjectId.Null);
            TextStyleTableId = AddObject(new TextStyleTable(), ObjectId.Null);
            LinetypeTableId = AddObject(new LinetypeTable(), ObjectId.Null);
            ViewTableId = AddObject(new ViewTable(), ObjectId.Null);
            ViewportTableId = AddObject(new ViewportTable(), ObjectId.Null);
            RegAppTableId = AddObject(new RegAppTable(), ObjectId.Null);
            NamedObjectsDictionaryId = AddObject(new DBDictionary(), ObjectId.Null);
            LayoutDictionaryId = NamedObjects.SetAt("ACAD_LAYOUT", new DBDictionary());
            foreach (string name in new[] { "ByBlock", "ByLayer", "Continuous" })
                Linetypes.Add(new LinetypeTableRecord { Name = name });
            Clayer = Layers.Add(new LayerTableRecord { Name = "0" });
            Textstyle = TextStyles.Add(new TextStyleTableRecord { Name = "Standard" });
            RegAppTable apps = (RegAppTable)RegAppTableId.Target;
            apps.Add(new RegAppTableRecord { Name = "ACAD" });
            ((ViewportTable)ViewportTableId.Target).Add(new ViewportTableRecord { Name = "*Active" });
            Blocks.Add(new BlockTableRecord { Name = BlockTableRecord.ModelSpace });
            Blocks.Add(new BlockTableRecord { Name = BlockTableRecord.PaperSpace });
        }

        /// <summary>Gives model space and each paper space block its layout, making the missing ones.</summary>
        internal void EnsureLayouts()
        {
            var layouts = (DBDictionary)LayoutDictionaryId.Target;
            int order = Math.Max(1, layouts.Count());
            foreach (ObjectId id in Blocks)
            {
                var block = (BlockTableRecord)id.Target;
                bool model = block.Name.Equals(BlockTableRecord.ModelSpace, StringComparison.OrdinalIgnoreCase);
                if (!block.LayoutId.IsNull || !model && !block.Name.StartsWith(BlockTableRecord.PaperSpace, StringComparison.OrdinalIgnoreCase))
                    continue;
                string name = model ? "Model" : "Layout" + order;
                while (layouts.Contains(name))
                    name = "Layout" + ++order;
                var layout = new Layout(model) { LayoutName = name, TabOrder = model ? 0 : order++ };
                layouts.SetAt(name, layout);
                layout.BlockTableRecordId = id;
                block.LayoutId = layout.ObjectId;
            }
        }

        /// <summary>
        /// createIfNotFound and identifier are ignored: a handle not in the drawing always throws
        /// ArgumentException here. The host throws its own runtime exception only when
        /// createIfNotFound is false, and otherwise hands back a new id for the handle.
        /// </summary>
        public ObjectId GetObjectId(bool createIfNotFound, Handle objHandle, int identifier)
        {
            DBObject obj;
            if (!m_objects.TryGetValue(objHandle.Value, out obj))
                throw new ArgumentException("eUnknownHandle");
            return obj.ObjectId;
        }

        public bool TryGetObjectId(Handle handle, out ObjectId id)
        {
            DBObject obj;
            id = m_objects.TryGetValue(handle.Value, out obj) ? obj.ObjectId : ObjectId.Null;
            return !id.IsNull;
        }

        /// <summary>
        /// The share mode, code page flag and password are ignored in this stub; the host uses the
        /// password to open an encrypted drawing.
        /// </summary>
        public void ReadDwgFile(string fileName, FileShare mode, bool allowCPConversion, string password)
        {
            string path = Path.GetFullPath(fileName);
            Clear();
            BuildDefaults();
            new DrawingFile(this, path).Load(fileName);
            Filename = path;
            Modified = false;
        }

        public void ReadDwgFile(string fileName, FileOpenMode mode, bool allowCPConversion, string password) =>
            ReadDwgFile(fileName, FileShare.ReadWrite, allowCPConversion, password);

        /// <summary>
        /// Does nothing here; in the host it reads in any objects not yet loaded and releases the
        /// file so that it can be changed or deleted.
        /// </summary>
        public void CloseInput(bool closeInput)
        {
        }

        public void SaveAs(string fileName, DwgVersion version) => SaveAs(fileName, true, version, null);

        /// <summary>
        /// bBakAndRename, version and security are ignored here: the file is written in this stub's
        /// XML whatever the version, and no .bak copy of an overwritten file is kept, unlike the
        /// host.
        /// </summary>
        public void SaveAs(string fileName, bool bBakAndRename, DwgVersion version, SecurityParameters security)
        {
            string path = Path.GetFullPath(fileName);
            new DrawingFile(this, path).Save();
            Filename = path;
            Modified = false;
            SaveComplete?.Invoke(this, new DatabaseIOEventArgs(path));
        }

        /// <summary>A new drawing holding copies of the entities, moved so the base point becomes the origin.</summary>
        public Database Wblock(ObjectIdCollection ids, Point3d basePoint)
        {
            var target = new Database(true, true);
            var copier = new Copier(this, target, DuplicateRecordCloning.Ignore, null);
            Matrix3d move = Matrix3d.Displacement(Point3d.Origin - basePoint);
            foreach (ObjectId id in ids)
                if (id.Target is Entity entity && entity.Database == this)
                    copier.CopyEntity(entity, target.ModelSpaceId).TransformBy(move);
            return target;
        }

        /// <summary>A new drawing that is a whole copy of this one.</summary>
        public Database Wblock()
        {
            string temp = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".dwg");
            new DrawingFile(this, temp).Save();
            var copy = new Database(false, true);
            copy.Clear();
            copy.BuildDefaults();
            new DrawingFile(copy, Filename).Load(temp);
            File.Delete(temp);
            copy.Filename = "";
            return copy;
        }

        /// <summary>Copies the other drawing's model space entities into this model space, transformed.</summary>
        public void Insert(Matrix3d transform, Database fromDatabase, bool preserveSourceDatabase)
        {
            var copier = new Copier(fromDatabase, this, DuplicateRecordCloning.Ignore, null);
            foreach (ObjectId id in (BlockTableRecord)fromDatabase.ModelSpaceId.Target)
                copier.CopyEntity((Entity)id.Target, ModelSpaceId).TransformBy(transform);
        }

        /// <summary>Defines (or redefines) the block from the other drawing's model space; gives its id.</summary>
        public ObjectId Insert(string blockName, Database dataBase, bool preserveSourceDatabase)
        {
            var copier = new Copier(dataBase, this, DuplicateRecordCloning.Ignore, null);
            BlockTableRecord block;
            if (Blocks.Has(blockName))
            {
                block = (BlockTableRecord)Blocks[blockName].Target;
                block.UpgradeOpen();
                foreach (ObjectId id in block)
                    id.Target.Erase();
            }
            else
            {
                block = new BlockTableRecord { Name = blockName };
                Blocks.Add(block);
                TransactionManager.AddNewlyCreatedDBObject(block, true);
            }
            foreach (ObjectId id in (BlockTableRecord)dataBase.ModelSpaceId.Target)
                copier.CopyEntity((Entity)id.Target, block.ObjectId);
            return block.ObjectId;
        }

        /// <summary>Copies the objects into the owner (a block or a table) of another drawing.</summary>
        public void WblockCloneObjects(ObjectIdCollection identifiers, ObjectId id, IdMapping mapping, DuplicateRecordCloning cloning, bool deferTranslation)
        {
            Database target = id.Database;
            var copier = new Copier(this, target, cloning, mapping);
            foreach (ObjectId source in identifiers)
            {
                DBObject obj = source.Target;
                if (obj is Entity entity)
                    copier.CopyEntity(entity, id);
                else if (obj is SymbolTableRecord record)
                    copier.CopyRecord(record);
            }
        }

        public ObjectId AttachXref(string fileName, string blockName)
        {
            var block = new BlockTableRecord { Name = blockName, PathName = fileName };
            Blocks.Add(block);
            TransactionManager.AddNewlyCreatedDBObject(block, true);
            LoadXref(block);
            return block.ObjectId;
        }

        /// <summary>Like AttachXref, but the reference is an overlay (not carried into drawings that reference this one).</summary>
        public ObjectId OverlayXref(string fileName, string blockName)
        {
            ObjectId id = AttachXref(fileName, blockName);
            ((BlockTableRecord)id.Target).IsFromOverlayReference = true;
            return id;
        }

        /// <summary>Makes the external references ordinary blocks; their "NAME|" records become "NAME$0$" ones (or lose the prefix on insert).</summary>
        public void BindXrefs(ObjectIdCollection xrefIds, bool insertBind)
        {
            foreach (ObjectId id in xrefIds)
            {
                var block = (BlockTableRecord)id.Target;
                block.UpgradeOpen();
                string prefix = block.Name + "|";
                foreach (SymbolTable table in new SymbolTable[] { Layers, Linetypes, TextStyles, Blocks })
                    foreach (SymbolTableRecord record in table.Records.Where(r => r.Name.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)).ToList())
                        Rename(table, record, (insertBind ? "" : block.Name + "$0$") + record.Name.Substring(prefix.Length));
                block.PathName = "";
                block.XrefStatus = XrefStatus.NotAnXref;
            }
        }

        /// <summary>Renames the record (or drops it for the one of that name) and the names entities give it.</summary>
        private void Rename(SymbolTable table, SymbolTableRecord record, string name)
        {
            string old = record.Name;
            if (table.Has(name) && !(record is BlockTableRecord))
                record.Erase();
            else
                record.Name = name;
            Func<string, string> map = n => string.Equals(n, old, StringComparison.OrdinalIgnoreCase) ? name : n;
            foreach (Entity entity in m_objects.Values.OfType<Entity>())
            {
                entity.Layer = map(entity.Layer);
                entity.Linetype = map(entity.Linetype);
                if (entity is DBText text)
                    text.TextStyleName = map(text.TextStyleName);
                if (entity is MText mtext)
                    mtext.TextStyleName = map(mtext.TextStyleName);
            }
        }

        /// <summary>Fills an external reference's block from the model space of the drawing it names.</summary>
        internal void LoadXref(BlockTableRecord block)
        {
            string path = block.PathName;
            if (!Path.IsPathRooted(path) && !string.IsNullOrEmpty(Filename))
                path = Path.Combine(Path.GetDirectoryName(Filename), path);
            if (!File.Exists(path))
            {
                block.XrefStatus = XrefStatus.FileNotFound;
                return;
            }
            var source = new Database(false, true);
            source.ReadDwgFile(path, FileShare.Read, true, "");
            var copier = new Copier(source, this, DuplicateRecordCloning.Ignore, null) { Prefix = block.Name + "|" };
            foreach (ObjectId id in (BlockTableRecord)source.ModelSpaceId.Target)
                copier.CopyEntity((Entity)id.Target, block.ObjectId);
            source.Dispose();
            block.XrefStatus = XrefStatus.Resolved;
        }

        /// <summary>Defines the linetype from the .lin file (its dashes), or by its name alone when the file lacks it.</summary>
        public void LoadLineTypeFile(string ltName, string fileName)
        {
            if (Linetypes.Has(ltName))
                throw new InvalidOperationException("eDuplicateRecordName");
            var record = new LinetypeTableRecord { Name = ltName };
            // The file is read only at the path given (a relative path from the process's current
            // folder), not searched for on the host's support paths. A missing file, or a name the
            // file lacks, still adds the record with no pattern read.
            string[] lines = File.Exists(fileName) ? File.ReadAllLines(fileName) : new string[0];
            for (int i = 0; i + 1 < lines.Length; i++)
            {
                string head = lines[i].Trim();
                if (!head.StartsWith("*") || !head.Substring(1).Split(',')[0].Trim().Equals(ltName, StringComparison.OrdinalIgnoreCase))
                    continue;
                record.Name = head.Substring(1).Split(',')[0].Trim();
                record.AsciiDescription = head.Contains(",") ? head.Substring(head.IndexOf(',') + 1).Trim() : "";
                record.ReadPattern(lines[i + 1], this);
                break;
            }
            Linetypes.UpgradeOpen();
            Linetypes.Add(record);
        }

        public void Dispose()
        {
            if (HostApplicationServices.WorkingDatabase == this)
                HostApplicationServices.WorkingDatabase = null;
            Clear();
        }
    }
}
