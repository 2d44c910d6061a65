/*
 * Records which drawing references which, and keeps those records and the xref paths in step as
 * drawings are downloaded or fetched. WriteXData and ImpotFileWriteXData build a one-row,
 * seven-column text table from cached drawing metadata and store it under the key
 * "UsedDrawingInfoDTO" in a block reference's extension dictionary. AlterXdata later rewrites that
 * table's host path and xref columns in a drawing file or an open drawing.
 * RebuildXrefForBindDownload and RebuildXrefForFetch read a drawing into a side database, repoint
 * its xref block table records, and save it with backup files turned off. The remaining methods
 * edit the XRefs and Useds lists of cached drawing objects, and mirror a design folder chain into
 * the fetch tree, creating each missing folder on the server and on disk.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;

using MelleRia.Cad.DataInteraction;
using MelleRia.Cad.Common;

using MelleRia.Common.Base.DTO;
using MelleRia.Common.Base.Tools;

using MelleRia.Cad.ResourceDialog;

using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.DatabaseServices.Filters;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.EditorInput;

using Application = ZwSoft.ZwCAD.ApplicationServices.Application;

namespace MelleRia.Cad.PlugIn
{
    //功能逻辑
    public partial class FunctionLogic
    {
        /// <summary>
        /// 将基本属性写入自身XData
        /// </summary>
        /// <param name="strMelleRiaFilePath"></param>
        /// <param name="id"></param>
        /// <param name="strXrefFilePath"></param>
        public static void WriteXData(string strMelleRiaFilePath, ObjectId id, string strXrefFilePath)
        {
            // Removes the design root and its trailing backslash so the path matches the relative
            // form used as a cache key; a path outside the root is left as it is. Example: root
            // "D:\Design" turns "D:\Design\A\b.dwg" into "A\b.dwg". The xref path is looked up
            // exactly as given.
            strMelleRiaFilePath = strMelleRiaFilePath.Replace(GlobalData.g_strDesignRootPath + @"\", "");
            var useddto = CacheTool.DrawingGetByFilePath(strMelleRiaFilePath);
            // If either drawing is missing from the cache, the method returns and writes nothing.
            if (useddto == null)
                return;
            var xrefdto = CacheTool.DrawingGetByFilePath(strXrefFilePath);
            if (xrefdto == null)
                return;
            // The column order is what AlterXdata relies on: column 0 is the host path, column 1
            // the xref drawing ID, and columns 1 to 6 are rewritten there in this same order.
            var pTable = new ZwSoft.ZwCAD.DatabaseServices.DataTable();
            pTable.TableName = "UsedDrawingInfoDTO";
            pTable.AppendColumn(CellType.Text, "UsedFilePath");
            pTable.AppendColumn(CellType.Text, "XrefDrawingID");
            pTable.AppendColumn(CellType.Text, "XrefBranchType");
            pTable.AppendColumn(CellType.Text, "XrefVersionID");
            pTable.AppendColumn(CellType.Text, "XrefFilePath");
            pTable.AppendColumn(CellType.Text, "XrefMajorID");
            pTable.AppendColumn(CellType.Text, "XrefMajor");

            // Each value goes into its own new cell as text; Branch is stored through its ToString
            // text.
            var row = new DataCellCollection();
            var cell01 = new DataCell();
            var cell02 = new DataCell();
            var cell03 = new DataCell();
            var cell04 = new DataCell();
            var cell05 = new DataCell();
            var cell06 = new DataCell();
            var cell07 = new DataCell();

            cell01.SetString(useddto.FilePath);
            cell02.SetString(xrefdto.ID);
            cell03.SetString(xrefdto.Branch.ToString());
            cell04.SetString(xrefdto.VersionID);
            cell05.SetString(xrefdto.FilePath);
            cell06.SetString(xrefdto.MajorID);
            cell07.SetString(xrefdto.Major);

            row.Add(cell01);
            row.Add(cell02);
            row.Add(cell03);
            row.Add(cell04);
            row.Add(cell05);
            row.Add(cell06);
            row.Add(cell07);

            pTable.AppendRow(row, true);
            // The id is resolved in the active document's database, so it has to belong to that
            // document.
            var dwg = Application.DocumentManager.MdiActiveDocument;
            var db = dwg.Database;
            var ed = dwg.Editor;
            using (Transaction tran = db.TransactionManager.StartTransaction())
            {
                // The entity is opened for write with erased objects allowed.
                var ent = tran.GetObject(id, OpenMode.ForWrite, true) as Entity;
                // A null id means the entity has no dictionary yet, so one is created only then
                // and any existing entries are kept.
                if (ent.ExtensionDictionary == default(ObjectId))
                {
                    ent.CreateExtensionDictionary();
                }
                var dic = (DBDictionary)tran.GetObject(ent.ExtensionDictionary, OpenMode.ForWrite, false);
                // SetAt under the fixed key replaces any table stored earlier under that key.
                dic.SetAt("UsedDrawingInfoDTO", pTable);
                // The new table is registered with the transaction after it gets its owner, so the
                // commit keeps it.
                tran.AddNewlyCreatedDBObject(pTable, true);
                tran.Commit();
            }
        }

        /// <summary>
        /// 设计管理器下载协同图档时,写图框的XData
        /// </summary>
        /// <param name="strMelleRiaFilePath"></param>
        /// <param name="data"></param>
        /// <param name="strXrefFilePath"></param>
        public static void ImpotFileWriteXData(string strMelleRiaFilePath, Database data, string strXrefFilePath)
        {
            // Both paths are made relative to the design root. Column 0 gets this relative host
            // path directly, so only the xref drawing has to be in the cache.
            strMelleRiaFilePath = strMelleRiaFilePath.Replace(GlobalData.g_strDesignRootPath + @"\", "");
            strXrefFilePath = strXrefFilePath.Replace(GlobalData.g_strDesignRootPath + @"\", "");
            var xrefdto = CacheTool.DrawingGetByFilePath(strXrefFilePath);
            if(xrefdto == null)
                return;

            var pTable = new ZwSoft.ZwCAD.DatabaseServices.DataTable();
            pTable.TableName = "UsedDrawingInfoDTO";
            pTable.AppendColumn(CellType.Text, "UsedFilePath");
            pTable.AppendColumn(CellType.Text, "XrefDrawingID");
            pTable.AppendColumn(CellType.Text, "XrefBranchType");
            pTable.AppendColumn(CellType.Text, "XrefVersionID");
            pTable.AppendColumn(CellType.Text, "XrefFilePath");
            pTable.AppendColumn(CellType.Text, "XrefMajorID");
            pTable.AppendColumn(CellType.Text, "XrefMajor");

            var row = new DataCellCollection();
            var cell01 = new DataCell();
            var cell02 = new DataCell();
            var cell03 = new DataCell();
            var cell04 = new DataCell();
            var cell05 = new DataCell();
            var cell06 = new DataCell();
            var cell07 = new DataCell();

            cell01.SetString(strMelleRiaFilePath);
            cell02.SetString(xrefdto.ID);
            cell03.SetString(xrefdto.Branch.ToString());
            cell04.SetString(xrefdto.VersionID);
            cell05.SetString(xrefdto.FilePath);
            cell06.SetString(xrefdto.MajorID);
            cell07.SetString(xrefdto.Major);

            row.Add(cell01);
            row.Add(cell02);
            row.Add(cell03);
            row.Add(cell04);
            row.Add(cell05);
            row.Add(cell06);
            row.Add(cell07);

            pTable.AppendRow(row, true);
            bool bRes = false;
            // The xref path is cut down to ".\" plus its file name, which is the form of an xref
            // attached from the host's own folder. Example: "A\B\x.dwg" becomes ".\x.dwg".
            // PathName must equal this text, case included.
            strXrefFilePath = strXrefFilePath.Substring(strXrefFilePath.LastIndexOf("\\") + 1);
            strXrefFilePath = ".\\" + strXrefFilePath;

            using (Transaction tran = data.TransactionManager.StartTransaction())
            {
                // Only references that sit directly in the current space are checked; references
                // inside other layouts or blocks are not visited.
                BlockTableRecord curSpaceObj = tran.GetObject(data.CurrentSpaceId, OpenMode.ForRead) as BlockTableRecord;
                foreach (ObjectId id in curSpaceObj)
                {
                    // Non-reference entities give null and are skipped; references on locked
                    // layers are still opened.
                    BlockReference pRR = tran.GetObject(id, OpenMode.ForRead, false, true) as BlockReference;
                    if (pRR == null)
                        continue;
                    BlockTableRecord pBTR = tran.GetObject(pRR.BlockTableRecord, OpenMode.ForRead) as BlockTableRecord;
                    if (pBTR.IsFromExternalReference && pBTR.PathName.CompareTo(strXrefFilePath) == 0)
                    {
                        // A reference is upgraded to write only when it matches.
                        pRR.UpgradeOpen();
                        if (pRR.ExtensionDictionary == ObjectId.Null)
                            pRR.CreateExtensionDictionary();
                        DBDictionary dic = tran.GetObject(pRR.ExtensionDictionary, OpenMode.ForWrite, false) as DBDictionary;
                        // A database object has a single owner, so the first matching reference
                        // gets pTable itself and each later match gets its own clone; bRes records
                        // that pTable has been placed.
                        if (!bRes)
                            dic.SetAt("UsedDrawingInfoDTO", pTable);
                        else
                        {
                            var pCopy = (ZwSoft.ZwCAD.DatabaseServices.DataTable)pTable.Clone();
                            dic.SetAt("UsedDrawingInfoDTO", pCopy);
                            // Each clone is registered as soon as it is stored.
                            tran.AddNewlyCreatedDBObject(pCopy, true);
                        }
                        bRes = true;
                    }
                }
                // pTable is registered only if some reference took it; with no match nothing is
                // stored and the table stays unowned.
                if (bRes)
                {
                    tran.AddNewlyCreatedDBObject(pTable, true);
                }
                tran.Commit();

            }


        }


        /// <summary>
        /// 协同下载协同盘时将
        /// </summary>
        /// <param name="strFilePath"></param>
        /// <param name="drawingDTOs"></param>
        public static void AlterXdata(string strFilePath, params DrawingInfoDTO[] drawingDTOs)
        {
            var xrefNameMap = new Dictionary<ObjectId, string>();
            try
            {
                // Reads the file at its local co-design path, but the unconverted strFilePath is
                // what goes into column 0.
                var filePath = FunctionTools.GetCoDesginLocalPath(strFilePath);
                Database dbOld = null;
                // If the drawing is open, its live database is edited and not saved here; if it is
                // not open, the file is read into a side database that is saved back after the
                // commit.
                var curApp = CADBase.IsDwgOpen(filePath);
                if (curApp == null)
                {
                    dbOld = new Database(false, true);
                    dbOld.ReadDwgFile(filePath, FileShare.ReadWrite, true, "");
                    // CloseInput(true) loads the whole file into memory, so SaveAs can later write
                    // over the same path.
                    dbOld.CloseInput(true);

                }
                else
                {
                    dbOld = curApp.Database;
                }

                using (var transOld = dbOld.TransactionManager.StartTransaction())
                {
                    xrefNameMap = CADBase.GetAllXref(dbOld, CADBase.GetXrefType.All);
                    // Rows are matched by file name only, not folder. Example: "C:\co\A\b.dwg" and
                    // a stored "A\b.dwg" both give "b.dwg".
                    var strName = Path.GetFileName(filePath);
                    // Each block definition is walked, and GetBlockReferenceIds(true, true) gives
                    // the references made directly to it, so each reference is visited under its
                    // own definition.
                    var curTable = (BlockTable)transOld.GetObject(dbOld.BlockTableId, OpenMode.ForWrite);
                    foreach (var item in curTable)
                    {
                        var pBTR = (BlockTableRecord)transOld.GetObject(item, OpenMode.ForWrite);
                        // Every block reference is expected to carry the extension dictionary and
                        // table. A reference without them throws, and the catch at the end then
                        // reports it and abandons the whole pass.
                        foreach (var it in pBTR.GetBlockReferenceIds(true, true))
                        {
                            var objNew = (Entity)transOld.GetObject(it, OpenMode.ForWrite, true);
                            var dicNew = transOld.GetObject(objNew.ExtensionDictionary, OpenMode.ForWrite) as DBDictionary;
                            var dtNew = transOld.GetObject(dicNew.GetAt("UsedDrawingInfoDTO"), OpenMode.ForWrite) as ZwSoft.ZwCAD.DatabaseServices.DataTable;
                            // Cell (0,0) is the host path written by the two writer methods; a row
                            // with an empty host path is left alone.
                            var strPath = dtNew.GetCellAt(0, 0).Value.ToString();
                            if (string.IsNullOrEmpty(strPath))
                                continue;
                            var CompareName = Path.GetFileName(strPath);
                            // A matching row always gets strFilePath as its new host path; its
                            // xref columns change only when a given drawing's ID equals column 1.
                            if (!string.IsNullOrEmpty(CompareName) && strName.Equals(CompareName))
                            {
                                var cell = new DataCell();
                                cell.SetString(strFilePath);
                                dtNew.SetCellAt(0, 0, cell);
                                // If no drawings are passed, only the host path is updated.
                                if (drawingDTOs.Length == 0)
                                    continue;
                                for (var i = 0; i < drawingDTOs.Length; ++i)
                                {
                                    // Column 1 holds the xref drawing ID. On a match, columns 1 to
                                    // 6 are rewritten in WriteXData's order, so column 1 keeps the
                                    // same ID. If several drawings share that ID, the last one
                                    // wins.
                                    if (drawingDTOs[i].ID.Equals(dtNew.GetCellAt(0, 1).Value.ToString()))
                                    {
                                        var cellXrefId = new DataCell();
                                        var cellXrefBranch = new DataCell();
                                        var cellXrefVersion = new DataCell();
                                        var cellXrefPath = new DataCell();
                                        var cellXrefMajorId = new DataCell();
                                        var cellXrefMajor = new DataCell();

                                        cellXrefId.SetString(drawingDTOs[i].ID);
                                        cellXrefBranch.SetString(drawingDTOs[i].Branch.ToString());
                                        cellXrefVersion.SetString(drawingDTOs[i].VersionID);
                                        cellXrefPath.SetString(drawingDTOs[i].FilePath);
                                        cellXrefMajorId.SetString(drawingDTOs[i].MajorID);
                                        cellXrefMajor.SetString(drawingDTOs[i].Major);
                                        dtNew.SetCellAt(0, 1, cellXrefId);
                                        dtNew.SetCellAt(0, 2, cellXrefBranch);
                                        dtNew.SetCellAt(0, 3, cellXrefVersion);
                                        dtNew.SetCellAt(0, 4, cellXrefPath);
                                        dtNew.SetCellAt(0, 5, cellXrefMajorId);
                                        dtNew.SetCellAt(0, 6, cellXrefMajor);
                                    }
                                }
                            }
                        }
                    }
                    transOld.Commit();
                }
                // The side database is saved back to its file before it is disposed.
                if (curApp == null && dbOld != null)
                {
                    // Saved over the file it was read from, in the same DWG format used by the
                    // other save calls in this code.
                    dbOld.SaveAs(filePath, true, DwgVersion.AC1021, dbOld.SecurityParameters);
                    dbOld.Dispose();
                }
            }
            catch (System.Exception ex)
            {
                // The exception is shown and not rethrown. Because Commit was not reached, the
                // transaction is disposed with its edits undone.
                MessageBox.Show(ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// 协同的绑定图纸处理
        /// </summary>
        /// <param name="xrefFiles">协同下载时附属的参考图</param>
        /// <param name="xrefPath">附属的参考图的在本地硬盘的指定相对路径</param>
        /// <param name="strFilePath">被引参图纸在本地硬盘的指定绝对路径</param>
        public static void RebuildXrefForBindDownload(List<XrefDrawingDTO> xrefFiles, string xrefPath, string strFilePath, BranchTypes branch, string strNewFilePath = null)
        {
            try
            {
                // Works on a side database read from strFilePath, never on an open document.
                using (Database db = new Database(false, true))
                {
                    db.ReadDwgFile(strFilePath, FileShare.ReadWrite, true, "");
                    db.CloseInput(true);
                    // Maps each xref block table record id to its stored path text.
                    var xrefList = CADBase.GetAllXref(db);
                    using (var tr = db.TransactionManager.StartTransaction())
                    {
                        foreach (var btrId in xrefList.Keys)
                        {
                            var xrefPathName = xrefList[btrId];
                            // Takes the text after the last backslash; a path with no backslash is
                            // used whole, because LastIndexOf returns -1.
                            var strXrefFileName = xrefPathName.Substring(xrefPathName.LastIndexOf(@"\") + 1);
                            // The match ignores case. Example: Name "Plan" matches "plan.dwg"; on
                            // the Version branch with Version 3 the file must be "plan_3.dwg".
                            Predicate<XrefDrawingDTO> pre = c => c.Name.ToUpper() + ".DWG" == strXrefFileName.ToUpper();
                            if (branch == BranchTypes.Version)
                                pre = c => c.Name.ToUpper() + "_" + c.Version.ToString() + ".DWG" == strXrefFileName.ToUpper();
                            if (xrefFiles.Exists(pre))
                            {
                                var btr = tr.GetObject(btrId, OpenMode.ForWrite) as BlockTableRecord;
                                if (btr != null && btr.IsFromExternalReference)
                                {
                                    // With an empty xrefPath the xref points to the host's own
                                    // folder; otherwise xrefPath is joined straight to the file
                                    // name, so it needs its own trailing backslash, as in "ref\" +
                                    // "plan.dwg".
                                    if (String.IsNullOrEmpty(xrefPath))
                                        btr.PathName = @".\" + strXrefFileName;
                                    else
                                        btr.PathName = xrefPath + strXrefFileName;
                                }
                            }
                        }
                        tr.Commit();
                    }
                    // ISAVEBAK 0 turns off .bak files for the saves that follow. It is an
                    // application-wide setting and is still 0 after this method returns.
                    Application.SetSystemVariable("ISAVEBAK", 0);
                    // A given strNewFilePath takes priority; otherwise the source file is
                    // overwritten.
                    if (!String.IsNullOrEmpty(strNewFilePath))
                    {
                        db.SaveAs(strNewFilePath, true, DwgVersion.AC1021, db.SecurityParameters);
                    }
                    else if (!String.IsNullOrEmpty(strFilePath))
                    {
                        db.SaveAs(strFilePath, true, DwgVersion.AC1021, db.SecurityParameters);
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Only a lowercase ".dwg" is removed from the name shown in the message.
                string strName = strFilePath.Substring(strFilePath.LastIndexOf("\\") + 1).Replace(".dwg", "");
                MessageBox.Show(strName + @".dwg 修订引用出错:  " + ex.Message, @"提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// 在OBS上对引用图作重构
        /// </summary>
        /// <param name="srcDrawing">需要被修订的图纸DTO</param>
        /// <param name="strFetchFilePath">被修订的图纸的在本地位置</param>
        public static bool RebuildXrefForFetch(DrawingInfoDTO srcDrawing, string strFetchFilePath)
        {
            try
            {
                var strMelleRiaLoaclPath = FunctionTools.GetCoDesginLocalPath(srcDrawing.FilePath);
                // The previous fetched copy is deleted first. A drawing with no xrefs is copied
                // unchanged from its co-design path.
                File.Delete(strFetchFilePath);
                if (srcDrawing.XRefs.Count == 0)
                    File.Copy(strMelleRiaLoaclPath, strFetchFilePath);
                else
                {
                    // A document lock is held while the side database is processed; if no document
                    // is active, a new drawing is created to supply one.
                    var curDoc = Application.DocumentManager.MdiActiveDocument;
                    if (curDoc == null)
                    {
                        curDoc = CADBase.NewDwg();
                    }
                    using (curDoc.LockDocument())
                    {
                        using (var db = new Database(false, true))
                        {
                            db.ReadDwgFile(strMelleRiaLoaclPath, FileShare.ReadWrite, true, "");
                            db.CloseInput(true);
                            var xrefList = CADBase.GetAllXref(db);
                            using (var trans = db.TransactionManager.StartTransaction())
                            {
                                var srcFilePath = FunctionTools.GetCoDesginLocalPath(srcDrawing.FilePath);
                                // Keeps the host folder with its trailing backslash; it is the
                                // base for every relative path below.
                                srcFilePath = srcFilePath.Substring(0, srcFilePath.LastIndexOf(@"\") + 1);
                                srcDrawing.XRefs.ForEach(c =>
                                {
                                    var xrefDrawing = CacheTool.DrawingGet(c.ID);
                                    if (xrefDrawing != null)
                                    {
                                        string coPath = FunctionTools.GetCoDesginLocalPath(xrefDrawing.FilePath);
                                        // The stored xref path is expected to be the lowercased
                                        // relative path from the host folder to the xref's
                                        // co-design file. string.Compare is case-sensitive, so
                                        // only a stored path with identical text matches.
                                        string fetchRelativePath = FunctionTools.GetRelativePath(srcFilePath, coPath).ToLower();
                                        foreach (var objectId in xrefList.Keys)
                                        {
                                            var str = xrefList[objectId];
                                            if (string.Compare(str, fetchRelativePath) == 0)
                                            {
                                                var tbtr = trans.GetObject(objectId, OpenMode.ForWrite) as BlockTableRecord;
                                                if (tbtr != null && tbtr.IsFromExternalReference)
                                                {
                                                    // A trunk xref is pointed at its mapped fetch
                                                    // drawing, as a lowercased relative path. Any other
                                                    // branch keeps its folder and gets the version added
                                                    // to the file name. Example: Name "Plan", Version 2
                                                    // turns "..\a\plan.dwg" into "..\a\plan_2.dwg"; the
                                                    // whole path is lowercased.
                                                    if (xrefDrawing.Branch == BranchTypes.Trunk)
                                                    {
                                                        var strXrefPath =
                                                            FunctionTools.GetCoDesginLocalPath(xrefDrawing._MappingFetchDrawingPath);
                                                        tbtr.PathName = FunctionTools.GetRelativePath(srcFilePath, strXrefPath).ToLower();
                                                    }
                                                    else
                                                    {
                                                        tbtr.PathName = tbtr.PathName.ToLower().Replace(xrefDrawing.Name.ToLower() + ".dwg",
                                                            xrefDrawing.Name.ToLower() + "_" + xrefDrawing.Version.ToString() + ".dwg");
                                                    }
                                                }
                                            }
                                        }
                                    }
                                });
                                trans.Commit();
                            }
                            Application.SetSystemVariable("ISAVEBAK", 0);
                            // The result goes to strFetchFilePath, and the co-design source file
                            // is left unchanged.
                            db.SaveAs(strFetchFilePath, true, DwgVersion.AC1021, db.SecurityParameters);
                        }
                    }
                }
                // Returns true after either the plain copy or the rebuild. Any exception shows the
                // drawing name and returns false.
                return true;
            }
            catch (System.Exception)
            {
                MessageBox.Show(@"图纸""" + srcDrawing.Name + @".dwg""修订引用出错！", @"提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }
        }

        /// <summary>
        /// 组织图纸的参考信息
        /// </summary>
        /// <param name="DTO"></param>
        /// <returns></returns>
        public static XrefDrawingDTO DrawingDTOToXrefDrawingDTO(DrawingInfoDTO DTO)
        {
            try
            {
                // Copies the identity and major fields. UpdateTime is set to the current local
                // time, not copied from the source.
                XrefDrawingDTO xrefDrawing = new XrefDrawingDTO();
                xrefDrawing.ID = DTO.ID;
                xrefDrawing.Name = DTO.Name;
                xrefDrawing.Branch = DTO.Branch;
                xrefDrawing.Major = DTO.Major;
                xrefDrawing.MajorID = DTO.MajorID;
                xrefDrawing.MajorCode = DTO.MajorCode;
                xrefDrawing.UpdateTime = DateTime.Now;
                xrefDrawing.Version = DTO.Version;
              
                return xrefDrawing;
            }
            catch (System.Exception)
            {
                // Returns null only if one of the assignments throws.
                return null;
            }
        }

        /// <summary>
        /// 放具体图秆的参图
        /// </summary>
        /// <param name="CurDrawingDTO"></param>
        /// <param name="XrefOrUsedDTO"></param>
        /// <param name="IsXrefs"></param>
        /// <returns></returns>
        public static DrawingInfoDTO PutDrawingToXrefsOrUsed(DrawingInfoDTO CurDrawingDTO, DrawingInfoDTO XrefOrUsedDTO, bool IsXrefs)
        {
            try
            {
                // Duplicates are found by Name alone, so two drawings with the same name and
                // different IDs count as one.
                var IsIn = false;
                if (IsXrefs)
                {
                    if (CurDrawingDTO.XRefs != null)
                    {
                        foreach (var drawingDto in CurDrawingDTO.XRefs)//检查是否已经加过
                        {
                            if (drawingDto.Name == XrefOrUsedDTO.Name)
                                IsIn = true;
                        }
                    }
                    // A null list is skipped by the check but still reaches Add; the resulting
                    // exception is shown and null is returned.
                    if (!IsIn)
                    {
                        XrefDrawingDTO xrefDTO = DrawingDTOToXrefDrawingDTO(XrefOrUsedDTO);
                        CurDrawingDTO.XRefs.Add(xrefDTO);
                    }
                }
                else
                {
                    
                    if (CurDrawingDTO.Useds != null)
                    {
                        foreach (var drawingDto in CurDrawingDTO.Useds)
                        {
                            if (drawingDto.Name == XrefOrUsedDTO.Name)
                                IsIn = true;
                        }
                    }
                    if (!IsIn)
                    {
                        var usedDTO = DrawingDTOToXrefDrawingDTO(XrefOrUsedDTO);
                        CurDrawingDTO.Useds.Add(usedDTO);
                    }
                }
                // Returns the same instance it was given, with the list changed in place.
                return CurDrawingDTO;
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return null;
            }
        }


        /// <summary>
        /// Unlinks a drawing from every cached drawing that uses it: each such drawing that is
        /// cached and IsComplete loses all XRefs entries with this ID, and then the drawing's own
        /// Useds list is emptied. Drawings that are not complete keep their entries, and an ID
        /// missing from the cache does nothing.
        /// </summary>
        public static void ClearCacheUseds(string drawingID)
        {
            var useds = CacheTool.DrawingGet(drawingID);
            if(useds != null)
            {
                useds.Useds.ForEach(c =>
                {
                    var drawing = CacheTool.DrawingGet(c.ID);
                    if(drawing != null && drawing.IsComplete)
                    {
                        drawing.XRefs.RemoveAll(d => d.ID == drawingID);
                    }
                });
                useds.Useds.Clear();
            }
        }


        /// <summary>
        /// 协同文件需要下载到CAD文件夹
        /// </summary>
        /// <param name="designSelfNode"></param>
        /// <param name="fetchMajorNode"></param>
        public static TreeNode DesignToCreateRelevantFetchFolders(TreeNode designSelfNode, TreeNode fetchMajorNode)
        {
            try
            {
                // A consign folder needs no fetch folders, so the fetch major node is returned
                // unchanged.
                ProjectFolderDTO folderDTO = designSelfNode.Tag as ProjectFolderDTO;
                if (folderDTO.NodeType == NodeTypes.ConsignFolder)
                    return fetchMajorNode;
                // If the cache does not show the Version-branch major as expanded, its children
                // are cleared and loaded again, so existing folders are found below.
                if (!CacheTool.MajorExpGet(folderDTO.ID, BranchTypes.Version))
                {
                    fetchMajorNode.Nodes.Clear();
                    PrjExploreHelper.m_prjExplorer.MajorNodeToExpand(fetchMajorNode, BranchTypes.Version);
                }
                // Pushes each node from designSelfNode up to its tier-0 ancestor, so popping
                // yields the chain from the top down to designSelfNode.
                var stackNode = new Stack<TreeNode>();
                TreeNode tmpNode = designSelfNode;
                while (true)
                {
                    stackNode.Push(tmpNode);
                    if ((tmpNode.Tag as CoFolderDTO).FolderTier == 0)
                    {
                        break;
                    }
                    else
                    {
                        tmpNode = tmpNode.Parent;
                    }
                }
                TreeNode designNode = stackNode.Pop();
                TreeNode fetchParentNode = fetchMajorNode;
                while (designNode != null)
                {
                    var isExist = false;
                    // An existing fetch child is matched by its display text exactly and then
                    // followed down.
                    foreach (TreeNode childNode in fetchParentNode.Nodes)
                    {
                        if (childNode.Text.Equals(designNode.Text))
                        {
                            fetchParentNode = childNode;
                            isExist = true;
                            break;
                        }
                    }
                    if (!isExist)
                    {
                        // A missing folder is cloned from the design folder, marked MajorFolder,
                        // and given empty ID and ParentID before being sent to the server under
                        // the current fetch node on the Version branch.
                        var folderInfo = (designNode.Tag as CoFolderDTO).Clone() as CoFolderDTO;
                        folderInfo.NodeType = NodeTypes.MajorFolder;
                        folderInfo.ID = "";
                        folderInfo.ParentID = "";
                        var childDTO = ServerProjectData.NewSelfFolderInfoToUri((fetchParentNode.Tag as ProjectFolderDTO).ID, folderInfo, BranchTypes.Version);
                        if (childDTO != null)
                        {
                            var treeNode = new TreeNode();
                            treeNode.Text = childDTO.Name;
                            treeNode.ImageIndex = 0;
                            treeNode.Tag = childDTO;
                            fetchParentNode.Nodes.Add(treeNode);
                            fetchParentNode = treeNode;
                        }
                        else
                            return null;
                        // If the server returns null or the local folder cannot be made, the
                        // method returns null; tree nodes added before that stay in place.
                        if (!FunctionTools.CreatFolder(childDTO.StrDirPath, false))
                            return null;
                    }
                    if (stackNode.Count > 0)
                        designNode = stackNode.Pop();
                    else
                    {
                        break;
                    }
                }
                // Returns the fetch node that mirrors designSelfNode. Any exception gives null.
                return fetchParentNode;
            }
            catch (System.Exception)
            {
                return null;
            }
        }
    }
}
