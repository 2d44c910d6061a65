/*
 * Checks, downloads and rewrites external references (other drawings and raster images) so that
 * drawings can be submitted as results. ValidateDrawingsForBatchResult walks the design-branch
 * reference tree depth first. It keeps a stack of drawing IDs to detect cycles and appends every
 * problem to a shared report string. DownloadXrefFilesForResult recursively copies referenced
 * drawings from the server into a result folder, using dicXrefs to map file names to drawing IDs
 * so that name clashes are caught. ChangeUserXrefFilesForResult and RebuildXrefForSubmitResult
 * repoint image and drawing references to that folder, and the second one also binds resolved
 * references. SubmitResultSavePretreatment finds changed local drawings, uploads them with their
 * reference lists and then refreshes the cache and the list views.
 */
using MelleRia.Cad.Common;
using MelleRia.Cad.DataInteraction;
using MelleRia.Cad.ResourceDialog;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Drawing;
using System.Windows.Forms;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.Geometry;
using ZwApp = ZwSoft.ZwCAD.ApplicationServices.Application;
using ZwDb = ZwSoft.ZwCAD.DatabaseServices;
using CadApp = ZwSoft.ZwCAD.ApplicationServices.Application;
using CadDb = ZwSoft.ZwCAD.DatabaseServices;
using System.IO;

namespace MelleRia.Cad.PlugIn
{
    public partial class FunctionLogic
    {
        /// <summary>
        /// Returns true only when this drawing, every design-branch drawing it references
        /// (recursively) and every directly referenced submittal drawing pass the checks.
        /// stackDrawings holds the IDs on the current recursion path: an ID is pushed before its
        /// references are visited and popped after they all pass. curDrawingDTO is passed by ref
        /// and is replaced with the refreshed DTO from UpdateXrefsAndAddCache. Submittal references
        /// are checked but not descended into.
        /// </summary>
        private static bool ValidateDrawingsForBatchResult(ref MelleRia.Common.Base.DTO.DrawingInfoDTO curDrawingDTO, ref
Stack<string> stackDrawings, ref string strReport)
        {
            try
            {
                // The selected design-tree node is used only below, to find the submittal major
                // node to refresh when a submittal reference is missing from the cache.
                TreeNode designNode = PrjExploreHelper.m_prjExplorer.PrjDesignTree.SelectedNode;

                //判断是否是设计区的
                if (curDrawingDTO.Branch != MelleRia.Common.Base.DTO.BranchTypes.Design)
                {
                    // A drawing outside the design branch fails without adding anything to the
                    // report.
                    return false;
                }

                // BatchCompareFileSizeWithServer also receives the report by ref, so the version
                // message is appended after anything it has already written.
                if (!BatchCompareFileSizeWithServer(curDrawingDTO, ref strReport))
                {
                    strReport += "设计区图纸\"" + curDrawingDTO.Name + ".dwg\"不是最新版\r\n";
                    return false;
                }
                //判断图纸是否在栈里，如果是则证明有循环引用关系
                if (stackDrawings.Contains(curDrawingDTO.ID))
                {
                    // An ID already on the stack means the drawing was reached again from one of
                    // its own descendants; for example, if A references B and B references A, the
                    // stack is [A, B] when A comes up again.
                    strReport += "图纸\"" + curDrawingDTO.Name + ".dwg\"存在循环引用\r\n";
                    return false;
                }
                //先把当前图纸放进去（压栈）
                stackDrawings.Push(curDrawingDTO.ID);

                // The name is saved first because a null result on the next line would leave no
                // DTO to read it from.
                string drawingName = curDrawingDTO.Name;
                curDrawingDTO = UpdateXrefsAndAddCache(curDrawingDTO);
                if (curDrawingDTO == null)
                {
                    strReport += "图纸\"" + drawingName + ".dwg\"获取当前图纸的最新引用关系失败!\r\n";
                    return false;
                }

                //图纸是否存在引用,有则不断递归往下层走
                if (curDrawingDTO.XRefs.Count > 0)
                {
                    // GetXrefPath gives the references found in the local file, keyed by path;
                    // each reference's cached FilePath must appear among these keys.
                    Dictionary<string, XrefObj> curDrawingLocalDwg = GetXrefPath(curDrawingDTO.FilePath);
                    //遍历引用
                    foreach (MelleRia.Common.Base.DTO.XrefDrawingDTO curXref in curDrawingDTO.XRefs)
                    {
                        // The cache lookup by reference ID can return null when that drawing's
                        // info has not been loaded yet.
                        MelleRia.Common.Base.DTO.DrawingInfoDTO curDrawingDTOInXref = MelleRia.Common.Base.Tools.CacheTool.DrawingGet(curXref.ID);
                        if (curXref.Branch == MelleRia.Common.Base.DTO.BranchTypes.Design)
                        {
                            if (curDrawingDTOInXref == null)
                            {
                                strReport += "图纸\"" + curXref.Name + ".dwg\"异常，\r\n请确认获取最新版！\r\n";
                                return false;
                            }
                            // A reference recorded in the DTO but absent from the local file's
                            // references fails the whole check.
                            if (!curDrawingLocalDwg.ContainsKey(curDrawingDTOInXref.FilePath))
                            {
                                strReport += "引用的设计区图纸\"" + curDrawingDTOInXref.Name + ".dwg\"找不到！\r\n";
                                return false;
                            }
                            //下一层递归
                            if (!ValidateDrawingsForBatchResult(ref curDrawingDTOInXref, ref stackDrawings, ref strReport))
                            {
                                return false;
                            }
                        }
                        else
                        {
                            if (curDrawingDTOInXref == null)
                            {
                                // A submittal reference missing from the cache triggers a refresh
                                // of the submittal node for that reference's major, after which
                                // the cache is read once more.
                                RefreshDrawingsAndFolders(GetMajorNode(designNode, MelleRia.Common.Base.DTO.BranchTypes.Submittal, curXref.Major), MelleRia.Common.Base.DTO.BranchTypes.Submittal, false);
                                curDrawingDTOInXref =
                                MelleRia.Common.Base.Tools.CacheTool.DrawingGet(curXref.ID);
                                if (curDrawingDTOInXref == null)
                                {
                                    strReport += "引用提资区图纸存在异常，操作失败！\r\n";
                                    return false;
                                }
                            }
                            if (!curDrawingLocalDwg.ContainsKey(curDrawingDTOInXref.FilePath))
                            {
                                strReport += "引用的提资区图纸\"" + curDrawingDTOInXref.Name + ".dwg\"找不到！\r\n";
                                return false;
                            }
                            // Submittal references get only this version check; their own
                            // references are not examined.
                            if (!BatchCompareFileSizeWithServer(curDrawingDTOInXref, ref strReport))
                            {
                                strReport += "引用的提资区图纸\"" + curDrawingDTOInXref.Name + ".dwg\"不是最新版\r\n";
                                return false;
                            }
                        }
                    }
                }
                //当前图纸分析完毕，弹出。
                stackDrawings.Pop();
                return true;
            }
            catch (Exception e)
            {
                // Any exception becomes a report line containing the drawing name and the
                // exception message, and the method returns false.
                strReport += "图纸" + curDrawingDTO.Name + ".dwg校验异常:" + e.Message + "\r\n";
                return false;
            }
        }
        /// <summary>
        /// Walks the references of dwgDTO depth first, fetches full info for each from the server
        /// and downloads the file into strCurResultDwgFolderPath when it is not already there.
        /// dicXrefs is shared across the recursion and maps each result file name to the drawing ID
        /// that owns it. Any exception shows an alert and returns false; a failure in a nested call
        /// therefore shows its own alert and then makes this level throw and alert as well.
        /// </summary>
        public static bool DownloadXrefFilesForResult(MelleRia.Common.Base.DTO.DrawingInfoDTO dwgDTO, string strCurResultDwgFolderName, string strCurResultDwgFolderPath, ref System.Collections.Generic.Dictionary<string, string> dicXrefs, StateProgressBar progressBar)
        {
            try
            {
                //遍历引用
                foreach (var item in dwgDTO.XRefs)
                {
                    // Progress steps 5, 20, 60 and 80 are reported again for every reference, so
                    // the bar restarts for each one.
                    progressBar.ShowProcess(5, dwgDTO.Name + ".dwg", item.Name + ".dwg");
                    MelleRia.Common.Base.DTO.DrawingInfoDTO curDwgItem = ServerProjectData.GetFullDrawingInfoFromUri(item.ID);
                    //先核对设计区的图纸版本
                    if (curDwgItem.Branch == MelleRia.Common.Base.DTO.BranchTypes.Design)
                    {
                        // Only design-branch references are compared with the server; a mismatch
                        // aborts the whole download.
                        if (!CompareFileSizeWithServer(curDwgItem, false))
                        {
                            throw new Exception("引用的设计区图纸\"" + curDwgItem.Name + ".dwg\"版本与服务器不一致，\r\n请确认一致后再提交成品！");
                        }
                    }
                    progressBar.ShowProcess(20, dwgDTO.Name + ".dwg", item.Name + ".dwg");
                    //重名的话加版本号
                    string itemDwgName;
                    // When both the parent and the reference are submittal drawings, the version
                    // is added to the name; for example, Name "A" with Version 3 becomes
                    // "A_3.dwg". All other references keep "A.dwg".
                    if (dwgDTO.Branch == MelleRia.Common.Base.DTO.BranchTypes.Submittal && curDwgItem.Branch == MelleRia.Common.Base.DTO.BranchTypes.Submittal)
                        itemDwgName = curDwgItem.Name + "_" + curDwgItem.Version.ToString() + ".dwg";
                    else
                        itemDwgName = curDwgItem.Name + ".dwg";

                    // The first occurrence of a name records its ID. The same name seen again with
                    // the same ID is a repeated reference and is allowed, while a different ID is
                    // a clash and aborts.
                    if (!dicXrefs.ContainsKey(itemDwgName))
                        dicXrefs.Add(itemDwgName, curDwgItem.ID);
                    else
                        if (dicXrefs[itemDwgName] != curDwgItem.ID)
                        {
                            throw new Exception("引用图纸\"" + curDwgItem.Name + ".dwg\"存在引用重名，\r\n请确认修订后再提交成品！");
                        }

                    //在本地找不到就下载
                    string itemDwgFilePath = strCurResultDwgFolderPath + "\\" + itemDwgName;
                    // A file that already exists is not downloaded again, so a drawing referenced
                    // several times is fetched once.
                    if (!System.IO.File.Exists(itemDwgFilePath))
                    {
                        if (!ServerProjectData.DownloadDrawingFromUri(curDwgItem.FileID, itemDwgFilePath))
                        {
                            throw new Exception(itemDwgFilePath + "下载失败！");
                        }
                    }
                    progressBar.ShowProcess(60, dwgDTO.Name + ".dwg", item.Name + ".dwg");
                    //图纸是否存在引用,有则不断递归往下层走
                    if (curDwgItem.XRefs.Count > 0)
                    {
                        if (!DownloadXrefFilesForResult(curDwgItem, strCurResultDwgFolderName, strCurResultDwgFolderPath, ref dicXrefs, progressBar))
                        {
                            throw new Exception("递归异常！");
                        }
                    }
                    progressBar.ShowProcess(80, dwgDTO.Name + ".dwg", item.Name + ".dwg");
                }
                return true;
            }
            catch (Exception ex)
            {
                CadApp.ShowAlertDialog("DownloadXrefFilesForResult异常：" + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Does nothing and returns true unless the path contains ".DWG" in any case, and returns
        /// false when the file is missing. The drawing is edited through its open document, which
        /// is locked, or through a side database read from disk. Every reference whose path exists
        /// is handled: raster images are copied into the result folder and repointed. When
        /// isDealWithDWG is set, referenced drawings are first processed recursively with isXref
        /// true, which saves them into the folder, and then repointed. isHavXref becomes true when
        /// any reference path is absolute.
        /// </summary>
        public static bool ChangeUserXrefFilesForResult(string strDrawingPath, string strCurResultDwgXrefListFoldeName, string strCurResultDwgXrefListFoldePath, bool isXref, bool isDealWithDWG, ref Dictionary<string, string> dicXrefs, ref bool isHavXref)
        {
            if (strDrawingPath.ToUpper().Contains(".DWG"))
            {
                if (!File.Exists(strDrawingPath))
                {
                    return false;
                }
                //分离文档对象
                DocumentLock docLock = null;
                CadDb.Database tempDB = null;
                bool isOpenFile = true;
                //获取已打开的Dwg文档
                ZwSoft.ZwCAD.ApplicationServices.Document serverDwg = CADBase.IsDwgOpen(strDrawingPath);
                // For a drawing that is not open, an empty database with no document is created
                // and the file is read into it. CloseInput(true) loads the whole file into memory
                // and releases it.
                if (serverDwg == null)
                {
                    tempDB = new CadDb.Database(false, true);
                    tempDB.ReadDwgFile(strDrawingPath, FileShare.ReadWrite, true, "");
                    tempDB.CloseInput(true);
                    isOpenFile = false;
                }
                else
                {
                    // The open document is locked for the edits and the save, and the lock is
                    // released at the end.
                    docLock = serverDwg.LockDocument();
                    tempDB = serverDwg.Database;
                    isOpenFile = true;
                }
                string curFileName = strDrawingPath.Substring(strDrawingPath.LastIndexOf("\\") + 1);
                Dictionary<CadDb.ObjectId, string> xrefNames = CADBase.GetAllXref(tempDB);
                if (xrefNames.Count > 0)
                {
                    foreach (CadDb.ObjectId id in xrefNames.Keys)
                    {
                        string pathName = xrefNames[id];
                        // A colon at index 1 marks a drive-letter path, such as "D:\x\a.dwg";
                        // relative paths such as ".\a.dwg" do not set the flag. The flag is set
                        // even when the file is missing.
                        if (pathName.IndexOf(":") == 1)
                        {
                            isHavXref = true;
                        }
                        // References whose files do not exist are left unchanged.
                        if(!System.IO.File.Exists(pathName))
                        {
                            continue;
                        }
                        string xrefFileName = pathName.Substring(pathName.LastIndexOf("\\") + 1);
                        using (CadDb.Transaction trans = tempDB.TransactionManager.StartTransaction())
                        {

                            //替换附着图片路径
                            CadDb.RasterImage image = trans.GetObject(id, CadDb.OpenMode.ForRead) as CadDb.RasterImage;
                            if (image != null)
                            {
                                string strDwgXrefItemFile = strCurResultDwgXrefListFoldePath + "\\" + xrefFileName;
                                // A copy already in the result folder is not overwritten.
                                if (!File.Exists(strDwgXrefItemFile))
                                {
                                    System.IO.File.Copy(pathName, strDwgXrefItemFile, true);
                                }
                                CadDb.DBDictionary raster = trans.GetObject(CadDb.RasterImageDef.GetImageDictionary(tempDB), CadDb.OpenMode.ForWrite) as CadDb.DBDictionary;
                                // The image definition is looked up in the image dictionary by
                                // file name without its extension; for example, "logo.png" is
                                // looked up as "logo".
                                CadDb.RasterImageDef def = trans.GetObject(raster.GetAt(Path.GetFileNameWithoutExtension(xrefFileName)), CadDb.OpenMode.ForWrite) as CadDb.RasterImageDef;
                                // The new source is the folder name prefix plus the file name; in
                                // the recursive call the prefix is ".\", which gives ".\logo.png".
                                def.SourceFileName = strCurResultDwgXrefListFoldeName + xrefFileName;
                                def.Load();
                            }


                            if (isDealWithDWG)
                            {
                                //替换附着DWG的路径
                                CadDb.BlockTableRecord blk = trans.GetObject(id, CadDb.OpenMode.ForWrite) as CadDb.BlockTableRecord;
                                if (blk != null && blk.IsFromExternalReference)
                                {
                                    //处理引用图纸自身的引用
                                    ChangeUserXrefFilesForResult(pathName, ".\\", strCurResultDwgXrefListFoldePath, true, isDealWithDWG, ref dicXrefs, ref isHavXref);
                                    // With no folder path, the reference becomes ".\name".
                                    // Otherwise the name is recorded under "User" in dicXrefs and
                                    // prefixed with the folder name.
                                    if (string.IsNullOrEmpty(strCurResultDwgXrefListFoldePath))
                                        blk.PathName = ".\\" + xrefFileName;
                                    else
                                    {
                                        // A file name that is already recorded is not added again.
                                        if (!dicXrefs.ContainsKey(xrefFileName))
                                            dicXrefs.Add(xrefFileName, "User");
                                        blk.PathName = strCurResultDwgXrefListFoldeName + xrefFileName;
                                    }

                                }
                            }
                            // Each reference is committed in its own transaction before the next
                            // one is opened.
                            trans.Commit();
                        }
                    }
                }
                // With isXref, a copy is saved into the result folder under the original file
                // name. Otherwise the source file is overwritten. Both saves use the AC1021 format
                // and keep the database's security parameters.
                if (isXref)
                {
                    string fileName = Path.GetFileName(strDrawingPath);
                    tempDB.SaveAs(strCurResultDwgXrefListFoldePath + "\\" + fileName, true, DwgVersion.AC1021, tempDB.SecurityParameters);
                }
                else
                {
                    tempDB.SaveAs(strDrawingPath, true, DwgVersion.AC1021, tempDB.SecurityParameters);
                }
                // Only the side database created here is disposed; an open document keeps its
                // database and only the lock is released.
                if (isOpenFile)
                {
                    docLock.Dispose();
                }
                else
                {
                    tempDB.Dispose();
                }
            }
            return true;
        }
        /// <summary>
        /// Uses the handle-to-path map stored in the cached DTO of strFilePath to repoint raster
        /// images in the drawing at strNewFilePath to copies in the result folder. If any mapped
        /// handle is an external drawing reference, a second pass binds every resolved reference in
        /// that drawing. isHasPicXref is set when a raster image is found. Exceptions are shown in
        /// a message box and not passed on.
        /// </summary>
        public static void RebuildXrefForSubmitResult(string strFilePath, string strNewFilePath, string strCurResultDwgXrefListFoldeName, string strCurResultDwgXrefListFoldePath, ref bool isHasPicXref)
        {
            try
            {
                MelleRia.Common.Base.DTO.DrawingInfoDTO drawingDTO = MelleRia.Common.Base.Tools.CacheTool.DrawingGetByFilePath(strFilePath);
                if (drawingDTO == null)
                {
                    throw new Exception("根据路径获取当前图纸信息异常！");
                }
                // The target drawing is activated when it is already open and opened otherwise.
                ZwSoft.ZwCAD.ApplicationServices.Document activeDocument = CADBase.IsDwgOpen(strNewFilePath);
                if (activeDocument == null)
                {
                    activeDocument = CADBase.OpenDwg(strNewFilePath, false);
                }
                else
                {
                    CADBase.ActiveDocment(activeDocument);
                }
                Database db = activeDocument.Database;

                bool isChange = false;
                using (activeDocument.LockDocument())
                {
                    Dictionary<long, string> xrefInfoJsonObject = MelleRia.Cad.DataInteraction.DTOInfoMethod.GetXrefInfoJsonObject(drawingDTO.XrefInfoJson);
                    using (Transaction trans = db.TransactionManager.StartTransaction())
                    {
                        foreach (long handle in xrefInfoJsonObject.Keys)
                        {
                            // Handles recorded for the source drawing are resolved in the new
                            // file, so the new file is expected to keep the same handles.
                            ObjectId id = activeDocument.Database.GetObjectId(false, new Handle(handle), 0);
                            string pathName = xrefInfoJsonObject[handle];
                            // An entry with an empty path is skipped entirely, including the
                            // drawing-reference check below.
                            if (string.IsNullOrEmpty(pathName))
                            {
                                continue;
                            }
                            string xrefFileName = Path.GetFileName(pathName);
                            //替换附着图片路径
                            RasterImage image = trans.GetObject(id, OpenMode.ForRead) as RasterImage;
                            if (image != null)
                            {
                                // The flag is set for every raster image, even when its file
                                // cannot be found below.
                                isHasPicXref = true;
                                string oldFilePath = pathName;
                                string newFilePath = strCurResultDwgXrefListFoldePath + "\\" + xrefFileName;
                                // Fallback: the same file name in the source drawing's folder. For
                                // example, a missing "D:\old\logo.png" with strFilePath
                                // "E:\work\a.dwg" becomes "E:\work\logo.png".
                                if (!System.IO.File.Exists(oldFilePath))
                                {
                                    //如果给定路径不存在的话，就从源文件的路径下找一下
                                    oldFilePath = Path.GetDirectoryName(strFilePath) + "\\" + xrefFileName;
                                }
                                if (System.IO.File.Exists(oldFilePath))
                                {
                                    if (!System.IO.File.Exists(newFilePath))
                                    {
                                        System.IO.File.Copy(oldFilePath, newFilePath, true);
                                    }
                                    CadDb.DBDictionary raster = trans.GetObject(CadDb.RasterImageDef.GetImageDictionary(db), CadDb.OpenMode.ForWrite) as CadDb.DBDictionary;
                                    CadDb.RasterImageDef def = trans.GetObject(raster.GetAt(Path.GetFileNameWithoutExtension(xrefFileName)), CadDb.OpenMode.ForWrite) as CadDb.RasterImageDef;
                                    string newXrefDrawingName = strCurResultDwgXrefListFoldeName + xrefFileName;
                                    // The comparison ignores case, and the definition is changed
                                    // and reloaded only when its source really differs.
                                    if (String.Compare(def.SourceFileName, newXrefDrawingName, true) != 0)
                                    {
                                        def.SourceFileName = newXrefDrawingName;
                                        def.Load();
                                    }
                                }
                            }
                            //附着的DWG
                            BlockTableRecord blk = trans.GetObject(id, OpenMode.ForWrite) as BlockTableRecord;
                            if (blk != null && blk.IsFromExternalReference)
                            {
                                isChange = true;
                            }
                        }
                        trans.Commit();
                    }
                }
                // The drawing is looked up by path again and reopened when it is not found.
                if (isChange)
                {
                    activeDocument = CADBase.IsDwgOpen(strNewFilePath);
                    if (activeDocument == null)
                    {
                        activeDocument = CADBase.OpenDwg(strNewFilePath, false);
                    }
                    using (activeDocument.LockDocument())
                    {
                        using (Transaction trans = activeDocument.Database.TransactionManager.StartTransaction())
                        {
                            BlockTable bt = trans.GetObject(activeDocument.Database.BlockTableId, OpenMode.ForRead) as BlockTable;
                            ObjectIdCollection objIds = new ObjectIdCollection();
                            // Every resolved external reference in the block table is collected,
                            // not only those in the stored map.
                            foreach (ObjectId blockObjId in bt)
                            {
                                BlockTableRecord btrItme = trans.GetObject(blockObjId, OpenMode.ForRead) as BlockTableRecord;

                                if (btrItme.IsFromExternalReference)
                                {
                                    if (btrItme.XrefStatus == XrefStatus.Resolved)
                                        objIds.Add(blockObjId);
                                }
                            }
                            if (objIds.Count > 0)
                            {
                                try
                                {
                                    // With insertBind false the references are bound rather than
                                    // inserted. A failure here is ignored, and the transaction is
                                    // still committed.
                                    activeDocument.Database.BindXrefs(objIds, false);
                                }
                                catch (Exception)
                                {

                                }

                            }
                            trans.Commit();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("RebuildXrefForSubmitResult异常：" + ex.Message, "协同设计", MessageBoxButtons.OK, MessageBoxIcon.Error);

            }
        }
        /// <summary>
        /// Works in two phases. First, each checked list item is checked: missing DTOs or local
        /// files are reported and skipped, open drawings with unsaved changes go into openFiles,
        /// and drawings whose local size differs from the DTO's Size go into aloneList. Second,
        /// each drawing in aloneList is uploaded with its reference list when
        /// GlobalData.IsFetchArea equals "是". Its cache entry and its entries in both explorer
        /// lists are then replaced. Returns false after a message when an exception occurs.
        /// </summary>
        public static bool SubmitResultSavePretreatment(TreeNode currentNode, IList checkedLVICollection, ref List<MelleRia.Common.Base.DTO.DrawingInfoDTO> openFiles)
        {
            StateProgressBar progressBar = new StateProgressBar(BarState.UploadEndProcessDraw);
            progressBar.Show();
            try
            {
                progressBar.ShowProcess(BarState.UploadEndProcessDraw, 5, "开始验证", null);
                List<MelleRia.Common.Base.DTO.DrawingInfoDTO> aloneList = new List<MelleRia.Common.Base.DTO.DrawingInfoDTO>();
                // The 90 progress points are split evenly with integer division; for example, 4
                // items give 22 each, which shows 22, 44, 66 and 88. An empty collection causes a
                // divide by zero, which the catch turns into a false return.
                int progressValue = 90 / checkedLVICollection.Count;
                int progressInt = 1;
                foreach (ListViewItem item in checkedLVICollection)
                {
                    MelleRia.Common.Base.DTO.DrawingInfoDTO checkedListViewItemDTO = item.Tag as MelleRia.Common.Base.DTO.DrawingInfoDTO;
                    if (checkedListViewItemDTO == null || String.IsNullOrEmpty(checkedListViewItemDTO.FilePath))
                    {
                        MessageBox.Show("列表项绑定的DTO获取失败!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        continue;
                    }
                    progressBar.ShowProcess(BarState.Check, Convert.ToInt32(progressValue * (progressInt++)), checkedListViewItemDTO.Name + ".dwg", null);
                    //本地不存在
                    string localDwg = MelleRia.Cad.Common.FunctionTools.GetCoDesginLocalPath(checkedListViewItemDTO.FilePath);
                    if (!File.Exists(localDwg))
                    {

                        MessageBox.Show("图纸" + checkedListViewItemDTO.Name + ".dwg不存在", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        continue;
                    }
                    // The bar is hidden while documents may be activated and is shown again in the
                    // upload phase.
                    progressBar.Hide();
                    //打开图纸
                    ZwSoft.ZwCAD.ApplicationServices.Document doc = CADBase.IsDwgOpen(localDwg);//打开图纸
                    if (doc != null)
                    {
                        CADBase.ActiveDocment(doc);
                        //未保存
                        int DBMOD = Convert.ToInt32(CadApp.GetSystemVariable("DBMOD"));
                        if (DBMOD != 0)
                        {
                            openFiles.Add(checkedListViewItemDTO);
                            continue;
                        }
                        else
                        {
                            FileInfo fileInfo = new FileInfo(localDwg);
                            // Any difference in size counts as a change, so the drawing is queued
                            // for upload.
                            if (Math.Abs(fileInfo.Length - Convert.ToInt64(checkedListViewItemDTO.Size)) > 0)
                            {
                                aloneList.Add(checkedListViewItemDTO);
                            }
                        }

                    }
                    else
                    {
                        FileInfo fileInfo = new FileInfo(localDwg);
                        if (Math.Abs(fileInfo.Length - Convert.ToInt64(checkedListViewItemDTO.Size)) > 0)
                        {
                            aloneList.Add(checkedListViewItemDTO);
                        }
                    }
                }
                //处理不是未保存的图纸
                if (aloneList.Count != 0)
                {
                    // The second phase splits its own 90 points over the drawings to upload.
                    progressValue = 90 / aloneList.Count;
                    progressInt = 1;
                    foreach (MelleRia.Common.Base.DTO.DrawingInfoDTO checkedListViewItemDTO in aloneList)
                    {
                        string filePath = checkedListViewItemDTO.FilePath;
                        string localDwg = MelleRia.Cad.Common.FunctionTools.GetCoDesginLocalPath(filePath);
                        if (!File.Exists(localDwg))
                        {
                            MessageBox.Show("图纸\"" + localDwg + ".dwg\"在本地不存在！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            continue;
                        }

                        progressBar.Show();
                        progressBar.ShowProcess(BarState.Upload, Convert.ToInt32(progressValue * (progressInt++)), checkedListViewItemDTO.Name + ".dwg", null);
                        //获取其引用关系
                        List<MelleRia.Common.Base.DTO.XrefDrawingDTO> listDwg_Xref = new List<MelleRia.Common.Base.DTO.XrefDrawingDTO>();
                        if (MelleRia.Cad.Common.GlobalData.IsFetchArea == "是")
                        {
                            // designNode is the parent of the submittal major node found from
                            // currentNode, and its children are searched by major name below.
                            TreeNode designNode = GetMajorNode(currentNode, MelleRia.Common.Base.DTO.BranchTypes.Submittal, null).Parent;
                            Dictionary<string, XrefObj> curDrawingLocalDwg = GetXrefPath(filePath);
                            int beginNum = 1;
                            foreach (KeyValuePair<string, XrefObj> item in curDrawingLocalDwg)
                            {
                                // The reference loop fills the range from 20 to 60; for example, 3
                                // references give 13 points each, which shows 33, 46 and 59.
                                progressBar.ShowProcess(BarState.Upload, 20 + (40 / curDrawingLocalDwg.Count) * (beginNum++), checkedListViewItemDTO.Name + ".dwg", item.Key);
                                MelleRia.Common.Base.DTO.DrawingInfoDTO curDrawingDTO = MelleRia.Common.Base.Tools.CacheTool.DrawingGetByFilePath(item.Key);
                                if (curDrawingDTO == null)
                                {//curDrawingDTO为空的话，看是否为设计区的，给出提示，如果是提资区的，先获取，获取不了再给出提示
                                    // Branch is held as a string and is compared with the enum
                                    // name.
                                    if (item.Value.Branch == MelleRia.Common.Base.DTO.BranchTypes.Design.ToString())
                                    {
                                        MessageBox.Show("引用的设计区图纸: \"" + item.Key + ".dwg\"找不到！\r\n请确认引用参照是否正确！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    }
                                    else
                                    {
                                        //先获取
                                        TreeNode submitMajor = null;
                                        foreach (TreeNode node in designNode.Nodes)
                                        {
                                            if (node.Text.Equals(item.Value.Major))
                                            {
                                                submitMajor = node;
                                                break;
                                            }
                                        }
                                        if (submitMajor == null)
                                        {
                                            MessageBox.Show("提资专业\"" + item.Value.Major + "\"找不到！\r\n请确认引用参照是否正确！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                            // A major that cannot be found skips this reference,
                                            // so it is not added to the list.
                                            continue;
                                        }
                                        RefreshDrawingsAndFolders(submitMajor, MelleRia.Common.Base.DTO.BranchTypes.Submittal, false);
                                        curDrawingDTO = MelleRia.Common.Base.Tools.CacheTool.DrawingGetByFilePath(item.Key);
                                        if (curDrawingDTO == null)
                                        {
                                            MessageBox.Show("引用的提资区图纸\"" + item.Key + ".dwg\"找不到！\r\n请确认引用参照是否正确！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                        }
                                    }
                                }
                                listDwg_Xref.Add(DrawingDTOToXrefDrawingDTO(curDrawingDTO));
                            }
                        }

                        // The local file is uploaded against the item's ID, and the server's new
                        // DTO is returned.
                        MelleRia.Common.Base.DTO.DrawingInfoDTO drawingDTO = ServerProjectData.UploadDrawingInfoToUri(checkedListViewItemDTO.ID, localDwg);
                        if (drawingDTO == null)
                        {
                            MessageBox.Show("图纸\"" + localDwg + ".dwg\"上传失败！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            continue;
                        }
                        else
                        {
                            //增加引用关系
                            if (listDwg_Xref.Count != 0)
                            {
                                // A null result from AppendXrefs is reported, but the cache and
                                // the lists are still updated.
                                drawingDTO.XRefs = ServerProjectData.AppendXrefs(drawingDTO.ID, listDwg_Xref);
                                if (drawingDTO.XRefs == null)
                                {
                                    MessageBox.Show("提交服务器引用关系失败！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                }
                            }
                            progressBar.ShowProcess(BarState.Upload, 90, checkedListViewItemDTO.Name + ".dwg", null);
                            // The old cache entry is removed and the new DTO is added with the
                            // item's original FilePath.
                            MelleRia.Common.Base.Tools.CacheTool.DrawingDelete(checkedListViewItemDTO.ID);
                            drawingDTO.FilePath = filePath;
                            MelleRia.Common.Base.Tools.CacheTool.DrawingAdd(drawingDTO);


                            //更新所有列表中的
                            PrjExploreHelper.m_prjExplorer.DesignWorkFileList.BeginUpdate();
                            // In each list, only the first item whose DTO ID matches gets the new
                            // DTO and image index 12; every item's Tag is read as a
                            // DrawingInfoDTO.
                            foreach (ListViewItem dwgItem in PrjExploreHelper.m_prjExplorer.DesignWorkFileList.Items)
                            {

                                if (!(dwgItem.Tag as MelleRia.Common.Base.DTO.DrawingInfoDTO).ID.Equals(checkedListViewItemDTO.ID))
                                {
                                    continue;
                                }
                                dwgItem.Tag = drawingDTO;
                                dwgItem.ImageIndex = 12;
                                break;
                            }
                            PrjExploreHelper.m_prjExplorer.DesignWorkFileList.EndUpdate();
                            PrjExploreHelper.m_prjExplorer.PersonWorkFileList.BeginUpdate();
                            foreach (ListViewItem dwgItem in PrjExploreHelper.m_prjExplorer.PersonWorkFileList.Items)
                            {

                                if (!(dwgItem.Tag as MelleRia.Common.Base.DTO.DrawingInfoDTO).ID.Equals(checkedListViewItemDTO.ID))
                                {
                                    continue;
                                }
                                dwgItem.Tag = drawingDTO;
                                dwgItem.ImageIndex = 12;
                                break;
                            }
                            PrjExploreHelper.m_prjExplorer.PersonWorkFileList.EndUpdate();
                            progressBar.Show();
                        }
                    }
                }
                // The bar shows 100 both when the process completes and, in the catch, when it is
                // interrupted.
                progressBar.ShowProcess(100, "已完成", null);
                return true;
            }
            catch (Exception e)
            {
                progressBar.ShowProcess(100, "已中断", null);
                MessageBox.Show("提交预处理异常：" + e.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }
    }
}
