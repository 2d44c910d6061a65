/*
 * Inserts other drawings into the active ZwCAD drawing as external references, fills the batch
 * attribute dialog with chosen drawings, and reads back the xref records stored in drawings.
 * DoRefDrawing checks the selected drawing: it must exist locally, must not be open, must be in
 * the same sub-item as the active drawing, and must match the server. It then passes the local
 * path and both disciplines to DisplayInsertXref, which picks a layer rule and insert values, runs
 * the xref operation and applies layer states. ModifyAttribute collects checked drawings from one
 * explorer area and reads their title frames. The GetXrefPath overloads map xref paths to the data
 * table stored on each reference.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MelleRia.Cad.ResourceDialog;
using MelleRia.Cad.Common;
using MelleRia.Common.Base;
using MelleRia.Common.Base.Core;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.Geometry;
using MelleRia.Common.Base.Tools;
using MelleRia.Common.Base.DTO;
using MelleRia.Common.BaseModule;
using Application = ZwSoft.ZwCAD.ApplicationServices.Application;

namespace MelleRia.Cad.PlugIn
{
    public partial class FunctionLogic
    {
        /// <summary>
        /// 执行外参引用
        /// </summary>
        /// <param name="strRefPath">外参的本地路径</param>
        /// <param name="strCurPath">需要被引用的文件路径</param>
        /// <param name="IsDesign">是否是从设计区打开的该文件-1内部，其他其他（进度统计）</param>
        /// <returns></returns>
        public static bool DisplayInsertXref(string strRefPath,  string strCurPath,bool IsDesign,string hostMajor,string xrefMajor)
        {
            // Any exception, including the cancel thrown below, ends in a message box and a false
            // return; cancelling the insert dialog or a failed op.Do instead falls through to
            // return true.
            try
            {
                #region 选择专业图层规则
                string strRuleName = string.Empty;
                // Rule names depend on the pair of host and xref disciplines; an empty list leads
                // to the question below instead of a selection dialog.
                List<string> ruleNames = LayerXrefXmlManager.GetInstance().GetRuleName(RuleType.XREF, hostMajor, xrefMajor);
                if (ruleNames.Count != 0)
                {
                    // If the rule dialog is closed without OK, strRuleName stays empty and the
                    // insert still goes ahead; only the layer-state step after op.Do is skipped.
                    XrefLayerRuleSelect select = new XrefLayerRuleSelect(ruleNames);
                    select.ShowDialog();
                    if (select.DialogResult == DialogResult.OK)
                    {
                        strRuleName = select.GetSelRule();
                    }
                }
                else
                {
                    // Declining throws, so the outer catch shows "操作取消！" and the method returns
                    // false.
                    DialogResult dr = MessageBox.Show("未配置相关专业引用图层规则！是否继续？", "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                    if (dr != DialogResult.OK)
                    {
                        throw new Exception("操作取消！");
                    }
                }
                #endregion

                //获取相对路径
                string strRelativePath = FunctionTools.GetRelativePath(strCurPath, strRefPath);
                // The dialog is seeded with the path of the xref relative to the current drawing,
                // as computed by FunctionTools.GetRelativePath.
                RefDrawingForm refDrawingForm = new RefDrawingForm(strRelativePath);
                // Checking IsSetPoint disables the insert point, scale and rotation controls, and
                // unchecking enables them again; the handler only toggles Enabled.
                refDrawingForm.IsSetPoint.CheckedChanged += (sender, e) =>
                  {
                      CheckBox check = sender as CheckBox;
                      bool enable = !check.Checked;
                      refDrawingForm.insertPointGroupBox.Enabled = enable;
                      refDrawingForm.scaleGroupBox.Enabled = enable;
                      refDrawingForm.Roll.Enabled = enable;
                  };
                if (refDrawingForm.ShowDialog() == DialogResult.OK)
                {
                    OprationXref op = null;
                    // Only planar values come from the form: Z is forced to 0 and the Z scale to
                    // 1.
                    Point3d point = new Point3d(refDrawingForm.InsertPoint.X, refDrawingForm.InsertPoint.Y, 0);
                    Scale3d scale = new Scale3d(refDrawingForm.ScaleFactor.Width, refDrawingForm.ScaleFactor.Height, 1);
                    // SelectOnScreen selects the constructor without point, scale and rotation, so
                    // those are chosen interactively during the insert. The last argument removes
                    // every occurrence of the design root plus a backslash, e.g. root "C:\R" and
                    // path "C:\R\A\b.dwg" give "A\b.dwg"; a path outside the root passes
                    // unchanged.
                    if (refDrawingForm.SelectOnScreen)
                        //对话框中选择点，不进行赋值，在引用进行交互
                        op = new OprationXref(strRelativePath, refDrawingForm.IsAttach, strRefPath.Replace(GlobalData.g_strDesignRootPath+"\\", ""));
                    else
                        op = new OprationXref(strRelativePath, point, scale, refDrawingForm.Rotation, refDrawingForm.IsAttach, strRefPath.Replace(GlobalData.g_strDesignRootPath + "\\", ""));
                    // Focus goes back to the active document window after the modal dialogs,
                    // before the xref operation runs there.
                    CADBase.SetFocus(Application.DocumentManager.MdiActiveDocument.Window.Handle);
                    // Layer states, the copy and the completion message all run only when Do
                    // returns true.
                    if (op.Do())
                    {
                        // Layer states apply only when both disciplines and a rule are known; a
                        // drawing that is not in the collaboration cache arrives with an empty
                        // hostMajor and skips this block.
                        if (!String.IsNullOrEmpty(hostMajor) && !String.IsNullOrEmpty(xrefMajor) && !String.IsNullOrEmpty(strRuleName))
                        {
                            #region 设置图层样式
                            LayerTableInfo layerTableInfo = LayerXrefXmlManager.GetInstance().GetLayerTableInfo(
                            RuleType.XREF, hostMajor, xrefMajor, strRuleName);
                            // A null rule table leaves the new xref layers as they were inserted.
                            if (layerTableInfo != null)
                            {
                                //设置新建观察对象图层状态
                                ArxLayer.SetXrefLayerInfoToDwg(layerTableInfo.m_LayerInfos);
                            }
                            #endregion
                        }
 

                        #region 测试 修改
                        // Builds "<dir>\<name>_Copy.dwg" beside the referenced file, e.g.
                        // "C:\P\a.dwg" gives "C:\P\a_Copy.dwg". File.Copy overwrites an earlier
                        // copy, and the copy is made after every successful insert, even if the
                        // user answers No below.
                        string strDirName = Path.GetDirectoryName(strRefPath);
                        string strFileName = Path.GetFileNameWithoutExtension(strRefPath);
                        string strNewPath = strDirName + @"\" + strFileName + "_Copy.dwg";
                        File.Copy(strRefPath, strNewPath, true);

                        // Answering Yes inserts the copy's content as an ordinary block placed on
                        // top of the attached xref.
                        DialogResult dr = MessageBox.Show("是否复制外部参照物体？", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                        if (dr == DialogResult.Yes)
                        {//复制外参物体，浮在附着上面

                            Document doc = Application.DocumentManager.MdiActiveDocument;
                            // The document lock covers both the block definition insert and the
                            // new block reference written to the active database.
                            using (doc.LockDocument())
                            {
                                ObjectId id = ObjectId.Null;
                                // The copy is read into a side database that has no default
                                // drawing and no document; CloseInput(true) loads it fully and
                                // releases the file before Insert runs.
                                using (Database sourceDb = new Database(false, true))
                                {
                                    sourceDb.ReadDwgFile(strNewPath, FileShare.ReadWrite, true, "");
                                    sourceDb.CloseInput(true);
                                    Matrix3d caseMatrix = Matrix3d.Displacement(point.GetAsVector());
                                    caseMatrix *= Matrix3d.Scaling(scale.X, point);
                                    // Insert turns the whole side database into a block definition
                                    // named "<name>_Copy" in the active drawing and returns that
                                    // definition's id; passing false allows the source database to
                                    // be altered, and the using block disposes it right after.
                                    id = doc.Database.Insert(strFileName + "_Copy", sourceDb, false);
                                }

                                // An invalid id silently skips the placement; the completion
                                // message is still shown.
                                if (id.IsValid)
                                {
                                    // Layer "GW_Copy" is ensured before the new reference is
                                    // assigned to it.
                                    CADBase.AddLayerByName("GW_Copy", false, doc.Database);
                                    using (Transaction ts = doc.Database.TransactionManager.StartTransaction())
                                    {
                                        // The xref reference created by op (op.m_BlockId) is
                                        // opened in this transaction, and only its position and
                                        // scale factors are copied to the new reference.
                                        BlockReference fater = op.m_BlockId.GetObject(OpenMode.ForRead) as BlockReference;
                                        BlockReference child = new BlockReference(fater.Position, id);
                                        child.Layer = "GW_Copy";
                                        child.ScaleFactors = fater.ScaleFactors;
                                        // The reference is added inside the open transaction and
                                        // kept by the Commit that follows.
                                        CADBase.AddToCurrentSpace(child);
                                        ts.Commit();
                                    }
                                }
                            }
                        }
                        #endregion


                        MessageBox.Show("引用完成！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show("DisplayInsertXref 异常:" + ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }
        }
        /// <summary>
        /// 设计区引用图纸
        /// </summary>
        /// <param name="currentNode">当前产品子项节点</param>
        /// <param name="currentItem">当前选择引用的图纸</param>
        /// <param name="IsDesign">是否设计区引用</param>
        public static void DoRefDrawing(TreeNode currentNode, ListViewItem currentItem, bool IsDesign)
        {
            // Failed checks throw and end in the alert dialog below, while the upload and version
            // checks show their own message and return quietly.
            try
            {
                // The list item's Tag is taken as a DrawingInfoDTO; its Major becomes the xref
                // discipline passed on to DisplayInsertXref.
                DrawingInfoDTO drawingInfo = currentItem.Tag as DrawingInfoDTO;
                string wbsMajor = drawingInfo.Major;
                string filePath = FunctionTools.GetSellaNixLocalPath(drawingInfo.FilePath);
                // For a missing local file, OK starts a forced download and returns, so the user
                // must start the reference again once it finishes; Cancel throws.
                if ((!System.IO.File.Exists(filePath)))
                {
                    if (MessageBox.Show("引用文件本地不存在！,请点击确定，并在下载完成以后重新引用！", "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                    {
                        ForceDownloadDrawing(drawingInfo);
                        return;
                    }
                    throw new Exception("本地文件不存在！请先下载！ ");
                }
                //判断是否有文档被打开？
                Document targetDoc = CADBase.IsDwgOpen(filePath);
                // A target that is already open is brought to the front, and the reference is
                // refused.
                if (targetDoc != null)
                {
                    CADBase.ActiveDocment(targetDoc);
                    throw new Exception("引用文件被打开! 为了防止异常，请先手动关闭再重新引用! ");
                }
                Document doc = Application.DocumentManager.MdiActiveDocument;
                if (doc == null)
                {
                    throw new Exception("当前未开启任何文件！无法引用！");
                }
                //获取工作区文件的Drawing信息
                DrawingInfoDTO cheskDrawing = CacheTool.DrawingGetByFilePath(doc.Name);
                //根据文件名称进行查询本地工作区文件？ 当前打开文档，来源于工作区还是原图区，拆分图区？ 
                if (cheskDrawing == null)
                {
                    // Continuing with a drawing that is not in the cache leaves hostMajor empty,
                    // which later skips the layer states in DisplayInsertXref.
                    if (MessageBox.Show("当前打开的图纸不是协同中文件,是否继续引用？", "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK)
                    {
                        throw new Exception("当前图纸未从缓存里获取出图纸信息！");
                    }
                }

                string hostMajor = string.Empty;
                if (cheskDrawing != null)
                {
                    hostMajor = cheskDrawing.Major;
                }


                // The sub-item check runs only when the active drawing is cached and has a
                // PrjNodeID; otherwise a drawing from any sub-item can be referenced.
                if (cheskDrawing != null && (!String.IsNullOrEmpty(cheskDrawing.PrjNodeID)))
                {//父节点

                    if (!cheskDrawing.PrjNodeID.Equals(drawingInfo.PrjNodeID))
                    {
                        throw new Exception("您引用的图纸与您当前打开图纸不在一个子项！");
                    }

                }

                // A false result stops the reference, with a message that depends on whether the
                // drawing is the current user's own work-branch drawing or not.
                if (!CompareFileSizeWithServer(drawingInfo, false))
                {
                    if (drawingInfo.Branch == BranchTypes.WORK && drawingInfo.Designer.Equals(GlobalData.CurUserDTO.UserName))
                    {
                        MessageBox.Show("当前您引用的图纸未上传，请上传后再引用该图纸！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return;
                    }
                    MessageBox.Show("当前图纸在服务器上已存在最新版，请下载后再引用该图纸！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
                // IsDesign is passed through unchanged, and the bool result of DisplayInsertXref
                // is not used.
                DisplayInsertXref(filePath, doc.Name,IsDesign,hostMajor,wbsMajor);
            }
            catch (Exception ex)
            {
                Application.ShowAlertDialog("引用异常:" + ex.Message);
            }
        }
        /// <summary>
        /// Fills the batch attribute dialog's file list with the checked drawings of the area named
        /// by areaType, matched literally against "设计区", "个人图纸", "成品原图区", "成品拆分区" and "电力院". Any
        /// other value adds nothing, but the list is still rebuilt from the entries already in it.
        /// </summary>
        public static void ModifyAttribute(string areaType)
        {
            // Exceptions are rethrown to the caller instead of being shown here.
            try
            {
                //1.判断窗体是否打开                
                if (PrjExploreHelper.m_BatchAttburiteModefiyManage != null)
                {
                    // The manager is shown modally only when its m_BatchAttModefiy is null;
                    // everything below reads m_BatchAttModefiy.lv_Files.
                    if (PrjExploreHelper.m_BatchAttburiteModefiyManage.m_BatchAttModefiy == null)
                        PrjExploreHelper.m_BatchAttburiteModefiyManage.ShowDialog();//未打开，则打开对话框
                }
                else
                {
                    PrjExploreHelper.m_BatchAttburiteModefiyManage = new BatchAttburiteModefiyManage();
                    PrjExploreHelper.m_BatchAttburiteModefiyManage.ShowDialog();
                }
                
                //处理缓存数据，缓存数据包含在本地目录中
                List<ImportFileInfo> Cachefiles = new List<ImportFileInfo>();
                // Entries already in the list act as a cache, so files listed earlier are kept and
                // their frames are not read again.
                foreach (ListViewItem item in PrjExploreHelper.m_BatchAttburiteModefiyManage.m_BatchAttModefiy.lv_Files.Items)
                {
                    ImportFileInfo info = item.Tag as ImportFileInfo;
                    Cachefiles.Add(info);
                }

                //2.获取选中节点                
                TreeNode selectNode = null;
                // When both explorers exist, the selection of the electricity explorer wins
                // because it is assigned second.
                if (PrjExploreHelper.m_prjExplorer != null)
                {
                    selectNode = PrjExploreHelper.m_prjExplorer.PrjDesignTree.SelectedNode;
                }
                if (PrjExploreHelper.m_prjExplorerElectricity != null)
                {
                    selectNode = PrjExploreHelper.m_prjExplorerElectricity.PrjDesignTree.SelectedNode;
                }

                List<ImportFileInfo> ShowFiles = new List<ImportFileInfo>();
                //3.按区域类型处理文件
                if (areaType == "设计区" || areaType == "个人图纸")
                {
                    // The design list or the personal list is chosen by areaType. A file missing
                    // locally is downloaded with its xrefs first, and the path computed before the
                    // download is the one that gets listed; info.designInfo holds a Clone of the
                    // tag.
                    foreach (ListViewItem item in (areaType == "设计区" ? PrjExploreHelper.m_prjExplorer.DesignWorkFileList : PrjExploreHelper.m_prjExplorer.PersonWorkFileList).CheckedItems)
                    {
                        DrawingInfoDTO drawingInfo = item.Tag as DrawingInfoDTO;
                        string filePath = FunctionTools.GetSellaNixLocalPath(drawingInfo.FilePath);
                        if ((!System.IO.File.Exists(filePath)))
                        {
                            DownloadDrawingWithXref(ref drawingInfo, item, true);
                        }
                        ImportFileInfo info = new ImportFileInfo();
                        info.designInfo = drawingInfo.Clone() as DrawingInfoDTO;
                        info.fileType = "设计区导入";
                        info.filePath = filePath;
                        info.prjID = drawingInfo.PrjID;
                        info.wbsID = drawingInfo.MajorID;
                        ShowFiles.Add(info);
                    }
                }
                if (areaType == "成品原图区")
                {
                    // The first pass only collects checked originals that are currently open in
                    // the CAD.
                    List<string> locks = new List<string>();
                    foreach (ListViewItem item in PrjExploreHelper.m_prjExplorer.DesignWorkFileList.CheckedItems)
                    {
                        ResultDrawingDTO resultInfo = item.Tag as ResultDrawingDTO;
                        string filePath = FunctionTools.GetResultLocalPath(resultInfo.FilePath);

                        Document targetDoc = CADBase.IsDwgOpen(filePath);
                        if (targetDoc != null)
                        {
                            locks.Add(filePath);
                            continue;
                        }
                    }
                    if (locks.Count > 0)
                    {
                        // The batch dialog is hidden while the question is shown and is shown
                        // again further down.
                        PrjExploreHelper.m_BatchAttburiteModefiyManage.m_BatchAttModefiy.Hide();
                        DialogResult dr = MessageBox.Show("选中的文件已经被打开,需要关闭！是否自动关闭？", "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                        if (dr != DialogResult.OK)
                        {
                            return;
                        }
                        foreach (string id in locks)
                        {
                            Document targetDoc = CADBase.IsDwgOpen(id);
                            if (targetDoc != null)
                            {
                                // Open copies are closed with CloseAndDiscard, so unsaved edits in
                                // them are lost.
                                targetDoc.CloseAndDiscard();
                            }
                        }
                    }
                    PrjExploreHelper.m_BatchAttburiteModefiyManage.m_BatchAttModefiy.Show();
                    PrjExploreHelper.m_BatchAttburiteModefiyManage.m_BatchAttModefiy.bt_AddLocal.Enabled = false;
                   
                    // Every checked original is deleted locally and downloaded again, so the
                    // listed file is the server copy. An error on one item is shown and the loop
                    // goes on with the next; prjID and wbsID come from the selected tree node.
                    foreach (ListViewItem item in PrjExploreHelper.m_prjExplorer.DesignWorkFileList.CheckedItems)
                    {
                        try
                        {
                            ResultDrawingDTO resultInfo = item.Tag as ResultDrawingDTO;
                            string filePath = FunctionTools.GetResultLocalPath(resultInfo.FilePath);
                            if (File.Exists(filePath))
                            {
                                File.Delete(filePath);
                            }
                            List<ResultDrawingDTO> checkList = new List<ResultDrawingDTO>();
                            checkList.Add(resultInfo);
                            ResultDTOsBindDownload(checkList, filePath.Substring(0, filePath.LastIndexOf(@"\")),true);
                            
                            ImportFileInfo info = new ImportFileInfo();
                            info.resultInfo = resultInfo;
                            info.fileType = "原图区导入";
                            info.filePath = filePath;
                            info.prjID = (selectNode.Tag as ProjectFolderDTO).PrjID;
                            info.wbsID = (selectNode.Tag as ProjectFolderDTO).ID;
                            ShowFiles.Add(info);
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message);
                        }
                    }
                }
                // Split-area files are downloaded again only when a local copy exists; a missing
                // file is still listed under its computed path.
                if (areaType == "成品拆分区")
                {
                    foreach (ListViewItem item in PrjExploreHelper.m_prjExplorer.SpiltWorkFileList.CheckedItems)
                    {
                        ResultDrawingDTO resultInfo = item.Tag as ResultDrawingDTO;
                        string filePath = FunctionTools.GetResultLocalPath(resultInfo.FilePath);

                        if (File.Exists(filePath))
                        {//确保本地图纸为最新版本                            
                            List<ResultDrawingDTO> checkList = new List<ResultDrawingDTO>();
                            checkList.Add(resultInfo);
                            ResultDTOsBindDownload(checkList, filePath.Substring(0, filePath.LastIndexOf(@"\")), true);
                        }
                        ImportFileInfo info = new ImportFileInfo();
                        info.resultInfo = resultInfo;
                        info.fileType = "拆分图区导入";
                        info.filePath = filePath;
                        info.wbsID = (selectNode.Tag as ProjectFolderDTO).ID;
                        ShowFiles.Add(info);
                    }
                }

                // Only the checked child nodes of the selected tree node are used. Non-DWG results
                // are skipped, and a repeated result ID aborts the whole method before the list is
                // rebuilt.
                if (areaType == "电力院")
                {
                    ProjectFolderDTO projectFolder = selectNode.Tag as ProjectFolderDTO;
                    if (projectFolder == null)
                    {
                        return;
                    }
                    //存储所有TreeNode Checked true 的按 resultInfo
                    List<ResultDrawingDTO> Allresults = new List<ResultDrawingDTO>();
                    //存储要下载的resultInfos
                    List<ResultDrawingDTO> Downresults = new List<ResultDrawingDTO>();
                    //存储dwg文件resultInfos
                    List<ResultDrawingDTO> Dwgresults = new List<ResultDrawingDTO>();
                    //根据选择的节点构造图纸
                    foreach (TreeNode node in selectNode.Nodes)
                    {
                        //得到选中的图纸
                        if (!node.Checked)
                            continue;
                        else
                        {
                            ResultDrawingDTO result = node.Tag as ResultDrawingDTO;
                            if (result == null || result.Suffix.ToUpper() != "DWG")
                            {
                                continue;
                            }
                            else
                            {
                                if (Allresults.Exists(c => c.ID == result.ID))
                                {
                                    MessageBox.Show("成果区异常：当前选择的成果ID有重复！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    return;
                                }

                                Allresults.Add(result);
                            }
                            // Here result.FilePath is used directly as the local path, without the
                            // local-path helpers used by the other areas.
                            if (!File.Exists(result.FilePath))
                            {
                                Downresults.Add(result);

                            }
                            //只接受Dwg
                            if (result.Suffix.ToUpper() == "DWG")
                            {
                                Dwgresults.Add(result);
                            }
                        }
                    }
                    // All missing results are downloaded together into the folder's StrDirPath.
                    if (Downresults.Count > 0)
                        ResultDTOsBindDownload(Downresults, projectFolder.StrDirPath, true); 

                    foreach (ResultDrawingDTO resultInfo in Dwgresults)
                    {
                        string filePath = resultInfo.FilePath;

                        ImportFileInfo info = new ImportFileInfo();
                        info.resultInfo = resultInfo;
                        info.fileType = "电力院导入";
                        info.filePath = filePath;

                        info.wbsID = (selectNode.Tag as ProjectFolderDTO).ID;
                        ShowFiles.Add(info);
                    }
                }
               
                //3.显示所有文件
                
                foreach (ImportFileInfo file in ShowFiles)
                {
                    // Each new file is checked against every cached entry with Compare; any match
                    // skips it, so its frames are not read twice.
                    bool isExsit = false;
                    foreach (ImportFileInfo info in Cachefiles)
                    {
                        if (info.Compare(file))
                        {
                            isExsit = true;
                        }
                    }
                    if (!isExsit)
                    {
                        Cachefiles.Add(file);
                        //读取图框信息                      
                        using (Database db = new Database())
                        {
                            // Each new file is read into a side database, and CloseInput(true)
                            // releases the file so it is not held while frames are read.
                            db.ReadDwgFile(file.filePath, FileShare.ReadWrite, true, "");
                            db.CloseInput(true);
                            Dictionary<string, List<ObjectId>> layoutLISTIDs = CADBase.GetAllLayoutFrameID(db);
                            foreach (KeyValuePair<string, List<ObjectId>> layoutListId in layoutLISTIDs)
                            {
                                foreach (ObjectId id in layoutListId.Value)
                                {
                                    FrameAttributGroup group = null;
                                    FrameAttributTraverse traverse = new FrameAttributTraverse();
                                    // Each frame id of each layout gives one FrameAttributGroup,
                                    // tagged with its id, handle, layout name and file. isNeeds
                                    // gets a matching true, so frameInfos and isNeeds stay
                                    // index-aligned.
                                    group = traverse.GetAttributesGroup(id, db);
                                    group.blockId = (long)id.OldIdPtr;
                                    group.handleValue = id.Handle.Value;
                                    group.layoutName = layoutListId.Key;
                                    group.fileName = file.filePath;
                                    
                                    file.frameInfos.Add(group);
                                    file.isNeeds.Add(true);
                                }
                            }
                        }
                    }
                    
                }

                // The list is rebuilt from Cachefiles inside BeginUpdate/EndUpdate with the
                // columns name without extension, file type and path, and the first row is
                // selected if any exist.
                PrjExploreHelper.m_BatchAttburiteModefiyManage.m_BatchAttModefiy.lv_Files.BeginUpdate();
                PrjExploreHelper.m_BatchAttburiteModefiyManage.m_BatchAttModefiy.lv_Files.Items.Clear();
                foreach (ImportFileInfo info in Cachefiles)
                {
                    ListViewItem item = new ListViewItem(Path.GetFileNameWithoutExtension(info.filePath));
                    item.Tag = info;
                    item.SubItems.Add(info.fileType);
                    item.SubItems.Add(info.filePath);
                    PrjExploreHelper.m_BatchAttburiteModefiyManage.m_BatchAttModefiy.lv_Files.Items.Add(item);
                }
                PrjExploreHelper.m_BatchAttburiteModefiyManage.m_BatchAttModefiy.lv_Files.EndUpdate();
                if (PrjExploreHelper.m_BatchAttburiteModefiyManage.m_BatchAttModefiy.lv_Files.Items.Count > 0)
                {
                    PrjExploreHelper.m_BatchAttburiteModefiyManage.m_BatchAttModefiy.lv_Files.Items[0].Selected = true;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// 获取dwg文件中外参引用信息
        /// </summary>
        /// <param name="strFilePath">文件路径</param>
        /// <returns></returns>
        public static Dictionary<string, XrefObj> GetXrefPath(string strFilePath)
        {
            // The dictionary is returned on every path; after an error it holds whatever was
            // collected before the alert.
            Dictionary<string, XrefObj> retDic = new Dictionary<string, XrefObj>();
            try
            {
                // The path is mapped to its local form first; a missing file throws, which shows
                // the alert and returns an empty dictionary.
                string strFileName = FunctionTools.GetSellaNixLocalPath(strFilePath);
                if (!System.IO.File.Exists(strFileName))
                {
                    throw new Exception(strFileName + "不存在！");
                }

                // The side database has no default drawing and no document; CloseInput(true) loads
                // it fully and releases the file before the scan.
                using (Database db = new Database(false, true))
                {
                    db.ReadDwgFile(strFileName, FileShare.ReadWrite, true, "");
                    db.CloseInput(true);
                    using (Transaction ts = db.TransactionManager.StartTransaction())
                    {
                        string shortFilePath = System.IO.Path.GetFileName(strFileName);

                        BlockTable bt = (BlockTable)ts.GetObject(db.BlockTableId, OpenMode.ForRead);
                        // Only xref block definitions are used. For each one, only the first
                        // direct reference is read, and it is opened even if erased.
                        foreach (ObjectId id in bt)
                        {
                            BlockTableRecord record = (BlockTableRecord)ts.GetObject(id, OpenMode.ForRead);
                            if (!record.IsFromExternalReference)
                                continue;

                            ObjectIdCollection idList = record.GetBlockReferenceIds(true, false);//获取所有参照对象
                            if (idList.Count > 0)
                            {
                                Entity element = (Entity)ts.GetObject(idList[0], OpenMode.ForRead, true);
                                if (element.ExtensionDictionary == ObjectId.Null)
                                {
                                    continue;
                                }
                                DBDictionary dbDic = (DBDictionary)ts.GetObject(element.ExtensionDictionary, OpenMode.ForRead);
                                if (!dbDic.Contains("UsedDrawingInfoDTO"))
                                {
                                    continue;
                                }
                                // Row 0 of the table is read: column 0 must be non-empty, and the
                                // file name in column 4 must equal that of the xref's PathName.
                                // For example, PathName "..\b\x.dwg" matches a column 4 value
                                // ending in "x.dwg". Columns 2, 5 and 6 fill Branch, MajorID and
                                // Major.
                                DataTable dt = (DataTable)ts.GetObject(dbDic.GetAt("UsedDrawingInfoDTO"), OpenMode.ForRead);
                                string parentID = dt.GetCellAt(0, 0).Value.ToString();
                                if (!string.IsNullOrEmpty(parentID))
                                {
                                    string refFileName = System.IO.Path.GetFileName(dt.GetCellAt(0, 4).Value.ToString());
                                    // The key is PathName resolved against strFilePath by
                                    // GetCalPath; when two xrefs resolve to the same key, the
                                    // first one found wins.
                                    string refPath = FunctionTools.GetCalPath(strFilePath, record.PathName);
                                    if (System.IO.Path.GetFileName(record.PathName) == refFileName)
                                    {
                                        if (!retDic.ContainsKey(refPath))
                                            retDic.Add(refPath, new XrefObj { Branch = dt.GetCellAt(0, 2).Value.ToString(), MajorID = dt.GetCellAt(0, 5).Value.ToString(), Major = dt.GetCellAt(0, 6).Value.ToString(), XrefPath = record.PathName });
                                    }
                                }
                            }
                        }
                    }
                }
                return retDic;
            }
            catch (Exception ex)
            {
                Application.ShowAlertDialog("GetXrefPath异常：" + ex.Message);
                return retDic;
            }

        }
        /// <summary>
        /// 获取dwg文件中外参引用信息
        /// </summary>
        /// <param name="strFilePath">文件路径</param>
        /// <returns></returns>
        public static Dictionary<string, XrefObj> GetXrefPath(Database db,string strFilePath)
        {
            // This overload scans a database the caller has already opened and still owns;
            // strFilePath is used only to resolve xref paths.
            Dictionary<string, XrefObj> retDic = new Dictionary<string, XrefObj>();
            try
            {                
                // The transaction is only read from; the scan and the column rules are the same as
                // in the file-based overload.
                using (Transaction ts = db.TransactionManager.StartTransaction())
                {
                    BlockTable bt = (BlockTable)ts.GetObject(db.BlockTableId, OpenMode.ForRead);
                    foreach (ObjectId id in bt)
                    {
                        BlockTableRecord record = (BlockTableRecord)ts.GetObject(id, OpenMode.ForRead);
                        if (!record.IsFromExternalReference)
                            continue;

                        ObjectIdCollection idList = record.GetBlockReferenceIds(true, false);//获取所有参照对象
                        if (idList.Count > 0)
                        {
                            Entity element = (Entity)ts.GetObject(idList[0], OpenMode.ForRead, true);
                            // A reference with no extension dictionary carries no record and is
                            // skipped.
                            if (element.ExtensionDictionary.IsNull)
                            {
                                continue;
                            }
                            DBDictionary dbDic = (DBDictionary)ts.GetObject(element.ExtensionDictionary, OpenMode.ForRead);
                            if (!dbDic.Contains("UsedDrawingInfoDTO"))
                            {
                                continue;
                            }
                            DataTable dt = (DataTable)ts.GetObject(dbDic.GetAt("UsedDrawingInfoDTO"), OpenMode.ForRead);
                            string parentID = dt.GetCellAt(0, 0).Value.ToString();
                            if (!string.IsNullOrEmpty(parentID))
                            {
                                string refFileName = System.IO.Path.GetFileName(dt.GetCellAt(0, 4).Value.ToString());                                
                                // Keys are resolved against strFilePath, so passing the wrong path
                                // gives wrong keys even when the database is correct.
                                string refPath = FunctionTools.GetCalPath(strFilePath, record.PathName);
                                if (System.IO.Path.GetFileName(record.PathName) == refFileName)
                                {
                                    if (!retDic.ContainsKey(refPath))
                                        retDic.Add(refPath, new XrefObj { Branch=dt.GetCellAt(0,2).Value.ToString(), MajorID = dt.GetCellAt(0, 5).Value.ToString(), Major = dt.GetCellAt(0, 6).Value.ToString(), XrefPath=record.PathName });
                                }
                            }
                        }
                    }
                }
                return retDic;
            }
            catch (Exception ex)
            {
                Application.ShowAlertDialog("GetXrefPath异常：" + ex.Message);
                return retDic;
            }

        }
    }

}
