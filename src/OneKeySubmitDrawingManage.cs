/*
 * Submits the current CAD drawing as a result drawing in one pass, driven by two timers on a
 * progress form. The first tick queues a pretreatment command when the drawing has unsaved changes
 * or its file size differs from the cached record. The second tick then validates the drawing,
 * lets the user pick a result package and an optional monomer, copies the drawing into the local
 * result folder and optionally splits it. It then creates and uploads server records with
 * reference and font archives, marks the design drawing as submitted in the explorer lists,
 * attaches an audit flow and opens its web page. Both ticks share the isLock guard and read the
 * public m_Cur* fields, which must be set before ShowDialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Web;
using MelleRia.Cad.Common;
using MelleRia.Cad.DataInteraction;
using MelleRia.Cad.ResourceDialog;
using MelleRia.Common.Base.DTO;
using MelleRia.Common.Base.Tools;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;

namespace MelleRia.Cad.PlugIn
{
    class OneKeySubmitDrawingManage
    {
        /// <summary>
        /// Progress form with the bar, the status label and both timers. ShowDialog creates a new
        /// one on each call, and the submit tick closes it.
        /// </summary>
        OneKeySubmitDrawing m_OneKeySubmitDrawing = null;
        /// <summary>
        /// Read only in the split modes: true splits through SplitAllDrawingsEntryPoint, false
        /// through SplitDrawingsEntryPoint.
        /// </summary>
        public bool isAllLayout = false;

        /// <summary>
        /// Drawing being submitted. Its Name is the file path used for the size check, the cache
        /// lookup and CheckSubmitDrawing, and it is locked while pretreatment is queued.
        /// </summary>
        public Document m_CurDoc = null;
        /// <summary>
        /// Start node for the upward search for a monomer or project folder; its Tag's ID also
        /// scopes the lookups of drawings by name during upload.
        /// </summary>
        public System.Windows.Forms.TreeNode m_CurNode = null;
        /// <summary>
        /// Cached record of the drawing; only its Size is read here, and it is compared with the
        /// length of the saved file.
        /// </summary>
        public DrawingInfoDTO m_CurDTO = null;
        /// <summary>
        /// Re-entry guard shared by both tick handlers: a tick that arrives while either handler is
        /// still running returns at once.
        /// </summary>
        bool isLock = false;

        public OneKeySubmitDrawingManage() { }

        /// <summary>
        /// Creates the form, hooks its Load event and shows it modelessly, returning true once it
        /// is shown and false if creating or showing throws. The real work starts later from Load,
        /// so true does not mean the submission succeeded.
        /// </summary>
        public bool ShowDialog()
        {
            try
            {
                m_OneKeySubmitDrawing = new OneKeySubmitDrawing();
                m_OneKeySubmitDrawing.Load += new EventHandler(this.M_OneKeySubmitDrawing_Load);
                m_OneKeySubmitDrawing.Show();
                return true;
            }
            catch (Exception exp)
            {
                return false;
            }
        }

        /// <summary>
        /// Sets the bar to 0 of 100, wires both timers to 500 ms and starts only the pretreatment
        /// timer. The submit timer is started by the pretreatment tick, which fixes the order of
        /// the two steps.
        /// </summary>
        private void M_OneKeySubmitDrawing_Load(object sender, EventArgs e)
        {
            m_OneKeySubmitDrawing.pgb_Progress.Maximum = 100;
            m_OneKeySubmitDrawing.pgb_Progress.Value = 0;
            m_OneKeySubmitDrawing.timer_Rretreatment.Tick += new EventHandler(this.Timer_Rretreatment_Tick);
            m_OneKeySubmitDrawing.timer_Sumit.Tick += new EventHandler(this.Timer_Sumit_Tick);
            m_OneKeySubmitDrawing.timer_Rretreatment.Interval = 500;
            m_OneKeySubmitDrawing.timer_Sumit.Interval = 500;
            m_OneKeySubmitDrawing.timer_Rretreatment.Start();
        }

        /// <summary>
        /// Pretreatment step: hides the form and queues the pretreatment command when the drawing
        /// needs it, then hands over to the submit timer.
        /// </summary>
        private void Timer_Rretreatment_Tick(object sender, EventArgs e)
        {
            if (isLock)
            {
                return;
            }

            // The guard is set and the timer is stopped before any work, so this step runs once
            // even though the timer repeats.
            isLock = true;
            m_OneKeySubmitDrawing.timer_Rretreatment.Stop();

            try
            {
                m_OneKeySubmitDrawing.pgb_Progress.Value = 10;
                m_OneKeySubmitDrawing.lb_Report.Text = "图纸预处理中...................";
                // The form is hidden while the CAD host runs the queued command and is shown again
                // by the submit tick.
                m_OneKeySubmitDrawing.Hide();

                using (m_CurDoc.LockDocument())
                {
                    // DBMOD is nonzero when the drawing database has changes that have not been
                    // saved.
                    int modify = Convert.ToInt32(Application.GetSystemVariable("DBMOD"));
                    if (modify != 0)
                    {
                        // These reactor fields are set before the command is queued; the submit
                        // tick waits until m_IsUserUpload is false again before it goes on.
                        CADReactor.m_IsUserUpload = true;
                        CADReactor.m_CurTreeNode = PrjExploreHelper.m_prjExplorer.PrjDesignTree.SelectedNode;
                        CADReactor.m_CurListView = PrjExploreHelper.m_prjExplorer.DesignWorkFileList;

                        // SendStringToExecute only queues the command, and the trailing space acts
                        // as Enter. The command therefore runs after this handler returns, not
                        // inside the document lock.
                        m_CurDoc.SendStringToExecute("CoGwPretreatmentDWG ", true, false, false);
                    }
                    else
                    {
                        // With nothing unsaved, the file on disk is compared with the cached size.
                        // For example, a 20480-byte file against Size "20000" differs by 480, so
                        // pretreatment still runs, while equal sizes skip it. A Size that is not
                        // numeric makes Convert.ToInt64 throw, which is caught below.
                        FileInfo fileInfo = new FileInfo(m_CurDoc.Name);
                        if (Math.Abs(fileInfo.Length - Convert.ToInt64(m_CurDTO.Size)) > 0)
                        {
                            CADReactor.m_IsUserUpload = true;
                            CADReactor.m_CurTreeNode = PrjExploreHelper.m_prjExplorer.PrjDesignTree.SelectedNode;
                            CADReactor.m_CurListView = PrjExploreHelper.m_prjExplorer.DesignWorkFileList;

                            m_CurDoc.SendStringToExecute("CoGwPretreatmentDWG ", true, false, false);
                        }
                    }
                }

                // Reached only when nothing above threw. On an exception the message is shown, the
                // submit timer never starts and the form stays hidden.
                m_OneKeySubmitDrawing.timer_Sumit.Start();
            }
            catch (Exception exp)
            {
                System.Windows.Forms.MessageBox.Show(exp.Message);
            }

            // Released after the catch as well, so a failed pretreatment does not block later
            // ticks.
            isLock = false;
        }

        /// <summary>
        /// Submit step: validation, package and monomer choice, copy, layer handling, optional
        /// split, server upload, marking as submitted and audit attachment, with every failure
        /// ending in a message and a closed form.
        /// </summary>
        private void Timer_Sumit_Tick(object sender, EventArgs e)
        {
            if (isLock)
            {
                return;
            }

            // Same guard pattern as pretreatment: lock first, then stop the timer so the whole
            // flow runs once.
            isLock = true;
            m_OneKeySubmitDrawing.timer_Sumit.Stop();
            // Polls every 500 ms on the calling thread until the reactor flag set before
            // pretreatment reads false, and returns at once if it already does.
            while (CADReactor.m_IsUserUpload == true)
            {
                Thread.Sleep(500);
            }

            m_OneKeySubmitDrawing.Show();

            // Declared outside the try block so the finally block can close every copy recorded
            // here. It maps a drawing code to the copied file path and is also the input to the
            // split entry points.
            Dictionary<string, string> renameFilePathDictionary = new Dictionary<string, string>();

            try
            {
                m_OneKeySubmitDrawing.pgb_Progress.Value = 20;
                m_OneKeySubmitDrawing.lb_Report.Text = "图纸验证中...................";
                // The drawing record is re-read from the cache by the document path rather than
                // taken from m_CurDTO.
                DrawingInfoDTO drawingInfoDTO = CacheTool.DrawingGetByFilePath(m_CurDoc.Name);
                Stack<string> failedFrameRules = new Stack<string>();
                // Passed by ref, so the steps that follow use whatever record the validation
                // leaves in drawingInfoDTO.
                if (!FunctionLogic.ValidateDrawingsForResult(ref drawingInfoDTO, ref failedFrameRules))
                {
                    throw new Exception("ValidateDrawingsForResult 异常");
                }

                if (!FunctionLogic.CheckSubmitDrawing(m_CurDoc.Name))
                {
                    throw new Exception("图纸" + drawingInfoDTO.Name + ".dwg校验不通过！");
                }

                m_OneKeySubmitDrawing.pgb_Progress.Value = 30;
                m_OneKeySubmitDrawing.lb_Report.Text = "选择提交位置...................";
                m_OneKeySubmitDrawing.Hide();

                SubmitMode submitMode = SubmitMode.OnlySubmitMainDraw;
                ProjectFolderDTO curTemplateWBS = null;
                // When the server returns result folders for this project and drawing, the user
                // chooses among them. Otherwise the choice falls back to the limit packages under
                // the selected tree node, and none at all aborts the submission.
                List<ProjectFolderDTO> resultWBSs = ServerProjectData.GetResultFolders(PrjExploreHelper.m_prjExplorer.CurPrjID, drawingInfoDTO.ID);
                //是否需要限制和选择提资包
                if (resultWBSs != null && resultWBSs.Count > 0)
                {
                    MelleRia.Cad.ResourceDialog.SelectResultPackage frmSelResultPackage = new SelectResultPackage(resultWBSs);

                    frmSelResultPackage.IsOneKey = true;
                    // A dialog result other than OK is thrown as a cancel, so it ends in the catch
                    // block with a message and a closed form.
                    frmSelResultPackage.ShowDialog();
                    if (frmSelResultPackage.DialogResult != System.Windows.Forms.DialogResult.OK)
                    {
                        throw new Exception("用户取消");
                    }
                    submitMode = frmSelResultPackage.m_UserSel;
                    // In this branch the target package comes from the dialog's static
                    // CurrentSelectPackageFolder; the other branch reads the Tag of the selected
                    // node instead.
                    curTemplateWBS = SelectResultPackage.CurrentSelectPackageFolder;
                }
                else
                {
                    List<System.Windows.Forms.TreeNode> treeNodeLimitPackageList = FunctionLogic.GetLimitPackage(PrjExploreHelper.m_prjExplorer.PrjDesignTree.SelectedNode);
                    if (treeNodeLimitPackageList == null || treeNodeLimitPackageList.Count == 0)
                    {
                        throw new Exception("成品区获取的工作包个数为零！");
                    }

                    SelectResultPackage frmSelResultPackage = new SelectResultPackage(treeNodeLimitPackageList);
                    frmSelResultPackage.IsOneKey = true;

                    frmSelResultPackage.ShowDialog();
                    if (frmSelResultPackage.DialogResult != System.Windows.Forms.DialogResult.OK)
                    {
                        throw new Exception("用户取消");
                    }
                    submitMode = frmSelResultPackage.m_UserSel;
                    curTemplateWBS = SelectResultPackage.CurrentSelectPackageNode.Tag as ProjectFolderDTO;
                }

                // Local folder for the package's StrDirPath, created if missing. The trailing
                // backslash is trimmed so later joins with "\\" give one separator, e.g.
                // "D:\\Res\\Pkg\\" becomes "D:\\Res\\Pkg" and the copy becomes
                // "D:\\Res\\Pkg\\Name.dwg".
                string dwgOutFolder = FunctionTools.GetResultLocalPath(curTemplateWBS.StrDirPath);
                if (!Directory.Exists(dwgOutFolder))
                {
                    Directory.CreateDirectory(dwgOutFolder);
                }
                dwgOutFolder = dwgOutFolder.TrimEnd('\\');

                string currentNodeStrDirID = string.Empty;
                // Walks from m_CurNode up to itself or the nearest ancestor whose folder is a
                // monomer folder or the project, and keeps that folder's ID. The ID stays empty if
                // no such node is found, and every visited node's Tag is read as a
                // ProjectFolderDTO.
                System.Windows.Forms.TreeNode curTreeNode = m_CurNode;
                while (curTreeNode != null)
                {
                    ProjectFolderDTO nodeFolderDTO = curTreeNode.Tag as ProjectFolderDTO;
                    if (nodeFolderDTO.NodeType == NodeTypes.MonomerFolder)
                    {
                        currentNodeStrDirID = nodeFolderDTO.ID;
                        break;
                    }
                    else if (nodeFolderDTO.NodeType == NodeTypes.Project)
                    {
                        currentNodeStrDirID = nodeFolderDTO.ID;
                        break;
                    }
                    curTreeNode = curTreeNode.Parent;
                }

                String monomerOutputName = String.Empty;
                // A monomer is chosen only when OwnMonomer equals the configured yes value;
                // otherwise monomerOutputName stays empty and is sent as an empty MonomerInfo.
                if (GlobalData.OwnMonomer == "是")
                {
                    List<string> monomerNames = ServerProjectData.GetMonomerNameList(currentNodeStrDirID);
                    if (monomerNames == null || monomerNames.Count == 0)
                    {
                        throw new Exception("单体名称获取失败！");
                    }
                    else
                    {
                        dlg_MonomerSel frmMonomeySel = new dlg_MonomerSel(monomerNames);
                        frmMonomeySel.ShowDialog();
                        if (frmMonomeySel.DialogResult != System.Windows.Forms.DialogResult.OK)
                        {
                            // Cancelling the monomer dialog leaves the handler silently, without a
                            // message.
                            return;
                        }
                        else
                        {
                            monomerOutputName = frmMonomeySel.GetMonomerName();
                            if (String.IsNullOrEmpty(monomerOutputName))
                            {
                                throw new Exception("选择的单体名字为空！");
                            }
                        }
                    }
                }

                m_OneKeySubmitDrawing.pgb_Progress.Value = 50;
                m_OneKeySubmitDrawing.lb_Report.Text = "开始提交...................";
                m_OneKeySubmitDrawing.Show();

                List<DrawingInfoDTO> needUploadXerfFromDrawingInfoDTOList = new List<DrawingInfoDTO>();

                // The original design file is copied under the drawing's Name into the output
                // folder, overwriting any older copy. A copy failure is rethrown with a prefix so
                // the catch block shows it.
                string oriDwgFile = FunctionTools.GetCoDesginLocalPath(drawingInfoDTO.FilePath);
                string copyDwgFile = dwgOutFolder + "\\" + drawingInfoDTO.Name + ".dwg";
                try
                {
                    System.IO.File.Copy(oriDwgFile, copyDwgFile, true);
                }
                catch (Exception ex)
                {
                    throw new Exception("设计原图复制主文件失敗！" + ex.Message);
                }
                // needSave marks the copy for saving, everSaveAsXref is filled by the reference
                // rebuild, and hasLeftImage marks image references that must be archived and
                // uploaded.
                bool needSave = false;
                bool everSaveAsXref = false;
                bool hasLeftImage = false;
                if (!string.IsNullOrEmpty(drawingInfoDTO.XrefInfoJson))
                {
                    // The reference JSON is upper-cased so .png, .Bmp and similar spellings all
                    // match as image references.
                    string xrefInfoJson = drawingInfoDTO.XrefInfoJson.ToUpper();
                    if (xrefInfoJson.Contains(".PNG") || xrefInfoJson.Contains(".BMP") || xrefInfoJson.Contains(".JPG"))
                    {
                        //有左边图片的情况下存在左边图片的情况下左边图片要打包上传
                        hasLeftImage = true;
                    }
                    // The same folder name is passed twice: as an absolute export folder beside
                    // the copy and as the relative path ".\\<Name>_引用清单\\" given to
                    // RebuildXrefForSubmitResult.
                    string xrefDestExportFolder = dwgOutFolder + "\\" + drawingInfoDTO.Name + "_引用清单";
                    string xrefdependentDrawingInfoPath = drawingInfoDTO.Name + "_引用清单";
                    if (hasLeftImage)
                    {
                        // The original's reference folder, which sits beside the original file and
                        // is named after its file name, is copied in only when the export folder
                        // does not exist yet. An existing export folder is used as it stands.
                        if (!Directory.Exists(xrefDestExportFolder))
                        {
                            Directory.CreateDirectory(xrefDestExportFolder);
                            string xrefFolderName = Path.GetFileNameWithoutExtension(oriDwgFile) + "_引用清单";
                            string xrefDestExportFolderAfter = Path.GetDirectoryName(oriDwgFile) + "\\" + xrefFolderName;

                            if (Directory.Exists(xrefDestExportFolderAfter))
                            {
                                FunctionTools.CopyFileDirToDir(xrefDestExportFolderAfter, xrefDestExportFolder);
                            }
                        }
                    }
                    // Runs for any drawing with non-empty reference JSON, whether or not it has
                    // images, and that alone is enough to require a save.
                    FunctionLogic.RebuildXrefForSubmitResult(oriDwgFile, copyDwgFile, ".\\" + xrefdependentDrawingInfoPath + "\\"
                         , xrefDestExportFolder, ref everSaveAsXref);

                    //只要参照了外部文件，需要解析的图纸就加入图纸集合
                    needSave = true;
                }
                //如果参照图有图片，图纸信息DTO也需要上传
                if (hasLeftImage)
                {
                    // Listed so the upload loops zip and upload this drawing's reference folder;
                    // they match entries by ID.
                    needUploadXerfFromDrawingInfoDTOList.Add(drawingInfoDTO);
                }

                string unLockLayerName = GlobalData.SpiltHandleLayer;
                // String.Split never returns null or an empty array, so for a non-null setting
                // this block always runs, and the copy is always opened and marked for saving.
                string[] unLockLayerNameArray = unLockLayerName.Split(new char[]{ '@' });
                if (unLockLayerNameArray != null && unLockLayerNameArray.Length > 0)
                {
                    // An already open copy is reused and activated; otherwise the copy is opened.
                    Document curDocCopy = CADBase.IsDwgOpen(copyDwgFile);
                    if (curDocCopy == null)
                    {
                        curDocCopy = CADBase.OpenDwg(copyDwgFile, false);
                    }
                    else
                    {
                        CADBase.ActiveDocment(curDocCopy);
                    }
                    using (curDocCopy.LockDocument())
                    {
                        using (curDocCopy.LockDocument())
                        {
                            using (Transaction trans = curDocCopy.Database.TransactionManager.StartTransaction())
                            {
                                LayerTable Lt = trans.GetObject(curDocCopy.Database.LayerTableId, OpenMode.ForRead) as LayerTable;
                                // Every layer whose name equals one of the configured names,
                                // compared case-sensitively, is upgraded to write and turned on.
                                // Its lock and freeze states are left unchanged.
                                foreach (ObjectId item in Lt)
                                {
                                    LayerTableRecord LtR = trans.GetObject(item, OpenMode.ForRead) as LayerTableRecord;
                                    foreach (string str in unLockLayerNameArray)
                                    {
                                        if (LtR.Name == str)
                                        {
                                            LtR.UpgradeOpen();
                                            LtR.IsOff = false;
                                        }
                                    }
                                }

                                // Without the commit, the layer changes would be discarded when
                                // the transaction is disposed.
                                trans.Commit();
                            }
                        }
                    }
                    needSave = true;
                }

                // Stays 1 in the split-only mode; the two modes that upload the main drawing read
                // the A1 count from the copy. It becomes ToA1 on the main drawing's record.
                decimal MAToA1 = 1;
                if (submitMode == SubmitMode.OnlySubmitMainDraw || submitMode == SubmitMode.SubmitMainAndAnotherDraw)
                {
                    MAToA1 = FunctionLogic.GetMainDwgA1(copyDwgFile);
                }

                if (needSave)
                {
                    // The copy is found again among open documents, where the layer step above
                    // left it, and saved over itself in the AC1021 DWG format.
                    Document curDocCopy = CADBase.IsDwgOpen(copyDwgFile);
                    curDocCopy.Database.SaveAs(copyDwgFile, true, DwgVersion.AC1021, curDocCopy.Database.SecurityParameters);
                }

                // Keyed by drawing code; the split entry points read it, and the finally block
                // closes each file it lists.
                renameFilePathDictionary.Add(drawingInfoDTO.Code, copyDwgFile);

                m_OneKeySubmitDrawing.Hide();

                List<SplitDrawingInfo> SpiltDrawingInfoList = new List<SplitDrawingInfo>();
                // Describes the main drawing itself as one entry, with its file name set to the
                // drawing code, so every upload loop can build paths from _SplitDrawingFileName
                // alike.
                SplitDrawingInfo spiltDrawingInfo = new SplitDrawingInfo();
                spiltDrawingInfo._MainDrawingName = drawingInfoDTO.Name;
                spiltDrawingInfo._MainDrawingCode = drawingInfoDTO.Code;
                spiltDrawingInfo._DrawingName = drawingInfoDTO.Name;
                spiltDrawingInfo._DrawingCode = drawingInfoDTO.Code;
                spiltDrawingInfo._SplitDrawingFileName = drawingInfoDTO.Code;
                spiltDrawingInfo._ToA1 = MAToA1;
                SpiltDrawingInfoList.Add(spiltDrawingInfo);
                // The upload path uses the code as file name, so Name.dwg is copied to Code.dwg
                // when the two differ, ignoring case. For example, Name "Plan" and Code "A-01"
                // give a copy A-01.dwg next to Plan.dwg.
                if (!string.Equals(spiltDrawingInfo._MainDrawingName, spiltDrawingInfo._SplitDrawingFileName, StringComparison.OrdinalIgnoreCase))
                File.Copy(dwgOutFolder + "\\" + spiltDrawingInfo._MainDrawingName + ".dwg", dwgOutFolder + "\\" + spiltDrawingInfo._SplitDrawingFileName + ".dwg", true);

                // Filled by the split entry point with one entry per split sheet; it stays empty
                // in the main-only mode.
                List<SplitDrawingInfo> SpiltDrawingInfoListTemp = new List<SplitDrawingInfo>();

                if (submitMode == SubmitMode.SubmitSpiltDraw || submitMode == SubmitMode.SubmitMainAndAnotherDraw)
                {
                    bool bSplitOK = false;

                    if (isAllLayout)
                    {
                        bSplitOK = Command.SplitAllDrawingsEntryPoint(renameFilePathDictionary, dwgOutFolder, string.Empty, ref SpiltDrawingInfoListTemp);
                    }
                    else
                    {
                        bSplitOK = Command.SplitDrawingsEntryPoint(renameFilePathDictionary, dwgOutFolder, string.Empty, ref SpiltDrawingInfoListTemp);
                    }

                    // A false result from either split entry point aborts the whole submission.
                    if (!bSplitOK)
                    {
                        throw new Exception("图纸拆分失败！");
                    }
                }

                m_OneKeySubmitDrawing.pgb_Progress.Value = 60;
                m_OneKeySubmitDrawing.lb_Report.Text = "拆分完毕开始上传...................";


                m_OneKeySubmitDrawing.Show();
                m_OneKeySubmitDrawing.Update();

                // The current node's folder; its ID scopes every CacheTool lookup by drawing name
                // below.
                ProjectFolderDTO projectFolderDTO = m_CurNode.Tag as ProjectFolderDTO;

                List<ResultDrawingDTO> resultDrawingDTOList = new List<ResultDrawingDTO>();

                // Main-and-split mode: the main drawing is first created as a top-level record
                // (ParentID empty), then each split sheet is created as its child through
                // hashMainDrawInfo.
                if (submitMode == SubmitMode.SubmitMainAndAnotherDraw)
                {
                    Hashtable hashMainDrawInfo = new Hashtable();
                    Hashtable xrefFile = new Hashtable();
                    foreach (SplitDrawingInfo item in SpiltDrawingInfoList)
                    {
                        DrawingInfoDTO info = CacheTool.DrawingGetByDrawingName(projectFolderDTO.ID, item._MainDrawingName);
                        if (info == null)
                        {
                            throw new Exception("提交服务器时，获取主图DTO失败！");
                        }

                        ResultDrawingDTO resultDrawingDTO = new ResultDrawingDTO();

                        resultDrawingDTO.MonomerInfo = monomerOutputName;
                        resultDrawingDTO.Name = item._DrawingName.Trim();
                        resultDrawingDTO.Code = item._DrawingCode.Trim();
                        resultDrawingDTO.MajorCode = info.MajorCode;
                        resultDrawingDTO.PrjID = info.PrjID;
                        resultDrawingDTO.PrjNodeID = info.PrjNodeID;
                        resultDrawingDTO.Designer = info.Designer;
                        resultDrawingDTO.DesignerID = info.DesignerID;
                        resultDrawingDTO.Remark = info.Remark;
                        resultDrawingDTO.ParentID = string.Empty;
                        resultDrawingDTO.DesignDrawingId = info.ID;
                        resultDrawingDTO.ToA1 = item._ToA1;

                        // xrefFile caches, per design drawing ID, the uploaded archive IDs as
                        // [reference, font]. The first record of a drawing uploads the archives,
                        // and later records of the same drawing reuse the cached IDs.
                        if (xrefFile.ContainsKey(info.ID))
                        {
                            string[] paths = xrefFile[info.ID] as string[];
                            resultDrawingDTO.XrefsFileID = paths[0];
                            resultDrawingDTO.FontFileID = paths[1];
                        }

                        // Creates the record under the chosen package on the server; a null return
                        // is treated as failure.
                        ResultDrawingDTO newResultDrawingDTO = ServerProjectData.NewResultDrawingInfo(curTemplateWBS.ID, resultDrawingDTO);
                        if (newResultDrawingDTO == null)
                        {
                            throw new Exception("NewResultDrawingInfo 调用失败！");
                        }

                        newResultDrawingDTO.Suffix = "dwg";
                        // The list keeps the record returned by creation, with the suffix set
                        // locally; these records are later handed to the audit form.
                        resultDrawingDTOList.Add(newResultDrawingDTO);

                        string filePath = dwgOutFolder + "\\" + item._SplitDrawingFileName + ".dwg";
                        // The variable is replaced by the upload result, and that result's ID is
                        // the one used as parent and for the archive uploads.
                        newResultDrawingDTO = ServerProjectData.UploadResultMainDrawingInfo(newResultDrawingDTO.ID, filePath);
                        if (newResultDrawingDTO == null)
                        {
                            throw new Exception("UploadResultMainDrawingInfo 调用失败！");
                        }

                        // Maps the main drawing name to its new record ID; the split loop below
                        // reads it as ParentID. Adding the same name twice would throw.
                        hashMainDrawInfo.Add(item._MainDrawingName, newResultDrawingDTO.ID);//把拆分出的主图分别添加到初始主图的子节点下

                        if (!xrefFile.ContainsKey(info.ID))
                        {
                            // Slot 0 holds the reference archive ID and slot 1 the font archive
                            // ID; a slot stays an empty string when nothing is uploaded.
                            string[] xrefUrls = new string[] { "", "" };

                            bool needXrefs = false;
                            // True only when this design drawing was listed above as having image
                            // references.
                            foreach (DrawingInfoDTO drawingInfoDTO1 in needUploadXerfFromDrawingInfoDTOList)
                            {
                                if (drawingInfoDTO1.ID.CompareTo(info.ID) == 0)
                                    needXrefs = true;
                            }

                            //要么是额外提交的图纸或者是包括图签所在图层的编辑后图纸
                            if (needXrefs)
                            {
                                // The reference folder is zipped into "<folder>.zip" beside it.
                                // Any stale zip is deleted before zipping, and the zip is deleted
                                // again after the upload.
                                string xRefFolder = dwgOutFolder + "\\" + info.Name + "_引用清单";
                                string xrefFile1 = xRefFolder + ".zip";
                                if (File.Exists(xrefFile1))
                                    File.Delete(xrefFile1);

                                ZipFile.FolderToZip(xRefFolder, xrefFile1, 9, 4 * 1024);
                                ResultDrawingDTO newResultDrawingDTO1 = ServerProjectData.UploadResultXrefsDrawingInfo(newResultDrawingDTO.ID, xrefFile1);
                                if (newResultDrawingDTO1 == null)
                                {
                                    throw new Exception("引用清单上传错误，提交失败！");
                                }
                                xrefUrls[0] = newResultDrawingDTO1.XrefsFileID;
                                if (File.Exists(xrefFile1))
                                    File.Delete(xrefFile1);
                            }

                            // The font archive is uploaded only if a "<Name>_线型字体.zip" file
                            // already exists in the output folder; nothing here creates it.
                            string FontFolder = dwgOutFolder + "\\" + info.Name + "_线型字体.zip";
                            if (File.Exists(FontFolder))
                            {
                                ResultDrawingDTO newResultDrawingDTO1 = ServerProjectData.UploadResultFontFilesInfo(newResultDrawingDTO.ID, FontFolder);
                                if (newResultDrawingDTO1 == null)
                                {
                                    throw new Exception("线型字体上传错误，提交失败！");
                                }
                                xrefUrls[1] = newResultDrawingDTO1.FontFileID;
                            }
                            
                            xrefFile.Add(info.ID, xrefUrls);
                        }

                    }

                    // Split sheets get the code "sheet code(main code)", e.g. sheet "S-01" of main
                    // "A-01" gives "S-01(A-01)". Their A1 count comes from the frame unit through
                    // GetA1Count.
                    foreach (SplitDrawingInfo item in SpiltDrawingInfoListTemp)
                    {
                        DrawingInfoDTO info = CacheTool.DrawingGetByDrawingName(projectFolderDTO.ID, item._MainDrawingName);
                        if (info == null)
                        {
                            throw new Exception("提交服务器时，获取主图DTO失败！");
                        }

                        ResultDrawingDTO resultDrawingDTO = new ResultDrawingDTO();

                        resultDrawingDTO.MonomerInfo = monomerOutputName;
                        resultDrawingDTO.Name = item._DrawingName.Trim();
                        resultDrawingDTO.Code = item._DrawingCode.Trim() + "(" + info.Code + ")";
                        resultDrawingDTO.MajorCode = info.MajorCode;
                        resultDrawingDTO.PrjID = info.PrjID;
                        resultDrawingDTO.PrjNodeID = info.PrjNodeID;
                        resultDrawingDTO.Designer = info.Designer;
                        resultDrawingDTO.DesignerID = info.DesignerID;
                        resultDrawingDTO.Remark = info.Remark;

                        resultDrawingDTO.ToA1 = CADBase.GetA1Count(item._DrawingUnit);
                        resultDrawingDTO.DrawingVersion = item._DrawingVersion;
                        resultDrawingDTO.DrawingCode = item._DrawingCode.Trim();
                        resultDrawingDTO.FrameSize = item._DrawingUnit;
                        resultDrawingDTO.DesignDrawingId = info.ID;
                        // The Hashtable indexer returns null for a name that is not a key, so a
                        // sheet whose main drawing has no record gets a null ParentID.
                        resultDrawingDTO.ParentID = hashMainDrawInfo[item._MainDrawingName] as string;
                        resultDrawingDTO.FrameAllAttInfo = item._AllAttInfo;


                        ResultDrawingDTO newResultDrawingDTO = ServerProjectData.NewResultDrawingInfo(curTemplateWBS.ID, resultDrawingDTO);
                        if (newResultDrawingDTO == null)
                            throw new Exception("NewResultDrawingInfo 调用失败！");

                        newResultDrawingDTO.Suffix = "dwg";
                        resultDrawingDTOList.Add(newResultDrawingDTO);

                        string filePath = dwgOutFolder + "\\" + item._SplitDrawingFileName + ".dwg";
                        //如果配置文件是--拆分独立图纸生成为图元，
                        //0：则提交时不生成独立图纸，1：则提交生成独立图纸
                        if (GlobalData.IsSpiltDWG)
                        {
                            newResultDrawingDTO = ServerProjectData.UploadResultMainDrawingInfo(newResultDrawingDTO.ID, filePath);
                            if (newResultDrawingDTO == null) throw new Exception("UploadResultMainDrawingInfo 调用失败！");
                        }
                    }
                }

                // Main-only mode: same record, upload and archive steps as the main drawing above,
                // but with no parent map and no split sheets.
                if (submitMode == SubmitMode.OnlySubmitMainDraw)
                {
                    Hashtable xrefFile = new Hashtable();
                    foreach (SplitDrawingInfo item in SpiltDrawingInfoList)
                    {
                        // Replace removes every ".dwg" in the name, case-sensitively, before the
                        // lookup.
                        DrawingInfoDTO info = CacheTool.DrawingGetByDrawingName(projectFolderDTO.ID, item._MainDrawingName.Replace(".dwg", ""));
                        if (info == null)
                        {
                            throw new Exception("提交服务器时，获取主图DTO失败！");
                        }

                        ResultDrawingDTO resultDrawingDTO = new ResultDrawingDTO();

                        resultDrawingDTO.MonomerInfo = monomerOutputName;
                        resultDrawingDTO.Name = item._DrawingName.Trim();
                        resultDrawingDTO.Code = item._DrawingCode.Trim();
                        resultDrawingDTO.ToA1 = item._ToA1;
                        resultDrawingDTO.MajorCode = info.MajorCode;
                        resultDrawingDTO.PrjID = info.PrjID;
                        resultDrawingDTO.PrjNodeID = info.PrjNodeID;
                        resultDrawingDTO.Designer = info.Designer;
                        resultDrawingDTO.DesignerID = info.DesignerID;
                        resultDrawingDTO.Remark = info.Remark;
                        resultDrawingDTO.ParentID = string.Empty;
                        resultDrawingDTO.DesignDrawingId = info.ID;
                        if (xrefFile.ContainsKey(info.ID))
                        {
                            string[] paths = xrefFile[info.ID] as string[];
                            resultDrawingDTO.XrefsFileID = paths[0];
                            resultDrawingDTO.FontFileID = paths[1];
                        }

                        ResultDrawingDTO newResultDrawingDTO = ServerProjectData.NewResultDrawingInfo(curTemplateWBS.ID, resultDrawingDTO);
                        if (newResultDrawingDTO == null)
                        {
                            throw new Exception("NewResultDrawingInfo 调用失败！");
                        }

                        newResultDrawingDTO.Suffix = "dwg";
                        resultDrawingDTOList.Add(newResultDrawingDTO);

                        string filePath = dwgOutFolder + "\\" + item._SplitDrawingFileName + ".dwg";
                        newResultDrawingDTO = ServerProjectData.UploadResultMainDrawingInfo(newResultDrawingDTO.ID, filePath);
                        if (newResultDrawingDTO == null)
                        {
                            throw new Exception("UploadResultMainDrawingInfo 调用失败！");
                        }
                        if (!xrefFile.ContainsKey(info.ID))
                        {
                            string[] xrefUrls = new string[] { "", "" };

                            bool needXrefs = false;
                            foreach (DrawingInfoDTO drawingInfoDTO1 in needUploadXerfFromDrawingInfoDTOList)
                            {
                                if (drawingInfoDTO1.ID.CompareTo(info.ID) == 0)
                                    needXrefs = true;
                            }

                            //要么是额外提交的图纸或者是包括图签所在图层的编辑后图纸
                            if (needXrefs)
                            {
                                string xRefFolder = dwgOutFolder + "\\" + info.Name + "_引用清单";
                                string xrefFile1 = xRefFolder + ".zip";
                                if (File.Exists(xrefFile1))
                                    File.Delete(xrefFile1);

                                ZipFile.FolderToZip(xRefFolder, xrefFile1, 9, 4 * 1024);
                                ResultDrawingDTO newResultDrawingDTO1 = ServerProjectData.UploadResultXrefsDrawingInfo(newResultDrawingDTO.ID, xrefFile1);
                                if (newResultDrawingDTO1 == null)
                                {
                                    throw new Exception("引用清单上传错误，提交失败！");
                                }
                                xrefUrls[0] = newResultDrawingDTO1.XrefsFileID;
                                if (File.Exists(xrefFile1))
                                    File.Delete(xrefFile1);
                            }

                            string FontFolder = dwgOutFolder + "\\" + info.Name + "_线型字体.zip";
                            if (File.Exists(FontFolder))
                            {
                                ResultDrawingDTO newResultDrawingDTO1 = ServerProjectData.UploadResultFontFilesInfo(newResultDrawingDTO.ID, FontFolder);
                                if (newResultDrawingDTO1 == null)
                                {
                                    throw new Exception("线型字体上传错误，提交失败！");
                                }
                                xrefUrls[1] = newResultDrawingDTO1.FontFileID;
                            }

                            xrefFile.Add(info.ID, xrefUrls);
                        }
                    }
                }

                // Split-only mode: no main record is created. Each sheet carries the literal
                // ParentID "SPILT", and the archives are uploaded against the first sheet of each
                // design drawing and reused for later ones.
                if (submitMode == SubmitMode.SubmitSpiltDraw)
                {
                    Hashtable xrefFile = new Hashtable();
                    foreach (SplitDrawingInfo item in SpiltDrawingInfoListTemp)
                    {
                        DrawingInfoDTO info = CacheTool.DrawingGetByDrawingName(projectFolderDTO.ID, item._MainDrawingName.Replace(".dwg", ""));
                        if (info == null)
                        {
                            throw new Exception("提交服务器时，获取主图DTO失败！");
                        }

                        ResultDrawingDTO resultDrawingDTO = new ResultDrawingDTO();

                        resultDrawingDTO.MonomerInfo = monomerOutputName;
                        resultDrawingDTO.Name = item._DrawingName.Trim();
                        resultDrawingDTO.Code = item._DrawingCode.Trim() + "(" + info.Code + ")";
                        resultDrawingDTO.MajorCode = info.MajorCode;
                        resultDrawingDTO.PrjID = info.PrjID;
                        resultDrawingDTO.PrjNodeID = info.PrjNodeID;
                        resultDrawingDTO.Designer = info.Designer;
                        resultDrawingDTO.DesignerID = info.DesignerID;
                        resultDrawingDTO.Remark = info.Remark;

                        resultDrawingDTO.ToA1 = CADBase.GetA1Count(item._DrawingUnit);
                        resultDrawingDTO.DrawingVersion = item._DrawingVersion;
                        resultDrawingDTO.FrameSize = item._DrawingUnit;
                        resultDrawingDTO.DrawingCode = item._DrawingCode.Trim();
                        resultDrawingDTO.ParentID = "SPILT";
                        resultDrawingDTO.DesignDrawingId = info.ID;
                        // The cache is empty for the first sheet of a drawing and is filled below,
                        // so only later sheets of the same drawing get the archive IDs at
                        // creation.
                        if (xrefFile.ContainsKey(info.ID))
                        {
                            string[] paths = xrefFile[info.ID] as string[];
                            resultDrawingDTO.XrefsFileID = paths[0];
                            resultDrawingDTO.FontFileID = paths[1];
                        }
                        resultDrawingDTO.FrameAllAttInfo = item._AllAttInfo;


                        ResultDrawingDTO newResultDrawingDTO = ServerProjectData.NewResultDrawingInfo(curTemplateWBS.ID, resultDrawingDTO);
                        if (newResultDrawingDTO == null)
                            throw new Exception("NewResultDrawingInfo 调用失败！");

                        newResultDrawingDTO.Suffix = "dwg";
                        resultDrawingDTOList.Add(newResultDrawingDTO);

                        string filePath = dwgOutFolder + "\\" + item._SplitDrawingFileName + ".dwg";
                        //如果配置文件是--拆分独立图纸生成为图元，
                        //0：则提交时不生成独立图纸，1：则提交生成独立图纸
                        if (GlobalData.IsSpiltDWG)
                        {
                            newResultDrawingDTO = ServerProjectData.UploadResultMainDrawingInfo(newResultDrawingDTO.ID, filePath);
                            if (newResultDrawingDTO == null) throw new Exception("UploadResultMainDrawingInfo 调用失败！");
                        }
                        if (!xrefFile.ContainsKey(info.ID))
                        {
                            string[] xrefUrls = new string[] { "", "" };

                            bool needXrefs = false;
                            foreach (DrawingInfoDTO drawingInfoDTO1 in needUploadXerfFromDrawingInfoDTOList)
                            {
                                if (drawingInfoDTO1.ID.CompareTo(info.ID) == 0)
                                    needXrefs = true;
                            }

                            //要么是额外提交的图纸或者是包括图签所在图层的编辑后图纸
                            if (needXrefs)
                            {
                                string xRefFolder = dwgOutFolder + "\\" + info.Name + "_引用清单";
                                string xrefFile1 = xRefFolder + ".zip";
                                if (File.Exists(xrefFile1))
                                    File.Delete(xrefFile1);

                                ZipFile.FolderToZip(xRefFolder, xrefFile1, 9, 4 * 1024);
                                ResultDrawingDTO newResultDrawingDTO1 = ServerProjectData.UploadResultXrefsDrawingInfo(newResultDrawingDTO.ID, xrefFile1);
                                if (newResultDrawingDTO1 == null)
                                {
                                    throw new Exception("引用清单上传错误，提交失败！");
                                }
                                xrefUrls[0] = newResultDrawingDTO1.XrefsFileID;
                                if (File.Exists(xrefFile1))
                                    File.Delete(xrefFile1);
                            }

                            string FontFolder = dwgOutFolder + "\\" + info.Name + "_线型字体.zip";
                            if (File.Exists(FontFolder))
                            {
                                ResultDrawingDTO newResultDrawingDTO1 = ServerProjectData.UploadResultFontFilesInfo(newResultDrawingDTO.ID, FontFolder);
                                if (newResultDrawingDTO1 == null)
                                {
                                    throw new Exception("线型字体上传错误，提交失败！");
                                }
                                xrefUrls[1] = newResultDrawingDTO1.FontFileID;
                            }
                            xrefFile.Add(info.ID, xrefUrls);
                        }
                    }
                }

                m_OneKeySubmitDrawing.pgb_Progress.Value = 90;
                m_OneKeySubmitDrawing.lb_Report.Text = "上传拆分图完毕...................";

                m_OneKeySubmitDrawing.Show();
                m_OneKeySubmitDrawing.Update();

                // Repainting is suspended while the matching item is changed. Only the first item
                // whose Tag ID equals the drawing's ID is handled, and every item's Tag is read as
                // a DrawingInfoDTO.
                PrjExploreHelper.m_prjExplorer.DesignWorkFileList.BeginUpdate();
                foreach (System.Windows.Forms.ListViewItem designWorkListItem in PrjExploreHelper.m_prjExplorer.DesignWorkFileList.Items)
                {
                    if (!(designWorkListItem.Tag as DrawingInfoDTO).ID.Equals(drawingInfoDTO.ID))
                    {
                        continue;
                    }

                    // The server is told about the submission before the list item shows the green
                    // check and the cached record is marked as a submitted version.
                    if (!ServerProjectData.NewVersionOriginalDrawing(drawingInfoDTO.ID))
                    {
                        throw new Exception("设置提交状态失败！");
                    }
                    designWorkListItem.UseItemStyleForSubItems = false;
                    designWorkListItem.SubItems[1].Text = "✔";
                    designWorkListItem.SubItems[1].ForeColor = System.Drawing.Color.Green;
                    designWorkListItem.SubItems[1].Font = new System.Drawing.Font("黑体", 14.25F, ((System.Drawing.FontStyle)(((System.Drawing.FontStyle.Bold))))
                        , System.Drawing.GraphicsUnit.Point, ((byte)(134)));
                    drawingInfoDTO.IsSubmitVersion = "是";
                    CacheTool.DrawingAdd(drawingInfoDTO);
                    break;

                }
                PrjExploreHelper.m_prjExplorer.DesignWorkFileList.EndUpdate();

                PrjExploreHelper.m_prjExplorer.PersonWorkFileList.BeginUpdate();
                foreach (System.Windows.Forms.ListViewItem personWorkListItem in PrjExploreHelper.m_prjExplorer.PersonWorkFileList.Items)
                {
                    if (!(personWorkListItem.Tag as DrawingInfoDTO).ID.Equals(drawingInfoDTO.ID))
                    {
                        continue;
                    }

                    // Called again when the drawing also appears in the personal list, so the
                    // server call can happen once per list.
                    if (!ServerProjectData.NewVersionOriginalDrawing(drawingInfoDTO.ID))
                    {
                        throw new Exception("设置提交状态失败！");
                    }
                    personWorkListItem.UseItemStyleForSubItems = false;
                    personWorkListItem.SubItems[1].Text = "✔";
                    personWorkListItem.SubItems[1].ForeColor = System.Drawing.Color.Green;
                    personWorkListItem.SubItems[1].Font = new System.Drawing.Font("黑体", 14.25F, ((System.Drawing.FontStyle)(((System.Drawing.FontStyle.Bold))))
                        , System.Drawing.GraphicsUnit.Point, ((byte)(134)));
                    drawingInfoDTO.IsSubmitVersion = "是";
                    CacheTool.DrawingAdd(drawingInfoDTO);
                    break;
                }
                PrjExploreHelper.m_prjExplorer.PersonWorkFileList.EndUpdate();

                m_OneKeySubmitDrawing.Hide();

                // IDs of all created records, in creation order; they are the set the chosen audit
                // flow is attached to.
                string[] resultDrawingIDs = new string[resultDrawingDTOList.Count];

                int curIndex = 0;
                foreach (ResultDrawingDTO item in resultDrawingDTOList)
                {
                    resultDrawingIDs[curIndex] = item.ID;
                    curIndex++;
                }

                // Anything but OK returns silently; the records stay created and the drawing stays
                // marked as submitted.
                AuditList frmAuditList = new AuditList(true);
                frmAuditList.m_CurWBS = curTemplateWBS.ID;
                frmAuditList.m_SelResults = resultDrawingDTOList;
                if (frmAuditList.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    return;
                }

                if (frmAuditList.m_SelAudit == null)
                {
                    throw new Exception("没有选中任何流程！");
                }

                // A false return from attaching the flow is reported as a failed call through the
                // catch block.
                if (!ServerProjectData.AttachAudit(frmAuditList.m_SelAudit.ID, resultDrawingIDs))
                {
                    throw new Exception("调用接口失败！");
                }

                string webStrTitle = string.Empty;
                string webUrl = string.Empty;
                AuditListInfoDTO auDto = frmAuditList.m_SelAudit;
                // Title and base URL come from the ServerInfo section by audit type. Audit flows
                // pick the URL by project type, and any other project type or audit type leaves
                // the URL empty.
                if (auDto.AuditType == AuditType.Counter)
                {
                    webStrTitle = "会签流程";
                    webUrl = GlobalData.SvrFile.IniReadValue("ServerInfo", "MelleRiaUrl");
                }
                if (auDto.AuditType == AuditType.Audit)
                {
                    webStrTitle = "校审流程";
                    MelleRia.Common.Base.DTO.ProjectInfoDTO projectInfo = ServerProjectData.GetFullProjectInfo(PrjExploreHelper.m_prjExplorer.CurPrjID);
                    if (projectInfo.ProjectType == "常规")
                    {
                        webUrl = GlobalData.SvrFile.IniReadValue("ServerInfo", "RoutineAuditListUrl");
                    }
                    else if (projectInfo.ProjectType == "综合")
                    {
                        webUrl = GlobalData.SvrFile.IniReadValue("ServerInfo", "SyntheticalAuditListUrl");
                    }
                }
                if (auDto.AuditType == AuditType.Fetch)
                {
                    webStrTitle = "提资流程";
                    webUrl = GlobalData.SvrFile.IniReadValue("ServerInfo", "FetchListUrl");
                }

                // Query parameters are appended starting with '&'. Without a token the URL-encoded
                // account and password are sent; with one, the configured key carries the token.
                // The current time is added as T in both cases.
                if (string.IsNullOrEmpty(GlobalData.CurUserDTO.JWTToken))
                {
                    webUrl = webUrl + "&TaskExecID=" + auDto.TaskExecID
                                     + "&ID=" + auDto.ID + "&SystemName=" + HttpUtility.UrlEncode(GlobalData.CurUserDTO.Account) + "&IsDomain=False&PWD=" + HttpUtility.UrlEncode(GlobalData.CurUserDTO.Password)
                                     + "&T=" + DateTime.Now.ToString();
                }
                else
                {
                    webUrl = webUrl + "&TaskExecID=" + auDto.TaskExecID + "&ID=" + auDto.ID + "&IsDomain=False&"
                                     + GlobalData.CurUserDTO.JWTTokenKey + "=" + GlobalData.CurUserDTO.JWTToken
                                     + "&T=" + DateTime.Now.ToString();
                }

                // The browser dialog is modal, so the progress form is shown and then closed only
                // after the user closes it.
                webhtp frmBrowser = new webhtp(webUrl);
                frmBrowser.Text = webStrTitle;
                frmBrowser.ShowDialog();

                m_OneKeySubmitDrawing.Show();
            }
            catch (Exception exp)
            {
                // After the message the form is closed, then the finally block and the last lines
                // below still run, releasing the guard.
                System.Windows.Forms.MessageBox.Show("提交失败：" + exp.Message);
                m_OneKeySubmitDrawing.Close();
            }
            finally
            {
                // Each recorded copy that is still open is activated and closed without saving,
                // with m_UserDel set just before. A failure is reported per file, resets the flag
                // and moves on to the next file.
                foreach (var item in renameFilePathDictionary)
                {
                    try
                    {
                        Document curDocCopy = CADBase.IsDwgOpen(item.Value);
                        if (curDocCopy != null)
                        {
                            CADBase.ActiveDocment(curDocCopy);
                            CADReactor.m_UserDel = true;
                            curDocCopy.CloseAndDiscard();
                        }
                    }
                    catch (Exception ex)
                    {
                        CADReactor.m_UserDel = false;
                        System.Windows.Forms.MessageBox.Show("文件关闭异常：" + item.Value + ex.Message, "错误", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    }
                }
            }

            // Normal end: the guard is released and the progress form closed.
            isLock = false;
            m_OneKeySubmitDrawing.Close();
        }
    }
}
