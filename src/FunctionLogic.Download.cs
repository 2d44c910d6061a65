/*
 * Moves CAD drawings between local working folders and the project server. It uploads a checked
 * drawing with its external references, imports a chosen local dwg as a new version, downloads
 * design-area or finished drawings in bulk, and pulls a drawing together with the drawings it
 * references. Uploads resolve each reference through the local cache, refresh the submission area
 * once on a miss, then upload the file, attach the reference list and replace the cache entry.
 * Bulk downloads check that each target lies inside its folder, ask before overwriting an open
 * unsaved drawing, and end with a success and failure summary. Reference downloads share one
 * per-thread visited set, so each drawing is handled once per top-level call.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.IO;
using System.Drawing;
using System.Timers;
using System.Threading;
using System.Windows.Forms;
using System.Web;

using ZwSoft.ZwCAD;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.EditorInput;

using MelleRia.Cad.DataInteraction;
using MelleRia.Cad.ResourceDialog;
using MelleRia.Cad.Common;
using MelleRia.Common.Base.Tools;
using MelleRia.Common.Base.DTO;

namespace MelleRia.Cad.PlugIn
{
    public partial class FunctionLogic
    {
        //定时轮询检测上传状态 
        public static void TimeoutUploadFile(object source, ElapsedEventArgs e)
        {
            // Timer callback that uploads the drawing after a save. The save-complete flag it
            // reads is shared with CADReactor. When the flag is not set, the method only
            // re-enables the timer at the end.
            System.Timers.Timer timer = source as System.Timers.Timer;
            // The timer is switched off first so the next Elapsed cannot start a second upload
            // while this one runs or waits for the UI thread.
            timer.Enabled = false;//若非lock方式，可防止CheckForIllegalCrossThreadCalls触发执行异常
            // The flag is cleared below, before any work starts, so one completed save produces at
            // most one upload attempt.
            if (CADReactor.m_SaveComplete)
            {
                // Elapsed fires on a thread-pool thread, so this block is passed to the UI thread
                // that owns the forms and tree nodes; the cross-thread check is turned off only
                // for this block and restored in finally.
                TreeView tree = PrjExploreHelper.m_prjExplorer?.PrjDesignTree;
                // If the explorer or its tree is null, nothing is marshalled and the block runs on
                // the timer thread.
                if (tree != null && tree.InvokeRequired)
                {
                    // Re-enters this same method on the UI thread with the same timer and
                    // arguments. The save flag is still set at this point, so the re-entered call
                    // takes this branch again.
                    tree.BeginInvoke((MethodInvoker)(() => TimeoutUploadFile(source, e)));
                    // Returning here skips the final re-enable, so the timer stays off until the
                    // marshalled call reaches its finally block.
                    return;
                }
                Control.CheckForIllegalCrossThreadCalls = false;
                CADReactor.m_SaveComplete = false;

                // Created before the try so the catch can still mark the bar as interrupted.
                StateProgressBar stateProgressBar = new StateProgressBar(BarState.上传);
                try
                {
                    TreeNode SelNode = PrjExploreHelper.m_prjExplorer.PrjDesignTree.SelectedNode;
                    // Takes the first checked item of the design work list. If nothing is checked,
                    // the indexer throws, and the catch reports it.
                    DrawingInfoDTO curDrawinginfo = PrjExploreHelper.m_prjExplorer.DesignWorkFileList.CheckedItems[0].Tag as DrawingInfoDTO;
                    string strSelPath = curDrawinginfo.FilePath;
                    // Maps the stored drawing path to its location in the local working folder.
                    string localPath = FunctionTools.GetSellaNixLocalPath(strSelPath);
                    if (!File.Exists(localPath))
                    {
                        MessageBox.Show("图纸\"" + localPath + ".dwg\"在本地不存在！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        // A bare exception is used only to jump to the catch, which shows the
                        // exception's default message after the specific box above.
                        throw new Exception();
                    }

                    stateProgressBar.Show();
                    stateProgressBar.ShowProcess(BarState.上传, 20, curDrawinginfo.Name + ".dwg");

                    //获得提资区节点
                    TreeNode nodeAccept = FunctionLogic.GetMajorNode(SelNode, BranchTypes.送提资, null).Parent;
                    //处理引用关系
                    List<XrefDrawingDTO> xrefList = new List<XrefDrawingDTO>();
                    // Each key is a referenced drawing's path. Each value carries the branch and
                    // major the reference was made from.
                    Dictionary<string, XrefObj> ret = FunctionLogic.GetXrefPath(strSelPath);
                    int i = ret.Count;
                    foreach (KeyValuePair<string, XrefObj> kvp in ret)
                    {
                        DrawingInfoDTO drawingdto = CacheTool.DrawingGetByFilePath(kvp.Key);
                        stateProgressBar.ShowProcess(BarState.上传, 20 + (40 / ret.Count) * (i++), curDrawinginfo.Name + ".dwg", kvp.Key);
                        if (drawingdto == null)//图纸未找到
                        {
                            // A design-area reference that is missing from the cache fails at
                            // once. Any other branch gets one refresh of the matching major folder
                            // under the submission area, then a second lookup.
                            if (kvp.Value.Branch == BranchTypes.设计区.ToString())
                            {
                                MessageBox.Show("引用的设计区图纸: \"" + kvp.Key + ".dwg\"找不到！\r\n请确认引用参照是否正确！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                throw new Exception();
                            }
                            //遍历提资区专业
                            TreeNode nodeMajor = null;
                            // The major is matched by the exact text of a child node under the
                            // submission-area node.
                            foreach (TreeNode node in nodeAccept.Nodes)
                            {
                                if (node.Text.Equals(kvp.Value.Major))
                                {
                                    nodeMajor = node;
                                    break;
                                }
                            }
                            if (nodeMajor == null)
                            {
                                MessageBox.Show("提资专业\"" + kvp.Value.Major + "\"找不到！\r\n请确认引用参照是否正确！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                throw new Exception();
                            }
                            //刷新一次提资区
                            RefreshDrawingsAndFolders(nodeMajor, BranchTypes.送提资, false);
                            //再获一次
                            drawingdto = CacheTool.DrawingGetByFilePath(kvp.Key);
                            if (drawingdto == null)//图纸未找到
                            {
                                MessageBox.Show("引用的提资区图纸\"" + kvp.Key + ".dwg\"找不到！\r\n请确认引用参照是否正确！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                throw new Exception();
                            }
                        }
                        // Only references that were resolved end up in the list; any unresolved
                        // one has already aborted the upload.
                        xrefList.Add(DrawingDTOToXrefDrawingDTO(drawingdto));
                    }

                    stateProgressBar.ShowProcess(BarState.上传, 80, curDrawinginfo.Name + ".dwg");

                    // The xref list built above is attached once the file upload succeeds.
                    DrawingInfoDTO drawingDTO = ServerProjectData.UploadDrawingInfoToUri(curDrawinginfo.ID, localPath);
                    // A null result from the server call is treated as a failed upload; no cache
                    // change has happened yet.
                    if (drawingDTO == null)
                    {
                        MessageBox.Show("上传失败！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        throw new Exception();
                    }
                    // References are attached only when there are any. The server's returned list
                    // replaces XRefs on the new DTO.
                    if (xrefList.Count != 0)
                    {
                        drawingDTO.XRefs = ServerProjectData.AppendXrefs(drawingDTO.ID, xrefList);
                    }
                    // The returned DTO takes back the original stored path, because later cache
                    // lookups such as DrawingGetByFilePath search by this path.
                    drawingDTO.FilePath = strSelPath;

                    //更新本地缓存 必须是路径 2020.2.6
                    CacheTool.DrawingDelete(curDrawinginfo.ID);
                    // The old entry is removed under the ID the upload started from, so it does
                    // not remain beside the new one.
                    CacheTool.DrawingAdd(drawingDTO);

                    //刷新列表
                    stateProgressBar.ShowProcess(100, "上传完成");
                    if (SelNode != null)
                    {
                        // Refreshes the list for the selected folder and re-checks the uploaded
                        // drawing by name.
                        PrjExploreHelper.m_prjExplorer.UpdateListView(SelNode);
                        SetItemSelected(drawingDTO.Name, PrjExploreHelper.m_prjExplorer.DesignWorkFileList);
                    }
                    MessageBox.Show("上传成功！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);

                }
                catch (Exception ex)
                {
                    // Any failure above, including the deliberate bare throws, ends here after the
                    // bar is marked interrupted.
                    stateProgressBar.ShowProcess(100, "上传中断！");
                    MessageBox.Show(ex.Message);
                }
                finally
                {
                    // Runs on success and on failure: the timer resumes polling and the
                    // cross-thread check is turned back on.
                    timer.Enabled = true;//若非lock方式，可防止CheckForIllegalCrossThreadCalls触发执行异常
                    Control.CheckForIllegalCrossThreadCalls = true;
                }
            }
            // Reached both when the flag was not set and after an upload finished, so the timer
            // keeps polling in either case.
            timer.Enabled = true;//若非lock方式，可防止CheckForIllegalCrossThreadCalls触发执行异常
        }

        //上传文件
        public static void UploadFileOld(TreeNode currentNode, 
            System.Windows.Forms.ListView currentList)
        {
            // Missing tree node or list returns silently, without a message.
            if (currentNode == null || currentList == null)
                return;

            // Exactly one checked item is required; zero or several only show a prompt.
            if (currentList.CheckedItems.Count != 1)
            {
                MessageBox.Show("请选择一条记录！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                // Created outside the try so the catch can mark it interrupted.
                StateProgressBar stateProgressBar = new StateProgressBar(BarState.上传);
                try
                {
                    DrawingInfoDTO curDrawinginfo = currentList.CheckedItems[0].Tag as DrawingInfoDTO;

                    string strSelPath = curDrawinginfo.FilePath;
                    string localPath = FunctionTools.GetSellaNixLocalPath(strSelPath);
                    if (!File.Exists(localPath))
                    {
                        MessageBox.Show("图纸\"" + localPath + ".dwg\"在本地不存在！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        throw new Exception();
                    }

                    stateProgressBar.Show();
                    stateProgressBar.ShowProcess(BarState.检查, 20, curDrawinginfo.Name + ".dwg");

                    // When the local size matches the server's, the user is asked whether to
                    // upload anyway. Cancel throws into the catch, which only updates the bar.
                    if(CompareFileSizeWithServer(curDrawinginfo, false))
                    {
                        if (MessageBox.Show("图纸\"" + curDrawinginfo.Name + ".dwg\"与服务器图纸大小一致，是否继续上传？", "信息",
                            MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK)
                            throw new Exception();
                    }
                    

                    //获得提资区节点
                    TreeNode nodeAccept = FunctionLogic.GetMajorNode(currentNode, BranchTypes.送提资, null).Parent;
                    //处理引用关系
                    List<XrefDrawingDTO> xrefList = new List<XrefDrawingDTO>();
                    // Same reference resolution as the timer upload: cache lookup, one
                    // submission-area refresh on a miss, then abort if still missing.
                    Dictionary<string, XrefObj> ret = FunctionLogic.GetXrefPath(strSelPath);
                    int i = ret.Count;
                    foreach (KeyValuePair<string, XrefObj> kvp in ret)
                    {
                        DrawingInfoDTO drawingdto = CacheTool.DrawingGetByFilePath(kvp.Key);
                        stateProgressBar.ShowProcess(BarState.上传, 20 + (40 / ret.Count) * (i++),curDrawinginfo.Name + ".dwg",kvp.Key);
                        if (drawingdto == null)//图纸未找到
                        {
                            if (kvp.Value.Branch == BranchTypes.设计区.ToString())
                            {
                                MessageBox.Show("引用的设计区图纸: \"" + kvp.Key + ".dwg\"找不到！\r\n请确认引用参照是否正确！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                throw new Exception();
                            }
                            //遍历提资区专业
                            TreeNode nodeMajor = null;
                            foreach (TreeNode node in nodeAccept.Nodes)
                            {
                                if (node.Text.Equals(kvp.Value.Major))
                                {
                                    nodeMajor = node;
                                    break;
                                }
                            }
                            if (nodeMajor == null)
                            {
                                MessageBox.Show("提资专业\"" + kvp.Value.Major + "\"找不到！\r\n请确认引用参照是否正确！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                throw new Exception();
                            }
                            //刷新一次提资区
                            RefreshDrawingsAndFolders(nodeMajor, BranchTypes.送提资, false);
                            //再获一次
                            drawingdto = CacheTool.DrawingGetByFilePath(kvp.Key);
                            if (drawingdto == null)//图纸未找到
                            {
                                MessageBox.Show("引用的提资区图纸\"" + kvp.Key + ".dwg\"找不到！\r\n请确认引用参照是否正确！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                throw new Exception();
                            }
                        }
                        xrefList.Add(DrawingDTOToXrefDrawingDTO(drawingdto));
                    }

                    // The bar jumps to 80 before the file upload call, which blocks until the
                    // server responds.
                    stateProgressBar.ShowProcess(BarState.上传, 80, curDrawinginfo.Name + ".dwg");

                    DrawingInfoDTO drawingDTO = ServerProjectData.UploadDrawingInfoToUri(curDrawinginfo.ID, localPath);
                    if (drawingDTO == null)
                    {
                        MessageBox.Show("上传失败！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        throw new Exception();

                    }
                    if (xrefList.Count!= 0)
                    {
                        drawingDTO.XRefs =ServerProjectData.AppendXrefs(drawingDTO.ID, xrefList);
                    }
                    // The original stored path is kept on the new DTO so path-based cache lookups
                    // still find it.
                    drawingDTO.FilePath = strSelPath;

                    //更新本地缓存 必须是路径 2020.2.6
                    CacheTool.DrawingDelete(curDrawinginfo.ID);
                    CacheTool.DrawingAdd(drawingDTO);

                    // Unlike the timer path, the success box here is shown before the list is
                    // refreshed.
                    stateProgressBar.ShowProcess(100, "上传完成");
                    MessageBox.Show("上传文件成功！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);

                    //刷新列表
                    if (currentNode != null)
                    {
                        PrjExploreHelper.m_prjExplorer.UpdateListView(currentNode);
                        SetItemSelected(drawingDTO.Name,currentList);
                    }
                }
                catch (Exception ex)
                {
                    // No message is shown here; the boxes raised before each bare throw are the
                    // only notice the user gets.
                    stateProgressBar.ShowProcess(100, "上传中断！");
                }
            }
        }

        //导入本地文件
        public static void ImportFile(TreeNode currentNode, System.Windows.Forms.ListView currentList)
        {
            // Same guards as the upload: both arguments present and exactly one checked item.
            if (currentNode == null || currentList == null)
                return;

            if (currentList.CheckedItems.Count != 1)
            {
                MessageBox.Show("请选择一条记录！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                try
                {
                    // 获得列表点中对象
                    DrawingInfoDTO curDrawinginfo = currentList.CheckedItems[0].Tag as DrawingInfoDTO;

                    // 启动windows的打开文件对话框
                    System.Windows.Forms.OpenFileDialog dlg = new System.Windows.Forms.OpenFileDialog();
                    // Restricts the dialog to dwg files, with single selection.
                    dlg.Filter = "dwg文件(*.dwg)|*.dwg";
                    dlg.FilterIndex = 1;
                    dlg.RestoreDirectory = true;
                    dlg.Multiselect = false;

                    if (dlg.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                        return;

                    // 获得选中的文件
                    string cliFileName = dlg.FileName;
                    // Rechecks the extension, because a name typed into the dialog can bypass the
                    // filter.
                    if (!System.IO.Path.GetExtension(cliFileName).ToLower().Equals(".dwg"))
                    {
                        MessageBox.Show(@"您选择要上载的文件不是dwg文件！请重新选择！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return;
                    }

                    // The chosen file is copied over the local path of the checked drawing, not
                    // kept under its own name.
                    string targetFilePath = FunctionTools.GetSellaNixLocalPath(curDrawinginfo.FilePath);

                    DrawingInfoDTO drawingDTO;

                    if (File.Exists(targetFilePath))
                    {
                        // If the target is open in CAD, the user must agree to close it; otherwise
                        // the user must agree to overwrite it. Cancel in either case leaves
                        // everything unchanged.
                        ZwSoft.ZwCAD.ApplicationServices.Document doc = CADBase.IsDwgOpen(targetFilePath);
                        if (doc != null)
                        {
                            if (MessageBox.Show("本地图纸\"" + targetFilePath + "\"正在被打开，\r\n是否关闭并强制替换？", "提示", 
                                MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK)
                                return;

                            CADBase.CloseAndSave(doc, false);
                        }
                        else
                        {
                            if (MessageBox.Show("本地图纸\"" + targetFilePath + "\"已存在，\r\n点击[确定]继续上载新版则本地文件被覆盖！",
                                "提示",MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) != DialogResult.OK)
                                return;
                        }
                        // Deleted first because File.Copy without the overwrite flag throws when
                        // the target exists.
                        File.Delete(targetFilePath);
                    }


                    //覆盖文件
                    File.Copy(cliFileName, targetFilePath);

                    // Uploads the freshly copied local file as the new version of the checked
                    // drawing.
                    drawingDTO = ServerProjectData.UploadDrawingInfoToUri(curDrawinginfo.ID, targetFilePath);
                    if (drawingDTO == null)
                    {
                        MessageBox.Show(@"上载新版失败！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        // On failure the local file has already been replaced; only the cache and
                        // the list stay unchanged.
                        return;
                    }

                    // The old cache entry is removed by folder, name and design branch, not by ID.
                    CacheTool.DrawingDelete(curDrawinginfo.SelfFolderID, curDrawinginfo.Name, BranchTypes.设计区);
                    CacheTool.DrawingAdd(drawingDTO);

                    //刷新列表
                    if (currentNode != null)
                    {
                        PrjExploreHelper.m_prjExplorer.UpdateListView(currentNode);
                        SetItemSelected(drawingDTO.Name, currentList);
                    }
                    MessageBox.Show("上载文件成功！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);

                }
                catch (Exception ex)
                {
                    // Every exception in this method, including dialog or upload errors, is
                    // reported as this one file-access message.
                    MessageBox.Show("本地文件操作失败,没有权限或文件冲突！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
        }

        //下载
        public static void DownloadDrawings(TreeNode currentNode, List<DrawingInfoDTO> drawingList)
        {
            // Null arguments return silently; an empty list gets a message below.
            if (currentNode == null || drawingList == null)
                return;
            StateProgressBar stateProgressBar = new StateProgressBar(BarState.下载);
            try
            {
                if (drawingList.Count == 0)
                {
                    MessageBox.Show("当前目录下没有图纸！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                stateProgressBar.Show();
                // Integer step per drawing. With 3 drawings, num is 33, so the bar shows 0, 33 and
                // 66, then 100 at the end. With more than 100 drawings, num is 0.
                int num = 100 / drawingList.Count;
                int index1 = 0, index2 = 0, index3 = 0;
                foreach (DrawingInfoDTO drawingInfo in drawingList)
                {
                    // Progress is shown before the counter advances, so the first drawing shows 0.
                    stateProgressBar.ShowProcess(num * index1, drawingInfo.Name + ".dwg");
                    index1++;
                    //打开的是固定版本 暂不用刷新此类图纸
                    if (String.IsNullOrEmpty(drawingInfo.FileID))
                        continue;
                    // The target path is built from the node's folder, the drawing name and its
                    // FileType.
                    string folderPath = (currentNode.Tag as ProjectFolderDTO).StrDirPath;
                    string path = (folderPath + "\\") + drawingInfo.Name + "." + drawingInfo.FileType;
                    // Writes the built path back onto the caller's DTO before mapping it to the
                    // local path.
                    drawingInfo.FilePath = path;
                    path = FunctionTools.GetSellaNixLocalPath(drawingInfo.FilePath);
                    // A name that resolves outside the folder is skipped and counted as a failure.
                    if (!IsPathInsideFolder(FunctionTools.GetSellaNixLocalPath(folderPath), path))
                    {
                        index3++;
                        continue;
                    }
                    // When the check returns false, the user chooses between overwriting the open
                    // drawing and skipping it. Skipping counts as a failure.
                    if (!CheckOpenWithNoSave(path, true))
                    {
                        DialogResult drst = MessageBox.Show("图纸\"" + drawingInfo.Name + ".dwg\"当前打开未保存，\r\n确认强制覆盖吗？", "提示",
                            MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                        if (DialogResult.OK != drst)
                        {
                            index3++;
                            continue;
                        }
                    }
                    // Each drawing counts as either a success or a failure. Drawings without a
                    // FileID were skipped above and appear in neither count.
                    if (!ForceDownloadDrawing(drawingInfo))
                    {
                        index3++;
                        MessageBox.Show("图纸\"" + drawingInfo.Name + ".dwg\"下载失败！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    else
                        index2++;
                }
                stateProgressBar.ShowProcess(100, "已完成");
                // Summary of the two counters, for example 5 successes and 1 failure.
                string strMsg = "本次下载/更新：成功" + index2.ToString() + "张，失败" + index3.ToString() + "张！";
                MessageBox.Show(strMsg, "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                // Refreshes the list so downloaded drawings show their new state.
                PrjExploreHelper.m_prjExplorer.UpdateListView(currentNode);
            }
            catch (Exception ex)
            {
                // An exception stops the remaining drawings; the summary and list refresh are
                // skipped.
                stateProgressBar.ShowProcess(100, "已中断");
            }
        }
        //下载成品图纸
        public static void DownloadDrawingsResult(TreeNode currentNode, List<ResultDrawingDTO> resultDrawingList)
        {
            if (currentNode == null || resultDrawingList == null)
                return;
            StateProgressBar stateProgressBar = new StateProgressBar(BarState.下载);
            try
            {
                if (resultDrawingList.Count == 0)
                {
                    MessageBox.Show("当前成品区下没有图纸！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                stateProgressBar.Show();
                int num = 100 / resultDrawingList.Count;
                int index1 = 0, index2 = 0, index3 = 0;
                ProjectFolderDTO folderDTO = null;

                string resultPath = null;

                folderDTO = currentNode.Tag as ProjectFolderDTO;
                // Finished drawings go to a result folder derived from the node's folder path, not
                // to the design working folder.
                resultPath = FunctionTools.GetResultLocalPath(folderDTO.StrDirPath);
                foreach (ResultDrawingDTO resultDrawingDTO in resultDrawingList)
                {
                    stateProgressBar.ShowProcess(num * index1, resultDrawingDTO.Code + ".dwg");
                    index1++;
                    if (resultDrawingDTO == null)
                        continue;

                    // The local file is named by the drawing's Code, not by its Name.
                    string path = resultPath + "\\" + resultDrawingDTO.Code + ".dwg";
                    // Entries without a main file are skipped and counted neither way.
                    if (String.IsNullOrEmpty(resultDrawingDTO.MainFileID))
                    {
                        continue;
                    }
                    if (!IsPathInsideFolder(resultPath, path))
                    {
                        index3++;
                        continue;
                    }
                    if (!CheckOpenWithNoSave(path, true))
                    {
                        DialogResult drst = MessageBox.Show("图纸\"" + resultDrawingDTO.Code + ".dwg\"当前打开未保存，\r\n确认强制覆盖吗？", "提示",
                            MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                        if (DialogResult.OK != drst)
                        {
                            index3++;
                            continue;
                        }
                    }
                    // Success is judged only by whether the file exists after the download call.
                    ServerProjectData.DownloadFile(resultDrawingDTO.MainFileID, path);
                    if (!File.Exists(path))
                    {
                        index3++;
                        MessageBox.Show("图纸\"" + resultDrawingDTO.Code + ".dwg\"从服务器下载失败！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    else
                    {
                        index2++;
                        // The drawing already counts as a success; the reference archive step
                        // below is skipped when there is none.
                        if (String.IsNullOrEmpty(resultDrawingDTO.XrefsFileID))
                        {
                            index1++;
                            continue;
                        }
                        else
                        {
                            // The archive name is the text after the first underscore, minus the
                            // suffix. For example, "7_A-01_引用清单.zip" gives "A-01". With no
                            // underscore, IndexOf returns -1 and Substring(0) keeps the whole
                            // string.
                            string xrefszipname = resultDrawingDTO.XrefsFileID;
                            if (!string.IsNullOrEmpty(xrefszipname))
                                xrefszipname = xrefszipname.Substring(xrefszipname.IndexOf('_') + 1).Replace("_引用清单.zip", "");
                            else
                                xrefszipname = resultDrawingDTO.Name;
                            stateProgressBar.ShowProcess(num * index1, resultDrawingDTO.Code + ".dwg 的引用图纸");
                            string xrefszippath = resultPath + "\\" + xrefszipname + "_引用清单.zip";
                            // An archive path outside the result folder is skipped with a message.
                            // The drawing stays counted as a success.
                            if (!IsPathInsideFolder(resultPath, xrefszippath))
                            {
                                MessageBox.Show("图纸\"" + resultDrawingDTO.Code + ".dwg" +
                                    "\"引用清单压缩包从服务器下载失败！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                continue;
                            }
                            // Any stale archive is removed first, so the existence check below
                            // reflects only this download.
                            if (File.Exists(xrefszippath))
                                File.Delete(xrefszippath);
                            ServerProjectData.DownloadFile(resultDrawingDTO.XrefsFileID, xrefszippath);
                            if (!File.Exists(xrefszippath))
                            {
                                MessageBox.Show("图纸\"" + resultDrawingDTO.Code + ".dwg" +
                                    "\"引用清单压缩包从服务器下载失败！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            }
                            else
                            {
                                // Extracts the references next to the drawing in the result
                                // folder, then removes the archive. Archive problems never change
                                // the counts.
                                ZipFile.ZipToFolder(xrefszippath, resultPath, 4096);
                                if (File.Exists(xrefszippath))
                                    File.Delete(xrefszippath);
                            }
                        }
                    }
                }
                stateProgressBar.ShowProcess(100, "已完成");
                string strMsg = "本次下载/更新：成功" + index2.ToString() + "张，失败" + index3.ToString() + "张！";
                MessageBox.Show(strMsg, "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                PrjExploreHelper.m_prjExplorer.UpdateListView(currentNode);
            }
            catch (Exception ex)
            {
                stateProgressBar.ShowProcess(100, "已中断");
            }
        }

        /// <summary>
        /// One set per thread. It is null between top-level calls, so a new download starts with an
        /// empty set, while nested recursive calls share the outermost call's set.
        /// </summary>
        [ThreadStatic]
        private static HashSet<string> s_xrefVisited;

        //双击打开带引用关系 从服务器获取
        public static void DownloadDrawingWithXref(ref DrawingInfoDTO curDTO, ListViewItem currentItem, bool isMain = false)
        {
            // Only the call that finds the set null creates it, and only that call clears it in
            // finally.
            bool ownsVisited = s_xrefVisited == null;
            if (ownsVisited)
                s_xrefVisited = new HashSet<string>();
            try
            {
                // An incomplete DTO is replaced by the server's full record. Because the parameter
                // is ref, the caller's variable sees the replacement.
                if (curDTO == null || !curDTO.IsComplete)
                {
                    curDTO = ServerProjectData.GetFullDrawingInfoFromUri(curDTO.ID);
                }
                // Design-area drawings are never downloaded here. A size mismatch only warns, and
                // only when someone else is the designer and a local copy exists. A match sets
                // list icon 12.
                if (curDTO.Branch == BranchTypes.设计区)
                {
                    bool same = CompareFileSizeWithServer(curDTO, true);
                    if (!same)
                    {
                        if (curDTO.DesignerID != GlobalData.CurUserDTO.ID)
                        {
                            //本地有文件 才提示
                            if (File.Exists(FunctionTools.GetSellaNixLocalPath(curDTO.FilePath)))
                                MessageBox.Show("本地设计区图纸\"" + curDTO.Name + ".dwg\"与服务器不一致！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                    }
                    else
                        if (currentItem != null)
                        currentItem.ImageIndex = 12;
                }
                else
                {
                    //查找归档版本图纸 有并且文件大小一致 即不下载 复制一份到当前图纸版本目录 {OLD}否者强制更新 直接覆盖版本文件
                    bool updateFlag = true;
                    // Versioned file name, for example Name "A1" and Version 3 turn "..\A1.dwg"
                    // into "..\A1_3.dwg". Replace changes every occurrence of "A1.dwg" in the
                    // path.
                    string targetVersionedFilePath = curDTO.FilePath.Replace(curDTO.Name + ".dwg", curDTO.Name + "_" + curDTO.Version.ToString() + ".dwg");
                    string targetVersionedLocalFilePath = FunctionTools.GetSellaNixLocalPath(targetVersionedFilePath);

                    //存在归档版本图纸
                    if (File.Exists(targetVersionedLocalFilePath))
                    {
                        FileInfo fileinfo = new FileInfo(targetVersionedLocalFilePath);
                        // The absolute difference being zero is plain equality between the local
                        // size and the server Size.
                        if (Math.Abs(fileinfo.Length - Convert.ToInt64(curDTO.Size)) == 0)
                        {
                            //当前是固定版本图纸 本地{OLD}不存在当前版本工作文件 则复制一份版本号文件到当前图纸版本目录
                            if (curDTO.ID == curDTO.VersionID)
                            {
                                string workcurPathFilePath = FunctionTools.GetSellaNixLocalPath(curDTO.FilePath);
                                if (!File.Exists(workcurPathFilePath))
                                    File.Copy(targetVersionedLocalFilePath, workcurPathFilePath);

                            }
                            updateFlag = false;
                        }
                    }
                    // No matching versioned file means a forced download. A download failure
                    // throws to the catch, which names the drawing.
                    if (updateFlag)
                    {
                        if (!ForceDownloadDrawing(curDTO))
                            throw new Exception();
                        if (currentItem != null)
                            currentItem.ImageIndex = 12;

                        // The top-level drawing passes isMain true, so only referenced drawings
                        // get the outdated-version notice.
                        if (!isMain)
                            MessageBox.Show("引用的本地提资区图纸\"" + curDTO.Name + ".dwg\"版本过旧，\r\n系统已强制更新到最新版本，版本号：" + curDTO.Version.ToString() + "！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }

                }
                // The current drawing is marked visited before its references are walked, so a
                // reference pointing back to it is skipped.
                s_xrefVisited.Add(Convert.ToString(curDTO.ID));
                if (curDTO.XRefs.Count == 0)
                    return;
                foreach (XrefDrawingDTO Xref in curDTO.XRefs)
                {
                    // A cache miss triggers a refresh of the reference's major folder, resolved
                    // from the tree's selected node, followed by one retry; a drawing still
                    // missing is skipped. A cache hit is re-fetched in full from the server, so
                    // its XRefs are available for the recursion.
                    DrawingInfoDTO dwgdto = CacheTool.DrawingGet(Xref.ID);
                    if (dwgdto == null)
                    {
                        TreeNode majorNode = GetMajorNode(PrjExploreHelper.m_prjExplorer.PrjDesignTree.SelectedNode, Xref.Branch, Xref.Major);

                        FunctionLogic.RefreshDrawingsAndFolders(majorNode, Xref.Branch, false);
                        dwgdto = CacheTool.DrawingGet(Xref.ID);
                        if (dwgdto == null)
                        {
                            continue;
                        }
                    }
                    else
                    {
                        dwgdto = ServerProjectData.GetFullDrawingInfoFromUri(Xref.ID);
                    }

                    ListViewItem subItem = null;
                    // A list item is looked up only when the reference lives in the same folder,
                    // so its icon can be updated. Otherwise the recursion receives null.
                    if (currentItem != null && curDTO.SelfFolderID == dwgdto.SelfFolderID)
                    {
                        foreach (ListViewItem Item in currentItem.ListView.Items)
                        {
                            if ((Item.Tag as DrawingInfoDTO).ID == dwgdto.ID)
                            {
                                subItem = Item;
                                break;
                            }
                        }
                    }

                    // Recursion follows references of references; drawings already visited in
                    // this download are skipped, so a reference cycle ends.
                    if (!s_xrefVisited.Add(Convert.ToString(dwgdto.ID)))
                        continue;
                    // Recursive calls use the default isMain false and share the visited set
                    // through the thread-static field.
                    FunctionLogic.DownloadDrawingWithXref(ref dwgdto, subItem);
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a failed forced download, ends the walk for this drawing;
                // references not yet reached are not processed.
                MessageBox.Show("图纸\"" + curDTO.Name + ".dwg\"下载时发生异常！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            finally
            {
                // Clearing only in the owner keeps nested calls from wiping the set that their
                // callers still use.
                if (ownsVisited)
                    s_xrefVisited = null;
            }
        }
        //下载指定版本图纸
        public static void DownloadVersionDrawingWithXref(ref DrawingInfoDTO curDTO)
        {
            try
            {
                // The local folder is the stored path up to its last backslash, mapped to the
                // local working root.
                string localDir = FunctionTools.GetSellaNixLocalPath(curDTO.FilePath.Substring(0, curDTO.FilePath.LastIndexOf("\\")));
                string localPath = localDir + "\\" + curDTO.Name + "_" + curDTO.Version.ToString() + ".dwg";
                // The full record is fetched after the paths were built from the incoming DTO's
                // name and version.
                if (!curDTO.IsComplete)
                    curDTO = ServerProjectData.GetFullDrawingInfoFromUri(curDTO.ID);
                // Returns silently when the versioned name would resolve outside the folder.
                if (!IsPathInsideFolder(localDir, localPath))
                    return;
                // An existing versioned file is reused without any size check; only a missing one
                // is downloaded, after creating the folder if needed.
                if (!File.Exists(localPath))
                {
                    if (!Directory.Exists(localDir)) Directory.CreateDirectory(localDir);

                    ServerProjectData.DownloadDrawingFromUri(curDTO.FileID, localPath);
                }
                if (curDTO.XRefs.Count > 0)
                {
                    // Each reference is resolved by cache, refresh and retry, then passed to
                    // DownloadDrawingWithXref with no list item, so it gets that method's own
                    // checks and notices.
                    foreach (XrefDrawingDTO Xref in curDTO.XRefs)
                    {
                        DrawingInfoDTO dwgdto = CacheTool.DrawingGet(Xref.ID);
                        if (dwgdto == null)
                        {
                            TreeNode majorNode = GetMajorNode(PrjExploreHelper.m_prjExplorer.PrjDesignTree.SelectedNode, Xref.Branch, Xref.Major);
                            FunctionLogic.RefreshDrawingsAndFolders(majorNode, Xref.Branch, false);
                            dwgdto = CacheTool.DrawingGet(Xref.ID);
                        }
                        if (dwgdto == null)
                        {
                            continue;
                        }
                        // Each reference call starts with an empty visited set, because every call
                        // here is an outermost call for its thread.
                        FunctionLogic.DownloadDrawingWithXref(ref dwgdto, null);
                    }
                }
            }

            catch (Exception ex)
            {
            }
        }

        //判断文件路径是否位于指定目录内
        private static bool IsPathInsideFolder(string folder, string filePath)
        {
            // Resolves both sides to full paths and requires the file to start with the folder
            // plus a trailing separator, so "..\" segments in a drawing name cannot escape the
            // folder, and a sibling such as "Work2" does not match a base of "Work". A null folder
            // becomes an empty string and resolves against the current directory.
            string baseDir = Path.GetFullPath((folder ?? string.Empty) + "\\").TrimEnd('\\', '/') + Path.DirectorySeparatorChar;
            // Example: folder "C:\P\Work" and file "C:\P\Work\..\x.dwg" resolve to base
            // "C:\P\Work\" and "C:\P\x.dwg", so the check fails.
            string fullPath = Path.GetFullPath(filePath);
            // Comparison ignores case, matching how Windows treats paths, so "c:\p\work\a.dwg"
            // counts as inside "C:\P\Work".
            return fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase);
        }
    }
}
