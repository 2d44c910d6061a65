/*
 * Static click handlers for the project explorer's design work-file list menu, all working on two
 * pieces of shared static state: the checked items of m_prjExplorer.DesignWorkFileList and the
 * selected node of m_prjExplorer.PrjDesignTree. Each handler first checks the selection, then
 * passes the work to FunctionLogic, ServerProjectData or a dialog. The two submit handlers run a
 * save pretreatment first. They then open either the batch upload dialog or the StartResult path,
 * never both. The audit, design change and co-sign handlers register the checked results as a
 * batch on the server. They then build a web URL from the server ini settings and the current
 * user's credentials, show it in a web window, and refresh the list only when that window returns
 * OK.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Windows.Forms;
using MelleRia.Cad.Common;
using MelleRia.Cad.DataInteraction;
using MelleRia.Cad.ResourceDialog;
using MelleRia.Common.Base.DTO;
using MelleRia.Common.Base.Extent;
using MelleRia.Common.Base.Tools;
using ZwSoft.ZwCAD.ApplicationServices;
using addinnet = ZwSoft.ZwCAD.ApplicationServices.Application;
using webWindow = MelleRia.Cad.ResourceDialog.webhtp;

namespace MelleRia.Cad.PlugIn
{
    public partial class PrjExploreHelper
    {

        /// <summary>
        /// Submits the checked drawings as results of the selected tree node; pretreatment decides
        /// whether the batch upload dialog or the older StartResult path handles them.
        /// </summary>
        public static void DesignListMenu_onSubmit(object sender, EventArgs e)
        {
            //增加对批量上传的调用
            //提交成果，增加“预处理”
            ListView.CheckedListViewItemCollection selectedFiles = m_prjExplorer.DesignWorkFileList.CheckedItems;
            // Returning on an empty selection means neither the tree selection nor the server is
            // touched when nothing is checked.
            if (selectedFiles.Count == 0)
            {
                MessageBox.Show("请勾选要提交成品的图纸！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }else
            {
                TreeNode resultNode = m_prjExplorer.PrjDesignTree.SelectedNode;

                List<DrawingInfoDTO> selDrawing = new List<DrawingInfoDTO>();
                // The pretreatment fills selDrawing through the ref argument; a false result means
                // nothing is uploaded or started, and only an error message is shown.
                bool succeeded = FunctionLogic.SubmitResultSavePretreatment(resultNode, selectedFiles, ref selDrawing);

                if (!succeeded)
                {
                    MessageBox.Show("提交成果保存预处理失败！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    // A successful pretreatment that yields drawings hands them to the batch
                    // upload dialog; one that yields an empty list falls through to the
                    // StartResult path below.
                    if (selDrawing.Count > 0)
                    {
                        BatchUploadFileManage bufm = new BatchUploadFileManage();
                        bufm.m_IsPersonDesign = false;
                        // This flag is the only setting that differs from
                        // DesignListMenu_onAllSubmit, which sets it to true; every other field of
                        // the dialog is filled the same way.
                        bufm.m_IsAllSubmit = false;
                        bufm.m_IsSelfStarting = true;
                        bufm.m_SelDrawing = selDrawing;
                        bufm.m_CurrentNode = resultNode;
                        bufm.m_CurListView = m_prjExplorer.DesignWorkFileList;
                        bufm.ShowDialog();
                        // Returning after the modal dialog keeps StartResult from also running on
                        // the same drawings.
                        return;
                    }

                    //之前的功能
                    Document doc = addinnet.DocumentManager.MdiActiveDocument;
                    // StartResult is reached only after a drawing document is active, so when none
                    // is open the default drawing is opened first.
                    if (doc == null)
                    {
                        CADBase.OpenDefDwg();
                    }
                    // The third argument is false here and true in DesignListMenu_onAllSubmit;
                    // that argument is the only difference between the two calls.
                    FunctionLogic.StartResult(resultNode, selectedFiles, false, false);
                }
            }
        }

        /// <summary>
        /// Changes the drawing numbers of the checked drawings under the selected node; unlike
        /// submit, there is no pretreatment or batch dialog.
        /// </summary>
        public static void DesignListMenu_onModifyNumber(object sender, EventArgs e)
        {
            //修改图号菜单事件
            ListView.CheckedListViewItemCollection selectedFiles = m_prjExplorer.DesignWorkFileList.CheckedItems;
            if (selectedFiles.Count == 0)
            {
                // This empty-selection warning uses the CAD host's alert dialog, not a WinForms
                // MessageBox.
                addinnet.ShowAlertDialog("请选择要提交图号的图纸！");
            }
            else
            {
                TreeNode resultNode = m_prjExplorer.PrjDesignTree.SelectedNode;
                FunctionLogic.ModifyNumber(resultNode, selectedFiles, false, false);
            }
        }

        /// <summary>
        /// Same flow as DesignListMenu_onSubmit, but the batch dialog gets m_IsAllSubmit true and
        /// StartResult gets true as its third argument.
        /// </summary>
        public static void DesignListMenu_onAllSubmit(object sender, EventArgs e)
        {
            //增加对批量上传的调用
            //提交成果，增加“预处理”
            var selectfile = m_prjExplorer.DesignWorkFileList.CheckedItems;
            if (selectfile.Count == 0)
            {
                MessageBox.Show("请勾选要提交成品的图纸！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            else
            {
                TreeNode resultNode = m_prjExplorer.PrjDesignTree.SelectedNode;

                List<DrawingInfoDTO> selDrawing = new List<DrawingInfoDTO>();
                bool succeeded = FunctionLogic.SubmitResultSavePretreatment(resultNode, selectfile, ref selDrawing);

                // A failed pretreatment returns here explicitly, so the batch dialog and
                // StartResult are both skipped.
                if (!succeeded)
                {
                    MessageBox.Show("提交预处理，未通过！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                if (selDrawing.Count > 0)
                {
                    BatchUploadFileManage bufm = new BatchUploadFileManage();
                    bufm.m_IsPersonDesign = false;
                    bufm.m_IsAllSubmit = true;
                    bufm.m_IsSelfStarting = true;
                    bufm.m_SelDrawing = selDrawing;
                    bufm.m_CurrentNode = resultNode;
                    bufm.m_CurListView = m_prjExplorer.DesignWorkFileList;
                    bufm.ShowDialog();
                    return;
                }
                //之前的功能
                Document doc = addinnet.DocumentManager.MdiActiveDocument;
                if (doc == null)
                {
                    CADBase.OpenDefDwg();
                }
                FunctionLogic.StartResult(resultNode, selectfile, true, false);//设校定
            }
        }

        /// <summary>
        /// References one checked drawing into the selected tree folder through
        /// FunctionLogic.DoRefDrawing.
        /// </summary>
        public static void DesignListMenu_onRef(object sender, EventArgs e)
        {
            // Exactly one checked item is accepted; zero items and two or more items are both
            // rejected with the same message.
            if (m_prjExplorer.DesignWorkFileList.CheckedItems.Count != 1)
            {
                MessageBox.Show("请确认选择一张引用图纸！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            ListViewItem item = m_prjExplorer.DesignWorkFileList.CheckedItems[0];

            TreeNode sltNode = m_prjExplorer.PrjDesignTree.SelectedNode;
            // After the count check, the item is always present; in practice this guard catches a
            // tree with no selected node.
            if (sltNode == null || item == null)
            {
                MessageBox.Show("请选择要引用的目录和图纸！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            FunctionLogic.DoRefDrawing(sltNode, item, true);

        }

        /// <summary>
        /// Opens attribute editing for the design area; the selection itself is not passed, and the
        /// check only makes sure at least one drawing is checked.
        /// </summary>
        public static void DesignListMenu_onModifyAttribute(object sender, EventArgs e)
        {
            try
            {
                if (m_prjExplorer.DesignWorkFileList.CheckedItems.Count == 0)
                {
                    MessageBox.Show("请选择至少一张图纸！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                FunctionLogic.ModifyAttribute("设计区");
            }
            catch (Exception ex)
            {
                // Any exception from the attribute logic is caught here and shown with its message
                // instead of reaching the CAD host.
                MessageBox.Show("修改属性异常：" + ex.Message, "协同设计", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }


        }

        /// <summary>
        /// Opens the single checked drawing, choosing the FunctionLogic.OpenDrawing overload by the
        /// project node that contains the selected folder.
        /// </summary>
        public static void DesignListMenu_onOpen(object sender, EventArgs e)
        {
            try
            {
                if (m_prjExplorer.DesignWorkFileList.CheckedItems.Count != 1)
                {
                    MessageBox.Show("请确认选择一条记录！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                var item = m_prjExplorer.DesignWorkFileList.CheckedItems[0];

                var projNode = m_prjExplorer.PrjDesignTree.SelectedNode;

                // Climbs parent nodes until one whose ProjectFolderDTO tag has NodeType
                // ProjectNode. The loop depends on every ancestor carrying a ProjectFolderDTO tag
                // and on one of them being a project node. Any exception raised along the way ends
                // in the catch below.
                while (!(projNode.Tag as ProjectFolderDTO).NodeType.Equals(NodeTypes.ProjectNode))
                {
                    projNode = projNode.Parent;
                }
                // Only a project node whose text is exactly 成品区 opens with the extra true
                // argument; all other project nodes use the one-argument call.
                if (projNode.Text.Equals("成品区"))
                    FunctionLogic.OpenDrawing(item, true);
                else
                    FunctionLogic.OpenDrawing(item);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Creates a new drawing file in the selected folder; FunctionLogic.AddDwgFile receives the
        /// whole list control so it can read and update it itself.
        /// </summary>
        public static void DesignListMenu_onCreateFile(object sender, EventArgs e)
        {
            //处理“新建”
            try
            {
                TreeNode sltNode = m_prjExplorer.PrjDesignTree.SelectedNode;
                FunctionLogic.AddDwgFile(sltNode, m_prjExplorer.DesignWorkFileList);
            }catch(Exception ex)
            {
                MessageBox.Show("新建文件异常：" + ex.Message, "协同设计", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Delete, rename, compare, upload, release-edit, get-newest and up-version all pass the
        /// selected node and the whole list control; the callee reads the checked items itself, so
        /// these handlers do no selection check of their own.
        /// </summary>
        public static void DesignListMenu_onDelete(object sender, EventArgs e)
        {
            //处理“删除”事件响应
            TreeNode sltNode = m_prjExplorer.PrjDesignTree.SelectedNode;
            FunctionLogic.DelDwgFiles(sltNode, m_prjExplorer.DesignWorkFileList);
        }

        public static void DesignListMenu_onReName(object sender, EventArgs e)
        {
            //处理“重命名”事件响应
            TreeNode sltNode = m_prjExplorer.PrjDesignTree.SelectedNode;
            FunctionLogic.RenameDwgFile(sltNode, m_prjExplorer.DesignWorkFileList);
        }

        public static void DesignListMenu_DrawingCompare(object sender, EventArgs e)
        {
            //处理“图纸比对”事件响应
            TreeNode sltNode = m_prjExplorer.PrjDesignTree.SelectedNode;
            FunctionLogic.CompareWithHistory(sltNode, m_prjExplorer.DesignWorkFileList);
        }

        public static void DesignListMenu_Upload(object sender, EventArgs e)
        {
            //处理“上传”事件响应 
            TreeNode sltNode = m_prjExplorer.PrjDesignTree.SelectedNode;
            FunctionLogic.UploadFile(sltNode, m_prjExplorer.DesignWorkFileList);
        }

        public static void DesignListMenu_onReleaseEdit(object sender, EventArgs e)
        {
            //处理“释放编辑”
            TreeNode sltNode = m_prjExplorer.PrjDesignTree.SelectedNode;
            FunctionLogic.ChangeDrawingsRight(sltNode, m_prjExplorer.DesignWorkFileList);
        }

        /// <summary>
        /// Takes the highest version of the files in the list through FunctionLogic.GetHighestFile.
        /// </summary>
        public static void DesignListMenu_onGetNewVersion(object sender, EventArgs e)
        {
            TreeNode sltNode = m_prjExplorer.PrjDesignTree.SelectedNode;
            FunctionLogic.GetHighestFile(sltNode, m_prjExplorer.DesignWorkFileList);
        }

        /// <summary>
        /// The up-version menu item is wired to FunctionLogic.ImportFile with the same node and
        /// list arguments.
        /// </summary>
        public static void DesignListMenu_onUpVersion(object sender, EventArgs e)
        {
            TreeNode sltNode = m_prjExplorer.PrjDesignTree.SelectedNode;
            FunctionLogic.ImportFile(sltNode, m_prjExplorer.DesignWorkFileList);
        }

        /// <summary>
        /// Downloads the checked drawings. Each DTO is fetched again from CacheTool by the ID in
        /// the item's tag, so the cached copy is used and not the tag object itself.
        /// </summary>
        public static void DesignListMenu_Download(object sender, EventArgs e)
        {
            if (m_prjExplorer.DesignWorkFileList.CheckedItems.Count == 0)
            {
                MessageBox.Show("请至少选择一张图纸！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            try
            {
                TreeNode sltTrNode = m_prjExplorer.PrjDesignTree.SelectedNode;
                List<DrawingInfoDTO> drawings = new List<DrawingInfoDTO>();
                foreach (ListViewItem item in m_prjExplorer.DesignWorkFileList.CheckedItems)
                {
                    // The tag must be a DrawingInfoDTO; any other tag makes the as-cast null and
                    // throws here, and the empty catch below ends the handler with no message.
                    drawings.Add(CacheTool.DrawingGet((item.Tag as DrawingInfoDTO).ID));
                }
                FunctionLogic.DownloadDrawings(sltTrNode, drawings);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Downloads results for the checked items; unlike DesignListMenu_Download, the tags are
        /// used directly as ResultDrawingDTO objects with no cache lookup.
        /// </summary>
        public static void DesignListMenu_DownloadWithResult(object sender, EventArgs e)
        {
            if (m_prjExplorer.DesignWorkFileList.CheckedItems.Count == 0)
            {
                MessageBox.Show("请至少选择一张图纸！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            try
            {
                TreeNode sltTrNode = m_prjExplorer.PrjDesignTree.SelectedNode;
                List<ResultDrawingDTO> results = new List<ResultDrawingDTO>();
                foreach (ListViewItem item in m_prjExplorer.DesignWorkFileList.CheckedItems)
                {
                    // A hard cast: a tag of another type throws InvalidCastException, which the
                    // empty catch below swallows, so nothing is downloaded.
                    ResultDrawingDTO result = (ResultDrawingDTO)item.Tag;
                    results.Add(result);
                }
                FunctionLogic.DownloadDrawingsResult(sltTrNode, results);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Submits the checked results for audit. It registers them as a pre-audit batch on the
        /// server, then opens the audit list web page for that batch.
        /// </summary>
        public static void DesignListMenu_OnAuditSubmit(object sender, EventArgs e)
        {
            if (m_prjExplorer.DesignWorkFileList.CheckedItems.Count == 0)
            {
                MessageBox.Show("请至少选择一张图纸！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            try
            {
                string wbsID = "";
                string prjID = "";
                string majorCode = string.Empty;
                // The array is sized to the checked count and filled in enumeration order through
                // index, so it holds one result ID per checked item.
                string[] resultIDs = new string[m_prjExplorer.DesignWorkFileList.CheckedItems.Count];
                int index = 0;
                foreach (ListViewItem item in m_prjExplorer.DesignWorkFileList.CheckedItems)
                {
                    ResultDrawingDTO result = item.Tag as ResultDrawingDTO;
                    resultIDs[index] = result.ID;
                    // These three values are overwritten on each pass, so the URL carries the WBS,
                    // project and major code of the last checked item only; with items A and B
                    // checked, B's values are sent.
                    wbsID = result.PrjNodeID;
                    prjID = result.PrjID;
                    majorCode = result.MajorCode;
                    index++;
                }

                TreeNode sltNode = m_prjExplorer.PrjDesignTree.SelectedNode;
                ProjectFolderDTO folder = sltNode.Tag as ProjectFolderDTO;
                // The server groups the result IDs under the selected folder's ID and returns a
                // batch ID; a null or empty reply is turned into an exception so the alert in the
                // catch reports it.
                string batchID = ServerProjectData.ResultFileToPreAudit(folder.ID, resultIDs);
                if (string.IsNullOrEmpty(batchID))
                {
                    throw new Exception("调用预校审接口失败！");
                }

                ProjectInfoDTO prjInfo = ServerProjectData.GetFullProjectInfo(m_prjExplorer.CurPrjID);
                string url = string.Empty;
                IniFile svrFile = GlobalData.SvrFile;
                // The project type picks the ini key for the audit page; a type other than 常规 or
                // 综合 leaves url empty, and the parameters below are then appended to an empty
                // string.
                if (prjInfo.ProjectType == "常规")
                {
                    url = svrFile.IniReadValue("ServerInfo", "RoutineAuditListUrl");
                }
                else if (prjInfo.ProjectType == "综合")
                {
                    url = svrFile.IniReadValue("ServerInfo", "SyntheticalAuditListUrl");
                }

                // Two login forms: without a JWT token the account and password are URL-encoded
                // into the query; with a token, only the token is sent under the key named by
                // JWTTokenKey.
                if (string.IsNullOrEmpty(GlobalData.CurUserDTO.JWTToken))
                {
                    // Every parameter starts with an ampersand, so the configured URL must already
                    // contain a query part; T is the current time in the culture's default format
                    // and is not encoded.
                    url = url + "&MajorCode=" + majorCode + "&BatchID=" + batchID + "&WBSID=" + wbsID + "&ProjectInfoID=" + prjID + "&SystemName=" + HttpUtility.UrlEncode(GlobalData.CurUserDTO.Account) + "&IsDomain=False&PWD=" + HttpUtility.UrlEncode(GlobalData.CurUserDTO.Password) + "&T=" + DateTime.Now.ToString();
                }
                else
                {
                    url = url + "&MajorCode=" + majorCode + "&BatchID=" + batchID + "&WBSID=" + wbsID + "&ProjectInfoID=" + prjID + "&IsDomain=False&" + GlobalData.CurUserDTO.JWTTokenKey + "=" + GlobalData.CurUserDTO.JWTToken + "&T=" + DateTime.Now.ToString();
                }

                webWindow auditWindow = new webWindow(url);
                // The list is reloaded for the same node only when the web window returns OK; any
                // other result leaves the list as it was.
                if (auditWindow.ShowDialog() == DialogResult.OK)
                {
                    m_prjExplorer.UpdateListView(sltNode);
                }
            }
            catch (Exception ex)
            {
                addinnet.ShowAlertDialog("提交校审失败:" + ex.Message);
            }
        }

        /// <summary>
        /// Same batch registration and credential handling as DesignListMenu_OnAuditSubmit, but the
        /// page URL always comes from DesignChangeNoticeUrl whatever the project type, and the
        /// window is titled for a change notice.
        /// </summary>
        public static void DesignListMenu_OnDesignChangeSubmit(object sender, EventArgs e)
        {
            if (m_prjExplorer.DesignWorkFileList.CheckedItems.Count == 0)
            {
                MessageBox.Show("请至少选择一张图纸！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            try
            {
                string wbsID = "";
                string prjID = "";
                string majorCode = string.Empty;
                string[] resultIDs = new string[m_prjExplorer.DesignWorkFileList.CheckedItems.Count];
                int index = 0;
                // As in the audit handler, only the last checked item's WBS, project and major
                // code reach the URL.
                foreach (ListViewItem item in m_prjExplorer.DesignWorkFileList.CheckedItems)
                {
                    ResultDrawingDTO result = item.Tag as ResultDrawingDTO;
                    resultIDs[index] = result.ID;
                    wbsID = result.PrjNodeID;
                    prjID = result.PrjID;
                    majorCode = result.MajorCode;
                    index++;
                }

                TreeNode sltNode = m_prjExplorer.PrjDesignTree.SelectedNode;
                ProjectFolderDTO folder = sltNode.Tag as ProjectFolderDTO;
                string batchID = ServerProjectData.ResultFileToPreAudit(folder.ID, resultIDs);
                if (string.IsNullOrEmpty(batchID))
                {
                    throw new Exception("调用预校审接口失败！");
                }

                string url = GlobalData.SvrFile.IniReadValue("ServerInfo", "DesignChangeNoticeUrl");
                if (string.IsNullOrEmpty(GlobalData.CurUserDTO.JWTToken))
                {
                    url = url + "&MajorCode=" + majorCode + "&BatchID=" + batchID + "&WBSID=" + wbsID + "&ProjectInfoID=" + prjID + "&SystemName=" + HttpUtility.UrlEncode(GlobalData.CurUserDTO.Account) + "&IsDomain=False&PWD=" + HttpUtility.UrlEncode(GlobalData.CurUserDTO.Password) + "&T=" + DateTime.Now.ToString();
                }
                else
                {
                    url = url + "&MajorCode=" + majorCode + "&BatchID=" + batchID + "&WBSID=" + wbsID + "&ProjectInfoID=" + prjID + "&IsDomain=False&" + GlobalData.CurUserDTO.JWTTokenKey + "=" + GlobalData.CurUserDTO.JWTToken + "&T=" + DateTime.Now.ToString();
                }

                webWindow changeWindow = new webWindow(url);
                changeWindow.Text = "设计变更单";
                if (changeWindow.ShowDialog() == DialogResult.OK)
                {
                    m_prjExplorer.UpdateListView(sltNode);
                }
            }
            catch (Exception ex)
            {
                addinnet.ShowAlertDialog("提交设计变更异常:" + ex.Message);
            }
        }

        /// <summary>
        /// Submits the checked results for co-signing. The batch comes from ResultFileToPreMeeting
        /// instead of the pre-audit call, and the page URL comes from the MelleRiaUrl key.
        /// </summary>
        public static void DesignListMenu_onCoSignSubmit(object sender, EventArgs e)
        {
            if (m_prjExplorer.DesignWorkFileList.CheckedItems.Count == 0)
            {
                MessageBox.Show("请至少选择一张图纸！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            try
            {
                string wbsID = "";
                string prjID = "";
                string majorCode = string.Empty;
                string[] resultIDs = new string[m_prjExplorer.DesignWorkFileList.CheckedItems.Count];
                int index = 0;
                foreach (ListViewItem item in m_prjExplorer.DesignWorkFileList.CheckedItems)
                {
                    ResultDrawingDTO result = item.Tag as ResultDrawingDTO;
                    resultIDs[index] = result.ID;
                    wbsID = result.PrjNodeID;
                    prjID = result.PrjID;
                    majorCode = result.MajorCode;
                    index++;
                }

                TreeNode sltNode = m_prjExplorer.PrjDesignTree.SelectedNode;
                ProjectFolderDTO folder = sltNode.Tag as ProjectFolderDTO;
                string batchID = ServerProjectData.ResultFileToPreMeeting(folder.ID, resultIDs);
                if (string.IsNullOrEmpty(batchID))
                {
                    throw new Exception("获取批次ID失败！");
                }

                string account = GlobalData.CurUserDTO.Account;
                string password = GlobalData.CurUserDTO.Password;
                IniFile svrFile = GlobalData.SvrFile;
                string url = svrFile.IniReadValue("ServerInfo", "MelleRiaUrl");
                if (string.IsNullOrEmpty(GlobalData.CurUserDTO.JWTToken))
                {
                    // SpaceCode is given the same value as MajorCode; the account and password are
                    // read once into locals above and URL-encoded here.
                    url = url + "&MajorCode=" + majorCode + "&SpaceCode=" + majorCode + "&BatchID=" + batchID + "&WBSID=" + wbsID + "&ProjectInfoID=" + prjID + "&SystemName=" + HttpUtility.UrlEncode(account) + "&IsDomain=False&PWD=" + HttpUtility.UrlEncode(password) + "&T=" + DateTime.Now.ToString();
                }
                else
                {
                    url = url + "&MajorCode=" + majorCode + "&SpaceCode=" + majorCode + "&BatchID=" + batchID + "&WBSID=" + wbsID + "&ProjectInfoID=" + prjID + "&IsDomain=False&" + GlobalData.CurUserDTO.JWTTokenKey + "=" + GlobalData.CurUserDTO.JWTToken + "&T=" + DateTime.Now.ToString();
                }

                webWindow coSignWindow = new webWindow(url);
                coSignWindow.Text = "会签";
                if (coSignWindow.ShowDialog() == DialogResult.OK)
                {
                    m_prjExplorer.UpdateListView(sltNode);
                }
            }
            catch (Exception ex)
            {
                // Co-sign failures are reported in a WinForms error box, while the audit and
                // design change handlers use the CAD alert dialog.
                MessageBox.Show("提交会签异常：" + ex.Message, "协同设计", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Attaches the checked results to an existing audit process that the user picks in the
        /// AuditList dialog, then opens that process's web page.
        /// </summary>
        public static void DesignListMenu_OnAttachAuditSubmit(object sender, EventArgs e)
        {
            if (m_prjExplorer.DesignWorkFileList.CheckedItems.Count == 0)
            {
                MessageBox.Show("请至少选择一张图纸！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            try
            {
                ProjectFolderDTO folder = m_prjExplorer.PrjDesignTree.SelectedNode.Tag as ProjectFolderDTO;
                List<ResultDrawingDTO> results = new List<ResultDrawingDTO>();
                foreach (ListViewItem item in m_prjExplorer.DesignWorkFileList.CheckedItems)
                {
                    ResultDrawingDTO result = item.Tag as ResultDrawingDTO;
                    results.Add(result);
                }

                // The dialog gets the current folder ID and the checked results before it is
                // shown; cancelling it returns quietly with nothing attached.
                AuditList auditList = new AuditList(false);
                auditList.m_CurWBS = folder.ID;
                auditList.m_SelResults = results;
                if (auditList.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                // After OK, a missing process choice, an empty result ID list or a false reply
                // from AttachAudit each become exceptions, reported by the catch below.
                if (auditList.m_SelAudit == null)
                {
                    throw new Exception("没有选中任何流程！");
                }
                if (auditList.strResultIDs.Count == 0)
                {
                    throw new Exception("未获取到附加流程的成果！");
                }
                if (!ServerProjectData.AttachAudit(auditList.m_SelAudit.ID, auditList.strResultIDs.ToArray()))
                {
                    throw new Exception("调用接口失败！");
                }

                string url = string.Empty;
                AuditListInfoDTO selAudit = auditList.m_SelAudit;
                // The page URL follows the audit type. Audit uses the project type rule of
                // DesignListMenu_OnAuditSubmit. DesignChange reads DesignChangeUrl, which is a
                // different key from DesignChangeNoticeUrl, and any other type leaves url empty.
                if (selAudit.AuditType == AuditType.Audit)
                {
                    ProjectInfoDTO prjInfo = ServerProjectData.GetFullProjectInfo(m_prjExplorer.CurPrjID);
                    IniFile svrFile = GlobalData.SvrFile;
                    if (prjInfo.ProjectType == "常规")
                    {
                        url = svrFile.IniReadValue("ServerInfo", "RoutineAuditListUrl");
                    }
                    else if (prjInfo.ProjectType == "综合")
                    {
                        url = svrFile.IniReadValue("ServerInfo", "SyntheticalAuditListUrl");
                    }
                }
                else if (selAudit.AuditType == AuditType.DesignChange)
                {
                    url = GlobalData.SvrFile.IniReadValue("ServerInfo", "DesignChangeUrl");
                }

                if (string.IsNullOrEmpty(GlobalData.CurUserDTO.JWTToken))
                {
                    // This page is addressed by the chosen process's TaskExecID and ID rather than
                    // by a batch, MajorCode or WBS.
                    url = url + "&TaskExecID=" + selAudit.TaskExecID + "&ID=" + selAudit.ID + "&SystemName=" + HttpUtility.UrlEncode(GlobalData.CurUserDTO.Account) + "&IsDomain=False&PWD=" + HttpUtility.UrlEncode(GlobalData.CurUserDTO.Password) + "&T=" + DateTime.Now.ToString();
                }
                else
                {
                    url = url + "&TaskExecID=" + selAudit.TaskExecID + "&ID=" + selAudit.ID + "&IsDomain=False&" + GlobalData.CurUserDTO.JWTTokenKey + "=" + GlobalData.CurUserDTO.JWTToken + "&T=" + DateTime.Now.ToString();
                }

                webWindow auditWindow = new webWindow(url);
                if (auditWindow.ShowDialog() == DialogResult.OK)
                {
                    // The selected node is read again here, after the modal windows, so the
                    // refresh uses whatever node is selected at that moment.
                    m_prjExplorer.UpdateListView(m_prjExplorer.PrjDesignTree.SelectedNode);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("附加流程失败：" + ex.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Downloads the checked results into a local folder derived from the selected folder's
        /// path, then reloads the list so it shows the new local state.
        /// </summary>
        public static void DesignListMenuResult_Download(object sender, EventArgs e)
        {
            try
            {
                if (m_prjExplorer.DesignWorkFileList.CheckedItems.Count == 0)
                {
                    MessageBox.Show("请选择一条记录！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                TreeNode sltNode = m_prjExplorer.PrjDesignTree.SelectedNode;
                // Unlike most handlers in this group, a missing tree selection is checked here
                // before its tag is used.
                if (sltNode == null)
                {
                    MessageBox.Show("未选中目录！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                ProjectFolderDTO folder = sltNode.Tag as ProjectFolderDTO;
                List<ResultDrawingDTO> results = new List<ResultDrawingDTO>();
                foreach (ListViewItem item in m_prjExplorer.DesignWorkFileList.CheckedItems)
                {
                    results.Add(item.Tag as ResultDrawingDTO);
                }
                // The target folder is not chosen by the user; it is computed from the folder's
                // StrDirPath by FunctionTools.GetResultLocalPath.
                string localPath = FunctionTools.GetResultLocalPath(folder.StrDirPath);
                FunctionLogic.ResultDTOsBindDownload(results, localPath, false);
                m_prjExplorer.UpdateListView(sltNode);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Downloads the checked design drawings into a folder the user picks; cancelling the
        /// picker returns before any download starts.
        /// </summary>
        public static void DesignListMenu_onBindingDownload(object sender, EventArgs e)
        {
            try
            {
                //选则当前图形绑定的图纸
                if (m_prjExplorer.DesignWorkFileList.CheckedItems.Count == 0)
                {
                    MessageBox.Show("选择图纸为空！请确认！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                string destfolder = null;//目标下载文件夹

                //下载：打开文件夹选择器
                MelleRia.Cad.Common.FolderDialog fldlg = new MelleRia.Cad.Common.FolderDialog();
                if (fldlg.DisplayDialog() == DialogResult.OK)
                    destfolder = fldlg.Path.ToString();
                else
                    return;

                // The checked item collection itself is passed on, not a list of DTOs, so
                // FunctionLogic.DesignDTOsBindDownload reads the item tags on its own.
                FunctionLogic.DesignDTOsBindDownload(m_prjExplorer.DesignWorkFileList.CheckedItems, destfolder, false);
            }
            catch (Exception)
            {

            }
        }
    }
}
