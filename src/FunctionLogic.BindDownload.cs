/*
 * Moves drawings between the project server and local disk for the project explorer, then hands
 * results to the CAD side. GetHighestFile uses CheckOpenWithNoSave to clear open copies, then
 * ForceDownloadDrawing to write the newest version and swaps the CacheTool record. The
 * bind-download methods build target paths and confine each one with IsPathInFolder. They clear
 * old output through CheckOrDeleteDestDrawingAndXrefsFolder, then download the main file and its
 * references, either as a rebuilt reference folder or as an extracted zip. The history and compare
 * entry points show dialogs and pass two local paths to Command.Compare. Problems mostly end as
 * message boxes or bool results rather than exceptions reaching the caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.Runtime;

using MelleRia.Cad.Common;
using MelleRia.Common.Base;
using MelleRia.Common.Base.DTO;
using MelleRia.Common.Base.Tools;
using MelleRia.Cad.DataInteraction;
using MelleRia.Cad.ResourceDialog;
using Application = ZwSoft.ZwCAD.ApplicationServices.Application;
using Exception = System.Exception;

namespace MelleRia.Cad.PlugIn
{
    public partial class FunctionLogic
    {
        #region "功能函数"

        #region "获取最新版"

        //获取最新版
        public static void GetHighestFile(TreeNode currentNode, ListView currentList)
        {
            // Replaces each checked drawing with the newest server version of the same name and
            // branch, writing it into the selected folder. Any exception ends the whole loop with
            // one failure message, including the bare ones thrown when a path leaves the folder or
            // a download fails. Drawings already processed before that point stay replaced.
            try
            {
                if (currentNode == null || currentList == null)
                    return;
                // The folder DTO from the tree node supplies both the server folder ID for the
                // version lookup and the local directory the file is written to.
                ProjectFolderDTO curFolderDto = currentNode.Tag as ProjectFolderDTO;
                if (currentList.CheckedItems.Count == 0)
                {
                    MessageBox.Show("请选择一条记录！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
                foreach (ListViewItem item in currentList.CheckedItems)
                {
                    DrawingInfoDTO itemDrawingDTO = item.Tag as DrawingInfoDTO;
                    // A null result skips this item silently, with no message to the user.
                    DrawingInfoDTO highestVersionDTO = ServerProjectData.GetHighVersionDrawingInfo(curFolderDto.ID, itemDrawingDTO.Name, itemDrawingDTO.Branch);
                    if (highestVersionDTO == null)
                        continue;

                    //最新版文件下载到当前最新版所在的位置
                    highestVersionDTO.FilePath = (currentNode.Tag as ProjectFolderDTO).StrDirPath + "\\" + highestVersionDTO.Name + ".dwg";
                    // The name comes from the server record, so the built path must stay under the
                    // folder; a name such as ..\x resolves outside it and aborts the run.
                    if (!IsPathInFolder((currentNode.Tag as ProjectFolderDTO).StrDirPath, highestVersionDTO.FilePath))
                        throw new Exception();

                    string strDrawingFilePath = FunctionTools.GetSellaNixLocalPath(highestVersionDTO.FilePath);
                    // Only MAIN branch drawings are checked for an open copy before the overwrite.
                    // With withClose true, an open copy that has no changes is closed here and the
                    // loop goes on without asking.
                    if (highestVersionDTO.Branch == BranchTypes.MAIN)
                    {
                        if (!CheckOpenWithNoSave(strDrawingFilePath, true))
                        {
                            DialogResult reslutDialog = MessageBox.Show("\"" + highestVersionDTO.Name + ".dwg\"当前打开未保存，\r\n确认强制覆盖吗？", "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                            // Cancel returns from the whole method, so the list refresh and the
                            // completion message are skipped even for items already downloaded.
                            if (DialogResult.OK != reslutDialog)
                                return;
                        }
                    }
                    // ForceDownloadDrawing takes its target directory from the FilePath assigned
                    // above, so that assignment must come first.
                    if (!ForceDownloadDrawing(highestVersionDTO))
                        throw new Exception();

                    //清除旧缓存，添加到缓存
                    CacheTool.DrawingDelete(itemDrawingDTO.ID);
                    // The record stored under the checked item's ID is removed first, then the new
                    // version's DTO is added, swapping the cached record for this drawing.
                    CacheTool.DrawingAdd(highestVersionDTO);
                }
                // The list is refreshed once, after all items, through the shared explorer
                // instance.
                PrjExploreHelper.m_prjExplorer.UpdateListView(currentNode);
                MessageBox.Show("获取完成！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            catch (Exception)
            {
                MessageBox.Show("获取最新版失败！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        /// <summary>
        /// 如果未被打开，返回True，如果打开，查看是否有未保存，如果有，返回False，如果无 ，关闭，返回Ture
        /// </summary>
        /// <param name="strDrawingPath">要检查的DWG图纸</param>
        /// <param name="withClose">是否含有关闭图纸的操作（为False时，如果有打开的图纸，先不关闭文档）</param>
        /// <returns></returns>
        internal static bool CheckOpenWithNoSave(string strDrawingPath, bool withClose)
        {
            // Returns true when the file does not exist locally, or when no open document matches
            // it. For an open match, true comes only after it is closed; every other open case,
            // and any exception, gives false.
            try
            {
                if (File.Exists(strDrawingPath))
                {
                    Document doc = CADBase.IsDwgOpen(strDrawingPath);
                    if (doc != null)
                    {
                        // System variables are read from the active document, so the matching
                        // document is activated before DBMOD is queried.
                        if (Application.DocumentManager.MdiActiveDocument != doc)
                            Application.DocumentManager.MdiActiveDocument = doc;
                        string saveSystemVar = Application.GetSystemVariable("DBMOD").ToString();
                        // DBMOD reads 0 when the drawing has no unsaved changes. Example: with "0"
                        // and withClose true, CloseAndSave(doc, false) runs and the method reaches
                        // true. With a nonzero value, or with withClose false, it returns false
                        // and leaves the document open.
                        if (saveSystemVar == "0" && withClose)
                            CADBase.CloseAndSave(doc, false);
                        else
                            return false;
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        //强制更新
        private static bool ForceDownloadDrawing(DrawingInfoDTO drawingDTO)
        {
            // Writes the DTO's file over any local copy and reports success as a bool; exceptions
            // become false. FilePath must already be set, since only its directory part is used.
            try
            {
                // Cutting after the last backslash keeps the trailing separator, e.g.
                // D:\Prj\A1.dwg gives D:\Prj\, so file names can be appended directly.
                string thePath = FunctionTools.GetSellaNixLocalPath(drawingDTO.FilePath.Substring(0, drawingDTO.FilePath.LastIndexOf("\\") + 1));
                if (!Directory.Exists(thePath))
                    Directory.CreateDirectory(thePath);
                String localFilePath;
                // A record whose ID differs from VersionID is saved with its version in the name.
                // For example, A1 version 3 is saved as A1_3.dwg; otherwise the name is A1.dwg.
                if (drawingDTO.ID != drawingDTO.VersionID)
                    localFilePath = (thePath + drawingDTO.Name + "_" + drawingDTO.Version + ".dwg");
                else
                    localFilePath = (thePath + drawingDTO.Name + ".dwg");
                // A name that escapes the directory returns false before any file is touched.
                if (!IsPathInFolder(thePath, localFilePath))
                    return false;
                //检查本地图纸，如果该图纸已打开，则关闭
                if (File.Exists(localFilePath))
                {
                    // An open copy is closed before the delete so the file is released before the
                    // new one is written.
                    Document doc = CADBase.IsDwgOpen(localFilePath);
                    if (doc != null)
                        CADBase.CloseAndSave(doc, true);
                    File.Delete(localFilePath);
                }

                // Success depends only on the download call's result.
                if (ServerProjectData.DownloadDrawingFromUri(drawingDTO.FileID, localFilePath))
                {
                    // For a current-version record on the BRANCH branch, the downloaded Name.dwg
                    // is also copied to Name_Version.dwg. Any open or existing file at that second
                    // path is closed and deleted first, so both names end up with the same
                    // content.
                    if (drawingDTO.ID == drawingDTO.VersionID && drawingDTO.Branch == BranchTypes.BRANCH)
                    {
                        string strRealFilePath = thePath + drawingDTO.Name + "_" + drawingDTO.Version.ToString() + ".dwg";
                        if (File.Exists(strRealFilePath))
                        {
                            Document doc = CADBase.IsDwgOpen(strRealFilePath);
                            if (doc != null)
                                CADBase.CloseAndSave(doc, true);
                            File.Delete(strRealFilePath);
                        }
                        File.Copy(localFilePath, strRealFilePath, true);
                    }
                    return true;
                }
                else
                    return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        //判断路径是否位于指定目录之下
        private static bool IsPathInFolder(string strFolderPath, string strFilePath)
        {
            // The folder is forced to end in exactly one separator before it is normalised. That
            // way D:\Prj accepts D:\Prj\a.dwg but rejects D:\Prj2\a.dwg. GetFullPath also resolves
            // .. segments, so D:\Prj\..\x.dwg becomes D:\x.dwg and fails. The prefix test ignores
            // case, as Windows paths do.
            string strBase = Path.GetFullPath(((strFolderPath ?? string.Empty).TrimEnd('\\') + "\\").Replace('\\', Path.DirectorySeparatorChar));
            return Path.GetFullPath(strFilePath.Replace('\\', Path.DirectorySeparatorChar)).StartsWith(strBase, StringComparison.OrdinalIgnoreCase);
        }

        #endregion

        #region "绑定下载"

        /// <summary>
        /// For each item, writes Name.dwg into destFolderPath. When the drawing has references, it
        /// also fills a Name_引用清单 folder beside it and rewrites the references to point there.
        /// Per-item problems show a message and move on, and an exception ends the run. noHint
        /// silences only the final summary, not the per-item messages.
        /// </summary>
        public static void DesignDTOsBindDownload(System.Collections.IList itemCollection, string destFolderPath, bool noHint = false)
        {
            if (itemCollection == null || itemCollection.Count == 0)
                return;

            StateProgressBar stateBar = new StateProgressBar(BarState.RESULT_DESIGNBIND);
            try
            {
                stateBar.Show();
                // Trailing backslashes are removed so the joins below produce a single separator,
                // e.g. D:\Out\ becomes D:\Out.
                destFolderPath = destFolderPath.TrimEnd(new char[] { '\\' });
                foreach (object o in itemCollection)
                {
                    DrawingInfoDTO srcDesignDTO;
                    // Items may be list rows or tree-list rows that carry the DTO in Tag, or the
                    // DTOs themselves. This lets ShowDrawingHistory pass its checked tree-list
                    // items directly.
                    if (o.GetType() == typeof(System.Windows.Forms.ListViewItem))
                        srcDesignDTO = (o as System.Windows.Forms.ListViewItem).Tag as DrawingInfoDTO;
                    else if (o.GetType() == typeof(TreeListViewItem))
                        srcDesignDTO = (o as TreeListViewItem).Tag as DrawingInfoDTO;
                    else
                        srcDesignDTO = o as DrawingInfoDTO;

                    // A partial DTO is replaced by the full record fetched by ID, which supplies
                    // the FileID and XRefs used below.
                    if (!srcDesignDTO.IsComplete)
                        srcDesignDTO = ServerProjectData.GetFullDrawingInfoFromUri(srcDesignDTO.ID);

                    // The progress marks for each drawing are 10 at the start, 60 after the main
                    // file and 80 after the references.
                    stateBar.ShowProcess(10, srcDesignDTO.Name + ".dwg");
                    // An empty FileID means the record has no stored file, so the item is skipped
                    // with a message.
                    if (string.IsNullOrEmpty(srcDesignDTO.FileID))
                    {
                        MessageBox.Show("图纸\"" + srcDesignDTO.Name + ".dwg\"还未上传，不能下载！", "提示", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                        continue;
                    }
                    string strDrawingPath = destFolderPath + "\\" + srcDesignDTO.Name + ".dwg";
                    string strDrawingXrefFilesPath = destFolderPath + "\\" + srcDesignDTO.Name + "_引用清单";
                    // Both the drawing file and its reference folder are built from the record's
                    // Name, so each must stay under the destination.
                    if (!IsPathInFolder(destFolderPath, strDrawingPath) || !IsPathInFolder(destFolderPath, strDrawingXrefFilesPath))
                    {
                        MessageBox.Show("图纸\"" + srcDesignDTO.Name + ".dwg\"绑定下载失败！", "提示", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                        continue;
                    }
                    // An existing drawing or an existing reference folder triggers the prompt. On
                    // OK, both are removed before the download.
                    if (File.Exists(strDrawingPath) || Directory.Exists(strDrawingXrefFilesPath))
                    {
                        if (MessageBox.Show("图纸\"" + srcDesignDTO.Name + ".dwg\"在选定目录下存在，\r\n点击[确定]进行覆盖，[取消]跳过！", "提示", System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Asterisk) == System.Windows.Forms.DialogResult.Cancel)
                        {
                            continue;
                        }
                        CheckOrDeleteDestDrawingAndXrefsFolder(strDrawingPath, srcDesignDTO.Name, true);
                    }

                    if (!ServerProjectData.DownloadDrawingFromUri(srcDesignDTO.FileID, strDrawingPath))
                    {
                        MessageBox.Show("图纸\"" + srcDesignDTO.Name + ".dwg\"绑定下载失败！", "提示", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                        continue;
                    }

                    stateBar.ShowProcess(60, srcDesignDTO.Name + ".dwg");
                    // The reference folder is created only when XRefs is non-empty. The helper
                    // receives that folder, a fresh dictionary by ref and the progress bar.
                    if (srcDesignDTO.XRefs.Count > 0)
                    {
                        Directory.CreateDirectory(strDrawingXrefFilesPath);

                        Dictionary<string, string> dicXrefProperties = new Dictionary<string, string>();
                        if (!DownloadXrefFilesForResult(srcDesignDTO, srcDesignDTO.Name + "_引用清单", strDrawingXrefFilesPath, ref dicXrefProperties, stateBar))
                        {
                            MessageBox.Show("图纸\"" + srcDesignDTO.Name + ".dwg\"的引用图纸绑定下载失败！", "提示", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                            continue;
                        }
                        // The relative prefix (.\A1_引用清单\ for a drawing named A1) resolves against
                        // the saved drawing's own folder, matching where the references were just
                        // written.
                        stateBar.ShowProcess(80, srcDesignDTO.Name + ".dwg");

                        //存储关系(XrefFullPath需为相对路径)
                        RebuildXrefForBindDownload(srcDesignDTO.XRefs, @".\" + srcDesignDTO.Name + "_引用清单\\", strDrawingPath, srcDesignDTO.Branch, null);
                    }
                }
                stateBar.ShowProcess(100, "已完成");
                if (!noHint)
                    MessageBox.Show("绑定下载操作结束！", "提示", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
            }
            catch (Exception)
            {
                // On any exception the bar jumps to 100 with an interrupted status, and drawings
                // finished earlier remain on disk.
                stateBar.ShowProcess(100, "已中断");
                if (!noHint)
                    MessageBox.Show("绑定下载操作失败！", "提示", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                return;
            }
        }

        /// <summary>
        /// Downloads result drawings into strBindPath as Code.Suffix, each followed by its
        /// reference zip, which is extracted into the same folder. Returns false for a null or
        /// empty list, or when an exception stops the loop. Per-item problems only show a message
        /// and continue, so true does not mean every drawing arrived.
        /// </summary>
        public static bool ResultDTOsBindDownload(List<ResultDrawingDTO> resultDTOs, string strBindPath, bool noHint = false)
        {
            if (resultDTOs == null || resultDTOs.Count == 0)
                return false;

            StateProgressBar stateBar = new StateProgressBar(BarState.RESULT_DESIGNBIND);
            stateBar.ShowProcess(5, "开始下载");
            stateBar.Show();
            strBindPath = strBindPath.TrimEnd(new char[] { '\\' });
            try
            {
                // 90 / Count is integer division, so each step is a whole number. With 4 drawings
                // the step is 22, giving 22, 44, 66 and 88 before the closing 100.
                double dPercent = 90 / resultDTOs.Count;
                int nIndex = 0;
                foreach (ResultDrawingDTO rDrawingDTO in resultDTOs)
                {
                    nIndex++;
                    stateBar.ShowProcess(Convert.ToInt32(dPercent * nIndex), rDrawingDTO.Code + "." + rDrawingDTO.Suffix);
                    if (rDrawingDTO == null)
                        continue;
                    FunctionTools.CreatFolder(strBindPath);
                    string strDrawingPath = strBindPath + "\\" + rDrawingDTO.Code + "." + rDrawingDTO.Suffix;
                    // The reference-folder name comes from the zip's file ID: the text after the
                    // first underscore, with the _引用清单.zip ending removed. For example,
                    // x_A1_引用清单.zip gives A1. With no underscore, IndexOf returns -1 and the whole
                    // ID is kept; with no ID, the record's Name is used.
                    string strDrawingName = rDrawingDTO.XrefsFileID;
                    if (!string.IsNullOrEmpty(strDrawingName))
                        strDrawingName = strDrawingName.Substring(strDrawingName.IndexOf('_') + 1).Replace("_引用清单.zip", "");
                    else
                        strDrawingName = rDrawingDTO.Name;
                    // Both the drawing path and the zip path are checked against strBindPath
                    // before anything is deleted or written.
                    if (!IsPathInFolder(strBindPath, strDrawingPath) || !IsPathInFolder(strBindPath, strBindPath + "\\" + strDrawingName + "_引用清单.zip"))
                    {
                        MessageBox.Show("图纸\"" + rDrawingDTO.Name + ".dwg\"从服务器下载失败！", "提示", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                        continue;
                    }
                    // An existing drawing or reference folder under this name is deleted without
                    // asking, unlike the design download.
                    if (CheckOrDeleteDestDrawingAndXrefsFolder(strDrawingPath, strDrawingName, false))
                    {
                        CheckOrDeleteDestDrawingAndXrefsFolder(strDrawingPath, strDrawingName, true);
                    }
                    if (string.IsNullOrEmpty(rDrawingDTO.MainFileID))
                    {
                        MessageBox.Show(rDrawingDTO.Code + "文件服务器不存在！", "提示", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                        continue;
                    }
                    // Success is judged by the file appearing on disk, not by the download call's
                    // return value.
                    ServerProjectData.DownloadFile(rDrawingDTO.MainFileID, strDrawingPath);
                    if (!File.Exists(strDrawingPath))
                    {
                        MessageBox.Show("图纸\"" + rDrawingDTO.Name + ".dwg\"从服务器下载失败！", "提示", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                        continue;
                    }
                    // A drawing without a reference zip is complete once its main file is written.
                    if (string.IsNullOrEmpty(rDrawingDTO.XrefsFileID))
                        continue;

                    stateBar.ShowProcess(Convert.ToInt32(dPercent * nIndex), rDrawingDTO.Code + ".dwg 的引用图纸");
                    string strDrawingXrefFilesPath = strBindPath + "\\" + strDrawingName + "_引用清单.zip";
                    // A leftover zip of the same name is removed first, so the existence check
                    // after the download reflects this download.
                    if (File.Exists(strDrawingXrefFilesPath))
                        File.Delete(strDrawingXrefFilesPath);
                    ServerProjectData.DownloadFile(rDrawingDTO.XrefsFileID, strDrawingXrefFilesPath);
                    if (!File.Exists(strDrawingXrefFilesPath))
                    {
                        MessageBox.Show("图纸\"" + rDrawingDTO.Code + ".dwg\"引用清单压缩包从服务器下载失败！", "提示", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                        continue;
                    }
                    // The zip is extracted into strBindPath itself. Extraction errors are ignored,
                    // and the zip is deleted whether or not extraction succeeded.
                    try
                    {
                        ZipFile.ZipToFolder(strDrawingXrefFilesPath, strBindPath);
                    }
                    catch (Exception)
                    {
                    }
                    if (File.Exists(strDrawingXrefFilesPath))
                        File.Delete(strDrawingXrefFilesPath);
                }
                stateBar.ShowProcess(100, "已完成");
                if (!noHint)
                    MessageBox.Show("绑定下载操作结束！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                return true;
            }
            catch (Exception)
            {
                // An exception ends the loop at once; items already written stay in place.
                stateBar.ShowProcess(100, "失败");
                if (!noHint)
                    MessageBox.Show("绑定下载操作终止！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }
        }

        /// <summary>
        /// 选择结果版图纸绑定下载
        /// </summary>
        /// <param name="resultDTOs">结果版图纸列表</param>
        /// <param name="strBindPath">保存路径</param>
        /// <param name="noHint">标记是否提示</param>
        /// <param name="bDownloadVers">是否下载为图名_修订版本号.suffix的本地文件名</param>
        /// <returns></returns>
        public static bool ResultDTOsBindDownloadNew(List<ResultDrawingDTO> resultDTOs, string strBindPath, bool noHint = false, bool bDownloadVers = false)
        {
            // Follows the same flow as ResultDTOsBindDownload except for the target file name.
            // With bDownloadVers, the drawing is saved as Code_Version.Suffix; for example, P01
            // version 2 with suffix dwg becomes P01_2.dwg.
            if (resultDTOs == null || resultDTOs.Count == 0)
                return false;

            StateProgressBar stateBar = new StateProgressBar(BarState.RESULT_DESIGNBIND);
            stateBar.ShowProcess(5, "开始下载");
            stateBar.Show();
            strBindPath = strBindPath.TrimEnd(new char[] { '\\' });
            try
            {
                // As in the other method, 90 / Count truncates: 3 drawings give a step of 30, so
                // the bar shows 30, 60 and 90 before 100.
                double dPercent = 90 / resultDTOs.Count;
                int nIndex = 0;
                foreach (ResultDrawingDTO rDrawingDTO in resultDTOs)
                {
                    nIndex++;
                    stateBar.ShowProcess(Convert.ToInt32(dPercent * nIndex), rDrawingDTO.Code + "." + rDrawingDTO.Suffix);
                    if (rDrawingDTO == null)
                        continue;
                    FunctionTools.CreatFolder(strBindPath);
                    string strDrawingPath = string.Empty;
                    if (bDownloadVers)
                    {
                        strDrawingPath = strBindPath + "\\" + rDrawingDTO.Code + "_" + rDrawingDTO.Version + "." + rDrawingDTO.Suffix;
                    }
                    else 
                        strDrawingPath = strBindPath + "\\" + rDrawingDTO.Code + "." + rDrawingDTO.Suffix;
                    // The reference-folder name never includes the version, even when
                    // bDownloadVers is set.
                    string strDrawingName = rDrawingDTO.XrefsFileID;
                    if (!string.IsNullOrEmpty(strDrawingName))
                        strDrawingName = strDrawingName.Substring(strDrawingName.IndexOf('_') + 1).Replace("_引用清单.zip", "");
                    else
                        strDrawingName = rDrawingDTO.Name;
                    if (!IsPathInFolder(strBindPath, strDrawingPath) || !IsPathInFolder(strBindPath, strBindPath + "\\" + strDrawingName + "_引用清单.zip"))
                    {
                        MessageBox.Show("图纸\"" + rDrawingDTO.Name + ".dwg\"从服务器下载失败！", "提示", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                        continue;
                    }
                    // The existence check takes the reference folder from strDrawingPath's
                    // directory, which is strBindPath, plus strDrawingName.
                    if (CheckOrDeleteDestDrawingAndXrefsFolder(strDrawingPath, strDrawingName, false))
                    {
                        CheckOrDeleteDestDrawingAndXrefsFolder(strDrawingPath, strDrawingName, true);
                    }
                    if (string.IsNullOrEmpty(rDrawingDTO.MainFileID))
                    {
                        MessageBox.Show(rDrawingDTO.Code + "文件服务器不存在！", "提示", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                        continue;
                    }
                    // As in the other method, success is read from the file's presence on disk.
                    ServerProjectData.DownloadFile(rDrawingDTO.MainFileID, strDrawingPath);
                    if (!File.Exists(strDrawingPath))
                    {
                        MessageBox.Show("图纸\"" + rDrawingDTO.Name + ".dwg\"从服务器下载失败！", "提示", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                        continue;
                    }
                    if (string.IsNullOrEmpty(rDrawingDTO.XrefsFileID))
                        continue;

                    stateBar.ShowProcess(Convert.ToInt32(dPercent * nIndex), rDrawingDTO.Code + ".dwg 的引用图纸");
                    string strDrawingXrefFilesPath = strBindPath + "\\" + strDrawingName + "_引用清单.zip";
                    if (File.Exists(strDrawingXrefFilesPath))
                        File.Delete(strDrawingXrefFilesPath);
                    ServerProjectData.DownloadFile(rDrawingDTO.XrefsFileID, strDrawingXrefFilesPath);
                    if (!File.Exists(strDrawingXrefFilesPath))
                    {
                        MessageBox.Show("图纸\"" + rDrawingDTO.Code + ".dwg\"引用清单压缩包从服务器下载失败！", "提示", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                        continue;
                    }
                    // Extraction errors are swallowed, and the zip is removed afterwards whenever
                    // it is present.
                    try
                    {
                        ZipFile.ZipToFolder(strDrawingXrefFilesPath, strBindPath);
                    }
                    catch (Exception)
                    {
                    }
                    if (File.Exists(strDrawingXrefFilesPath))
                        File.Delete(strDrawingXrefFilesPath);
                }
                stateBar.ShowProcess(100, "已完成");
                if (!noHint)
                    MessageBox.Show("绑定下载操作结束！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                return true;
            }
            catch (Exception)
            {
                // Items completed before the exception remain on disk.
                stateBar.ShowProcess(100, "失败");
                if (!noHint)
                    MessageBox.Show("绑定下载操作终止！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }
        }

        /// <summary>
        /// Downloads one result drawing as Code_Version.Suffix into strFoloderPath, plus its
        /// reference zip extracted there. Any failure ends in the one generic message and false,
        /// including a failed path check and the zip-download exception, whose text is never shown.
        /// Unlike the batch methods, there is no noHint switch.
        /// </summary>
        public static bool ResultDTOsDownloadVersion(ResultDrawingDTO curDTO, string strFoloderPath)
        {
            StateProgressBar stateBar = new StateProgressBar(BarState.RESULT_DESIGNBIND);
            stateBar.ShowProcess(5, "开始下载");
            stateBar.Show();
            try
            {
                FunctionTools.CreatFolder(strFoloderPath);
                // For example, Code P01, Version 2 and Suffix dwg give P01_2.dwg; the same string
                // is what the progress bar shows.
                string strDrawingPath = strFoloderPath + "\\" + curDTO.Code + "_" + curDTO.Version + "." + curDTO.Suffix;
                if (!IsPathInFolder(strFoloderPath, strDrawingPath))
                    throw new Exception();
                stateBar.ShowProcess(50, curDTO.Code + "_" + curDTO.Version + "." + curDTO.Suffix);

                // A false result from the main download or the reference zip download below
                // turns into failure.
                if (!ServerProjectData.DownloadFile(curDTO.MainFileID, strDrawingPath))
                    throw new Exception();
                if (!string.IsNullOrEmpty(curDTO.XrefsFileID))
                {
                    stateBar.ShowProcess(60, curDTO.Code + "_" + curDTO.Version + ".dwg 的引用图纸");

                    // Here the zip is named from the full XrefsFileID plus the _引用清单.zip ending,
                    // not from the stripped name the batch methods use.
                    string strDrawingXrefFilesPath = strFoloderPath + "\\" + curDTO.XrefsFileID + "_引用清单.zip";
                    if (!IsPathInFolder(strFoloderPath, strDrawingXrefFilesPath))
                        throw new Exception();
                    if (File.Exists(strDrawingXrefFilesPath))
                        File.Delete(strDrawingXrefFilesPath);

                    if (!ServerProjectData.DownloadFile(curDTO.XrefsFileID, strDrawingXrefFilesPath))
                    {
                        throw new Exception("图纸\"" + curDTO.Code + "_" + curDTO.Version + ".dwg\"引用清单压缩包从服务器下载失败！");
                    }
                    // Extraction errors are ignored, and the zip is deleted afterwards if it is
                    // present.
                    try
                    {
                        ZipFile.ZipToFolder(strDrawingXrefFilesPath, strFoloderPath);
                    }
                    catch (Exception)
                    {
                    }
                    if (File.Exists(strDrawingXrefFilesPath))
                        File.Delete(strDrawingXrefFilesPath);
                }
                stateBar.ShowProcess(100, "已完成");
                return true;
            }
            catch (Exception)
            {
                stateBar.ShowProcess(100, "失败");
                MessageBox.Show("下载操作终止！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }
        }

        #endregion

        #region "绑定下载(再引用)"

        /// <summary>
        /// 检查与删除下载的底图和引用清单文件
        /// </summary>
        /// <param name="strDrawingPath">底图文件</param>
        /// <param name="strDrawingName">图纸名称（用于定位引用清单文件夹）</param>
        /// <param name="isDelete">是否删除标志位</param>
        /// <returns>isDelete为FALSE时，文件存在返回TRUE，isDelete为TRUE返回删除成功与否</returns>
        public static bool CheckOrDeleteDestDrawingAndXrefsFolder(string strDrawingPath, string strDrawingName, bool isDelete)
        {
            // The reference folder sits beside the drawing: D:\Out\A1.dwg with the name A1 gives
            // D:\Out\A1_引用清单. If the path has no backslash, the prefix is empty and the folder
            // name is relative to the working directory.
            string strDrawingFoder = strDrawingPath.Substring(0, strDrawingPath.LastIndexOf("\\") + 1) + strDrawingName + "_引用清单";
            bool bFile = false;
            bool bFolder = false;
            if (File.Exists(strDrawingPath))
            {
                bFile = true;
            }
            if (System.IO.Directory.Exists(strDrawingFoder))
            {
                bFolder = true;
            }

            // Check mode reports whether either the file or the folder exists.
            if (isDelete == false)
            {
                return (bFile || bFolder);
            }
            else
            {
                // Delete mode removes the file, then the folder with all its contents. The first
                // failure shows its message and returns false, so a failed file delete leaves the
                // folder untouched. Items that are already missing count as success.
                try
                {
                    if (File.Exists(strDrawingPath))
                    {
                        File.Delete(strDrawingPath);
                    }
                }
                catch (Exception ex)
                {
                    System.Windows.Forms.MessageBox.Show("删除失败:" + ex.Message);
                    return false;
                }
                try
                {
                    if (System.IO.Directory.Exists(strDrawingFoder))
                    {
                        System.IO.Directory.Delete(strDrawingFoder, true);
                    }
                }
                catch (Exception ex)
                {
                    System.Windows.Forms.MessageBox.Show("删除引用清单失败:" + ex.Message);
                    return false;
                }
                return true;
            }
        }
        #endregion

        #region "比对"

        /// <summary>
        /// 与历史版本比对
        /// </summary>
        /// <param name="currentNode"></param>
        /// <param name="currentList"></param>
        public static void CompareWithHistory(TreeNode currentNode, ListView currentList)
        {
            // Compares the checked drawing's local copy with a version chosen in DrawingCompare.
            // Exactly one item must be checked. Any exception is swallowed without a message.
            try
            {
                if (currentNode == null || currentList == null)
                    return;
                //当前只允许单个比对
                if (currentList.CheckedItems.Count != 1)
                {
                    MessageBox.Show("请选择一条记录！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
                ListViewItem checkItem = currentList.CheckedItems[0];
                // The old-side path comes from the cached record looked up by ID, not from the
                // list item's DTO; a missing cache entry stops the comparison.
                DrawingInfoDTO historyDTO = MelleRia.Common.Base.Tools.CacheTool.DrawingGet((checkItem.Tag as DrawingInfoDTO).ID);
                if (null == historyDTO)
                {
                    MessageBox.Show("图纸异常，图纸记录不存在！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
                string strOldDrawingPath = FunctionTools.GetSellaNixLocalPath(historyDTO.FilePath);

                List<DrawingInfoDTO> lsdiDTOs = null;
                if (checkItem != null)
                {
                    // The server's history list for the same ID is what the selection dialog is
                    // given.
                    lsdiDTOs = ServerProjectData.GetHistoryVersionDrawingInfoList((checkItem.Tag as DrawingInfoDTO).ID);
                }
                DrawingCompare compareByVersion = new DrawingCompare(checkItem, currentNode, lsdiDTOs);
                compareByVersion.ShowDialog();
                if (compareByVersion.DialogResult == DialogResult.OK)
                {
                    //对比图纸
                    if (!File.Exists(strOldDrawingPath))//本地
                    {
                        MessageBox.Show("本地图纸不存在，无法比对！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return;
                    }
                    // The new-side path is read from SelectDrawing before the download call, which
                    // receives that field by ref; the file must exist once the call returns.
                    string strNewDrawingPath = FunctionTools.GetSellaNixLocalPath(compareByVersion.SelectDrawing.FilePath);
                    DownloadVersionDrawingWithXref(ref compareByVersion.SelectDrawing);
                    if (!File.Exists(strNewDrawingPath))
                    {
                        MessageBox.Show("比对图纸异常，无法比对！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return;
                    }
                    // Command.Compare is only reached with an active document, so a new drawing is
                    // created when none is open, and the palette is hidden first.
                    Document doc = Application.DocumentManager.MdiActiveDocument;
                    if (doc == null)
                    {
                        doc = CADBase.NewDwg();
                    }
                    //隐藏浮动面板
                    if (PrjExploreHelper.m_paletteset.Visible)
                    {
                        PrjExploreHelper.PaletteSwitch(false);
                    }
                    Command.Compare(strOldDrawingPath, strNewDrawingPath);
                }
            }
            catch (Exception) { }
        }
        #endregion

        #region "查看历史版本"

        /// <summary>
        /// 查看文件历史版本
        /// </summary>
        /// <param name="currentNode"></param>
        /// <param name="currentItem"></param>
        public static void ShowDrawingHistory(TreeNode currentNode, ListViewItem currentItem)
        {
            // Opens the history form for the item's drawing and wires its buttons; every handler
            // runs while ShowDialog, at the end, blocks. An empty history throws an exception that
            // the outer empty handler catches, so the form is not shown and no message appears.
            try
            {
                if (currentNode == null || currentItem == null)
                    return;
                List<DrawingInfoDTO> drawingLists = ServerProjectData.GetHistoryVersionDrawingInfoList((currentItem.Tag as DrawingInfoDTO).ID);
                if (drawingLists == null || drawingLists.Count == 0)
                {
                    throw new Exception("未查询到历史版本！");
                }
                BranchTypes curSelectBranch = PrjExplorer.GetCurBranchTypes(currentNode);
                string curPath = (currentNode.Tag as ProjectFolderDTO).StrDirPath;
                HistoryVersion historyVersionForm = new HistoryVersion(curSelectBranch, curPath, drawingLists);
                historyVersionForm.HistoryTreeListView.DoubleClick += (sender1, e1) =>
                {
                    // Double-click and View both open exactly one checked version; View also
                    // reports when the count is not one.
                    if (historyVersionForm.HistoryTreeListView.CheckedItems.Length == 1)
                    {
                        ListViewItem viewItem = historyVersionForm.HistoryTreeListView.CheckedItems[0];
                        OpenDrawing(viewItem, false, true, true, false);
                    }
                };

                //查看
                historyVersionForm.Btn_View.Click += (sender2, e2) =>
                {
                    if (historyVersionForm.HistoryTreeListView.CheckedItems.Length == 1)
                    {
                        ListViewItem viewItem = historyVersionForm.HistoryTreeListView.CheckedItems[0];
                        OpenDrawing(viewItem, false, true, true, false);
                    }
                    else
                    {
                        MessageBox.Show("请选择一条记录！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                };
                //绑定下载
                historyVersionForm.Btn_BindDownload.Click += (sende3r, e3) =>
                {
                    if (historyVersionForm.HistoryTreeListView.CheckedItems.Length == 0)
                    {
                        MessageBox.Show("选择图纸为空！请确认！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return;
                    }
                    // A cancelled folder dialog leaves without downloading. Otherwise, the checked
                    // tree-list items go straight to DesignDTOsBindDownload, which reads each DTO
                    // from its Tag.
                    string strBindFolderPath = null;
                    FolderDialog openFolder = new FolderDialog();
                    if (openFolder.DisplayDialog() == DialogResult.OK)
                        strBindFolderPath = openFolder.Path.ToString();
                    else
                        return;

                    DesignDTOsBindDownload(historyVersionForm.HistoryTreeListView.CheckedItems, strBindFolderPath, false);
                };

                historyVersionForm.Btn_Compare.Click += (sende3r, e3) =>
                {
                    try
                    {
                        // Exactly two checked versions are required. The first checked item's
                        // local path becomes Command.Compare's first argument and the second
                        // item's path its second.
                        TreeListViewItem[] tlvItems = historyVersionForm.HistoryTreeListView.CheckedItems;
                        if (tlvItems.Length == 2)
                        {
                            DrawingInfoDTO curDrawingVer = (tlvItems[0] as ListViewItem).Tag as DrawingInfoDTO;
                            DrawingInfoDTO oldDrawingVer = (tlvItems[1] as ListViewItem).Tag as DrawingInfoDTO;
                            string OldFilePath = FunctionTools.GetSellaNixLocalPath(curDrawingVer.FilePath);
                            string NewFilePath = FunctionTools.GetSellaNixLocalPath(oldDrawingVer.FilePath);

                            // Both versions are downloaded with their references and the form is
                            // closed before comparing. If either local file is still missing,
                            // nothing further happens.
                            DownloadVersionDrawingWithXref(ref curDrawingVer);
                            DownloadVersionDrawingWithXref(ref oldDrawingVer);
                            historyVersionForm.Close();
                            if (File.Exists(OldFilePath) && File.Exists(NewFilePath))
                            {
                                Document doc = Application.DocumentManager.MdiActiveDocument;
                                if (doc == null)
                                    doc = CADBase.NewDwg();
                                if (PrjExploreHelper.m_paletteset.Visible)
                                    PrjExploreHelper.PaletteSwitch(false);
                                Command.Compare(OldFilePath, NewFilePath);
                            }
                        }
                        else
                        {
                            MessageBox.Show("请仅选择两张图纸！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            return;
                        }
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                };

                // Blocks until the form closes; the Compare handler closes the form itself after
                // its downloads.
                historyVersionForm.ShowDialog();
            }
            catch (Exception) { }
        }
        #endregion

        #endregion
    }
}
