/*
 * Imports a folder of DWG drawings into the selected server folder node, and deletes or renames
 * drawings checked in a list view. The import makes two passes over the folder: the first rejects
 * the whole batch if any drawing is badly named or already registered, and the second copies each
 * file into the local design area, handles its external references and missing fonts, and records
 * its name. A final pass registers and uploads every recorded file and adds it to CacheTool.
 * CreateDesignAreaFile registers a single file and shows it through AddItemToDesignAndPersonLV.
 * Deleting and renaming update the local file, the server record and the cache together, and
 * prompt the user when a drawing is open in the CAD editor.
 */
using MelleRia.Cad.Common;
using MelleRia.Cad.DataInteraction;
using MelleRia.Cad.ResourceDialog;
using MelleRia.Common.Base.Controls;
using MelleRia.Common.Base.DTO;
using MelleRia.Common.Base.Tools;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace MelleRia.Cad.PlugIn
{
    public partial class FunctionLogic
    {
        /// <summary>
        /// Runs the folder import for currentNode, whose Tag must be a ProjectFolderDTO. Any
        /// exception ends the whole import and shows the interrupted state on the progress bar;
        /// this includes the bare exceptions thrown after a rejection message. Nothing here removes
        /// files that were already copied or uploaded before that point. The progress bar is split
        /// into three bands: 0-20 for validation, 20-50 for local copying and 50-100 for server
        /// registration.
        /// </summary>
        public static void NewImportFolderDwgFiles(TreeNode currentNode)
        {
            StateProgressBar progrees = new StateProgressBar(BarState.IMPORT);
            try
            {
                Common.FolderDialog folderDialog = new Common.FolderDialog();
                if (folderDialog.DisplayDialog() == DialogResult.OK)
                {
                    String folderName = folderDialog.Path;

                    // directoryDTO is the target folder. mjDTO stays an empty DTO until the tree
                    // walk in phase two meets a 专业目录 ancestor, and its Code becomes the prefix of
                    // every generated drawing code.
                    ProjectFolderDTO directoryDTO = currentNode.Tag as ProjectFolderDTO;
                    ProjectFolderDTO mjDTO = new ProjectFolderDTO();
                    System.IO.DirectoryInfo folder = new DirectoryInfo(folderName);
                    progrees.Show();
                    //①判断是否有符合名称格式的文件存在，有则提示，并退出，
                    int percentTmp = 20 / (folder.GetFiles().Length);
                    int i = 1;
                    // The step above divides 20 by the count of all files in the folder, not only
                    // DWGs, using integer division: with 7 files it is 20 / 7 = 2, giving 2, 4, 6
                    // and so on. With an empty folder the division throws DivideByZeroException
                    // before this loop starts, and the outer catch handles it.
                    foreach (System.IO.FileInfo fileInfo in folder.GetFiles("*.dwg"))
                    {
                        string curName = Path.GetFileNameWithoutExtension(fileInfo.Name);
                        progrees.ShowProcess(percentTmp * i, fileInfo.Name, null);
                        i++;
                        // A name that fails CheckInValidFileName, or that the cache already holds
                        // for the target folder, aborts the batch before any file is copied. This
                        // pass is therefore all-or-nothing.
                        if (FunctionTools.CheckInValidFileName(curName))
                        {
                            MessageBox.Show("图纸\"" + curName + ".dwg\"存在[_数字.dwg]非法格式，\r\n无法导入，导入已撤销！", "信息",
                                MessageBoxButtons.OK, MessageBoxIcon.Information);
                            throw new Exception();
                        }

                        if (CacheTool.DrawingGetByDrawingName(directoryDTO.ID, curName) != null)
                        {
                            MessageBox.Show("图纸\"" + curName + ".dwg\"服务器已存在，\r\n无法导入，导入已撤销！", "信息",
                                MessageBoxButtons.OK, MessageBoxIcon.Information);
                            throw new Exception();
                        }
                    }

                    // Same scheme for the 20-50 band: 30 divided by the total file count per file,
                    // offset by 20.
                    percentTmp = 30 / (folder.GetFiles().Length);
                    i = 1;
                    // Collects the names of files that finished local processing; only these names
                    // reach the server phase.
                    List<string> mIMPColection = new List<string>();
                    FunctionTools.CreatFolder(directoryDTO.StrDirPath, false);

                    foreach (System.IO.FileInfo fileInfo in folder.GetFiles("*.dwg"))
                    {
                        progrees.ShowProcess(percentTmp * i + 20, fileInfo.Name, null);
                        i++;

                        // strDesignPath is this file's location in the design area under the
                        // target folder. Phase two uploads from the path that GetCoDesginLocalPath
                        // builds from the same folder and file name.
                        string strDesignPath = FunctionTools.GetCoDesginLocalPath(directoryDTO.StrDirPath + "\\" + fileInfo.Name);
                        Dictionary<ZwSoft.ZwCAD.DatabaseServices.Handle, String> handleDicCache;

                        // When CheckOpenWithNoSave reports false, the user can skip just this
                        // file, which is then never added to mIMPColection, or cancel, which
                        // throws and ends the import. The progress bar is hidden while each prompt
                        // is up and shown again afterwards.
                        if (!CheckOpenWithNoSave(fileInfo.FullName, true))
                        {
                            progrees.Hide();
                            DialogResult dlgr = MessageBox.Show(fileInfo.FullName + "可能在打开中，请检查后手动关闭！，点击[确定]继续，[取消]中断操作！", "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.Information);
                            if (DialogResult.OK == dlgr)
                            {
                                progrees.Show();
                                continue;
                            }
                            throw new Exception("中断");
                        }
                        //复制到设计区
                        File.Copy(fileInfo.FullName, strDesignPath, true);

                        //建立Xref清单转存目录
                        handleDicCache = new Dictionary<ZwSoft.ZwCAD.DatabaseServices.Handle, string>();
                        // Fills handleDicCache from the source file, not the design copy. Keys are
                        // reference handles; values are the referenced file paths that are copied
                        // and rewritten below.
                        CADBase.GetAllXrefPaths(fileInfo.FullName, ref handleDicCache);
                        if (handleDicCache.Count > 0)
                        {
                            progrees.Hide();
                            DialogResult dltmpr = MessageBox.Show("图纸<" + Path.GetFileNameWithoutExtension(fileInfo.FullName) + ">发现外部参照，是否在设计区建立图纸的引用目录并复制参照文件？", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk);
                            if (dltmpr == DialogResult.Yes)
                            {
                                // Example: a design copy at ...\A\plan.dwg gives the folder
                                // ...\A\plan_引用清单. Each referenced file is copied there under its
                                // own file name, and a later reference with the same name
                                // overwrites the earlier copy.
                                String newfoldername = Path.GetFileNameWithoutExtension(strDesignPath) + "_引用清单";
                                String strXrefDir = Path.GetDirectoryName(strDesignPath) + "\\" + newfoldername;
                                FunctionTools.CreatFolder(strXrefDir);

                                List<String> XrefdwgCol = new List<String>();
                                foreach (KeyValuePair<ZwSoft.ZwCAD.DatabaseServices.Handle, String> kv in handleDicCache)
                                {
                                    string strNewPath = (strXrefDir + "\\" + System.IO.Path.GetFileName(kv.Value));
                                    File.Copy(kv.Value, strNewPath, true);
                                    // Only copies with a .dwg extension are kept, because these
                                    // are the files whose own reference paths are rewritten below.
                                    if (Path.GetExtension(strNewPath).ToUpper() == ".DWG")
                                    {
                                        XrefdwgCol.Add(strNewPath);
                                    }
                                }
                                string strExt = Path.GetExtension(fileInfo.FullName);
                                // The design copy's references are pointed at the new subfolder.
                                // Each copied referenced DWG is then rewritten with an empty
                                // folder name, using the same handle map for every call. These
                                // calls run only when the source extension is .dwg, ignoring case.
                                if (String.Compare(strExt.ToUpper(), ".DWG") == 0)
                                {
                                    //执行设置目录，需要调整外部引用的相对路径，
                                    CADBase.SetAllXrefPaths(strDesignPath, newfoldername, handleDicCache, true);
                                }
                                foreach (string strTmpPath in XrefdwgCol)
                                {
                                    CADBase.SetAllXrefPaths(strTmpPath, String.Empty, handleDicCache, true);
                                }
                            }
                            else
                            {
                                // When the user declines, nothing is copied. References are
                                // rewritten with the last argument false, and the referenced DWGs
                                // passed in are the originals at their source paths.
                                List<String> XrefdwgCol = new List<String>();
                                foreach (KeyValuePair<ZwSoft.ZwCAD.DatabaseServices.Handle, String> kv in handleDicCache)
                                {
                                    if (Path.GetExtension(kv.Value).ToUpper() == ".DWG")
                                    {
                                        XrefdwgCol.Add(kv.Value);
                                    }
                                }
                                string strExt = Path.GetExtension(fileInfo.FullName);
                                if (String.Compare(strExt.ToUpper(), ".DWG") == 0)
                                {
                                    CADBase.SetAllXrefPaths(strDesignPath, String.Empty, handleDicCache, false);
                                }
                                //执行设置目录，需要调整外部引用的相对路径，
                                foreach (string strTmpPath in XrefdwgCol)
                                {
                                    CADBase.SetAllXrefPaths(strTmpPath, String.Empty, handleDicCache, false);
                                }
                            }

                            progrees.Show();
                        }
                        // Fonts are checked on the design copy, so ReplaceFont changes only that
                        // copy. Declining leaves the copy untouched, and the file is still
                        // recorded for upload.
                        CheckReplaceFonts checkFonts = new CheckReplaceFonts(strDesignPath);
                        if (!(checkFonts.CheckFont()))
                        {
                            progrees.Hide();
                            DialogResult dltmpr = MessageBox.Show("图纸<" + Path.GetFileNameWithoutExtension(strDesignPath) + ">发现字形文件不存在，是否使用默认字体替换？", "替换提示", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk);
                            if (dltmpr == DialogResult.Yes)
                            {
                                checkFonts.ReplaceFont();
                            }
                            progrees.Show();
                        }
                        // Stored as the file name with its extension; phase two rebuilds the full
                        // path from the target folder.
                        mIMPColection.Add(fileInfo.Name);
                    }


                    //第二阶段，写入数据库
                    percentTmp = 50 / mIMPColection.Count;
                    // Database phase: the step is 50 divided by the recorded count, offset by 50.
                    // If every file was skipped in phase one, the count is zero and the division
                    // throws into the outer catch.
                    i = 1;
                    foreach (String strFileName in mIMPColection)
                    {
                        string curName = Path.GetFileNameWithoutExtension(strFileName);
                        progrees.ShowProcess(percentTmp * i + 50, strFileName, null);
                        i++;

                        DrawingInfoDTO newDTO = new DrawingInfoDTO();
                        // Walks from the node up to the root to fill the drawing's folder, major
                        // and project fields. A root node (Level 0) shows a message and aborts the
                        // import.
                        if (currentNode.Level != 0)
                        {
                            TreeNode tmp = currentNode;
                            while (tmp != null)
                            {
                                ProjectFolderDTO project = tmp.Tag as ProjectFolderDTO;

                                // Because the walk goes upward, the nearest 工作区目录 sets
                                // SelfFolderID, and later matches are ignored once it is set.
                                // 项目树节点 overwrites PrjNodeID every time it is met, so it takes
                                // precedence over 项目节点, which only fills an empty value.
                                switch (project.NodeType)
                                {
                                    case NodeTypes.工作区目录:
                                        {
                                            if (newDTO.SelfFolderID == null)
                                                newDTO.SelfFolderID = project.ID;
                                            break;
                                        }
                                    case NodeTypes.专业目录:
                                        {
                                            //专业ID，
                                            mjDTO = project;
                                            // mjDTO is kept for code generation. With several 专业目录
                                            // ancestors, the highest one wins, since each one
                                            // overwrites the fields.
                                            newDTO.PrjID = project.PrjID;
                                            newDTO.Major = project.Name;
                                            newDTO.MajorID = project.ID;
                                            newDTO.MajorCode = project.Code;
                                            break;
                                        }
                                    case NodeTypes.专业目录集合:
                                        {
                                            // Any 专业目录集合 ancestor marks the drawing as 自建.
                                            newDTO.Branch = BranchTypes.自建;
                                            break;
                                        }
                                    case NodeTypes.项目树节点:
                                        {
                                            newDTO.PrjNodeID = project.ID;
                                            break;
                                        }
                                    case NodeTypes.项目节点:
                                        {
                                            if (String.IsNullOrEmpty(newDTO.PrjNodeID))
                                                newDTO.PrjNodeID = project.ID;
                                            break;
                                        }
                                }
                                tmp = tmp.Parent;
                            }
                        }
                        else
                        {
                            MessageBox.Show("专业记录不存在！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            throw new Exception();
                        }
                        // Folder-relative path as the cache and server see it, e.g. StrDirPath +
                        // "\\plan.dwg".
                        string filePath = directoryDTO.StrDirPath + "\\" + curName + ".dwg";

                        #region 自动编码
                        int tmpoutput = 0;
                        // Next code: take the last '-' segment of the code returned by
                        // DrawingGetByIMPCode, strip leading zeros, parse it, add one and pad to
                        // three digits. Example: "ST-IMP-007" gives "007", then 7, then 8, so the
                        // new code is mjDTO.Code + "-IMP-008". With no earlier drawing the count
                        // starts at 0, giving "-IMP-001"; a value of 1000 is written unpadded. The
                        // lookup repeats for each file, after the previous file's DrawingAdd.
                        DrawingInfoDTO lastDTO = CacheTool.DrawingGetByIMPCode(mjDTO);
                        if (lastDTO != null)
                        {
                            string curCode = lastDTO.Code;
                            tmpoutput = Int32.Parse(curCode.Split('-')[curCode.Split('-').Length - 1].TrimStart('0'));
                        }
                        tmpoutput = tmpoutput + 1;
                        newDTO.Name = curName;
                        newDTO.Version = 1;
                        newDTO.Code = mjDTO.Code + "-IMP-" + tmpoutput.ToString().PadLeft(3, '0');
                        newDTO.FilePath = filePath;

                        #endregion

                       
                        // Registration and upload are separate server calls, and a null from
                        // either lets the user skip the file or cancel the import. A file skipped
                        // after registration is not added to the cache, and nothing here removes
                        // the server record already created.
                        newDTO = ServerProjectData.NewDrawingInfoToUri(directoryDTO.ID, newDTO);

                        if (newDTO == null)
                        {
                            DialogResult dlgr = MessageBox.Show("图纸\"" + curName + ".dwg\"导入失败，点击[确定]继续，[取消]中断操作！", "提示",
                                 MessageBoxButtons.OKCancel, MessageBoxIcon.Information);
                            if (DialogResult.OK == dlgr)
                            {
                                continue;
                            }
                            throw new Exception();
                        }
                        // Uploads the design-area copy resolved from filePath, i.e. the file
                        // written in phase one.
                        newDTO = ServerProjectData.UploadDrawingInfoToUri(newDTO.ID, FunctionTools.GetCoDesginLocalPath(filePath));

                        if (newDTO == null)
                        {
                            DialogResult dlgr = MessageBox.Show("图纸\"" + curName + ".dwg\"上传失败，点击[确定]继续，[取消]中断操作！", "提示",
                            MessageBoxButtons.OKCancel, MessageBoxIcon.Information);
                            if (DialogResult.OK == dlgr)
                            {
                                continue;
                            }
                            throw new Exception();
                        }
                        // The DTO returned by the upload replaces the local one, so FilePath is
                        // set back to the folder-relative path before caching.
                        newDTO.FilePath = filePath;
                        CacheTool.DrawingAdd(newDTO);
                    }
                    // Reached only when no step threw; the node's list view is then refreshed to
                    // show the imported drawings.
                    progrees.ShowProcess(100, "导入完成！");
                    PrjExploreHelper.m_prjExplorer.UpdateListView(currentNode);
                }
            }
            catch (Exception)
            {
                progrees.ShowProcess(100, "已中断！");
            }
        }
        /// <summary>
        /// 添加到工作区和个人任务列表里
        /// </summary>
        /// <param name="currentNode"></param>
        private static void AddItemToDesignAndPersonLV(TreeNode currentNode, ref DrawingInfoDTO newDwgDTO)
        {
            // Appends a row for newDwgDTO to the design-area list. When its Designer equals the
            // logged-in user name, it first adds a matching row to the personal list. Columns run:
            // empty text, a space, name with file type, designer, version, size, update date,
            // creator, creation date. Version and size stay blank until the drawing has a FileID.
            // Any exception is swallowed.
            try
            {
                string curUserName = GlobalData.CurUserDTO.UserName;
                // This BeginUpdate pairs with EndUpdate at the end of the try; the personal list
                // has its own pair inside the designer check.
                PrjExploreHelper.m_prjExplorer.DesignWorkFileList.BeginUpdate();
                if (newDwgDTO.Designer == curUserName)
                {
                    PrjExploreHelper.m_prjExplorer.PersonWorkFileList.BeginUpdate();
                    ListViewItem FileItem1 = PrjExploreHelper.m_prjExplorer.PersonWorkFileList.Items.Add("");
                    FileItem1.Tag = newDwgDTO;
                    FileItem1.ImageIndex = 1;
                    FileItem1.SubItems.Add(" ");
                    FileItem1.SubItems.Add(newDwgDTO.Name + "." + newDwgDTO.FileType);
                    FileItem1.SubItems.Add(newDwgDTO.Designer);
                    if (String.IsNullOrEmpty(newDwgDTO.FileID))
                    {
                        FileItem1.SubItems.Add("");
                        FileItem1.SubItems.Add("");
                    }
                    else
                    {
                        // In the personal list any drawing with a FileID gets image 12; the design
                        // list below does this only when the file type is "dwg".
                        FileItem1.ImageIndex = 12;
                        FileItem1.SubItems.Add(newDwgDTO.Version.ToString());
                        string strSize = PrjExploreHelper.m_prjExplorer.FileSizeToKBOrMB(newDwgDTO.Size);
                        FileItem1.SubItems.Add(strSize);
                    }
                    if (newDwgDTO.UpdateTime != null)
                        FileItem1.SubItems.Add(newDwgDTO.UpdateTime.ToShortDateString());
                    else
                        FileItem1.SubItems.Add("");
                    FileItem1.SubItems.Add(newDwgDTO.Creator);
                    if (newDwgDTO.CreateDate != null)
                        FileItem1.SubItems.Add(newDwgDTO.CreateDate.ToShortDateString());
                    else
                        FileItem1.SubItems.Add("");
                    // The new row becomes the selected entry in its list.
                    FileItem1.Selected = true;
                    PrjExploreHelper.m_prjExplorer.PersonWorkFileList.EndUpdate();
                }
                // The design-area row is added for every drawing, whoever the designer is.
                ListViewItem FileItem = PrjExploreHelper.m_prjExplorer.DesignWorkFileList.Items.Add("");
                FileItem.Tag = newDwgDTO;
                FileItem.ImageIndex = 1;
                FileItem.SubItems.Add(" ");
                FileItem.SubItems.Add(newDwgDTO.Name + "." + newDwgDTO.FileType);
                FileItem.SubItems.Add(newDwgDTO.Designer);
                if (String.IsNullOrEmpty(newDwgDTO.FileID))
                {
                    FileItem.SubItems.Add("");
                    FileItem.SubItems.Add("");
                }
                else
                {
                    if (newDwgDTO.FileType.ToLower() == "dwg")
                        FileItem.ImageIndex = 12;
                    FileItem.SubItems.Add(newDwgDTO.Version.ToString());
                    string strSize = PrjExploreHelper.m_prjExplorer.FileSizeToKBOrMB(newDwgDTO.Size);
                    FileItem.SubItems.Add(strSize);
                }
                if (newDwgDTO.UpdateTime != null)
                    FileItem.SubItems.Add(newDwgDTO.UpdateTime.ToShortDateString());
                else
                    FileItem.SubItems.Add("");
                FileItem.SubItems.Add(newDwgDTO.Creator);
                if (newDwgDTO.CreateDate != null)
                    FileItem.SubItems.Add(newDwgDTO.CreateDate.ToShortDateString());
                else
                    FileItem.SubItems.Add("");
                FileItem.Selected = true;
                PrjExploreHelper.m_prjExplorer.DesignWorkFileList.EndUpdate();
            }
            catch (Exception)
            { }
        }
        /// <summary>
        /// 创建一个新文件到服务器目录树节点的下一层
        /// </summary>
        /// <param name="currentNode"></param>
        /// <param name="strFilePath"></param>
        /// <param name="strFileName"></param>
        /// <param name="strFileCode"></param>
        /// <returns></returns>
        private static bool CreateDesignAreaFile(TreeNode currentNode, string strFilePath, string strFileName, string strFileCode)
        {
            // Registers a new drawing record in folder currentNode from the given path, name and
            // code, then shows it in the lists and caches it. Returns false for a root node, a
            // null server response or any exception, and reports exceptions in a CAD alert.
            try
            {
                DrawingInfoDTO newDwgDTO = new DrawingInfoDTO();
                if (currentNode.Level != 0)
                {
                    TreeNode tmp = currentNode;
                    // SelfFolderID is the clicked node itself, unlike the import, which uses the
                    // nearest 工作区目录 ancestor. The walk below fills the major, branch and project
                    // fields with the same precedence as the import.
                    newDwgDTO.SelfFolderID = (currentNode.Tag as ProjectFolderDTO).ID;
                    //找目录ID、及专业ID信息
                    while (tmp != null)
                    {
                        ProjectFolderDTO project = tmp.Tag as ProjectFolderDTO;

                        switch (project.NodeType)
                        {
                            case NodeTypes.专业目录:
                                {
                                    newDwgDTO.PrjID = project.PrjID;
                                    newDwgDTO.Major = project.Name;
                                    newDwgDTO.MajorID = project.ID;
                                    newDwgDTO.MajorCode = project.Code;
                                    break;
                                }
                            case NodeTypes.专业目录集合:
                                {
                                    //设计区
                                    newDwgDTO.Branch = BranchTypes.自建;
                                    break;
                                }
                            case NodeTypes.项目树节点:
                                {
                                    newDwgDTO.PrjNodeID = project.ID;
                                    break;
                                }
                            case NodeTypes.项目节点:
                                {
                                    if (String.IsNullOrEmpty(newDwgDTO.PrjNodeID))
                                        newDwgDTO.PrjNodeID = project.ID;
                                    break;
                                }
                        }
                        tmp = tmp.Parent;
                    }
                }
                else
                {
                    MessageBox.Show("专业记录不存在！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
                newDwgDTO.Name = strFileName;
                newDwgDTO.Code = strFileCode;
                newDwgDTO.FilePath = strFilePath;
                // FileType is everything after the last dot, e.g. "A\\plan.dwg" gives "dwg". With
                // no dot, LastIndexOf returns -1, so the whole path is taken.
                newDwgDTO.FileType = strFilePath.Substring(strFilePath.LastIndexOf(".") + 1);
                newDwgDTO = ServerProjectData.NewDrawingInfoToUri(newDwgDTO.SelfFolderID, newDwgDTO);

                if (newDwgDTO == null)
                    return false;
                // FilePath is put back on the server's DTO before it is displayed and cached, as
                // in the import.
                newDwgDTO.FilePath = strFilePath;
                AddItemToDesignAndPersonLV(currentNode, ref newDwgDTO);
                CacheTool.DrawingAdd(newDwgDTO);
                return true;
            }
            catch (Exception er)
            {
                ZwSoft.ZwCAD.ApplicationServices.Application.ShowAlertDialog("添加工作区记录:" + er.Message);
                return false;
            }
        }
        /// <summary>
        /// 删除图纸
        /// </summary>
        public static void DelDwgFiles(TreeNode currentNode, ListView currentList)
        {
            // After one confirmation listing all names, deletes every checked drawing locally, on
            // the server and in the cache. Each checked row's Tag must be a DrawingInfoDTO.
            StateProgressBar progrees = new StateProgressBar(BarState.REMOVE);
            try
            {
                if (currentList.CheckedItems.Count == 0)
                {
                    MessageBox.Show("图纸为空,请选择图纸！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                // Appending to a null string yields just the appended text, so the name list
                // starts with a line break.
                string drawingName = null;
                foreach (ListViewItem lvi in currentList.CheckedItems)
                {
                    DrawingInfoDTO curFFileDTO = lvi.Tag as DrawingInfoDTO;
                    drawingName += "\r\n  \"" + curFFileDTO.Name + ".dwg\"";
                }
                //确认解除使用关系
                DialogResult lastDlgr = System.Windows.Forms.MessageBox.Show("以下图纸及历史版本(含引用被引用关系)：" + drawingName + "\r\n将被删除，确认吗！",
                        "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.Information);
                if (lastDlgr != DialogResult.OK)
                    return;
                progrees.Show();
                // Integer step, e.g. 3 checked drawings give 33, 66 and 99 before the final 100.
                int perTmp = 100 / currentList.CheckedItems.Count;
                int i = 1;
                foreach (ListViewItem lvi in currentList.CheckedItems)
                {
                    DrawingInfoDTO curFFileDTO = lvi.Tag as DrawingInfoDTO;
                    progrees.ShowProcess(perTmp * i, curFFileDTO.Name + ".dwg", null);
                    string realpath = FunctionTools.GetCoDesginLocalPath(curFFileDTO.FilePath);
                    if (System.IO.File.Exists(realpath))
                    {
                        // If the local copy is open in the CAD editor, it is made the active
                        // document first, because DBMOD is read from the active document. A value
                        // of "0" means no unsaved changes, and the drawing is closed through
                        // CloseAndSave without asking.
                        ZwSoft.ZwCAD.ApplicationServices.Document dwgCad = CADBase.IsDwgOpen(realpath);
                        if (dwgCad == null)
                            System.IO.File.Delete(FunctionTools.GetCoDesginLocalPath(curFFileDTO.FilePath));
                        else
                        {
                            if (ZwSoft.ZwCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument != dwgCad)
                                ZwSoft.ZwCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument = dwgCad;
                            //判断图纸有没有被修改过。
                            string strIsChange = ZwSoft.ZwCAD.ApplicationServices.Application.GetSystemVariable("DBMOD").ToString();
                            if (strIsChange.Equals("0"))
                                CADBase.CloseAndSave(dwgCad, true);
                            else
                            {
                                string name = dwgCad.Name;
                                name = name.Substring((name.LastIndexOf("\\") + 1));
                                // Cancelling returns from the whole method. Drawings handled
                                // earlier in the loop stay deleted, and the remaining ones are
                                // left alone.
                                DialogResult lastDltmp = System.Windows.Forms.MessageBox.Show("\"" + name + ".dwg\"图纸正在编辑，\r\n确认继续删除吗？",
                                    "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.Information);
                                if (lastDltmp != DialogResult.OK)
                                    return;
                                CADBase.CloseAndSave(dwgCad, true);
                            }
                            System.IO.File.Delete(FunctionTools.GetCoDesginLocalPath(curFFileDTO.FilePath));
                        }
                    }
                    // The server record and cache entry are removed even when no local file
                    // existed.
                    ServerProjectData.DeleteDrawingInfoToUri(curFFileDTO.ID);

                    CacheTool.DrawingDelete(curFFileDTO.ID);
                    i = i + 1;
                }
                progrees.ShowProcess(100, "已完成");
                // With a null node, the deletion still happens but no list is refreshed.
                if (currentNode != null)
                    PrjExploreHelper.m_prjExplorer.UpdateListView(currentNode);
                MessageBox.Show("删除成功", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception)
            {
                // Any exception ends the loop; drawings processed before it stay deleted.
                progrees.ShowProcess(100, "已完成");
                MessageBox.Show("删除操作异常：文件不能被删除！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
        /// <summary>
        /// 重命名图纸名称,编号
        /// </summary>
        /// <param name="currentNode"></param>
        /// <param name="currentList"></param>
        public static void RenameDwgFile(TreeNode currentNode, ListView currentList)
        {
            // Changes the name and/or code of exactly one checked drawing through
            // ModifyDwgNameForm. The work runs in the OK click handler, which closes the form only
            // on success, on no change, or after the error message. Other validation failures
            // return with the form still open, so the user can correct the input and press OK
            // again.
            try
            {
                if (currentList.CheckedItems.Count != 1)
                {
                    MessageBox.Show("请选择一条记录！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                ListViewItem lvi = currentList.CheckedItems[0];
                // When IsComplete is false, the cached DTO is replaced by the full record from the
                // server, which the checks below then use, including Useds.
                DrawingInfoDTO curDwgDTO = CacheTool.DrawingGet((lvi.Tag as DrawingInfoDTO).ID);
                if (!curDwgDTO.IsComplete)
                {
                    curDwgDTO = ServerProjectData.GetFullDrawingInfoFromUri(curDwgDTO.ID);
                }
                // Old values are captured before the dialog opens and compared when OK is pressed.
                string strOldDwgName = curDwgDTO.Name;
                string strOldDwgCode = curDwgDTO.Code;
                ModifyDwgNameForm form = new ModifyDwgNameForm(strOldDwgName, strOldDwgCode);
                form.btn_Ok.Click += (object sender1, EventArgs e1) =>
                 {
                     try
                     {
                         //检查是否修改并提交变化到服务器
                         if (string.Compare(strOldDwgName, form.strNewDwgName) == 0
                        && string.Compare(strOldDwgCode, form.strNewDwgCode) == 0)
                         {
                             form.Close();
                             return;
                         }
                         //图纸名称
                         String strDwgName = form.strNewDwgName;

                         // Characters not allowed in file names can be converted to full-width
                         // equivalents by StringOperate.InvalidFileNameToSBC. Either way the
                         // handler returns, so the converted value is checked on the next OK
                         // press.
                         if (strDwgName.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) >= 0)
                         {
                             if (MessageBox.Show("名称中包含特殊字符！是否转换成全角字符？", "提示",
                            MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                             {
                                 form.strNewDwgName = StringOperate.InvalidFileNameToSBC(form.strNewDwgName);
                             }
                             return;
                         }
                         if (FunctionTools.CheckInValidFileName(strDwgName))
                         {
                             MessageBox.Show("文件名不能使用[_数字]的格式！", "提示",
                            MessageBoxButtons.OK, MessageBoxIcon.Information);
                             return;
                         }
                         String strDwgCode = form.strNewDwgCode;

                         // Same treatment for the code, checked only after the name passes.
                         if (strDwgCode.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) >= 0)
                         {
                             if (MessageBox.Show("编号中包含特殊字符！是否转换成全角字符？", "提示",
                           MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                             {
                                 form.strNewDwgCode = StringOperate.InvalidFileNameToSBC(form.strNewDwgCode);
                             }
                             return;
                         }
                         // The file and path work below runs only when the name changed; a
                         // code-only change goes straight to the code update.
                         if (String.Compare(strOldDwgName, form.strNewDwgName) != 0)
                         {
                             //确认解除使用关系
                             if (curDwgDTO.Useds.Count > 0)
                             {
                                 // Lists the drawings in Useds by name. Confirming leads to these
                                 // relations being cleared on the server before the file is moved.
                                 StringBuilder sb = new StringBuilder();
                                 foreach (XrefDrawingDTO dwg in curDwgDTO.Useds)
                                 {
                                     sb.Append(dwg.Name);
                                     sb.Append(".dwg\r\n");
                                 }
                                 DialogResult lastDlgr = System.Windows.Forms.MessageBox.Show("图纸正被下列图纸引用:\r\n  " + sb + "重命名将清除引用关系，确定吗？",
                                           "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.Information);
                                 if (lastDlgr != DialogResult.OK)
                                     return;
                             }
                             string strNewDwgName = form.strNewDwgName;
                             if (strNewDwgName != null)
                             {
                                 if (FunctionTools.CheckInValidFileName(strNewDwgName))
                                 {
                                     MessageBox.Show("文件名不能使用[_数字]的格式！", "提示",
                                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                                     return;
                                 }
                                 if (CacheTool.DrawingGetByDrawingName(curDwgDTO.SelfFolderID, strNewDwgName) != null)
                                 {
                                     MessageBox.Show("该文件名已被使用！", "提示",
                                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                                     return;
                                 }
                             }
                             else
                             {
                                 MessageBox.Show("文件名为空或非法！", "提示",
                                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                                 return;
                             }
                             // Without a folder node there is no target path, so the handler stops
                             // with the form open.
                             if (currentNode == null)
                             {
                                 return;
                             }
                             //继续操作 在服务器和本地给出新的存储路径
                             ProjectFolderDTO curFolderDTO = currentNode.Tag as ProjectFolderDTO;
                             // Example: StrDirPath "P\\A" and new name "plan2" give
                             // "P\\A\\plan2.dwg", which is then resolved to the design area for
                             // the existence check.
                             string localPath = curFolderDTO.StrDirPath + "\\" + strNewDwgName + ".dwg";
                             string realPath = FunctionTools.GetCoDesginLocalPath(localPath);
                             if (System.IO.File.Exists(realPath))
                             {
                                 MessageBox.Show("图纸：\"" + strNewDwgName + ".dwg\"在目录中已存在，请确定后再重命名！", "提示",
                            MessageBoxButtons.OK, MessageBoxIcon.Information);
                                 return;
                             }
                             if (curDwgDTO.Useds.Count > 0)
                             {
                                 // Relations are cleared on the server first; a false result stops
                                 // the rename before any file is touched.
                                 if (!(ServerProjectData.ClearDrawingUseds(curDwgDTO.ID)))
                                     return;
                                 curDwgDTO.Useds.Clear();
                             }
                             //========开始替换文件：
                             string oldRealPath = FunctionTools.GetCoDesginLocalPath(curDwgDTO.FilePath);
                             // The drawing reaches the new path in one of three ways. If it is
                             // open in CAD, it is activated, saved under the new path in AC1021
                             // format, and the old file is deleted. If it is closed and missing
                             // locally, the server copy is downloaded straight to the new path,
                             // throwing on failure. Otherwise the file is moved.
                             ZwSoft.ZwCAD.ApplicationServices.Document dwgCad = CADBase.IsDwgOpen(oldRealPath);
                             if (dwgCad != null)
                             {
                                 CADBase.ActiveDocment(dwgCad);
                                 dwgCad.Database.SaveAs(realPath, true, ZwSoft.ZwCAD.DatabaseServices.DwgVersion.AC1021, dwgCad.Database.SecurityParameters);
                                 System.IO.File.Delete(oldRealPath);
                             }
                             else
                             {
                                 if (!System.IO.File.Exists(oldRealPath))
                                 {
                                     if (!(ServerProjectData.DownloadDrawingFromUri(curDwgDTO.FileID, realPath)))
                                         throw new Exception();
                                 }
                                 else
                                 {
                                     System.IO.File.Move(oldRealPath, realPath);
                                 }
                             }
                             // Name and FilePath change only after the file is in place, so an
                             // exception above leaves them at their old values.
                             curDwgDTO.Name = strNewDwgName;
                             curDwgDTO.FilePath = localPath;
                         }
                         //更改编号
                         string strCode = FunctionTools.ReplaceSpecialCharacters(form.strNewDwgCode);
                         // The code is always written once this point is reached, after
                         // ReplaceSpecialCharacters, even if only the name changed.
                         curDwgDTO.Code = strCode;
                         //服务器修改操作
                         if (!ServerProjectData.UpdateDrawingInfoToUri(curDwgDTO.ID, curDwgDTO))
                         {
                             // When the server update fails, Name is set back to the old value and
                             // the handler returns with the form open.
                             curDwgDTO.Name = strOldDwgName;
                             return;
                         }
                         // On success the list is rebuilt and the drawing reselected by its
                         // possibly new name.
                         PrjExploreHelper.m_prjExplorer.UpdateListView(currentNode);
                         SetItemSelected(curDwgDTO.Name, currentList);
                     }
                     catch (Exception)
                     {
                         MessageBox.Show("本地文件操作失败，没有权限或者文件冲突！", "提示",
                            MessageBoxButtons.OK, MessageBoxIcon.Information);
                     }
                     // Reached after a successful update or after the catch's error message.
                     form.Close();
                 };
                // ShowDialog blocks until the handler closes the form or the user dismisses it.
                // The outer catch silently swallows exceptions raised before or around the dialog,
                // such as while reading the drawing record.
                form.ShowDialog();
            }
            catch (Exception)
            {
            }
        }
    }
}
