/*
 * Validates selected drawings, uploads or reuses their files, and registers them with the server's
 * share area as one batch; the audit path then opens a flow window from a built URL.
 * StartFetchAudit and StartFetchShare follow the same order. First they validate each drawing
 * recursively through ValidateDrawingsForResult while a progress bar runs. Then a SelectFetchMajor
 * dialog must return OK, each drawing is uploaded or reused, and FetchFileToShareArea must return
 * a batch ID. BindXrefs and DealWithXref open a drawing through CADBase, bind every resolved
 * external-reference block in one transaction and save it. The tree helpers walk TreeNode parents,
 * siblings and cached package nodes, and LayerVerification reports non-plottable layers that still
 * hold entities.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using MelleRia.Cad.Common;
using MelleRia.Common.Base.DTO;
using MelleRia.Common.Base.Tools;
using System.Linq;
using System.Threading;
using System.Web;
using MelleRia.Cad.ResourceDialog;
using ZwSoft.ZwCAD.DatabaseServices;
using MelleRia.Cad.DataInteraction;
using System.Collections.Concurrent;
using ZwSoft.ZwCAD.ApplicationServices;

namespace MelleRia.Cad.PlugIn
{
    public partial class FunctionLogic
    {
        /// <summary>
        /// Every item in checkLVICollection is cast to ListViewItem with a DrawingInfoDTO Tag.
        /// Validated DTOs are written back to the Tag so the upload loop reads them. Any exception
        /// ends the whole run in the outer catch, which shows an error box unless the run was
        /// cancelled.
        /// </summary>
        public static void StartFetchAudit(TreeNode currentNode, IList checkLVICollection)
        {     
            // With an empty selection the method returns before any server call is made and before
            // the progress bar exists.
            if (checkLVICollection.Count == 0) return;

            TreeNode tempNode = currentNode;

            string curProjectID = string.Empty;
            // Climbs from currentNode to the nearest ancestor whose ProjectFolderDTO has NodeType
            // 专业节点. Its ID becomes curProjectID, which is used for the fetch plans and as
            // relateWBSID. If the root is passed without a match, curProjectID stays empty.
            while (true)
            {
                ProjectFolderDTO curDTO = tempNode.Tag as ProjectFolderDTO;
                if (curDTO != null)
                {
                    if (curDTO.NodeType == NodeTypes.专业节点)
                    {
                        curProjectID = curDTO.ID;
                        break;
                    }
                    else
                    {
                        tempNode = tempNode.Parent;
                        if (tempNode == null) break;
                    }
                }
            }

            string curMajorCode = string.Empty;
            // The loop breaks after the first item, so the first selected drawing's MajorCode is
            // used as MajorValue and SpaceCode for the whole selection.
            foreach (ListViewItem li in checkLVICollection)
            {
                curMajorCode = (li.Tag as DrawingInfoDTO).MajorCode;
                break;
            }


            // These plans are offered in the selection dialog, and the plans chosen there
            // (m_SelPlans) become the WBSID list in the 交审 URL.
            List<ProjectFetchPlanDTO> planDTOs = ServerProjectData.GetFetchPlans(curProjectID);


            StateProgressBar spb = new StateProgressBar(BarState.MostAdvanced);
            spb.ShowProcess(BarState.Process, 10, "开始校验");
            spb.Show();
            try
            {

                //验证
                string curMajorID = string.Empty;
                string curPrjID = string.Empty;

                // After the initial 10, validation moves the bar up to 80 in equal steps. With 3
                // drawings addProcess is about 26.67, so Convert.ToInt32 gives 27, 53 and 80.
                double addProcess = 80.00 / checkLVICollection.Count;
                int count = 1;
                foreach (ListViewItem li in checkLVICollection)
                {
                    DrawingInfoDTO dinfo = li.Tag as DrawingInfoDTO;
                    // After the loop these hold the last drawing's MajorID and PrjID, which are
                    // sent as the share-area major and as ProjectInfoID.
                    curMajorID = dinfo.MajorID;
                    curPrjID = dinfo.PrjID;

                    // A new stack for each top-level drawing means cycle detection only follows
                    // that drawing's own reference chain.
                    Stack<string> tempStack = new Stack<string>();
                    // A false return aborts the whole batch as an exception. It comes from a
                    // non-Design branch, a declined change prompt, or a null from
                    // UpdateXrefsAndAddCache. Exceptions thrown inside validation reach the outer
                    // catch unchanged.
                    if (!ValidateDrawingsForResult(ref dinfo, ref tempStack))
                    {
                        throw new Exception(dinfo.Name + "校验失败！");
                    }
                    // Validation may replace dinfo through its ref parameter, so the possibly new
                    // object is stored back for the upload loop below.
                    li.Tag = dinfo;
                    spb.ShowProcess(BarState.Process, Convert.ToInt32(addProcess * count), dinfo.Name + ".dwg");
                    count++;
                }

                // The bar is hidden while the modal selection dialog is open and is shown again
                // only after OK.
                spb.Hide();


                //选专业
                SelectFetchMajor sfm = new SelectFetchMajor(checkLVICollection, planDTOs, false);
                if (sfm.ShowDialog() != DialogResult.OK)
                {
                    // The outer catch compares against this exact text, so cancelling closes
                    // silently with no error box.
                    throw new Exception("人为取消！");
                }
                spb.Show();


                //上传
                List<Dictionary<string, string>> listFileInfos = new List<Dictionary<string, string>>();
                List<string> fetchSuccessIds = new List<string>();
                foreach (ListViewItem li in checkLVICollection)
                {

                    // Each drawing becomes one dictionary with the keys Code, Name, FileID, Source
                    // and SourceID, all sent together in the batch call.
                    Dictionary<string, string> info = new Dictionary<string, string>();
                    try
                    {
                        DrawingInfoDTO dinfo = li.Tag as DrawingInfoDTO;
                        info.Add("Code", dinfo.Code);
                        info.Add("Name", dinfo.Name);
                        string curFileID = string.Empty;
                        // A drawing with XrefInfoJson is handled on a copy. The copy gets its
                        // resolved references bound and is uploaded as a new file. Drawings
                        // without it reuse their stored FileID.
                        if (!string.IsNullOrEmpty(dinfo.XrefInfoJson))
                        {
                            string tempFullName = FunctionTools.GetCoDesginLocalPath(dinfo.FilePath);
                            // The copy path replaces ".dwg" with "_Copy.dwg", so a local file
                            // A1.dwg is copied beside itself as A1_Copy.dwg.
                            string copyFilePath = tempFullName.Replace(".dwg", "_Copy.dwg");
                            // The overwrite flag is true, so a copy left by an earlier run is
                            // replaced rather than causing a failure.
                            File.Copy(tempFullName, copyFilePath, true);
                            //绑定参照
                            BindXrefs(copyFilePath);

                            // There is a short pause after BindXrefs has saved and closed the
                            // copy, before the file is read for upload.
                            Thread.Sleep(200);
                            long curFileSize = 0;
                            curFileID = DTOInfoMethod.UploadFile2FileStore(copyFilePath);
                        }
                        else
                        {
                            curFileID = dinfo.FileID;
                        }

                        info.Add("FileID", curFileID);
                        info.Add("Source", "Design");
                        info.Add("SourceID", dinfo.ID);
                    }
                    catch (Exception ex)
                    {
                        // A failure on any one drawing is rethrown with its name. This stops the
                        // batch before anything is registered in the share area.
                        throw new Exception((li.Tag as DrawingInfoDTO).Name + ".dwg处理失败！" + ex.Message);
                    }

                    listFileInfos.Add(info);
                }

                // All file infos are registered in one call under curMajorID with source type 提资区.
                // An empty batch ID is treated as failure.
                string batchID = ServerProjectData.FetchFileToShareArea(curMajorID, listFileInfos, ShareInfoSourceType.提资区);

                if (string.IsNullOrEmpty(batchID))
                {
                    throw new Exception("文件增加到共享区失败！");
                }

                spb.ShowProcess(100, "已完成");
                //拼接url
                string userAccount = GlobalData.CurUserDTO.Account;
                string userPwd = GlobalData.CurUserDTO.Password;

                IniFile covFile = GlobalData.SvrFile;
                // FetchListUrl is read from the ServerInfo section of the server ini file. Every
                // parameter is appended starting with "&", so the base value has to carry its own
                // query part.
                string fetchUrl = covFile.IniReadValue("ServerInfo", "FetchListUrl");
                // 交审 mode adds the WBSID list and Plan=In, while 互提 mode omits both. In either
                // mode, an empty JWTToken sends the URL-encoded account and password as SystemName
                // and PWD. Otherwise the token is sent under the name in JWTTokenKey.
                if (sfm.m_FetchMode == FetchTypes.交审)
                {
                    // Plans with IDs 7 and 9 give "&WBSID=7,9" once the trailing comma is trimmed.
                    // With no plan selected the value stays "&WBSID=".
                    string wbsParam = "&WBSID=";
                    foreach (ProjectFetchPlanDTO dto in sfm.m_SelPlans)
                    {
                        wbsParam += dto.ID + ",";
                    }
                    wbsParam = wbsParam.TrimEnd(new char[] { ',' });
                    if (string.IsNullOrEmpty(GlobalData.CurUserDTO.JWTToken))
                    {
                        fetchUrl = fetchUrl + "&MajorValue=" + curMajorCode + "&SpaceCode=" + curMajorCode + "&BatchID=" + batchID + wbsParam + "&relateWBSID=" + curProjectID + "&ProjectInfoID=" + curPrjID + "&Plan=In&IsDomain=False&SystemName=" + HttpUtility.UrlEncode(userAccount) + "&PWD=" + HttpUtility.UrlEncode(userPwd) + "&T=" + DateTime.Now.ToString();

                    }
                    else
                    {
                        fetchUrl = fetchUrl + "&MajorValue=" + curMajorCode + "&SpaceCode=" + curMajorCode + "&BatchID=" + batchID + wbsParam + "&relateWBSID=" + curProjectID + "&ProjectInfoID=" + curPrjID + "&Plan=In&IsDomain=False&" + GlobalData.CurUserDTO.JWTTokenKey + "=" + GlobalData.CurUserDTO.JWTToken + "&T=" + DateTime.Now.ToString();
                    }
                }
                if (sfm.m_FetchMode == FetchTypes.互提)
                {
                    if (string.IsNullOrEmpty(GlobalData.CurUserDTO.JWTToken))
                    {
                        fetchUrl = fetchUrl + "&MajorValue=" + curMajorCode + "&SpaceCode=" + curMajorCode + "&BatchID=" + batchID + "&relateWBSID=" + curProjectID + "&ProjectInfoID=" + curPrjID + "&SystemName=" + HttpUtility.UrlEncode(userAccount) + "&IsDomain=False&PWD=" + HttpUtility.UrlEncode(userPwd) + "&T=" + DateTime.Now.ToString();
                    }
                    else
                    {
                        fetchUrl = fetchUrl + "&MajorValue=" + curMajorCode + "&SpaceCode=" + curMajorCode + "&BatchID=" + batchID + "&relateWBSID=" + curProjectID + "&ProjectInfoID=" + curPrjID + "&IsDomain=False&" + GlobalData.CurUserDTO.JWTTokenKey + "=" + GlobalData.CurUserDTO.JWTToken + "&T=" + DateTime.Now.ToString();
                    }
                }
                // The finished URL is shown in a modal webhtp window titled 提资流程. The method
                // returns only after that window closes.
                webhtp wh = new webhtp(fetchUrl);
                wh.Text = "提资流程";
                wh.ShowDialog();
            }
            catch (Exception ex)
            {
                // The bar is always driven to 100 on failure as well, so it does not stay mid-way
                // after an error.
                spb.ShowProcess(100, "已完成");
                if (!ex.Message.Equals("人为取消！")) MessageBox.Show("提出资料失败！原因：" + ex.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Runs the same validation and upload sequence as StartFetchAudit, with these differences.
        /// There is no project lookup and no fetch plans. Files are uploaded through FileService,
        /// the batch goes to 共享区, and no flow URL is opened afterwards.
        /// </summary>
        public static void StartFetchShare(TreeNode currentNode, IList checkLVICollection)
        {
            if (checkLVICollection.Count == 0) return;

            StateProgressBar spb = new StateProgressBar(BarState.MostAdvanced);
            spb.ShowProcess(BarState.Process, 10, "开始校验");
            spb.Show();
            try
            {
                string curMajorID = string.Empty;
                string curPrjID = string.Empty;

                double addProcess = 80.00 / checkLVICollection.Count;
                int count = 1;
                foreach (ListViewItem li in checkLVICollection)
                {
                    DrawingInfoDTO dinfo = li.Tag as DrawingInfoDTO;
                    curMajorID = dinfo.MajorID;
                    curPrjID = dinfo.PrjID;

                    Stack<string> tempStack = new Stack<string>();
                    if (!ValidateDrawingsForResult(ref dinfo, ref tempStack))
                    {
                        throw new Exception(dinfo.Name + "校验失败！");
                    }
                    li.Tag = dinfo;
                    spb.ShowProcess(BarState.Process, Convert.ToInt32(addProcess * count), dinfo.Name + ".dwg");
                    count++;
                }

                spb.Hide();


                // This constructor takes no plan list. Its boolean arguments differ from the audit
                // path's call.
                SelectFetchMajor sfm = new SelectFetchMajor(checkLVICollection, true, false);
                // The ck_IsSpilt option stays enabled only when exactly one drawing is selected.
                if (checkLVICollection.Count > 1)
                {
                    sfm.ck_IsSpilt.Enabled = false;
                }
                if (sfm.ShowDialog() != DialogResult.OK)
                {
                    throw new Exception("人为取消！");
                }
                spb.Show();

                List<Dictionary<string, string>> listFileInfos = new List<Dictionary<string, string>>();

                foreach (ListViewItem li in checkLVICollection)
                {
                    Dictionary<string, string> info = new Dictionary<string, string>();
                    try
                    {
                        DrawingInfoDTO dinfo = li.Tag as DrawingInfoDTO;
                        info.Add("Code", dinfo.Code);
                        info.Add("Name", dinfo.Name);
                        string curFileID = string.Empty;
                        if (!string.IsNullOrEmpty(dinfo.XrefInfoJson))
                        {
                            string tempFullName = FunctionTools.GetCoDesginLocalPath(dinfo.FilePath);
                            string copyFilePath = tempFullName.Replace(".dwg", "_Copy.dwg");
                            File.Copy(tempFullName, copyFilePath, true);
                            //绑定参照
                            BindXrefs(copyFilePath);

                            Thread.Sleep(200);
                            long curFileSize = 0;
                            // The file is uploaded under the original file name from tempFullName,
                            // so A1_Copy.dwg is stored as A1.dwg. The size is returned through
                            // curFileSize.
                            curFileID = new FileService(GlobalData.CurUserDTO.FileStoreUrl).UploadFile(Path.GetFileName(tempFullName), copyFilePath, ref curFileSize);
                        }
                        else
                        {
                            curFileID = dinfo.FileID;
                        }

                        info.Add("FileID", curFileID);
                        // Unlike the audit path, this info carries no SourceID, and Source has a
                        // different value.
                        info.Add("Source", "CAD设计文件");
                    }
                    catch (Exception ex)
                    {
                        throw new Exception((li.Tag as DrawingInfoDTO).Name + ".dwg处理失败！" + ex.Message);
                    }

                    listFileInfos.Add(info);
                }
                // The batch is registered under the last drawing's MajorID with source type 共享区.
                // An empty batch ID aborts with an error.
                string batchID = ServerProjectData.FetchFileToShareArea(curMajorID, listFileInfos, ShareInfoSourceType.共享区);

                if (string.IsNullOrEmpty(batchID))
                {
                    throw new Exception("文件增加到共享区失败！");

                }
                spb.ShowProcess(100, "已完成");
            }
            catch (Exception ex)
            {
                spb.ShowProcess(100, "已完成");
                if (!ex.Message.Equals("人为取消！")) MessageBox.Show("提出资料失败！原因：" + ex.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Produces the drawing at its mapped fetch path (_MappingFetchDrawingPath resolved to a
        /// local path). If the copy has external references, they are bound and the result is saved
        /// there; otherwise the copy is copied over unchanged. The temporary _Copy file is deleted
        /// on success. On failure it shows the message and returns false.
        /// </summary>
        public static bool DealWithXref(DrawingInfoDTO fetchDrawingInfoDTO)
        {
            //从本地文件拷贝到映射的文件夹中
            string tempFullName = FunctionTools.GetCoDesginLocalPath(fetchDrawingInfoDTO.FilePath);

            //复制文件
            string copyFilePath = tempFullName.Replace(".dwg", "_Copy.dwg");
            try
            {

                // Work is done on a copy, so the local source drawing is never opened or modified
                // here.
                File.Copy(tempFullName, copyFilePath, true);
                //写入文件至映射的文件夹中
                string xrefFullName = FunctionTools.GetCoDesginLocalPath(fetchDrawingInfoDTO._MappingFetchDrawingPath);
                if (CADBase.IsHasXref(copyFilePath))
                {
                    //绑定参照
                    Document removeDoc = CADBase.OpenDwg(copyFilePath, false);
                    // If OpenDwg returns null, the method throws, and the catch reports it and
                    // returns false.
                    if (removeDoc
                        == null)
                    {
                        throw new Exception("打开复制文件失败！");
                    }
                    // The document is locked before the transaction because its database is
                    // written while it is open in the editor.
                    using (removeDoc.LockDocument())
                    {
                        //绑定参照      
                        ObjectIdCollection ids = new ObjectIdCollection();
                        using (Transaction ts = removeDoc.Database.TransactionManager.StartTransaction())
                        {
                            //打开参照
                            BlockTable bt
                                = ts.GetObject(removeDoc.Database.BlockTableId, OpenMode.ForRead) as BlockTable;
                            // Only block records that come from external references and whose
                            // XrefStatus is Resolved are collected. Unresolved references are left
                            // as they are.
                            foreach (ObjectId objId in bt)
                            {
                                BlockTableRecord block
                                    = ts.GetObject(objId, OpenMode.ForRead) as BlockTableRecord;
                                if (block.IsFromExternalReference)
                                {
                                    if (block.XrefStatus == XrefStatus.Resolved)
                                    {
                                        ids.Add(objId);
                                    }
                                }
                            }

                            if (ids.Count > 0)
                            {
                                removeDoc.Database.BindXrefs(ids, false);
                            }

                            // Commit keeps the bind result in the database before the SaveAs
                            // below, which runs outside the transaction.
                            ts.Commit();
                        }
                    }
                    // The output is written to the mapped target path, not to the copy, in DWG
                    // format AC1021. The opened copy is then closed without saving.
                    removeDoc.Database.SaveAs(xrefFullName, true, DwgVersion.AC1021, removeDoc.Database.SecurityParameters);
                    removeDoc.CloseAndDiscard();
                }
                else
                {
                    // Without references, the copy is duplicated byte for byte to the target,
                    // overwriting any existing file.
                    File.Copy(copyFilePath, xrefFullName, true);
                }

                File.Delete(copyFilePath);

                return true;
            }
            catch (Exception exx)
            {
                //异常处理
                Document oddoc = CADBase.IsDwgOpen(copyFilePath);
                if (oddoc != null)
                {
                    CADBase.ActiveDocment(oddoc);
                    oddoc.CloseAndDiscard();
                }
                MessageBox.Show("DealWithXref异常：" + exx.Message);
                return false;
            }

        }

        /// <summary>
        /// Opens filePath and binds all resolved external references in one transaction. It then
        /// saves over the same file in DWG format AC1024 and closes it. Returns true on success; on
        /// any error it closes the file if open, shows a message and returns false.
        /// </summary>
        public static bool BindXrefs(string filePath)
        {
            try
            {
                //绑定参照
                Document removeDoc = CADBase.OpenDwg(filePath, false);
                if (removeDoc
                    == null)
                {
                    throw new Exception("打开文件失败！");
                }
                using (removeDoc.LockDocument())
                {
                    //绑定参照      
                    ObjectIdCollection ids = new ObjectIdCollection();
                    using (Transaction ts = removeDoc.Database.TransactionManager.StartTransaction())
                    {
                        //打开参照
                        BlockTable bt
                            = ts.GetObject(removeDoc.Database.BlockTableId, OpenMode.ForRead) as BlockTable;
                        foreach (ObjectId objId in bt)
                        {
                            BlockTableRecord block
                                = ts.GetObject(objId, OpenMode.ForRead) as BlockTableRecord;
                            // The same resolved-reference filter as DealWithXref applies, so only
                            // references that loaded successfully get bound.
                            if (block.IsFromExternalReference)
                            {
                                if (block.XrefStatus == XrefStatus.Resolved)
                                {
                                    ids.Add(objId);
                                }
                            }
                        }

                        if (ids.Count > 0)
                        {
                            removeDoc.Database.BindXrefs(ids, false);
                        }

                        ts.Commit();
                    }
                }
                // Saving over the opened path replaces the file in place. The callers rely on this
                // because they upload the same path right after.
                removeDoc.Database.SaveAs(filePath, true, DwgVersion.AC1024, removeDoc.Database.SecurityParameters);
                removeDoc.CloseAndDiscard();
                return true;
            }
            catch (Exception ex)
            {
                //有异常 关闭档案
                Document oddoc = CADBase.IsDwgOpen(filePath);
                if (oddoc != null)
                {
                    CADBase.ActiveDocment(oddoc);
                    oddoc.CloseAndDiscard();
                }
                MessageBox.Show("绑定参照异常！原因" + ex.Message);
                return false;
            }
        }

        //访问所有TreeView的所有子节点
        public static void TransPackage(TreeNode node, ref List<TreeNode> NodeList)
        {

            // Exceptions are swallowed, so NodeList keeps whatever was gathered before the error.
            try
            {
                //获取当前节点的第一个子节点
                node = node.FirstNode;
                // Walks the children of node depth first and adds each node after its descendants.
                // The starting node itself is never added. For R with children A(A1, A2) and B,
                // the result is A1, A2, A, B.
                for (; node != null; node = node.NextNode)
                {
                    //如果当前节点有子节点，则递归调用本函数
                    if (node.FirstNode != null)
                    {
                        TransPackage(node, ref NodeList);
                    }
                    NodeList.Add(node);
                }


            }
            catch (Exception ex)
            {
            }


        }

        /// <summary>
        /// Finds the 成品区 folder that matches the current major and returns every node under it.
        /// Returns null when there is no match, when the list comes out empty, or when any
        /// exception occurs.
        /// </summary>
        public static List<TreeNode> GetLimitPackage(TreeNode currentNode)
        {
            try
            {
                List<TreeNode> NodeList = new List<TreeNode>();
                //找到所有2级节点对应的3级节点
                TreeNode secondLevelNode = null;
                TreeNode selfNode = null;

                // Climbs to the 板块节点 ancestor. secondLevelNode ends up as the highest 专业节点 passed
                // on the way, because each match overwrites the last.
                TreeNode tempNode = currentNode;
                while (true)
                {
                    if ((tempNode.Tag as ProjectFolderDTO).NodeType == NodeTypes.专业节点)
                        secondLevelNode = tempNode;
                    if ((tempNode.Tag as ProjectFolderDTO).NodeType == NodeTypes.板块节点)
                        break;
                    else
                        tempNode = tempNode.Parent;
                }

                // 成品区 is searched by text among the siblings of the 板块节点, starting from its
                // parent's first child.
                tempNode = tempNode.Parent;
                tempNode = tempNode.FirstNode;
                //找到成品区
                while (tempNode.Text != "成品区")
                {
                    tempNode = tempNode.NextNode;
                }

                tempNode = tempNode.FirstNode;
                while (tempNode != null)
                {
                    // The folder under 成品区 is matched by display text, not by ID, against the 专业节点
                    // found above.
                    if (tempNode.Text.Equals(secondLevelNode.Text))
                    {
                        selfNode = tempNode;
                        break;
                    }
                    tempNode = tempNode.NextNode;
                }

                if (selfNode == null)
                    return null;

                //访问所有3级节点的子节点
                else
                {
                    // A leaf folder is returned alone, because TransPackage only collects
                    // descendants and would give an empty list.
                    if (selfNode.FirstNode == null)
                    {
                        NodeList.Add(selfNode);
                        return NodeList;
                    }

                    TransPackage(selfNode, ref NodeList);

                    if (NodeList.Count > 0)
                    {
                        return NodeList;
                    }
                    else
                    {
                        return null;
                    }
                }
            }
            catch (Exception ex)
            { }


            return null;
        }

        /// <summary>
        /// Returns the nodes from CacheTool.m_FetchPackgeNodes whose ParentID equals currentNode's
        /// ParentID, which may include currentNode itself. The list is empty if none match, and
        /// exceptions are rethrown.
        /// </summary>
        public static List<TreeNode> GetSubmitFetchPackage(TreeNode currentNode)
        {
            try
            {
                List<TreeNode> NodeList = new List<TreeNode>();
                ProjectFolderDTO curFolder = currentNode.Tag as ProjectFolderDTO;
                //找到所有2级节点对应的3级节点
                foreach (TreeNode node in CacheTool.m_FetchPackgeNodes)
                {
                    ProjectFolderDTO d = node.Tag as ProjectFolderDTO;
                    if (curFolder.ParentID == d.ParentID)
                    {
                        NodeList.Add(node);
                    }
                }
                return NodeList;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns the cached package node whose ID equals currentNode's ParentID, or null if none
        /// matches. If several match, the last one in the cache wins because the loop does not
        /// break.
        /// </summary>
        public static TreeNode GetSubmitFetchMajor(TreeNode currentNode)
        {
            try
            {
                TreeNode NodeList = null;
                ProjectFolderDTO curFolder = currentNode.Tag as ProjectFolderDTO;
                //找到所有2级节点对应的3级节点
                foreach (TreeNode node in CacheTool.m_FetchPackgeNodes)
                {
                    ProjectFolderDTO d = node.Tag as ProjectFolderDTO;
                    if (curFolder.ParentID == d.ID)
                    {
                        NodeList = node;
                    }
                }
                return NodeList;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns the names of non-plottable layers that still contain entities, each followed by
        /// a space, for example "A B ". It returns an empty string when there are none. An already
        /// open document's database is used directly; otherwise the file is read into a side
        /// database.
        /// </summary>
        public static string LayerVerification(string dwgFilePath)
        {
            Database tmpDb = null;
            Document tmpDoc = CADBase.IsDwgOpen(dwgFilePath);
            if (tmpDoc != null)
            {
                tmpDb = tmpDoc.Database;
            }
            else
            {
                tmpDb = new Database(false, true);
                // The file is read without opening a document. FileShare.ReadWrite allows reading
                // while another process has the file open.
                tmpDb.ReadDwgFile(dwgFilePath, FileShare.ReadWrite, true, "");
                // CloseInput(true) finishes loading the whole drawing into memory and releases the
                // file handle.
                tmpDb.CloseInput(true);
            }
            string guestLayerName = string.Empty;
            List<LayerTableRecord> LayerList = CADBase.GetLayerTable(tmpDb);
            foreach (LayerTableRecord LayerTableRecord in LayerList)
            {
                if (!LayerTableRecord.IsPlottable)
                {
                    if (CADBase.IsLayerHasEnt(tmpDb, LayerTableRecord.Name))
                    {
                        guestLayerName += LayerTableRecord.Name + " ";
                    }
                }
            }
            // Only the side database created here is disposed. An open document's database belongs
            // to the editor and is left alone.
            if (tmpDoc == null)
            {
                tmpDb.Dispose();
            }
            return guestLayerName;
        }

        /// <summary>
        /// 校验提图结果
        /// </summary>
        /// <param name="curDrawingDTO"></param>
        /// <param name="stackDrawings"></param>
        /// <returns></returns>


        public static bool ValidateDrawingsForResult(ref DrawingInfoDTO curDrawingDTO, ref Stack<string> stackDrawings)
        {
            // Recursive check of a drawing and of everything it references. It returns false when
            // the branch is not Design, when the user declines the change prompt, when
            // UpdateXrefsAndAddCache returns null, or when a nested check returns false. It throws
            // for a missing FileID, a cycle, a version mismatch, or a reference that is missing or
            // outdated.
            try
            {
                // The tree's selected node is used only to find the 提资区 major folder when a
                // referenced drawing must be refreshed.
                TreeNode tnCurrentNode = PrjExploreHelper.m_prjExplorer.PrjDesignTree.SelectedNode;

                if (curDrawingDTO.Branch != BranchTypes.Design)
                {
                    return false;
                }
                if (string.IsNullOrEmpty(curDrawingDTO.FileID))
                {
                    throw new Exception("图纸\"" + curDrawingDTO.Name + ".dwg\"尚未上传服务器，操作失败！");
                }

                // stackDrawings holds the IDs on the current reference path. If A references B and
                // B references A, A's ID is still on the stack when it comes back, and this is
                // reported as a cycle.
                if (stackDrawings.Contains(curDrawingDTO.ID))
                {
                    throw new Exception("图纸\"" + curDrawingDTO.Name + ".dwg\"" + "存在循环引用，操作失败！");
                }

                // The matching Pop at the end removes this ID after its references are checked. A
                // drawing reached again through a separate branch is therefore not taken for a
                // cycle.
                stackDrawings.Push(curDrawingDTO.ID);

                //操作校验
                //1.判断当前成果是否为最新版本
                if (curDrawingDTO.DesignerID != GlobalData.CurUserDTO.ID)
                {
                    DrawingInfoDTO lastedInfoDTO = ServerProjectData.GetHighVersionDrawingInfo(curDrawingDTO.SelfFolderID, curDrawingDTO.Name, curDrawingDTO.Branch);
                    if (lastedInfoDTO.Version != curDrawingDTO.Version)
                    {
                        throw new Exception("图纸\"" + curDrawingDTO.Name + ".dwg\"本地版本与服务器不一致，\r\n请确认获取最新版！");
                    }
                }
                //2.文件大小校验
                if (!CompareFileSizeWithServer(curDrawingDTO,true))
                {
                    DialogResult result = MessageBox.Show("检测到" + curDrawingDTO.Name + ".dwg有改动！是否继续提交！", "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                    if (result != DialogResult.OK)
                    {
                        return false;
                    }
                }

                // This may return a different DTO or null. The ref parameter passes the new object
                // back to the caller.
                curDrawingDTO = UpdateXrefsAndAddCache(curDrawingDTO);
                if(curDrawingDTO == null)
                {
                    return false;
                }

                //校验参照
                if (curDrawingDTO.XRefs.Count > 0)
                {
                    // The paths of the references actually attached in the file are read once and
                    // used as keys. Every cached reference's FilePath must appear among them.
                    Dictionary<string, XrefObj> XrefDic = GetXrefPath(curDrawingDTO.FilePath);
                    //验证参照
                    foreach (XrefDrawingDTO dto in curDrawingDTO.XRefs)
                    {
                        DrawingInfoDTO dinfo = CacheTool.DrawingGet(dto.ID);

                        // A 设计区 reference must already be cached and attached. It is then checked
                        // recursively with the same stack, so cycles across levels are found.
                        if (dto.Branch == BranchTypes.设计区)
                        {
                            if (dinfo == null)
                            {
                                throw new Exception("图纸\"" + dto.Name + ".dwg\"异常，请确认获取最新版！");
                            }
                            else
                            {
                                //参照错误有以下情况
                                //1、引用未引用设计区参照
                                if (!XrefDic.ContainsKey(dinfo.FilePath))
                                {
                                    throw new Exception("引用的设计区图纸\"" + dinfo.Name + ".dwg\"找不到！" + "\r\n请确认引用参照是否正确！");
                                }
                                //递归校验
                                else
                                {
                                    if (!ValidateDrawingsForResult(ref dinfo,ref stackDrawings))
                                    {
                                        return false;
                                    }
                                }
                            }
                        }
                        else
                        {
                            //参照错误有以下情况
                            //2、引用提资区图纸
                            if (dinfo == null)
                            {
                                // A 提资区 reference missing from the cache triggers a refresh of
                                // that major's 提资区 folder and a second lookup. If it is still
                                // missing, the check fails.
                                RefreshDrawingsAndFolders(GetMajorNode(tnCurrentNode, BranchTypes.提资区, dto.Major), BranchTypes.提资区, false);
                                dinfo = CacheTool.DrawingGet(dto.ID);
                                if (dinfo == null)
                                {
                                    throw new Exception("引用提资区图纸存在异常，操作失败！");
                                }
                            }
                            if (!XrefDic.ContainsKey(dinfo.FilePath))
                            {
                                throw new Exception("引用的提资区图纸\"" + dinfo.Name + ".dwg\"找不到！" + "\r\n请确认引用参照是否正确！");
                            }
                            //3、检查提资区更新是否为最新
                            if (!CompareFileSizeWithServer(dinfo,false))
                            {
                                throw new Exception("引用的提资区图纸\"" + dinfo.Name + ".dwg\"有最新版，" + "\r\n请先进行本地更新并检查图纸！");
                            }
                        }
                    }
                }
                stackDrawings.Pop();
                return true;
            }
            catch (Exception err)
            {
                throw err;
            }
        }
    }


}
