/*
 * Creates and imports DWG drawings for a project tree in the CAD plug-in. It copies them into a
 * local working directory, handles their external references and missing fonts, and registers them
 * with the server. AddDwgFile drives a creation dialog whose OK handler does all the file work;
 * once that modal dialog closes, it opens or activates the drawing it produced.
 * ImportFolderDwgFiles copies every DWG of a chosen folder plus its referenced files, writes
 * reference extended data through ImpotFileWriteXData (the routine SetXRefXData applies to a
 * single drawing), then registers and uploads each drawing. Both flows talk to the user through
 * message boxes and stop on hard failures by throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;
using MelleRia.Cad.DataInteraction;
using ZwSoft.ZwCAD.ApplicationServices;
using System.Windows.Forms;
using MelleRia.Cad.Common;
using MelleRia.Common.Base.DTO;
using MelleRia.Cad.ResourceDialog;
using MelleRia.Common.Base.Tools;

namespace MelleRia.Cad.PlugIn
{
    public partial class FunctionLogic
    {
        /// <summary>
        /// The dialog opened here is modal: everything before ShowDialog only prepares it, the OK
        /// handler does the creation, and the block after ShowDialog runs once the dialog has
        /// closed.
        /// </summary>
        public static void AddDwgFile(System.Windows.Forms.TreeNode currentNode, System.Windows.Forms.ListView lv, string strFilePath = null)
        {
            if (currentNode == null) return;

            //先获取专业节点对象
            TreeNode parentNode = currentNode;
            // Climbs from the clicked node, itself included, to the nearest node whose tag is a
            // Major folder, whose ID the drawing number is requested for. Every node on the way
            // must carry a ProjectFolderDTO tag.
            while (((parentNode.Tag as ProjectFolderDTO).NodeType != NodeTypes.Major))
            {
                parentNode = parentNode.Parent;
            }

            //得到上一次新建图纸名称
            string strLastFileName = string.Empty;
            Document curDoc = ZwSoft.ZwCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            if (curDoc != null)
            {
                // The active document's file name without extension (A-01.dwg gives A-01) is
                // handed to the dialog as the last drawing name; with no active document it stays
                // empty.
                strLastFileName = System.IO.Path.GetFileNameWithoutExtension(curDoc.Name);
            }

            ProjectFolderDTO folderDTO = parentNode.Tag as ProjectFolderDTO;
            //获取图号
            string majorDSWCOde = ServerProjectData.NewDrawingNO(folderDTO.ID);
            // An empty drawing number stops everything before the dialog is shown, and this
            // exception leaves the method to its caller.
            if (string.IsNullOrEmpty(majorDSWCOde))
            {
                throw new Exception("获取图号失败！");
            }
            // The project is looked up by the explorer's current project ID; its name, together
            // with the major folder's name and code, seeds the dialog.
            ProjectInfoDTO project = CacheTool.GetAttendProject(PrjExploreHelper.m_prjExplorer.CurPrjID);
            CreateDwgFile dlg = new CreateDwgFile(currentNode, folderDTO.Name, majorDSWCOde, folderDTO.Code, strLastFileName, project.Name);
            // All file work happens here while the modal dialog is still up. The handler closes
            // the dialog only on success, so any failure leaves it open for another attempt.
            dlg.btn_Ok.Click += (object sender, EventArgs e) =>
            {
                // Nothing is done unless the dialog has set its isClose flag.
                if (!dlg.isClose)
                    return;
                string strFileName = dlg.FileName;
                string strFileCode = dlg.FileCode;
                // The target sits in the clicked node's folder, not the major folder. strLocalPath
                // is its mapped local counterpart, which all the copying below writes to.
                // strNewFullPath is the path passed to CreateDesignAreaFile.
                string strNewFullPath = (currentNode.Tag as ProjectFolderDTO).StrDirPath + "\\" + dlg.FileName + ".dwg";
                string strLocalPath = FunctionTools.GetCoDesginLocalPath(strNewFullPath);
                try
                {
                    //先删除文件后创建文件至本地cogo目录
                    FunctionTools.CreatFolder((currentNode.Tag as ProjectFolderDTO).StrDirPath, false);
                    // Removing any earlier local file first lets the Copy calls below, which do
                    // not overwrite, succeed when the same name is created again.
                    System.IO.File.Delete(strLocalPath);
                    switch (dlg.CreateType)
                    {
                        case "New":
                        // An unrecognised creation type falls through to the template copy, the
                        // same as New.
                        default:
                            System.IO.File.Copy(dlg.strTemplatePath, strLocalPath);
                            break;
                        case "Current":
                            #region 干掉外部参照路径
                            //获取所有外部参照路径，并清除参照路径
                            Dictionary<Handle, string> dryOldPaths = new Dictionary<Handle, string>();
                            // Reference handles and paths are read from the current drawing's file
                            // before the save, so the dictionary holds the original locations to
                            // copy from.
                            CADBase.GetAllXrefPaths(curDoc.Name, ref dryOldPaths);

                            //SaveAs到cogo目录内，利用此特性清除外部参照
                            using (DocumentLock lc = curDoc.LockDocument())
                            {
                                // Saving the live database needs the document lock. The copy is
                                // written from the in-memory database, so unsaved edits in the
                                // active drawing are included.
                                curDoc.Database.SaveAs(strLocalPath, true, DwgVersion.Newest, curDoc.Database.SecurityParameters);
                            }

                            //弹出对话框，询问是否复制外部参照并备份
                            if (dryOldPaths.Count > 0)
                            {
                                // Asked only when the drawing has at least one reference. Yes
                                // copies the referenced files into a folder next to the new
                                // drawing; No leaves them where they are.
                                DialogResult dig = MessageBox.Show("图纸<" + System.IO.Path.GetFileNameWithoutExtension(curDoc.Name) + ">发现外部参照，是否在设计区建立图纸的引用目录并复制参照文件？", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Information);
                                if (dig == DialogResult.Yes)//复制
                                {
                                    //创建引用目录，复制文件至引用目录下，并绑定至主图
                                    string strAssDirName = System.IO.Path.GetFileNameWithoutExtension(strLocalPath) + "_引用清单";
                                    // The reference folder sits beside the local drawing and is
                                    // named after it, so B-02.dwg gets B-02_引用清单.
                                    string strAssDirPath = System.IO.Path.GetDirectoryName(strLocalPath) + "\\" + strAssDirName;
                                    FunctionTools.CreatFolder(strAssDirPath);
                                    List<string> listXrefDwgs = new List<string>();
                                    foreach (KeyValuePair<Handle, string> item in dryOldPaths)
                                    {
                                        string newReferPath = strAssDirPath + "\\" + System.IO.Path.GetFileName(item.Value);
                                        // Copies overwrite, so two references with the same file
                                        // name from different folders end up as one file, and the
                                        // later copy wins.
                                        System.IO.File.Copy(item.Value, newReferPath, true);
                                        //如果是DWG格式,记录下来
                                        if (System.IO.Path.GetExtension(newReferPath).ToUpper() == ".DWG")
                                        {
                                            listXrefDwgs.Add(newReferPath);
                                        }
                                    }
                                    //设置主图参照
                                    CADBase.SetAllXrefPaths(strLocalPath, strAssDirName, dryOldPaths, true);
                                    //设置参照内部参照
                                    foreach (string subDwg in listXrefDwgs)
                                    {
                                        CADBase.SetAllXrefPaths(subDwg, string.Empty, dryOldPaths, true);
                                    }
                                }
                                else
                                {
                                    //记录DWG格式的外部参照
                                    List<string> listXrefDwgs = new List<string>();
                                    // In this branch the DWG list holds the original referenced
                                    // paths, so the nested calls below receive the source files
                                    // rather than copies.
                                    foreach (KeyValuePair<Handle, string> item in dryOldPaths)
                                    {
                                        if (System.IO.Path.GetExtension(item.Value).ToUpper() == ".DWG")
                                        {
                                            listXrefDwgs.Add(item.Value);
                                        }
                                    }
                                    //设置主图参照
                                    CADBase.SetAllXrefPaths(strLocalPath, string.Empty, dryOldPaths, false);
                                    //设置参照内部参照
                                    foreach (string subDwg in listXrefDwgs)
                                    {
                                        CADBase.SetAllXrefPaths(subDwg, string.Empty, dryOldPaths, false);
                                    }
                                }
                            }
                            #endregion

                            #region 检查是否字体问题
                            // Fonts are checked on the saved local file. Replacement happens only
                            // on Yes; otherwise the drawing keeps its missing fonts.
                            CheckReplaceFonts cFonts = new CheckReplaceFonts(strLocalPath);
                            if (!cFonts.CheckFont())
                            {
                                DialogResult dr = MessageBox.Show("图纸<" + System.IO.Path.GetFileNameWithoutExtension(strLocalPath) + ">发现字形文件不存在，是否使用默认字体替换？", "替换提示", MessageBoxButtons.YesNo, MessageBoxIcon.Information);
                                if (dr == DialogResult.Yes)
                                {
                                    cFonts.ReplaceFont();
                                }
                            }
                            #endregion
                            break;
                        case "File":
                            //拷贝文件
                            System.IO.File.Copy(dlg.ChooseFile, strLocalPath);

                            #region 打开新建图纸
                            if (!string.IsNullOrEmpty(strLocalPath) && System.IO.File.Exists(strLocalPath))
                            {
                                // Reuses the document if the copied drawing is already open,
                                // otherwise opens it. curDoc is replaced so the reference scan
                                // below reads the copy, not the previously active drawing.
                                curDoc = CADBase.IsDwgOpen(strLocalPath);
                                if (curDoc == null)
                                {
                                    curDoc = CADBase.OpenDwg(strLocalPath, false);
                                    if (curDoc == null)
                                    {
                                        throw new Exception("打开新建图纸是失败！");
                                    }
                                }
                            }
                            #endregion

                            #region 干掉外部参照路径
                            //获取所有外部参照路径，并清除参照路径
                            Dictionary<Handle, string> dFileOldPaths = new Dictionary<Handle, string>();
                            // Same reference handling as for Current, but the references are read
                            // from the opened copy and the prompt names the chosen source file.
                            CADBase.GetAllXrefPaths(curDoc.Name, ref dFileOldPaths);

                            //弹出对话框，询问是否复制外部参照并备份
                            if (dFileOldPaths.Count > 0)
                            {
                                DialogResult dig = MessageBox.Show("图纸<" + System.IO.Path.GetFileNameWithoutExtension(dlg.ChooseFile) + ">发现外部参照，是否在设计区建立图纸的引用目录并复制参照文件？", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Information);
                                if (dig == DialogResult.Yes)//复制
                                {
                                    //创建引用目录，复制文件至引用目录下，并绑定至主图
                                    string strAssDirName = System.IO.Path.GetFileNameWithoutExtension(strLocalPath) + "_引用清单";
                                    string strAssDirPath = System.IO.Path.GetDirectoryName(strLocalPath) + "\\" + strAssDirName;
                                    FunctionTools.CreatFolder(strAssDirPath);
                                    List<string> listXrefDwgs = new List<string>();
                                    foreach (KeyValuePair<Handle, string> item in dFileOldPaths)
                                    {
                                        string newReferPath = strAssDirPath + "\\" + System.IO.Path.GetFileName(item.Value);
                                        System.IO.File.Copy(item.Value, newReferPath, true);
                                        //如果是DWG格式,记录下来
                                        if (System.IO.Path.GetExtension(newReferPath).ToUpper() == ".DWG")
                                        {
                                            listXrefDwgs.Add(newReferPath);
                                        }
                                    }
                                    //设置主图参照
                                    CADBase.SetAllXrefPaths(strLocalPath, strAssDirName, dFileOldPaths, true);
                                    //设置参照内部参照
                                    foreach (string subDwg in listXrefDwgs)
                                    {
                                        CADBase.SetAllXrefPaths(subDwg, string.Empty, dFileOldPaths, true);
                                    }
                                }
                                else
                                {
                                    //记录DWG格式的外部参照
                                    List<string> listXrefDwgs = new List<string>();
                                    foreach (KeyValuePair<Handle, string> item in dFileOldPaths)
                                    {
                                        if (System.IO.Path.GetExtension(item.Value).ToUpper() == ".DWG")
                                        {
                                            listXrefDwgs.Add(item.Value);
                                        }
                                    }
                                    //设置主图参照
                                    CADBase.SetAllXrefPaths(strLocalPath, string.Empty, dFileOldPaths, false);
                                    //设置参照内部参照
                                    foreach (string subDwg in listXrefDwgs)
                                    {
                                        CADBase.SetAllXrefPaths(subDwg, string.Empty, dFileOldPaths, false);
                                    }
                                }
                            }
                            #endregion

                            #region 检查是否字体问题

                            // As in the Current case, font replacement on the local copy depends
                            // on the user's answer.
                            CheckReplaceFonts copyFonts = new CheckReplaceFonts(strLocalPath);
                            if (!copyFonts.CheckFont())
                            {
                                DialogResult dr = MessageBox.Show("图纸<" + System.IO.Path.GetFileNameWithoutExtension(strLocalPath) + ">发现字形文件不存在，是否使用默认字体替换？", "替换提示", MessageBoxButtons.YesNo, MessageBoxIcon.Information);
                                if (dr == DialogResult.Yes)
                                {
                                    copyFonts.ReplaceFont();
                                }
                            }
                            #endregion
                            break;
                    }

                    //创建成功后创建设计区文件
                    if (!CreateDesignAreaFile(currentNode, strNewFullPath, strFileName, strFileCode))
                        return;
                    //执行替换，不管是新建还是复制文件都会传该路径，除开这两个操作均传空
                    if (dlg.CreateType == "File" || dlg.CreateType == "New")
                    {
                        // Only New and File record the path that the block after ShowDialog opens.
                        dlg.m_NewFullPath = strLocalPath;
                    }
                    dlg.Close();
                }
                catch (Exception ex)
                {
                    // Errors from copying, saving or opening are reported and swallowed here, and
                    // the dialog stays open.
                    MessageBox.Show("新建文件异常：" + ex.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            };
            // Blocks until the dialog closes, whether through the OK handler or because the user
            // dismissed it.
            dlg.ShowDialog();

            #region 关闭弹窗后的打开操作
            //打开生成的文件
            if (dlg.CreateType == "File" || dlg.CreateType == "New")
            {
                // Guards against an empty or missing path, such as when the dialog was dismissed
                // without creating a file.
                if (!string.IsNullOrEmpty(dlg.m_NewFullPath) && System.IO.File.Exists(dlg.m_NewFullPath))
                {
                    Document curDocNew = CADBase.IsDwgOpen(dlg.m_NewFullPath);
                    if (curDocNew == null)
                    {
                        Document oppenDwg = CADBase.OpenDwg(dlg.m_NewFullPath, false);
                        if (oppenDwg == null)
                        {
                            // This throw is outside the handler's try, so it reaches the caller of
                            // AddDwgFile.
                            throw new Exception("打开新建图纸是失败！");
                        }
                    }
                    else
                    {
                        // A drawing that is already open is brought to the front instead of being
                        // opened twice.
                        CADBase.ActiveDocment(curDocNew);
                    }
                }
            }
            #endregion
        }


        /// <summary>
        /// 设置参照的扩展数据
        /// </summary>
        /// <param name="strNewFullPath"></param>
        /// <param name="xrefs"></param>
        public static void SetXRefXData(string strNewFullPath, List<string> xrefs)
        {
            // When the drawing is open, its live database is changed under a document lock and
            // nothing is saved here, so the edits stay in the open document. Otherwise a side
            // database is loaded, changed and written back.
            Document doc = CADBase.IsDwgOpen(strNewFullPath);
            if (doc != null)
            {
                using (doc.LockDocument())
                {
                    foreach (string file in xrefs)
                    {
                        ImpotFileWriteXData(strNewFullPath, doc.Database, file);
                    }
                }
            }
            else
            {
                using (Database db = new Database(false, true))
                {
                    db.ReadDwgFile(strNewFullPath, System.IO.FileShare.ReadWrite, true, "");
                    // Reading with ReadWrite sharing and then CloseInput(true) loads the whole
                    // file into memory and releases it, which lets SaveAs below overwrite the same
                    // path it was read from.
                    db.CloseInput(true);

                    foreach (string file in xrefs)
                    {
                        ImpotFileWriteXData(strNewFullPath, db, file);
                    }

                    db.SaveAs(strNewFullPath, true, DwgVersion.Newest, db.SecurityParameters);
                }
            }
        }

        /// <summary>
        /// 导入文件夹所有DWG文件
        /// </summary>
        /// <param name="currentNode"></param>
        public static void ImportFolderDwgFiles(System.Windows.Forms.TreeNode currentNode)
        {
            // Created up front so the catch at the end can report an interruption. Progress runs
            // 0–20 for the checks, 20–50 for copying and 50–100 for registration.
            StateProgressBar barform = new StateProgressBar(BarState.ImportFile);

            try
            {
                FolderDialog opndir = new FolderDialog();
                // Cancelling the folder picker returns before the progress form is shown.
                if (opndir.DisplayDialog() != System.Windows.Forms.DialogResult.OK) return;
                string sourcepath = opndir.Path;
                ProjectFolderDTO nodeFolder = currentNode.Tag as ProjectFolderDTO;
                // Stays an empty DTO unless a Major node is found above the current node during
                // registration. Its Code is the prefix of imported drawing codes.
                ProjectFolderDTO newMajorFolder = new ProjectFolderDTO();
                DirectoryInfo folder = new DirectoryInfo(sourcepath);
                barform.Show();

                // Integer step per file: with 4 files, 20/4 = 5, so the bar shows 5, 10, 15 and
                // 20.
                int perProgressValue = 20 / folder.GetFiles().Length;
                int step = 1;
                // This first pass only validates. A name matching the rejected pattern, or one
                // already known on the server for this folder, aborts the whole import before any
                // file is copied; the bare exceptions are caught at the end.
                foreach (FileInfo file in folder.GetFiles("*.dwg"))
                {
                    string oldfilename = System.IO.Path.GetFileNameWithoutExtension(file.Name);
                    barform.ShowProcess(perProgressValue * step, file.Name);
                    step++;
                    if (FunctionTools.CheckInValidFileName(oldfilename))
                    {
                        MessageBox.Show("图纸\"" + oldfilename + ".dwg\"存在[_数字.dwg]非法格式，\r\n无法导入，导入已撤销！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        throw new Exception();
                    }
                    if (CacheTool.DrawingGetByDrawingName(nodeFolder.ID, oldfilename) != null)
                    {
                        MessageBox.Show("图纸\"" + oldfilename + ".dwg\"服务器已存在，\r\n无法导入，导入已撤销！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        throw new Exception();
                    }
                }

                perProgressValue = 30 / folder.GetFiles().Length;
                step = 1;
                List<string> drawnames = new List<string>();
                //保存源路径和本地cogo文件路径
                Dictionary<string, List<string>> path = new Dictionary<string, List<string>>();
                foreach (FileInfo file in folder.GetFiles("*.dwg"))
                {
                    // Offset by 20 so this stage covers 20–50: with 3 files, 30/3 = 10, and the
                    // bar shows 30, 40 and 50.
                    barform.ShowProcess(perProgressValue * step + 20, file.Name);
                    step++;

                    // Every drawing lands flat in the local counterpart of the node's folder,
                    // under its own file name.
                    string newfullpath = FunctionTools.GetCoDesginLocalPath(nodeFolder.StrDirPath + "\\" + file.Name);
                    // The copy and font check run only when CheckOpenWithNoSave returns true.
                    // Otherwise the drawing is skipped.
                    if (CheckOpenWithNoSave(file.FullName, true))
                    {
                        System.IO.File.Copy(file.FullName, newfullpath, true);

                        #region 检查是否字体问题

                        CheckReplaceFonts copyFonts = new CheckReplaceFonts(newfullpath);
                        if (!copyFonts.CheckFont())
                        {
                            // The progress form is hidden while the prompt is up and shown again
                            // afterwards.
                            barform.Hide();
                            DialogResult dr = MessageBox.Show("发现字形文件不存在，是否使用默认字体替换？", "替换提示", MessageBoxButtons.YesNo, MessageBoxIcon.Information);
                            if (dr == DialogResult.Yes)
                            {
                                copyFonts.ReplaceFont();
                            }
                            barform.Show();
                        }
                        #endregion
                    }
                    else
                    {
                        continue;
                    }

                    //加载所有外部参照路径
                    List<string> p = new List<string>();
                    // References are read from the source file, not the local copy, so their paths
                    // point at the original locations to copy from.
                    CADBase.GetAllXrefPaths(file.FullName, ref p);
                    List<string> lstTemp = new List<string>();
                    foreach (string item in p)
                    {
                        // Takes the text after the last backslash, so ...\xref\Base.dwg gives
                        // Base.dwg. A path without a backslash is kept whole, because LastIndexOf
                        // returns -1.
                        string fileName = item.Substring(item.LastIndexOf("\\") + 1);
                        if (FunctionTools.CheckInValidFileName(fileName))
                        {
                            MessageBox.Show("外部参照图纸\"" + fileName + ".dwg\"存在[_数字.dwg]非法格式，\r\n无法导入，导入已撤销！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            throw new Exception();
                        }
                        // The server check uses the name without extension, matching how the main
                        // drawings were checked.
                        if (CacheTool.DrawingGetByDrawingName(nodeFolder.ID, System.IO.Path.GetFileNameWithoutExtension(fileName)) != null)
                        {
                            MessageBox.Show("外部参照图纸\"" + fileName + ".dwg\"服务器已存在，\r\n无法导入，导入已撤销！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            throw new Exception();
                        }
                        //防止重复文件名拷贝
                        string str = drawnames.Find(x => x == fileName);
                        string newFilePath = FunctionTools.GetCoDesginLocalPath(nodeFolder.StrDirPath + "\\" + fileName);
                        if (str == null)
                        {
                            drawnames.Add(fileName);
                            System.IO.File.Copy(item, newFilePath, true);
                        }
                        lstTemp.Add(newFilePath);
                    }
                    // Only drawings with references get an entry mapping the local main path to
                    // its local reference paths; the local copy is then passed to SetAllXrefPaths.
                    if (p.Count > 0)
                    {
                        path.Add(newfullpath, lstTemp);
                        //设置主图外部参照路径
                        CADBase.SetAllXrefPaths(newfullpath);
                    }

                    // The main drawing's name is added after its references. So in drawnames every
                    // referenced file comes before the drawing that refers to it, and it is
                    // registered first in the next stage.
                    if (drawnames.Find(x => x == file.Name) == null)
                        drawnames.Add(file.Name);

                }

                // Offset by 50: with 5 names, 50/5 = 10, and the bar shows 60 through 100.
                perProgressValue = 50 / drawnames.Count;
                step = 1;
                //drawnames存在图纸文件名，path存在左侧源文件被参照文件目录，key为本地拷贝的cogo目录
                foreach (string filename in drawnames)
                {
                    //设置参照内部参照
                    foreach (KeyValuePair<string, List<string>> item in path)
                    {
                        string tempKey = item.Key.ToString();
                        // The key's file name (the text after its last backslash) is compared with
                        // the current name. A match means this drawing has references, whose
                        // extended data is written into its local copy, which is then saved in
                        // place.
                        if (tempKey.Substring(tempKey.LastIndexOf("\\") + 1).CompareTo(filename) == 0)
                        {
                            using (Database db = new Database(false, true))
                            {
                                db.ReadDwgFile(tempKey, System.IO.FileShare.ReadWrite, true, "");
                                db.CloseInput(true);
                                foreach (string o in item.Value)
                                {
                                    ImpotFileWriteXData(item.Key.ToString(), db, o);
                                }
                                db.SaveAs(tempKey, true, DwgVersion.Newest, db.SecurityParameters);
                            }
                        }
                    }
                    string drawname = System.IO.Path.GetFileNameWithoutExtension(filename);
                    barform.ShowProcess(perProgressValue * step + 50, filename);
                    step++;
                    //写入UTF服务器
                    DrawingInfoDTO newDrawinginfo = new DrawingInfoDTO();
                    // Level 0 is the tree root, which is rejected. Otherwise the walk climbs from
                    // the current node to the root, filling in the drawing record.
                    if (currentNode.Level != 0)
                    {
                        TreeNode node = currentNode;
                        while (node != null)
                        {
                            ProjectFolderDTO nodeTemp = node.Tag as ProjectFolderDTO;
                            switch (nodeTemp.NodeType)
                            {
                                case NodeTypes.Folder:
                                    // Because the walk goes upward, the null check keeps the
                                    // nearest Folder ancestor.
                                    if (newDrawinginfo.SelfFolderID == null) newDrawinginfo.SelfFolderID = nodeTemp.ID;
                                    break;
                                case NodeTypes.Major:
                                    newMajorFolder = nodeTemp;
                                    newDrawinginfo.PrjID = nodeTemp.PrjID;
                                    newDrawinginfo.Major = nodeTemp.Name;
                                    newDrawinginfo.MajorID = nodeTemp.ID;
                                    newDrawinginfo.MajorCode = nodeTemp.Code;
                                    break;
                                case NodeTypes.Branch:
                                    newDrawinginfo.Branch = BranchTypes.NULL;
                                    break;
                                case NodeTypes.PrjHomeNode:
                                    // PrjHomeNode always overwrites PrjNodeID, while FolderRoot
                                    // fills it only when it is empty, so a PrjHomeNode anywhere on
                                    // the path wins.
                                    newDrawinginfo.PrjNodeID = nodeTemp.ID;
                                    break;
                                case NodeTypes.FolderRoot:
                                    if (string.IsNullOrEmpty(newDrawinginfo.PrjNodeID)) newDrawinginfo.PrjNodeID = nodeTemp.ID;
                                    break;
                            }
                            node = node.Parent;
                        }
                    }
                    else
                    {
                        MessageBox.Show("专业记录不存在！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        throw new Exception();
                    }

                    int imcount = 0;
                    DrawingInfoDTO importdrawinginfo = CacheTool.DrawingGetByIMPCode(newMajorFolder);
                    if (importdrawinginfo != null)
                    {
                        string tempcode = importdrawinginfo.Code;
                        // An existing import record, if one is found, supplies the number from the
                        // last dash-separated part of its code. A code ending in -IMP-012 gives
                        // 012, trimmed to 12, then incremented to 13 and padded back to 013.
                        // Without such a record the count starts at 1.
                        imcount = int.Parse(tempcode.Split('-')[tempcode.Split('-').Length - 1].TrimStart('0'));
                    }
                    imcount++;

                    // The server record uses the design-area path; the local mapped path is used
                    // only for the upload.
                    string newFullPath = nodeFolder.StrDirPath + "\\" + drawname + ".dwg";
                    newDrawinginfo.Name = drawname;
                    newDrawinginfo.Version = 1;
                    newDrawinginfo.Code = newMajorFolder.Code + "-IMP-" + imcount.ToString().PadLeft(3, '0');// "1234-999-CAD-IMP-001"
                    newDrawinginfo.FilePath = newFullPath;

                    newDrawinginfo = ServerProjectData.NewDrawingInfoToUri(nodeFolder.ID, newDrawinginfo);

                    if (newDrawinginfo == null)
                    {
                        // A failed registration lets the user skip this drawing with OK or abort
                        // the whole import with Cancel; the same choice follows a failed upload.
                        DialogResult result = MessageBox.Show("图纸\"" + (drawname) + ".dwg\"导入失败，点击[确定]继续，[取消]中断操作！", "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.Information);
                        if (DialogResult.OK == result)
                        {
                            continue;
                        }
                        else
                        {
                            throw new Exception();
                        }
                    }

                    //上传文件
                    newDrawinginfo = ServerProjectData.UploadDrawingInfoToUri(newDrawinginfo.ID, FunctionTools.GetCoDesginLocalPath(newFullPath));

                    if (newDrawinginfo == null)
                    {
                        DialogResult result = MessageBox.Show("图纸\"" + (drawname) + ".dwg\"上传失败，点击[确定]继续，[取消]中断操作！", "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.Information);
                        if (DialogResult.OK == result)
                        {
                            continue;
                        }
                        else
                        {
                            throw new Exception();
                        }
                    }

                    //建立新图与外部参照的关系
                    Dictionary<string, XrefObj> xrefDwgsPath = GetXrefPath(newFullPath);
                    if (xrefDwgsPath.Count > 0)
                    {
                        List<XrefDrawingDTO> xrefDrawings = new List<XrefDrawingDTO>();
                        foreach (var item in xrefDwgsPath)
                        {
                            DrawingInfoDTO old = CacheTool.DrawingGetByFilePath(item.Key);
                            xrefDrawings.Add(DrawingDTOToXrefDrawingDTO(old));
                        }
                        if (xrefDrawings.Count != 0)
                            newDrawinginfo.XRefs = ServerProjectData.AppendXrefs(newDrawinginfo.ID, xrefDrawings);
                    }

                    //缓存信息
                    newDrawinginfo.FilePath = newFullPath;
                    // FilePath is set again because the record is now the one returned by the
                    // upload.
                    CacheTool.DrawingAdd(newDrawinginfo);
                }
                barform.ShowProcess(100, "导入完成！");
                // Reached only when every stage has finished; the explorer's list view is then
                // refreshed for the node.
                PrjExploreHelper.m_prjExplorer.UpdateListView(currentNode);
            }
            catch (Exception)
            {
                // Every abort lands here. Drawings already copied, registered or uploaded stay as
                // they are, and the list view is not refreshed.
                barform.ShowProcess(100, "已中断！");
            }
        }
    }
}
