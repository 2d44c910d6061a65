using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZwSoft.ZwCAD.DatabaseServices;

namespace MelleRia
{
    /// <summary>External references and their paths.</summary>
    public static partial class CADBase
    {
        /// <summary>Which external references GetAllXref gives.</summary>
        public enum GetXrefType
        {
            All,
            Attach,
            Overlay
        }

        /// <summary>The external reference blocks of the drawing and the paths they store.</summary>
        public static Dictionary<ObjectId, string> GetAllXref(Database db, GetXrefType type = GetXrefType.All)
        {
            var xrefs = new Dictionary<ObjectId, string>();
            foreach (BlockTableRecord block in XrefBlocks(db))
                if (type == GetXrefType.All || block.IsFromOverlayReference == (type == GetXrefType.Overlay))
                    xrefs[block.ObjectId] = block.PathName;
            return xrefs;
        }

        /// <summary>By handle, the full path of each referenced file: external reference blocks and raster images.</summary>
        public static Dictionary<long, string> GetAllXrefInfo(Database db)
        {
            var info = new Dictionary<long, string>();
            foreach (BlockTableRecord block in XrefBlocks(db))
                info[block.Handle.Value] = FullXrefPath(db, block.PathName);
            Run(db, trans =>
            {
                foreach (ObjectId blockId in (BlockTable)trans.GetObject(db.BlockTableId, OpenMode.ForRead))
                {
                    var block = (BlockTableRecord)trans.GetObject(blockId, OpenMode.ForRead);
                    if (block.IsFromExternalReference)
                        continue;
                    foreach (ObjectId id in block)
                        if (trans.GetObject(id, OpenMode.ForRead) is RasterImage image && image.ImageDefId.IsValid)
                            info[image.Handle.Value] = FullXrefPath(db, ((RasterImageDef)trans.GetObject(image.ImageDefId, OpenMode.ForRead)).SourceFileName);
                }
            });
            return info;
        }

        /// <summary>By handle, the full paths of the files the drawing references (external references and images) that exist.</summary>
        public static void GetAllXrefPaths(string filePath, ref Dictionary<Handle, string> paths)
        {
            bool isSide;
            Database db = ReadDrawing(filePath, out isSide);
            foreach (DBObject reference in References(db))
            {
                string full = FullXrefPath(db, PathOf(reference));
                if (File.Exists(full))
                    paths[reference.Handle] = full;
            }
            if (isSide)
                db.Dispose();
        }

        /// <summary>The full paths of the files the drawing references (external references and images) that exist.</summary>
        public static void GetAllXrefPaths(string filePath, ref List<string> paths)
        {
            var byHandle = new Dictionary<Handle, string>();
            GetAllXrefPaths(filePath, ref byHandle);
            paths.AddRange(byHandle.Values);
        }

        /// <summary>
        /// Repoints the drawing's references that name one of the old files (same handle or same file
        /// name): copied ones to the file name inside the folder beside the drawing (or beside it when no
        /// folder is given), the others to the old full path. Saves the drawing when a path changed.
        /// </summary>
        public static void SetAllXrefPaths(string filePath, string folderName, Dictionary<Handle, string> oldPaths, bool isCopied)
        {
            EditXrefPaths(filePath, reference =>
            {
                string fileName = Path.GetFileName(PathOf(reference));
                string old;
                if (!oldPaths.TryGetValue(reference.Handle, out old) || !string.Equals(Path.GetFileName(old), fileName, StringComparison.OrdinalIgnoreCase))
                    old = oldPaths.Values.FirstOrDefault(p => string.Equals(Path.GetFileName(p), fileName, StringComparison.OrdinalIgnoreCase));
                if (old == null)
                    return null;
                if (!isCopied)
                    return old;
                return string.IsNullOrEmpty(folderName) ? Path.GetFileName(old) : folderName + "\\" + Path.GetFileName(old);
            });
        }

        /// <summary>Repoints every reference of the drawing to its file name, found beside the drawing. Saves it.</summary>
        public static void SetAllXrefPaths(string filePath)
        {
            EditXrefPaths(filePath, reference => Path.GetFileName(PathOf(reference)));
        }

        /// <summary>Sets each reference's path to what the rule gives (null keeps it), then saves the drawing if one changed.</summary>
        private static void EditXrefPaths(string filePath, Func<DBObject, string> newPath)
        {
            bool isSide, changed = false;
            Database db = ReadDrawing(filePath, out isSide);
            Run(db, trans =>
            {
                foreach (DBObject reference in References(db))
                {
                    string path = newPath(reference);
                    if (path == null || path == PathOf(reference))
                        continue;
                    trans.GetObject(reference.ObjectId, OpenMode.ForWrite);
                    if (reference is BlockTableRecord block)
                        block.PathName = path;
                    else
                        ((RasterImageDef)reference).SourceFileName = path;
                    changed = true;
                }
            });
            if (changed)
                db.SaveAs(isSide ? filePath : db.Filename, DwgVersion.Current);
            if (isSide)
                db.Dispose();
        }

        /// <summary>Whether the drawing file has external references.</summary>
        public static bool IsHasXref(string filePath)
        {
            bool isSide;
            Database db = ReadDrawing(filePath, out isSide);
            bool has = XrefBlocks(db).Count > 0;
            if (isSide)
                db.Dispose();
            return has;
        }

        /// <summary>The external reference block of the file (attached or overlaid), made when the drawing lacks it.</summary>
        public static ObjectId AddXrefBlockTable(string dwgPath, bool isAttach, Database db)
        {
            db = db ?? HostApplicationServices.WorkingDatabase;
            string blockName = Path.GetFileNameWithoutExtension(dwgPath);
            ObjectId id = ObjectId.Null;
            Run(db, trans =>
            {
                var table = (BlockTable)trans.GetObject(db.BlockTableId, OpenMode.ForRead);
                id = table.Has(blockName) ? table[blockName] : isAttach ? db.AttachXref(dwgPath, blockName) : db.OverlayXref(dwgPath, blockName);
            });
            return id;
        }

        private static List<BlockTableRecord> XrefBlocks(Database db)
        {
            var blocks = new List<BlockTableRecord>();
            Run(db, trans =>
            {
                foreach (ObjectId id in (BlockTable)trans.GetObject(db.BlockTableId, OpenMode.ForRead))
                    if (trans.GetObject(id, OpenMode.ForRead) is BlockTableRecord block && block.IsFromExternalReference)
                        blocks.Add(block);
            });
            return blocks;
        }

        /// <summary>The external reference blocks and the raster image definitions of the drawing.</summary>
        private static List<DBObject> References(Database db)
        {
            var references = new List<DBObject>(XrefBlocks(db));
            ObjectId images = RasterImageDef.GetImageDictionary(db);
            if (!images.IsNull)
                Run(db, trans =>
                {
                    foreach (DBDictionaryEntry entry in (DBDictionary)trans.GetObject(images, OpenMode.ForRead))
                        if (trans.GetObject(entry.Value, OpenMode.ForRead) is RasterImageDef image)
                            references.Add(image);
                });
            return references;
        }

        private static string PathOf(DBObject reference) =>
            reference is BlockTableRecord block ? block.PathName : ((RasterImageDef)reference).SourceFileName;

        /// <summary>The path made full against the drawing's folder when it is relative.</summary>
        private static string FullXrefPath(Database db, string path)
        {
            if (string.IsNullOrEmpty(path) || Path.IsPathRooted(path) || string.IsNullOrEmpty(db.Filename))
                return path;
            return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(db.Filename), path));
        }
    }
}
