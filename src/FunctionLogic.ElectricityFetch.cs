/*
 * Submits selected result files as a "fetch" batch to the server, and holds several drawing-frame
 * and plot-file commands for the CAD plug-in. ElectricityStartFetch finds the major node and the
 * target package, sorts the checked results into DWG and other files, and downloads any that are
 * missing. It then uploads a temporary copy of each file and registers it under one shared batch
 * GUID. DWG copies come from DealWithXref, which binds resolved external references into the copy
 * before upload. The frame commands read and write title-block attributes through
 * FrameAttributTraverse and EditAttributeDlg; XRefHideLayerShow and OpenPrintAreaPlotFile each
 * work on a file copy or a fresh download.
 */
using MelleRia.Cad.Common;
using MelleRia.Cad.DataInteraction;
using MelleRia.Cad.ResourceDialog;
using MelleRia.Common.Base.DTO;
using MelleRia.Common.Base.Tools;
using MelleRiaExtent.MiddlewareZW21X64;
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Windows.Forms;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.EditorInput;
using Application = ZwSoft.ZwCAD.ApplicationServices.Application;

namespace MelleRia.Cad.PlugIn
{
    public partial class FunctionLogic
    {
        /// <summary>
        ///选择专业下的提资目录，并选择要提资的文件
        /// </summary>
        /// <param name="currentNode"></param>
        public static bool ElectricityStartFetch(TreeNode currentNode)
        {
            // Collects every temporary copy made during upload so the finally block can delete
            // them on success, on cancel and on failure alike.
            List<string> list_TempPath = new List<string>();
            StateProgressBar _StateProgressBar = new StateProgressBar(BarState.ToCadFile);
            try
            {
                // The selected node's folder supplies StrDirPath, the download target used below
                // for results that are missing locally.
                var project = currentNode.Tag as ProjectFolderDTO;
                TreeNode t_TreeNodeMajor = null;

                bool tempIsNew = false;
                //自顶向下遍历出专业节点
                t_TreeNodeMajor = GetSubmitFetchMajor(currentNode);
                if (t_TreeNodeMajor == null)
                {
                    throw new Exception("提资区专业未找到！请尝试刷新！");
                }
                ProjectFolderDTO t_ProjectMajor = null;
                //自顶向上遍历出专业下的提资包
                var t_TreeNodePackageList = GetSubmitFetchPackage(currentNode);

                //如果专业下没有策划好的包，则上传到专业下
                if (t_TreeNodePackageList == null || t_TreeNodePackageList.Count == 0)
                {
                    // With no planned package, the user can only confirm an unplanned upload
                    // straight to the major node or cancel. Cancelling throws, so this path
                    // returns false, unlike cancelling the package dialog below.
                    DialogResult dialogResult = MessageBox.Show("对应专业下未找到提资包！如果确定已策划请刷新专业节点，否则默认提资到专业下（计划外）！是否继续？",
                                 "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.Information);
                    if (dialogResult != DialogResult.OK)
                    {
                        throw new Exception("放弃操作！");
                    }
                    t_ProjectMajor = t_TreeNodeMajor.Tag as ProjectFolderDTO;
                }
                else
                {
                    //首先选择上传的包，包含计划外（专业下）
                    SelectResultPackage selectResultPackage = new SelectResultPackage(t_TreeNodePackageList)
                    {
                        IsFetch = true,
                    };
                    // The main and split checkboxes are hidden and the first package entry is
                    // unchecked before the dialog opens, so only the package choice matters for a
                    // fetch.
                    selectResultPackage.ck_Mian.Visible = false;
                    selectResultPackage.ck_Spilt.Visible = false;
                    selectResultPackage.PackageCheckedList.SetItemChecked(0, false);//屏蔽拆分对拆图的控制知识点处理
                    selectResultPackage.ShowDialog();
                    if (selectResultPackage.DialogResult != DialogResult.OK)
                    {
                        // Closing the package dialog without OK counts as a normal finish and
                        // returns true without uploading anything.
                        return true;
                    }
                    // The dialog reports the chosen package through a static property. A chosen
                    // package sets tempIsNew, which later opens the fetch web page; otherwise the
                    // upload falls back to the major node.
                    if (SelectResultPackage.CurrentSelectPackageNode != null)
                    {
                        t_TreeNodeMajor = SelectResultPackage.CurrentSelectPackageNode;
                        t_ProjectMajor = SelectResultPackage.CurrentSelectPackageNode.Tag as ProjectFolderDTO;
                        tempIsNew = true;
                    }
                    else
                    {
                        t_TreeNodeMajor = GetSubmitFetchMajor(currentNode);
                        t_ProjectMajor = t_TreeNodeMajor.Tag as ProjectFolderDTO;
                    }
                }

                // Each checked child result goes into exactly one of the DWG or other lists by
                // suffix. It is also queued for download when its FilePath does not exist locally.
                List<ResultDrawingDTO> list_checkResult = new List<ResultDrawingDTO>();
                List<ResultDrawingDTO> list_needUpload_DWG = new List<ResultDrawingDTO>();
                List<ResultDrawingDTO> list_OtherUpload = new List<ResultDrawingDTO>();
                List<ResultDrawingDTO> list_needDownload = new List<ResultDrawingDTO>();
                string searchPath = string.Empty;
                foreach (TreeNode node in currentNode.Nodes)
                {
                    if (!node.Checked)
                        continue;
                    ResultDrawingDTO resultResultDTO = node.Tag as ResultDrawingDTO;
                    // Duplicate IDs among the checked children abort the whole fetch before any
                    // download or upload starts.
                    if (list_checkResult.Exists(c => c.ID == resultResultDTO.ID))
                    {
                        throw new Exception("当前选择的成果ID有重复！");
                    }
                    list_checkResult.Add(resultResultDTO);


                    // The suffix comparison ignores case, so "dwg" and "Dwg" both take the DWG
                    // path that binds external references.
                    if (resultResultDTO.Suffix.ToUpper() != "DWG")
                    {
                        list_OtherUpload.Add(resultResultDTO);
                    }
                    else
                    {
                        list_needUpload_DWG.Add(resultResultDTO);
                    }
                    if (!File.Exists(resultResultDTO.FilePath))
                        list_needDownload.Add(resultResultDTO);
                }
                //未下载文件容错
                if (list_needDownload.Count > 0)
                {
                    // Missing files are fetched into the project folder first, because both upload
                    // loops copy from FilePath and would fail on an absent file.
                    ResultDTOsBindDownload(list_needDownload, project.StrDirPath, true);
                }

                // This check runs after the download step, so an empty selection is reported only
                // after any downloads have finished.
                if (list_needUpload_DWG.Count == 0 && list_OtherUpload.Count == 0)
                {
                    throw new Exception("未选择任何文件！");
                }

                // Only the DWG results go through ResultCheck; other file types skip it.
                ResultCheck(list_needUpload_DWG);

                double PerPer = 0;
                int i = 1;
                // One GUID groups every upload of this call into a single batch on the server and
                // is passed to the fetch page later.
                string BatchID = Guid.NewGuid().ToString();

                //其他文件上传
                if (list_OtherUpload.Count > 0)
                {
                    _StateProgressBar.Show();
                    _StateProgressBar.ShowProcess(10, "开始上传");
                    // The step size uses integer division, so 3 files give 80 / 3 = 26 and the bar
                    // shows 26, 52, 78 before the final 100.
                    PerPer = 80 / list_OtherUpload.Count;
                    i = 1;
                    foreach (var resultDTO in list_OtherUpload)
                    {
                        resultDTO.IsNew = true;
                        string strTempPath = resultDTO.FilePath;
                        // Non-DWG files are uploaded from a "Copy_"-prefixed copy beside the
                        // original, so the original file is never what gets uploaded.
                        strTempPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(strTempPath), "Copy_" + System.IO.Path.GetFileName(strTempPath));
                        File.Copy(resultDTO.FilePath, strTempPath, true);
                        list_TempPath.Add(strTempPath);
                        _StateProgressBar.ShowProcess(Convert.ToInt32(PerPer * i++), resultDTO.Name + "." + resultDTO.Suffix);
                        long num9 = 0L;
                        // The server stores the file under Code plus suffix, and the returned ID
                        // becomes MainFileID before the drawing info is registered.
                        string str = new DataInteraction.FileService(GlobalData.CurUserDTO.FileStoreUrl).UploadFile(resultDTO.Code + "." + resultDTO.Suffix, strTempPath, ref num9);
                        resultDTO.MainFileID = str;
                        var result = ServerProjectData.NewFetchResultDrawingInfo(t_ProjectMajor.ID, t_ProjectMajor.NodeType.ToString(), BatchID, resultDTO);
                        // A registration that comes back as not new on a major node means a
                        // drawing with the same number exists. On OK, the same record is sent
                        // again with IsNew false to overwrite it, under the same batch ID.
                        if (!result.IsNew && t_ProjectMajor.NodeType == NodeTypes.专业)
                        {
                            DialogResult diaResult = MessageBox.Show("专业下存在相同图号的图纸！是否覆盖？", "信息", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                            if (diaResult == DialogResult.OK)
                            {
                                resultDTO.IsNew = false;
                                ServerProjectData.NewFetchResultDrawingInfo(t_ProjectMajor.ID, t_ProjectMajor.NodeType.ToString(), BatchID, resultDTO);
                            }
                        }
                    }
                }



                //DWG上传
                if (list_needUpload_DWG.Count > 0)
                {
                    _StateProgressBar.Show();
                    _StateProgressBar.ShowProcess(10, "开始上传");
                    PerPer = 80 / list_needUpload_DWG.Count;
                    i = 1;
                    foreach (var resultDTO in list_needUpload_DWG)
                    {
                        resultDTO.IsNew = true;

                        string strTempPath = resultDTO.FilePath;
                        // The path is built the same way as in DealWithXref (name + "_Copy" +
                        // extension), so it names the copy that method writes. If that naming
                        // changes in one place, the upload here breaks.
                        strTempPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(strTempPath), System.IO.Path.GetFileNameWithoutExtension(strTempPath) + "_Copy" + System.IO.Path.GetExtension(strTempPath));

                        // DealWithXref creates the copy and binds its resolved external
                        // references, so the uploaded DWG does not depend on reference files that
                        // the server lacks.
                        DealWithXref(resultDTO);
                        list_TempPath.Add(strTempPath);
                        _StateProgressBar.ShowProcess(Convert.ToInt32(PerPer * i++), resultDTO.Name + ".dwg");
                        long num9 = 0L;
                        string str = new DataInteraction.FileService(GlobalData.CurUserDTO.FileStoreUrl).UploadFile(resultDTO.Code + "." + resultDTO.Suffix, strTempPath, ref num9);
                        resultDTO.MainFileID = str;
                        var result = ServerProjectData.NewFetchResultDrawingInfo(t_ProjectMajor.ID, t_ProjectMajor.NodeType.ToString(), BatchID, resultDTO);
                        if (!result.IsNew && t_ProjectMajor.NodeType == NodeTypes.专业)
                        {
                            DialogResult diaResult = MessageBox.Show("专业下存在相同图号的文件！是否覆盖？", "信息", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                            if (diaResult == DialogResult.OK)
                            {
                                resultDTO.IsNew = false;
                                ServerProjectData.NewFetchResultDrawingInfo(t_ProjectMajor.ID, t_ProjectMajor.NodeType.ToString(), BatchID, resultDTO);
                            }
                        }
                    }
                }

                _StateProgressBar.ShowProcess(100, "完毕");

                // The fetch web page is opened only when an explicit package was chosen, not for
                // unplanned uploads to the major node.
                if (tempIsNew)
                {
                    TreeNode treenode = currentNode;
                    string PrjID = string.Empty;
                    string WBSID = string.Empty;
                    string WBSNoWBSID = string.Empty;
                    string Code = string.Empty;
                    string Spec = string.Empty;
                    // Walks from the selected node's parent up to the root. Because the walk goes
                    // outward, an outer ancestor of the same type overwrites a value found nearer
                    // the node.
                    while (true)
                    {
                        var parentNode = treenode.Parent;
                        if (parentNode == null)
                            break;
                        var folder = parentNode.Tag as ProjectFolderDTO;
                        if (folder.NodeType == NodeTypes.WBS转向)
                            Spec = folder.ID;
                        if (folder.NodeType == NodeTypes.WBS)
                            WBSID = folder.ID;
                        if (folder.NodeType == NodeTypes.专业)
                        {
                            WBSNoWBSID = folder.ID;
                            Code = folder.Code;
                            PrjID = folder.PrjID;
                        }
                        treenode = parentNode;
                    }

                    // With no WBS-turn ancestor, the plain WBS ID is used as the WBSID parameter.
                    if (string.IsNullOrEmpty(Spec))
                        Spec = WBSID;

                    var Account = GlobalData.CurUserDTO.Account;
                    var pwd = GlobalData.CurUserDTO.Password;
                    IniFile SvrFile = GlobalData.SvrFile;
                    string url = SvrFile.IniReadValue("ServerInfo", "FetchListUrl");
                    // With no JWT token, the query carries the URL-encoded account and password.
                    // Otherwise it carries the token under its configured key name, and both forms
                    // append a timestamp parameter.
                    if (string.IsNullOrEmpty(GlobalData.CurUserDTO.JWTToken))
                    {
                        url = url + "&CoopPlanID=" + t_ProjectMajor.CoopPlanID + "&MajorValue=" + Code + "&BatchID=" + BatchID + "&WBSID=" + Spec + "&ProjectInfoID=" + PrjID + "&SystemName=" + HttpUtility.UrlEncode(Account) + "&IsDomain=False" + "&PWD=" + HttpUtility.UrlEncode(pwd) + "&T=" + DateTime.Now.ToString();
                    }
                    else
                    {
                        url = url + "&CoopPlanID=" + t_ProjectMajor.CoopPlanID + "&MajorValue=" + Code + "&BatchID=" + BatchID + "&WBSID=" + Spec + "&ProjectInfoID=" + PrjID + "&IsDomain=False&" + GlobalData.CurUserDTO.JWTTokenKey + "=" + GlobalData.CurUserDTO.JWTToken + "&T=" + DateTime.Now.ToString();

                    }
                    // The dialog is modal, so the method returns only after the user closes the
                    // fetch page.
                    webhtp frmShowWeb = new webhtp(url) { Text = "提资" };
                    frmShowWeb.ShowDialog();
                }
                return true;
            }
            catch (Exception e)
            {
                // Every failure above, including the user's abort, ends here with an error box and
                // a false result.
                MessageBox.Show("提资异常：" + e.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                _StateProgressBar.ShowProcess(100, "完毕");
                return false;
            }
            finally
            {
                // The temporary copies are removed whatever the outcome; paths that were never
                // created are skipped by the existence check.
                foreach (string strPath in list_TempPath)
                {
                    if (File.Exists(strPath))
                    {
                        File.Delete(strPath);
                    }

                }
            }
        }




        /// <summary>
        /// 复制图纸，将其中已解析的外部参照绑定到副本中
        /// </summary>
        /// <param name="resultDTO"></param>
        /// <returns></returns>
        public static bool DealWithXref(ResultDrawingDTO resultDTO)
        {
            string strNewPath = string.Empty;
            try
            {
                strNewPath = resultDTO.FilePath;
                // The copy sits beside the original as name_Copy.ext and is overwritten if it
                // already exists; ElectricityStartFetch relies on this exact path.
                strNewPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(strNewPath), System.IO.Path.GetFileNameWithoutExtension(strNewPath) + "_Copy" + System.IO.Path.GetExtension(strNewPath));
                File.Copy(resultDTO.FilePath, strNewPath, true);
                // Drawings without external references are left as a plain copy and are not opened
                // in CAD at all.
                if (CADBase.IsHasXref(strNewPath))
                {
                    var Doc = CADBase.OpenDwg(strNewPath, false);
                    if (Doc == null)
                        throw new Exception("打开复制文件失败！");
                    using (Doc.LockDocument())
                    {
                        ObjectIdCollection objIdColl_Xref = new ObjectIdCollection();//存储外部参照的集合
                        using (Transaction trans = Doc.Database.TransactionManager.StartTransaction())
                        {
                            //获取块表
                            BlockTable bt = trans.GetObject(Doc.Database.BlockTableId, OpenMode.ForRead) as BlockTable;
                            // Only block definitions that come from external references and are
                            // resolved are collected; unresolved ones stay as references in the
                            // copy.
                            foreach (ObjectId id in bt)
                            {
                                BlockTableRecord btr = trans.GetObject(id, OpenMode.ForRead) as BlockTableRecord;
                                if (btr.IsFromExternalReference)//判断该块定义是否为外部参照
                                {
                                    if (btr.XrefStatus == XrefStatus.Resolved)
                                    {
                                        objIdColl_Xref.Add(id);
                                    }
                                }
                            }
                            if (objIdColl_Xref.Count > 0)//判断objIdColl_Xref集合中是否有记录,即判断是否有外部参照
                            {
                                // The bind runs inside the same transaction that collected the
                                // IDs, and the document lock must be held for it.
                                Doc.Database.BindXrefs(objIdColl_Xref, false);//绑定外部参照
                            }
                            trans.Commit();
                        }
                    }
                    // The bound result is saved over the copy in the newest DWG format, then the
                    // opened copy is closed without saving again.
                    Doc.Database.SaveAs(strNewPath, true, ZwSoft.ZwCAD.DatabaseServices.DwgVersion.Newest, Doc.Database.SecurityParameters);
                    Doc.CloseAndDiscard();
                }
                return true;
            }
            catch (Exception e)
            {
                // On failure, an open copy is activated and closed so it is not left open in the
                // editor, and the error is rethrown for the caller.
                Document doc = CADBase.IsDwgOpen(strNewPath);
                if (doc != null)
                {
                    CADBase.ActiveDocment(doc);
                    doc.CloseAndDiscard();
                }
                throw new Exception("DealWithXref异常：" + e.Message);
            }

        }

        /// <summary>
        /// 插装图框
        /// </summary>
        /// <returns></returns>
        public static void InsertFrameProcess(string prjID, string wbsID)
        {
            // Server frame types are collected first, and every type and template is cached on the
            // way. Types with no templates are left out of the map.
            Dictionary<string, List<string>> GWTemplate = new Dictionary<string, List<string>>();

            if (GlobalData.CurUserDTO != null)
            {
                List<FrameManageTypeInfoDTO> frameManage = ServerProjectData.GetFrameManageTypeInfos();
                if (frameManage != null)
                {
                    foreach (var item in frameManage)
                    {
                        CacheTool.CacheFrameTypeInfo(item);
                        List<FrameManageInfoDTO> frameManageinfo = ServerProjectData.GetFrameManageInfos(item.ID);
                        if (frameManageinfo != null && frameManageinfo.Count > 0)
                        {
                            List<string> TemplateNameList = new List<string>();
                            foreach (FrameManageInfoDTO item2 in frameManageinfo)
                            {
                                TemplateNameList.Add(item2.TemplateName);
                                CacheTool.CacheFrameInfo(item2);
                            }
                            // Adding by FrameTypeName throws if the server returns two types with
                            // the same name.
                            GWTemplate.Add(item.FrameTypeName, TemplateNameList);
                        }
                    }
                }
            }

            Dictionary<string, List<string>> LocalGW = new Dictionary<string, List<string>>();

            // GlobalData.FrameType is a comma-separated list of local frame type names, each
            // looked up under the local frame directory.
            string[] list_FrameTypeName = GlobalData.FrameType.Split(',');
            foreach (var TemplateName in list_FrameTypeName)
            {
                // These two type names are never offered from local files.
                if (TemplateName == "南京设计v1" || TemplateName == "郑州设计v1")
                {
                    continue;
                }
                string strblockPath = GlobalData.g_strDrawingTemplatePath + "local/图框目录/" + TemplateName + "/Block/";
                List<string> templist = new List<string>();
                DirectoryInfo FileDire = new DirectoryInfo(strblockPath);
                if (FileDire.Exists)
                {
                    FileInfo[] blockFileArray = FileDire.GetFiles();
                    foreach (var item in blockFileArray)
                    {
                        if (item.Extension.ToLower() != ".dwg")
                            continue;
                        templist.Add(item.Name);
                    }
                    // Only .dwg file names are kept, sorted; a repeated name in the FrameType list
                    // would make the Add below throw.
                    templist.Sort();
                    LocalGW.Add(TemplateName, templist);
                }

            }


            // useTem is the same dictionary as GWTemplate, so local types are only added where the
            // server has no entry of that name, and server template lists win.
            Dictionary<string, List<string>> useTem = GWTemplate;
            foreach (var item in LocalGW)
            {
                if (!useTem.ContainsKey(item.Key))
                    useTem.Add(item.Key, item.Value);
            }



            var form = new GwCreateTemplateDlg();
            form.m_LocalFrameInfo = useTem;
            // Cancelling the template dialog inserts nothing.
            if (form.ShowDialog() != DialogResult.OK)
            {
                return;
            }



            CreateFrameInfo frameInfo = new CreateFrameInfo();
            frameInfo.frameType = form.frameType;
            frameInfo.direction = form.direction;
            frameInfo.size = form.size;
            frameInfo.scaleFactor = form.scaleFactor;
            frameInfo.tuqianName = form.tuqianName;
            // The frame is built from the dialog's choices; a null returned ID means insertion
            // failed and aborts before any attribute editing.
            InsertFrameByInfo insertFrameByInfo = new InsertFrameByInfo(frameInfo);
            insertFrameByInfo.InsertFrameFuntion();
            ObjectId objID = insertFrameByInfo.GetFrameID();
            if (objID.IsNull)
            {
                throw new Exception("插入图框失败！");
            }


            List<FrameAttributGroup> list_FrameAttributGroup = new List<FrameAttributGroup>();
            FrameAttributTraverse attributes = new FrameAttributTraverse();
            // The attribute reader takes the entity's raw pointer value rather than the ObjectId.
            list_FrameAttributGroup.Add(attributes.GetAttributesGroup((long)objID.OldIdPtr));

            string projectScale = form.strOneToScale;


            // The project and WBS IDs and the chosen scale prefill the edit dialog for the new
            // frame; on OK each edited group is written back.
            EditAttributeDlg dlg = new EditAttributeDlg(prjID, wbsID, projectScale, list_FrameAttributGroup, true);
            dlg.ShowDialog();
            if (dlg.DialogResult == DialogResult.OK)
            {
                List<FrameAttributGroup> groupDatalist = dlg.GetFrameAttributGroups();
                foreach (FrameAttributGroup groupData in groupDatalist)
                {
                    attributes.SetAttributeValue(groupData);
                }

            }
        }





        /// <summary>
        /// 编修图框属性
        /// </summary>
        /// <returns></returns>
        public static void EditAttributeProcess()
        {
            // A pre-existing selection is used first; only without one is the user prompted to
            // pick frames.
            PromptSelectionResult selectionedResult = ToolFun.GetSelectionedResult();//获取选中的图框
            if (selectionedResult == null || selectionedResult.Status != PromptStatus.OK)
            {
                selectionedResult = ToolFun.GetSelectionResult();//选择图框
                if (selectionedResult == null || selectionedResult.Status != PromptStatus.OK)
                {
                    return;
                }
            }
            List<FrameAttributGroup> list = new List<FrameAttributGroup>();
            foreach (ObjectId id in selectionedResult.Value.GetObjectIds())
            {
                // Selected entities that are not frame templates are skipped silently.
                if (!CADBase.IsTemplateEntity(id))
                {
                    continue;
                }
                FrameAttributTraverse attributes = new FrameAttributTraverse();
                list.Add(attributes.GetAttributesGroup((long)id.OldIdPtr));
            }

            // A selection with no frame in it is an error, not a silent return.
            if (list.Count == 0)
            {
                throw new Exception("未选择到图框！");
            }

            // Unlike inserting a frame, editing passes empty project, WBS and scale values to the
            // dialog.
            EditAttributeDlg dlg = new EditAttributeDlg(string.Empty, string.Empty, string.Empty, list, true);
            dlg.ShowDialog();
            if (dlg.DialogResult == DialogResult.OK)
            {
                List<FrameAttributGroup> groupDatalist = dlg.GetFrameAttributGroups();
                foreach (FrameAttributGroup groupData in groupDatalist)
                {
                    FrameAttributTraverse attributes = new FrameAttributTraverse();
                    attributes.SetAttributeValue(groupData);
                }

            }
        }
        /// <summary>
        /// 创建一份副本，仅显示非图框图层，并打开
        /// </summary>
        public static bool XRefHideLayerShow()
        {
            try
            {

                // Only one preview copy may be open at a time; any open document whose name
                // contains GWTemShow blocks a new one.
                foreach (Document doc in Application.DocumentManager)
                {
                    string DocName = doc.Name;
                    if (DocName.Contains("GWTemShow"))
                        throw new Exception("已经打开一个预览图！请先关闭");
                }

                Document CurDoc = Application.DocumentManager.MdiActiveDocument;

                // The preview copy overwrites any GWTemShow.dwg in the active drawing's folder, so
                // edits made in an earlier preview are lost.
                string strnownewname = (System.IO.Path.GetDirectoryName(CurDoc.Name)) + "\\GWTemShow.dwg";

                System.IO.File.Copy(CurDoc.Name, strnownewname, true);
                using (Database dbmoban = new Database(false, true))
                {
                    // The copy is edited as a side database without opening it in the editor;
                    // CloseInput loads it fully so it can be saved back to the same path.
                    dbmoban.ReadDwgFile(strnownewname, System.IO.FileShare.ReadWrite, true, "");
                    dbmoban.CloseInput(true);

                    using (Transaction trans = dbmoban.TransactionManager.StartTransaction())
                    {
                        LayerTable layertable = trans.GetObject(dbmoban.LayerTableId, OpenMode.ForRead) as LayerTable;
                        foreach (var item in layertable)
                        {
                            LayerTableRecord lyr = (LayerTableRecord)trans.GetObject(item, OpenMode.ForWrite);

                            // Layer names containing '|' have their on/off state flipped; every
                            // other layer is turned off, so mostly referenced content stays
                            // visible.
                            if (lyr.Name.IndexOf('|') != -1)//带有|的图层为外部参照中的图层，切换其开关状态
                            {
                                bool flag = lyr.IsOff;
                                lyr.IsOff = !flag;
                            }
                            else//其余图层为图框模板的图层，全部关闭
                            {
                                lyr.IsOff = true;
                            }
                        }
                        trans.Commit();

                    }
                    // The layer changes are saved before opening, because the copy is opened from
                    // disk by the next call.
                    dbmoban.SaveAs(strnownewname, true, ZwSoft.ZwCAD.DatabaseServices.DwgVersion.Newest, dbmoban.SecurityParameters);
                }
                Document doc1 = CADBase.OpenDwg(strnownewname, true);
                if (doc1 != null)
                {
                    CADBase.ActiveDocment(doc1);
                    // This flag is set only when the preview actually opened and became active.
                    CADReactor.m_GWTemShow = true;
                }

                return true;
            }
            catch (Exception e)
            {
                MessageBox.Show("XRefHideLayerShow异常：" + e.Message);
                return false;
            }
        }


        /// <summary>
        /// 打开打印区文件，排重
        /// </summary>
        /// <param name="currentItem"></param>
        public static void OpenPrintAreaPlotFile(ListViewItem currentItem)
        {
            StateProgressBar _StateProgressBar = new StateProgressBar(BarState.PlotFile);
            try
            {
                if (currentItem == null)
                {
                    throw new Exception("当前选中项未空！");
                }

                // Selecting and focusing the item keeps the list's highlight in line with the file
                // being opened.
                currentItem.Selected = true;//有可能光标置于当前项上面没有点击
                currentItem.Focused = true;//有可能光标置于当前项上面没有点击
                
                var Doc = currentItem.Tag as PlotInfoDTO;
                if (Doc == null)
                {
                    throw new Exception("选中的列表项没有绑定 printInfoDTO 信息！");
                }
                _StateProgressBar.ShowProcess(10, "正在开启，请稍候...", Doc.Name);
                _StateProgressBar.Show();

                //指定目录
                string filePath = MelleRia.Cad.Common.FunctionTools.GetSellaNixLocalPath("打印区\\") + Doc.Code;
                if (Doc.PlotFlieType == "PDF")
                {
                    filePath = filePath + ".pdf";
                }
                if (Doc.PlotFlieType == "PLT")
                {
                    filePath = filePath + ".plt";
                }
                if (Doc.PlotFlieType == "DWF") {
                    filePath = filePath + ".dwf";
                }
                if (string.IsNullOrEmpty(filePath))
                {
                    throw new Exception("路径为空！");
                }

                //如果文件存在，先删后载
                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                }

                _StateProgressBar.ShowProcess(50, "正在开启，请稍候...", Doc.Name);

                // After the delete above, this branch always runs unless deleting failed, which
                // would already have thrown.
                if (!File.Exists(filePath))
                {
                    // The folder is everything before the last backslash and is created when
                    // missing before downloading into it.
                    string extPath = filePath.Substring(0, filePath.LastIndexOf("\\"));
                    if (!Directory.Exists(extPath))
                        Directory.CreateDirectory(extPath);
                    if (string.IsNullOrEmpty(Doc.FileID))
                    {
                        throw new Exception("文件未生成");
                    }
                    // A plot without a FileID counts as not generated; a download that leaves no
                    // file is reported by drawing name.
                    ServerProjectData.DownloadFile(Doc.FileID, filePath);
                    if (!File.Exists(filePath))
                    {
                        throw new Exception("图纸" + Doc.Name + "打印文件下载失败！");
                    }
                }

                _StateProgressBar.ShowProcess(80, "正在开启，请稍候...", Doc.Name);
                // The file is opened with the program Windows associates with its extension.
                System.Diagnostics.Process.Start(filePath);
                _StateProgressBar.ShowProcess(100, "开启完成", Doc.Name);
            }
            catch (Exception error)
            {
                _StateProgressBar.ShowProcess(100, "开启异常");

                // Unlike the other commands, errors here are rethrown with the method name
                // prefixed instead of being shown in a message box.
                throw new Exception("OpenPrintAreaPlotFile异常：" + error.Message);

            }
        }


    }
}
