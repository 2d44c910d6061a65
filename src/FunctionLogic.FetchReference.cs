/*
 * Validates design-branch drawings and publishes them into the fetch branch of a project tree.
 * StartFetchReference drives the flow. For each checked list item it calls
 * PrepareDrawingsForFetch, which walks the drawing's external references recursively and uses a
 * stack of drawing IDs to catch cycles. That walk downloads or size-checks local files through
 * CompareFileSizeWithServer and refreshes server metadata and the cache through
 * UpdateXrefsAndAddCache. Each drawing is then mapped to a fetch folder found with GetMajorNode
 * and GetDestTreeNode, and the user confirms options before the whole drawing or its split parts
 * are uploaded. CacheTool is the shared state: drawings cached in the first pass are read back by
 * ID in the second.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MelleRia.Common.Base.DTO;
using MelleRia.Cad.Common;
using MelleRia.Cad.DataInteraction;
using MelleRia.Cad.ResourceDialog;
using ZwSoft.ZwCAD.DatabaseServices;
using MelleRia.Common.Base.Tools;

namespace MelleRia.Cad.PlugIn
{
    public partial class FunctionLogic
    {
        #region 更新提资图纸的参考关系
        /// <summary>
        /// Replaces the given DTO with the server's full record, then resolves its cached folder to
        /// set FilePath and caches the result. Returns null only when the server lookup fails. If
        /// the folder still can't be found, the full DTO is returned with its server-supplied
        /// FilePath and is not cached.
        /// </summary>
        public static DrawingInfoDTO UpdateXrefsAndAddCache(DrawingInfoDTO curDrawingDTO)
        {
            var fullDrawingDTO = ServerProjectData.GetFullDrawingInfoFromUri(curDrawingDTO.ID);
            if (fullDrawingDTO == null)
            {
                MessageBox.Show("图纸\"" + curDrawingDTO.Name + ".dwg\"获取完整图纸信息，操作失败！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return null;
            }
            curDrawingDTO = fullDrawingDTO;
            var folderDTO = CacheTool.FolderGet(curDrawingDTO.SelfFolderID, curDrawingDTO.Branch);
            if (folderDTO == null)
            {
                // On a folder cache miss, the matching major node in the project explorer is
                // expanded and the lookup is retried once.
                PrjExploreHelper.m_prjExplorer.MajorNodeToExpand(GetMajorNode(PrjExploreHelper.m_prjExplorer.PrjDesignTree.SelectedNode, curDrawingDTO.Branch, curDrawingDTO.Major), curDrawingDTO.Branch);
                folderDTO = CacheTool.FolderGet(curDrawingDTO.SelfFolderID, curDrawingDTO.Branch);
            }
            if (folderDTO != null)
            {
                // For example, StrDirPath D:\proj\A and Name plan give D:\proj\A\plan.dwg.
                curDrawingDTO.FilePath = folderDTO.StrDirPath + "\\" + curDrawingDTO.Name + ".dwg";
                CacheTool.DrawingAdd(curDrawingDTO);
            }
            return curDrawingDTO;
        }
        #endregion

        #region 更新提资图纸的参考关系

        /// <summary>
        /// Recursively checks that a design drawing and every drawing it references are ready to
        /// fetch. It shows a message and returns false at the first problem, except that a
        /// non-design drawing fails silently. Through ref it hands back the DTO refreshed by
        /// UpdateXrefsAndAddCache. stackDrawings holds the IDs on the current recursion path, so if
        /// A references B and B references A, the check fails when A is met again. IDs are popped
        /// only on success, so callers start a fresh stack for each top-level drawing.
        /// </summary>
        public static bool PrepareDrawingsForFetch(ref DrawingInfoDTO curDrawingDTO, ref Stack<string> stackDrawings)
        {
            TreeNode selectNode = PrjExploreHelper.m_prjExplorer.PrjDesignTree.SelectedNode;
            if (curDrawingDTO.Branch != BranchTypes.Design)
                return false;
            if (string.IsNullOrEmpty(curDrawingDTO.FileID))
            {
                MessageBox.Show("图纸\"" + curDrawingDTO.Name + ".dwg\"尚未上传服务器，操作失败！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }
            if (stackDrawings.Contains(curDrawingDTO.ID))
            {
                MessageBox.Show("图纸\"" + curDrawingDTO.Name + ".dwg\"存在循环引用，操作失败！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }
            stackDrawings.Push(curDrawingDTO.ID);

            // Drawings designed by another user must match the server's highest version exactly;
            // the current user's own drawings skip this check.
            if (curDrawingDTO.DesignerID != GlobalData.CurUserDTO.ID)
            {
                var newDrawingInfo = ServerProjectData.GetHighVersionDrawingInfo(curDrawingDTO.SelfFolderID, curDrawingDTO.Name, curDrawingDTO.Branch);
                if (!(newDrawingInfo.Version == curDrawingDTO.Version))
                {
                    MessageBox.Show("图纸\"" + curDrawingDTO.Name + ".dwg\"本地版本与服务器不一致，\r\n请确认获取最新版！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return false;
                }
            }
            // Auto-download is on, so a missing local file is fetched here. An existing file must
            // match the server size unless it is open in CAD.
            if (!CompareFileSizeWithServer(curDrawingDTO, true))
            {
                MessageBox.Show("图纸\"" + curDrawingDTO.Name + ".dwg\"与服务器图纸大小不一致，请确认！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }
            // Refreshing after the local checks picks up the server's current xref list and sets
            // FilePath, which the xref lookup below reads.
            curDrawingDTO = UpdateXrefsAndAddCache(curDrawingDTO);
            if (curDrawingDTO == null)
            {
                MessageBox.Show("获取当前图纸的最新引用关系失败！");
                return false;
            }
            if (curDrawingDTO.XRefs.Count > 0)
            {
                // Keys are the xref paths stored in the local dwg. Each server-listed reference
                // must appear here under its cached FilePath, so a reference the file itself lacks
                // is rejected.
                Dictionary<string, XrefObj> dicXrefs = GetXrefPath(curDrawingDTO.FilePath);
                foreach (var xr in curDrawingDTO.XRefs)
                {
                    var xrDrawing = CacheTool.DrawingGet(xr.ID);
                    // Design-branch references must already be cached and are validated
                    // recursively with the same stack. Fetch-branch references are only checked
                    // for presence and size and are never recursed into.
                    if (xr.Branch == BranchTypes.Design)
                    {
                        if (xrDrawing == null)
                        {
                            MessageBox.Show("图纸\"" + xr.Name + ".dwg\"异常，请确认获取最新版！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            return false;
                        }

                        if (!dicXrefs.ContainsKey(xrDrawing.FilePath))
                        {
                            MessageBox.Show("引用的设计区图纸\"" + xrDrawing.Name + ".dwg\"找不到！\r\n请确认引用参照是否正确！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            return false;
                        }
                        if (!PrepareDrawingsForFetch(ref xrDrawing, ref stackDrawings))
                            return false;
                    }
                    else
                    {
                        if (xrDrawing == null)
                        {
                            // An uncached fetch-branch reference triggers a refresh of that
                            // major's fetch subtree, followed by one more cache lookup.
                            RefreshDrawingsAndFolders(GetMajorNode(selectNode, BranchTypes.Fetch, xr.Major), BranchTypes.Fetch, false);
                            xrDrawing = CacheTool.DrawingGet(xr.ID);
                            if (xrDrawing == null)
                            {
                                MessageBox.Show("引用提资区图纸存在异常，操作失败！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                return false;
                            }
                        }

                        if (!dicXrefs.ContainsKey(xrDrawing.FilePath))
                        {
                            MessageBox.Show("引用的提资区图纸\"" + xrDrawing.Name + ".dwg\"找不到！\r\n请确认引用参照是否正确！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            return false;
                        }
                        // Auto-download is off here, so a fetch drawing that is missing locally
                        // also fails this check.
                        if (!CompareFileSizeWithServer(xrDrawing, false)) //检查提资区图纸是否最新
                        {
                            MessageBox.Show("引用的提资区图纸\"" + xrDrawing.Name + ".dwg\"有最新版，\r\n请先进行本地更新并检查图纸！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            return false;
                        }
                    }

                }
            }
            // Popping on the way out lets the same drawing be reached again through a different,
            // non-cyclic reference path.
            stackDrawings.Pop();
            return true;
        }

        /// <summary>
        /// Returns true when the local copy matches the server Size or was just downloaded; a
        /// freshly downloaded file is not size-checked. A missing file fails unless isAutoDownload
        /// is set, in which case the folder is created and the file downloaded. A download that
        /// returns false fails without a message, while an exception shows one.
        /// </summary>
        public static bool CompareFileSizeWithServer(DrawingInfoDTO CurDrawingDTO, bool isAutoDownload)
        {
            bool isSuccess = true;
            if (!System.IO.File.Exists(CurDrawingDTO.FilePath.GetSellaNixLocalPath()))
            {
                if (isAutoDownload)
                {
                    try
                    {
                        var localDirPath = CurDrawingDTO.FilePath.GetSellaNixLocalPath();
                        // Everything before the last backslash, e.g. C:\p\a.dwg gives C:\p.
                        var localFileDirectory = localDirPath.Substring(0, localDirPath.LastIndexOf("\\"));//本地文件夹路径
                        if (!System.IO.Directory.Exists(localFileDirectory))
                            System.IO.Directory.CreateDirectory(localFileDirectory);

                        if (!ServerProjectData.DownloadDrawingFromUri(CurDrawingDTO.FileID, localDirPath))
                        {
                            return false;
                        }
                        // Fetch drawings also keep a Name_Version.dwg copy beside the downloaded
                        // file, e.g. Name plan with Version 3 gives plan_3.dwg. Any old copy is
                        // deleted first because File.Copy without overwrite throws when the target
                        // exists.
                        if (CurDrawingDTO.Branch == BranchTypes.Fetch)
                        {
                            string localFetchCopyFile = localDirPath.Substring(0, localDirPath.LastIndexOf("\\") + 1);
                            localFetchCopyFile = localFetchCopyFile + CurDrawingDTO.Name + "_" + CurDrawingDTO.Version.ToString() + ".dwg";

                            System.IO.File.Delete(localFetchCopyFile);
                            //保存一个提资图纸的版本副本
                            System.IO.File.Copy(localDirPath, localFetchCopyFile);
                        }
                    }
                    catch (Exception)
                    {
                        MessageBox.Show("图纸\"" + CurDrawingDTO.Name + ".dwg\"无法下载！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        isSuccess = false;
                    }
                }
                else
                    isSuccess = false;
            }
            else
            {
                string localPathCheck = CurDrawingDTO.FilePath.GetSellaNixLocalPath();

                // A document open in CAD skips the size comparison and counts as matching.
                var tempDoc = CADBase.IsDwgOpen(localPathCheck);
                if (tempDoc == null)
                {
                    System.IO.FileInfo fi = new System.IO.FileInfo(localPathCheck);
                    // Any nonzero difference between the local length and the server Size, larger
                    // or smaller, fails.
                    var diffSize = System.Math.Abs(fi.Length - System.Convert.ToInt64(CurDrawingDTO.Size));
                    if (diffSize > 0)
                    {
                        isSuccess = false;
                    }
                }
            }
            return isSuccess;
        }

        /// <summary>
        /// Batch variant of CompareFileSizeWithServer. It always downloads a missing file and
        /// appends download exceptions to strReport instead of showing a dialog. It also compares
        /// sizes even when the drawing is open in CAD. A download that returns false fails without
        /// adding report text.
        /// </summary>
        public static bool BatchCompareFileSizeWithServer(DrawingInfoDTO CurDrawingDTO,ref string strReport)
        {
            bool isSuccess = true;
            if (!System.IO.File.Exists(CurDrawingDTO.FilePath.GetSellaNixLocalPath()))
            {
                try
                {
                    var localDirPath = CurDrawingDTO.FilePath.GetSellaNixLocalPath();
                    var localFileDirectory = localDirPath.Substring(0, localDirPath.LastIndexOf("\\"));//本地文件夹路径
                    if (!System.IO.Directory.Exists(localFileDirectory))
                        System.IO.Directory.CreateDirectory(localFileDirectory);

                    if (!ServerProjectData.DownloadDrawingFromUri(CurDrawingDTO.FileID, localDirPath))
                    {
                        return false;
                    }
                    // Same Name_Version.dwg copy step as in CompareFileSizeWithServer, for fetch
                    // drawings only.
                    if (CurDrawingDTO.Branch == BranchTypes.Fetch)
                    {
                        string localFetchCopyFile = localDirPath.Substring(0, localDirPath.LastIndexOf("\\") + 1);
                        localFetchCopyFile = localFetchCopyFile + CurDrawingDTO.Name + "_" + CurDrawingDTO.Version.ToString() + ".dwg";

                        System.IO.File.Delete(localFetchCopyFile);
                        //保存一个提资图纸的版本副本
                        System.IO.File.Copy(localDirPath, localFetchCopyFile);
                    }
                }
                catch (Exception)
                {
                    // Appended with no separator between successive failures.
                    strReport += ("图纸\"" + CurDrawingDTO.Name + ".dwg\"无法下载！");
                    isSuccess = false;
                }
            }
            else
            {
                string localPathCheck = CurDrawingDTO.FilePath.GetSellaNixLocalPath();
                System.IO.FileInfo fi = new System.IO.FileInfo(localPathCheck);
                var diffSize = System.Math.Abs(fi.Length - System.Convert.ToInt64(CurDrawingDTO.Size));
                if (diffSize > 0)
                {
                    isSuccess = false;
                }
            }
            return isSuccess;
        }
        #endregion

        #region 获取节点树上的指定专业节点
        /// <summary>
        /// 获取指定节点的专业节点，若当前文件夹没有专业名称则需给定专业名称
        /// </summary>
        /// <param name="coFolderNode">指定的节点</param>
        /// <param name="eType">设计或提资</param>
        /// <param name="MajorName">专业名</param>
        public static TreeNode GetMajorNode(TreeNode coFolderNode, BranchTypes eType, string MajorName = null)
        {
            // An exception returns null, e.g. from a Tag that is not the expected DTO type (the as
            // cast yields null) or from walking past the last sibling or the root. A search that
            // completes without a match returns a new empty TreeNode instead.
            try
            {
                TreeNode destNode = new TreeNode();
                TreeNode tempNode = coFolderNode;
                // Climbs toward the root until a node of type Empty. On the way, the text of a
                // Major-type node becomes the major name when none was given.
                while ((tempNode.Tag as ProjectFolderDTO).NodeType != NodeTypes.Empty)
                {
                    if (string.IsNullOrEmpty(MajorName) && (tempNode.Tag as ProjectFolderDTO).NodeType == NodeTypes.Major) MajorName = tempNode.Text;
                    tempNode = tempNode.Parent;
                }
                // Starting from the first child of the Empty node's parent, siblings are scanned
                // until one whose BranchInfoDTO has the requested BranchType.
                tempNode = tempNode.Parent.FirstNode;
                while ((tempNode.Tag as BranchInfoDTO).BranchType != eType)
                {
                    tempNode = tempNode.NextNode;
                }
                // Major nodes are that branch node's direct children, matched by exact display
                // text.
                tempNode = tempNode.FirstNode;
                while (tempNode != null)
                {
                    if (MajorName == tempNode.Text)
                    {
                        destNode = tempNode;
                        break;
                    }
                    tempNode = tempNode.NextNode;
                }
                return destNode;
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// 获取指定类型的父节点
        /// </summary>
        public static TreeNode GetNodeByTpye(TreeNode curNode, NodeTypes type)
        {
            // Returns curNode itself when it already has the requested type, otherwise the nearest
            // matching ancestor, or null once the root is passed without a match. A node with no
            // parent, or a Tag that is not a ProjectFolderDTO, ends in the catch and also yields
            // null.
            try
            {
                ProjectFolderDTO folderDTO = curNode.Tag as ProjectFolderDTO;
                if (folderDTO.NodeType == type)
                {
                    return curNode;
                }
                TreeNode parent = curNode.Parent;
                while (true)
                {
                    ProjectFolderDTO parentDTO = parent.Tag as ProjectFolderDTO;
                    if (parentDTO.NodeType == type)
                    {
                        break;
                    }
                    else
                    {
                        parent = parent.Parent;
                        if (parent == null)
                        {
                            break;
                        }
                    }
                }
                return parent;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Depth-first, pre-order search of node's subtree for the folder whose ID equals
        /// destFolderID. Returns the first hit or null, and returns null at once for a null or
        /// empty ID.
        /// </summary>
        public static TreeNode GetDestTreeNode(TreeNode node, string destFolderID)
        {
            if (string.IsNullOrEmpty(destFolderID))
                return null;
            ProjectFolderDTO tempFolderDTO = node.Tag as ProjectFolderDTO;
            if (tempFolderDTO.ID.Equals(destFolderID))
                return node;
            foreach (TreeNode tmpNode in node.Nodes)
            {
                TreeNode destNode = GetDestTreeNode(tmpNode, destFolderID);
                if (destNode != null)
                    return destNode;
            }
            return null;
        }
        #endregion

        #region 提资流程
        /// <summary>
        /// Runs two passes over the checked list items. The first validates and maps every drawing;
        /// the second uploads each one after the user confirms options in SelectFetchMajor. A
        /// failure in the first pass, or a cancel, throws into the final catch, so nothing is
        /// uploaded unless every drawing passed.
        /// </summary>
        public static void StartFetchReference(TreeNode currentNode, System.Collections.IList checkLVICollection)
        {
            StateProgressBar bar = new StateProgressBar(BarState.FETCH_REFERENCE);
            bar.ShowProcess(BarState.CHECKING, 10, "开始校验", null);
            bar.Show();
            try
            {
                Queue<string> queImports = new Queue<string>();
                // 80 / Count is integer division done before conversion to double, so with 3 items
                // the step is 26 and the bar shows 26, 52, 78. An empty collection throws
                // DivideByZeroException here and ends in the catch.
                double PBStep = 80 / checkLVICollection.Count;
                int PBIdx = 1;
                foreach (ListViewItem item in checkLVICollection)
                {
                    // Each top-level drawing gets a fresh cycle-detection stack, since a failed
                    // check leaves IDs on it.
                    Stack<string> stackDrawings = new Stack<string>();
                    DrawingInfoDTO tempDTO = item.Tag as DrawingInfoDTO;
                    if (!PrepareDrawingsForFetch(ref tempDTO, ref stackDrawings))
                    {
                        throw new Exception("PrepareDrawingsForFetch 校验失败！");
                    }

                    // The design folder holding the drawing and the fetch major node go to
                    // DesignToCreateRelevantFetchFolders. The folder of the node it returns
                    // becomes the drawing's fetch target.
                    TreeNode majorNodeDesign = GetMajorNode(currentNode, BranchTypes.Design, tempDTO.Major);
                    TreeNode destNode = GetDestTreeNode(majorNodeDesign, tempDTO.SelfFolderID);
                    TreeNode majorNodeFetch = GetMajorNode(currentNode, BranchTypes.Fetch, tempDTO.Major);
                    TreeNode fetchNode = DesignToCreateRelevantFetchFolders(destNode, majorNodeFetch);
                    ProjectFolderDTO fetchNodeFolderDTO = fetchNode.Tag as ProjectFolderDTO;
                    tempDTO._MappingFetchFolderID = fetchNodeFolderDTO.ID;

                    // The mapped fetch file name carries the next version. It is Name_0.dwg when
                    // the fetch folder has none yet, otherwise highest version + 1, e.g. server
                    // version 2 gives Name_3.dwg.
                    DrawingInfoDTO drawingInfoTemp = ServerProjectData.GetHighVersionDrawingInfo(tempDTO._MappingFetchFolderID, tempDTO.Name, BranchTypes.Fetch);
                    if (drawingInfoTemp == null)
                        tempDTO._MappingFetchDrawingPath = fetchNodeFolderDTO.StrDirPath + "\\" + tempDTO.Name + "_0.dwg";
                    else
                        tempDTO._MappingFetchDrawingPath = fetchNodeFolderDTO.StrDirPath + "\\" + tempDTO.Name + "_" + (drawingInfoTemp.Version + 1).ToString() + ".dwg";
                    // The queue keeps only IDs, so the DTO with its mapping fields is cached and
                    // written back to the list item for later steps to read.
                    queImports.Enqueue(tempDTO.ID);
                    CacheTool.DrawingAdd(tempDTO);
                    item.Tag = tempDTO;
                    bar.ShowProcess(BarState.CHECKING, Convert.ToInt32(PBStep * (PBIdx++)), tempDTO.Name + ".dwg", null);
                }
                bar.Hide();
                var fetchDlg = new SelectFetchMajor(checkLVICollection, false, false);
                if (checkLVICollection.Count > 1)
                {
                    // Splitting is offered only when a single drawing is being fetched.
                    fetchDlg.ck_IsSpilt.Enabled = false;
                }
                // Cancelling throws the message that the final catch recognizes and does not
                // report.
                if (fetchDlg.ShowDialog() != DialogResult.OK)
                {
                    throw new Exception("人为取消！");
                }

                List<DrawingInfoDTO> impDrawingList = new List<DrawingInfoDTO>();
                string dltDesignMajorID = string.Empty;
                bar.Show();
                bar.ShowProcess(BarState.BEGIN_UPLOADING, 10, "开始上传", null);
                PBStep = 80 / queImports.Count;
                PBIdx = 1;
                while (queImports.Count > 0)
                {
                    string designID = queImports.Dequeue();
                    // Re-reading from the cache returns the DTO carrying the mapping fields set in
                    // the first pass.
                    DrawingInfoDTO curDraDTO = CacheTool.DrawingGet(designID);
                    if (curDraDTO == null)
                    {
                        throw new Exception("本地图纸缓存丢失，提资失败！");
                    }

                    DealWithXref(curDraDTO);
                    bar.ShowProcess(BarState.FETCH_REFERENCE, Convert.ToInt32(PBStep * (PBIdx++)), curDraDTO.Name + ".dwg", null);
                    bar.Hide();

                    List<string> filePathsList = new List<string>();
                    string dltDwgPath = string.Empty;
                    List<SplitDrawingInfo> resultList = new List<SplitDrawingInfo>(); //拆分出来的图形的集合
                    // Split mode splits the mapped fetch file into several drawings in its own
                    // folder and uploads each part. A split that reports failure skips this
                    // drawing. An exception shows its message and ends the whole method once the
                    // finally block has closed the files.
                    if (fetchDlg.ck_IsSpilt.Checked)
                    {
                        try
                        {
                            #region 拆分流程
                            string fetchFilePath = curDraDTO._MappingFetchDrawingPath.GetSellaNixLocalPath();
                            dltDwgPath = System.IO.Path.GetDirectoryName(fetchFilePath);
                            filePathsList.Add(fetchFilePath);
                            bool isSuccess = Command.SplitDrawingsEntryPointFetch(filePathsList, dltDwgPath, curDraDTO._MappingFetchFolderID, string.Empty, ref resultList);
                            if (!isSuccess)
                            {
                                continue;
                            }
                            #endregion
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show("提资图拆分异常：" + ex.Message);
                            return;
                        }
                        finally
                        {
                            // Runs after success, after the continue above and before the return
                            // in the catch; open documents are discarded, not saved.
                            foreach (string file in filePathsList)
                            {
                                try
                                {
                                    // 操作完成之后及时关闭文件，防止文件无法访问。
                                    var doc = CADBase.IsDwgOpen(file);
                                    if (doc != null)
                                    {
                                        CADBase.ActiveDocment(doc);
                                        doc.CloseAndDiscard();
                                    }
                                }
                                catch (Exception ex)
                                {
                                    ZwSoft.ZwCAD.ApplicationServices.Application.ShowAlertDialog("文件关闭异常：" + file + ex.Message);
                                }
                            }
                        }

                        foreach (SplitDrawingInfo info in resultList)
                        {
                            // Each split part lies in the mapped fetch file's folder and is
                            // uploaded under its own drawing name and code.
                            string dltFile = dltDwgPath + "\\" + info._SplitDrawingFileName;
                            DrawingInfoDTO dwgInfo = ServerProjectData.UploadDrawingInfoToUri(curDraDTO.ID, curDraDTO._MappingFetchFolderID, dltFile, info._DrawingName, info._DrawingCode, string.Empty, string.Empty, fetchDlg.m_FetchMode.ToString());
                            if (dwgInfo != null)
                            {
                                dltDesignMajorID = dwgInfo.MajorID; //用于删除失败时记录专业内的图纸上次提资的图纸进行删除操作
                                // timeStamp is the mapped path's folder prefix up to and including
                                // the last backslash. The versioned Name_Version.dwg there is
                                // copied over an unversioned Name.dwg, replacing any earlier one.
                                string timeStamp = curDraDTO._MappingFetchDrawingPath.Substring(0, curDraDTO._MappingFetchDrawingPath.LastIndexOf("\\") + 1);
                                string srcFile = timeStamp + dwgInfo.Name + "_" + dwgInfo.Version.ToString() + ".dwg";
                                string dltFile2 = timeStamp + dwgInfo.Name + ".dwg";
                                System.IO.File.Copy(srcFile.GetSellaNixLocalPath(), dltFile2.GetSellaNixLocalPath(), true);

                                // The old cache entry with the same folder, name and branch is
                                // removed before the uploaded DTO is added.
                                CacheTool.DrawingDelete(dwgInfo.SelfFolderID, dwgInfo.Name, dwgInfo.Branch);
                                CacheTool.DrawingAdd(dwgInfo);
                                impDrawingList.Add(dwgInfo);
                            }
                        }
                    }
                    else
                    {
                        string timeStamp = curDraDTO._MappingFetchDrawingPath.Substring(0, curDraDTO._MappingFetchDrawingPath.LastIndexOf("\\") + 1);
                        // Whole-drawing mode passes the mapped fetch file through
                        // FetchSpiltDealWith, then uploads it with the design drawing's own name
                        // and code. A null upload result skips to the next drawing.
                        FetchSpiltDealWith(curDraDTO._MappingFetchDrawingPath.GetSellaNixLocalPath());

                        DrawingInfoDTO dwgInfo = ServerProjectData.UploadDrawingInfoToUri(curDraDTO.ID, curDraDTO._MappingFetchFolderID, curDraDTO._MappingFetchDrawingPath.GetSellaNixLocalPath(), curDraDTO.Name, curDraDTO.Code, string.Empty, string.Empty, fetchDlg.m_FetchMode.ToString());
                        if (dwgInfo == null)
                            continue;
                        dltDesignMajorID = dwgInfo.MajorID; //用于删除失败时记录专业内的图纸上次提资的图纸进行删除操作

                        // FilePath now points at the unversioned Name.dwg, which receives a copy
                        // of the versioned file for the uploaded version.
                        dwgInfo.FilePath = timeStamp + dwgInfo.Name + ".dwg";
                        string srcFile = timeStamp + dwgInfo.Name + "_" + dwgInfo.Version.ToString() + ".dwg";

                        System.IO.File.Copy(srcFile.GetSellaNixLocalPath(), dwgInfo.FilePath.GetSellaNixLocalPath(), true);
                        
                        CacheTool.DrawingDelete(dwgInfo.SelfFolderID, dwgInfo.Name, dwgInfo.Branch);
                        CacheTool.DrawingAdd(dwgInfo);
                        impDrawingList.Add(dwgInfo);
                    }
                    // The bar was hidden before this drawing's split or upload work; a drawing
                    // skipped by continue does not reach this line.
                    bar.Show();
                }
                bar.ShowProcess(100, "已完成", null);
            }
            catch (Exception ex)
            {
                // Errors and cancellations still mark the bar finished; only non-cancel errors are
                // reported.
                bar.ShowProcess(100, "已完成", null);
                if (!ex.Message.Equals("人为取消！"))
                    MessageBox.Show("提出资料失败！原因：" + ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }
        #endregion

    }
}
