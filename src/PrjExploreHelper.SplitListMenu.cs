/*
 * Menu handlers for the split work-file list in the project explorer, all working through the
 * static m_prjExplorer and GlobalData. The submission handlers read the checked list items (each
 * Tag holding a ResultDrawingDTO) and the folder selected in PrjDesignTree (Tag holding a
 * ProjectFolderDTO), register them with a ServerProjectData call, and build a web URL from an INI
 * key plus query parameters. That URL is shown in a modal webhtp dialog, and the list is refreshed
 * only when the dialog returns OK. The two plot handlers download the drawings, open them in ZwCAD
 * and plot them. Drawings they open themselves are recorded in the comma-separated
 * FunctionLogic.needCloseFilePaths, and the user can close them afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelleRia.Cad.ResourceDialog;
using System.Windows.Forms;
using System.Web;
using MelleRia.Common.Base.DTO;
using MelleRia.Cad.Common;
using MelleRia.Cad.DataInteraction;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.Runtime;
using Zw = ZwSoft.ZwCAD;
using System.IO;

namespace MelleRia.Cad.PlugIn
{
    public partial class PrjExploreHelper
    {
        /// <summary>
        /// Works on the highlighted selection (SelectedItems), not on the checkboxes, and needs
        /// exactly one highlighted row before the first selected item is handed to
        /// FunctionLogic.OpenPlotFile.
        /// </summary>
        public static void SpiltListMenu_OnCheckPDF(object sender, EventArgs e)
        {
            // This "more than one" check runs outside the try block. The zero case is checked
            // inside it, so together they let only a count of exactly one through.
            if (m_prjExplorer.SpiltWorkFileList.SelectedItems.Count > 1)
            {
                MessageBox.Show("请选择一张图纸！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            try
            {
                if (m_prjExplorer.SpiltWorkFileList.SelectedItems.Count == 0)
                {
                    MessageBox.Show("请至少选择一张图纸！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
                FunctionLogic.OpenPlotFile(m_prjExplorer.SpiltWorkFileList.SelectedItems[0], 1);
            }
            catch (Exception ex)
            {
                // Any exception from opening the plot file is shown in a ZwCAD alert and not
                // rethrown.
                Zw.ApplicationServices.Application.ShowAlertDialog("PDF查看失败:" + ex.Message);
            }
        }

        public static void SpiltListMenu_OnAuditSubmit(object sender, EventArgs e)
        {
            // Audit submission acts on checked rows (CheckedItems), so a row that is only
            // highlighted and not checked is ignored.
            if (m_prjExplorer.SpiltWorkFileList.CheckedItems.Count == 0)
            {
                MessageBox.Show("请至少选择一张图纸！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            try
            {
                List<ResultDrawingDTO> aResults = new List<ResultDrawingDTO>();
                string curWBS = "";
                string curPrjID = "";
                string strMajorCode = string.Empty;
                List<string> aryIDs = new List<string>();
                // IDs are collected in check order. WBS, project ID and major code are overwritten
                // on each pass, so they end up holding the last checked item's values: checking A
                // (major X) and then B (major Y) sends MajorCode=Y. A Tag that is not a
                // ResultDrawingDTO gives null here, and the dereference throws into the catch
                // below.
                foreach (ListViewItem lvi in m_prjExplorer.SpiltWorkFileList.CheckedItems)
                {
                    ResultDrawingDTO resultDTO = lvi.Tag as ResultDrawingDTO;
                    aResults.Add(resultDTO);
                    aryIDs.Add(resultDTO.ID);
                    curWBS = resultDTO.PrjNodeID;
                    curPrjID = resultDTO.PrjID;
                    strMajorCode = resultDTO.MajorCode;
                }
                // The folder ID sent to the server comes from the tree node selected now, not from
                // the drawings' PrjNodeID.
                var theSelectedNode = m_prjExplorer.PrjDesignTree.SelectedNode;
                var theFolderDTO = theSelectedNode.Tag as ProjectFolderDTO;
                // A null or empty batch ID counts as failure and is thrown, so the catch reports
                // it through the alert dialog.
                var batchID = ServerProjectData.ResultFileToPreAudit(theFolderDTO.ID, aryIDs.ToArray());
                if (string.IsNullOrEmpty(batchID))
                {
                    throw new Exception("调用预校审接口失败！");
                }
                string account = GlobalData.CurUserDTO.Account;
                string pwd = GlobalData.CurUserDTO.Password;
                // The project is looked up by the explorer's CurPrjID, which can differ from the
                // PrjID taken from the drawings above.
                var theProject = ServerProjectData.GetFullProjectInfo(m_prjExplorer.CurPrjID);
                string url = string.Empty;

                Common.IniFile clientIniFile = GlobalData.SvrFile;
                // The project type picks the INI key. Any type other than these two leaves url
                // empty, so the final URL starts directly with "&MajorCode=".
                if(theProject.ProjectType == "常规")
                {
                    url = clientIniFile.IniReadValue("ServerInfo", "RoutineAuditListUrl");
                }
                else if(theProject.ProjectType == "综合")
                {
                    url = clientIniFile.IniReadValue("ServerInfo", "SyntheticalAuditListUrl");
                }
                // There are two login modes. With no JWT token, the account and password are
                // passed URL-encoded as SystemName and PWD. With a token, a JWTTokenKey=JWTToken
                // pair is passed instead. The other values are appended without encoding, and T
                // carries the current local time as a string.
                if(string.IsNullOrEmpty(GlobalData.CurUserDTO.JWTToken))
                {
                    // Every parameter starts with '&', so the URL read from the INI must already
                    // contain its own query part for the result to be a well-formed query string.
                    url += "&MajorCode=" + strMajorCode + "&BatchID=" + batchID + "&WBSID=" + curWBS + "&ProjectInfoID=" + curPrjID + "&SystemName=" + HttpUtility.UrlEncode(GlobalData.CurUserDTO.Account) + "&IsDomain=False&PWD=" + HttpUtility.UrlEncode(GlobalData.CurUserDTO.Password) + "&T=" + System.DateTime.Now.ToString();
                }
                else
                {
                    url += "&MajorCode=" + strMajorCode + "&BatchID=" + batchID + "&WBSID=" + curWBS + "&ProjectInfoID=" + curPrjID + "&IsDomain=False&" + GlobalData.CurUserDTO.JWTTokenKey +"=" + GlobalData.CurUserDTO.JWTToken + "&T=" + System.DateTime.Now.ToString();
                }
                
                // The dialog is modal. Only an OK result triggers the refresh; closing it any
                // other way leaves the list as it was.
                webhtp webform = new webhtp(url);
                if (webform.ShowDialog() == DialogResult.OK)
                {
                    // Re-reads the tree's current selected node and reloads the list view for it.
                    m_prjExplorer.UpdateListView(m_prjExplorer.PrjDesignTree.SelectedNode);
                }
            }
            catch (Exception ex)
            {
                Zw.ApplicationServices.Application.ShowAlertDialog("提交校审失败:" + ex.Message);
            }
        }

        /// <summary>
        /// Follows the same flow as audit submission, but uses a single INI key
        /// (DesignChangeNoticeUrl) whatever the project type, and sets its own window title.
        /// </summary>
        public static void SpiltListMenu_OnDesignChangeSubmit(object sender, EventArgs e)
        {
            if (m_prjExplorer.SpiltWorkFileList.CheckedItems.Count == 0)
            {
                MessageBox.Show("请至少选择一张图纸！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            try
            {
                List<ResultDrawingDTO> aResults = new List<ResultDrawingDTO>();
                string curWBS = "";
                string curPrjID = "";
                string strMajorCode = string.Empty;
                string strSpaceCode = string.Empty;
                // The array is sized to the checked count up front and filled by the running index
                // i, so its length always matches the number of checked rows.
                string[] aryIDs = new string[m_prjExplorer.SpiltWorkFileList.CheckedItems.Count];

                int i = 0;
                foreach (ListViewItem lvi in m_prjExplorer.SpiltWorkFileList.CheckedItems)
                {
                    ResultDrawingDTO resultDTO = lvi.Tag as ResultDrawingDTO;
                    aResults.Add(resultDTO);
                    aryIDs[i] = resultDTO.ID;
                    curWBS = resultDTO.PrjNodeID;
                    curPrjID = resultDTO.PrjID;
                    strMajorCode = resultDTO.MajorCode;
                    i += 1;
                }

                var theSelectedNode = m_prjExplorer.PrjDesignTree.SelectedNode;
                var theFolderDTO = theSelectedNode.Tag as ProjectFolderDTO;
                // Uses the same pre-audit endpoint as audit submission to obtain the batch ID; an
                // empty result aborts through the catch.
                var batchID = ServerProjectData.ResultFileToPreAudit(theFolderDTO.ID, aryIDs);
                if (string.IsNullOrEmpty(batchID))
                {
                    throw new Exception("调用预校审接口失败！");
                }
                string url = string.Empty;

                // No project-type branch here: the URL always comes from the DesignChangeNoticeUrl
                // entry.
                url = GlobalData.SvrFile.IniReadValue("ServerInfo", "DesignChangeNoticeUrl");
                if (string.IsNullOrEmpty(GlobalData.CurUserDTO.JWTToken))
                {

                    url = url + "&MajorCode=" + strMajorCode + "&BatchID=" + batchID + "&WBSID=" + curWBS + "&ProjectInfoID=" + curPrjID + "&SystemName=" + HttpUtility.UrlEncode(GlobalData.CurUserDTO.Account) + "&IsDomain=False&PWD=" + HttpUtility.UrlEncode(GlobalData.CurUserDTO.Password) + "&T=" + System.DateTime.Now.ToString();
                }
                else
                {
                    url += "&MajorCode=" + strMajorCode + "&BatchID=" + batchID + "&WBSID=" + curWBS + "&ProjectInfoID=" + curPrjID + "&IsDomain=False&" + GlobalData.CurUserDTO.JWTTokenKey + "=" + GlobalData.CurUserDTO.JWTToken + "&T=" + System.DateTime.Now.ToString();
                }

                webhtp webform = new webhtp(url);
                webform.Text = "设计变更单";
                if (webform.ShowDialog() == DialogResult.OK)
                {
                    // Refreshes with the node captured before the server call rather than
                    // re-reading the tree's selection.
                    m_prjExplorer.UpdateListView(theSelectedNode);
                }
            }
            catch (Exception ex)
            {
                Zw.ApplicationServices.Application.ShowAlertDialog("提交设计变更异常:" + ex.Message);
            }
        }
        /// <summary>
        /// 校审附加提交
        /// </summary>
        public static void SpiltListMenu_OnAttachAuditSubmit(object sender, EventArgs e)
        {
            // Attaching needs at least one checked drawing; the AuditList dialog receives those
            // drawings to choose from.
            if (m_prjExplorer.SpiltWorkFileList.CheckedItems.Count == 0)
            {
                MessageBox.Show("请至少选择一张图纸！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            try
            {
                // The selected folder's ID becomes the dialog's m_CurWBS; a node whose Tag is not
                // a ProjectFolderDTO makes this null and throws at the assignment below.
                var theSelectedNode = m_prjExplorer.PrjDesignTree.SelectedNode;
                ProjectFolderDTO thisprjFolderDTO = theSelectedNode.Tag as ProjectFolderDTO;
                List<ResultDrawingDTO> aResults = new List<ResultDrawingDTO>();
                int i = 0;
                foreach (ListViewItem lvi in m_prjExplorer.SpiltWorkFileList.CheckedItems)
                {
                    ResultDrawingDTO resultDTO = lvi.Tag as ResultDrawingDTO;
                    aResults.Add(resultDTO);
                    i += 1;
                }

                // AuditList lets the user pick an existing flow to attach the drawings to.
                // Cancelling it returns silently, without any server call.
                AuditList aFrm = new AuditList(false);
                aFrm.m_CurWBS = thisprjFolderDTO.ID;
                aFrm.m_SelResults = aResults;
                if (aFrm.ShowDialog() != DialogResult.OK)
                {
                    return;
                }

                // An OK result with no flow chosen is turned into an exception, which is shown by
                // the catch.
                if (aFrm.m_SelAudit == null)
                {
                    throw (new Exception("没有选中任何流程！"));
                }
                String url = string.Empty;
                var theSelAudit = aFrm.m_SelAudit;
                // The result IDs sent to the server come from the dialog's strResultIDs, not
                // directly from the checked rows; an empty list aborts.
                if (aFrm.strResultIDs.Count == 0)
                {
                    throw new Exception("未获取到附加流程的成果！");
                }
                
                // Only after AttachAudit reports success is the follow-up web page opened; false
                // aborts with an error message.
                if (!ServerProjectData.AttachAudit(aFrm.m_SelAudit.ID, aFrm.strResultIDs.ToArray()))
                {
                    throw new Exception("调用接口失败！");
                }
                // The page depends on the flow's AuditType. Audit goes through the project-type
                // choice, and DesignChange uses DesignChangeUrl, a different key from the
                // DesignChangeNoticeUrl used for new change submissions. Any other type leaves url
                // empty.
                if (theSelAudit.AuditType == AuditType.Audit)
                {
                    var theProject = ServerProjectData.GetFullProjectInfo(m_prjExplorer.CurPrjID);
                    if (theProject.ProjectType == "常规")
                    {
                        url = GlobalData.SvrFile.IniReadValue("ServerInfo", "RoutineAuditListUrl");
                    }
                    else if (theProject.ProjectType == "综合")
                    {
                        url = GlobalData.SvrFile.IniReadValue("ServerInfo", "SyntheticalAuditListUrl");
                    }
                }
                else if (theSelAudit.AuditType == AuditType.DesignChange)
                {
                    url = GlobalData.SvrFile.IniReadValue("ServerInfo", "DesignChangeUrl");
                }
                // Unlike the new-submission handlers, this URL identifies the existing flow by its
                // TaskExecID and ID instead of a batch, WBS and major code.
                if (string.IsNullOrEmpty(GlobalData.CurUserDTO.JWTToken))
                {
                    url = url + "&TaskExecID=" + theSelAudit.TaskExecID + "&ID=" + theSelAudit.ID + "&SystemName=" + HttpUtility.UrlEncode(GlobalData.CurUserDTO.Account) + "&IsDomain=False&PWD=" + HttpUtility.UrlEncode(GlobalData.CurUserDTO.Password) + "&T=" + System.DateTime.Now.ToString();
                }
                else
                {
                    url += "&TaskExecID=" + theSelAudit.TaskExecID + "&ID=" + theSelAudit.ID + "&IsDomain=False&" + GlobalData.CurUserDTO.JWTTokenKey + "=" + GlobalData.CurUserDTO.JWTToken + "&T=" + System.DateTime.Now.ToString();
                }
                webhtp webform = new webhtp(url);
                if (webform.ShowDialog() == DialogResult.OK)
                {
                    m_prjExplorer.UpdateListView(m_prjExplorer.PrjDesignTree.SelectedNode);
                }
            }
            catch (Exception ex)
            {
                // Failures here are reported with a WinForms error box rather than a ZwCAD alert.
                MessageBox.Show("附加流程失败：" + ex.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Co-sign needs both a highlighted row (checked before the try) and at least one checked
        /// row (checked inside it); only the checked rows are submitted.
        /// </summary>
        public static void SpiltListMenu_OnCoSignSubmit(object sender, EventArgs e)
        {
            if (m_prjExplorer.SpiltWorkFileList.SelectedItems.Count == 0)
            {
                MessageBox.Show("请至少选择一张图纸！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            try
            {
                List<ResultDrawingDTO> aResults = new List<ResultDrawingDTO>();
                string curWBS = "";
                string curPrjID = "";
                string strMajorCode = string.Empty;
                List<string> aryIDs = new List<string>();
                if (m_prjExplorer.SpiltWorkFileList.CheckedItems.Count == 0)
                {
                    throw new Exception("未选中任何文件！");
                }
                foreach (ListViewItem lvi in m_prjExplorer.SpiltWorkFileList.CheckedItems)
                {
                    ResultDrawingDTO resultDTO = lvi.Tag as ResultDrawingDTO;
                    aResults.Add(resultDTO);
                    aryIDs.Add(resultDTO.ID);
                    curWBS = resultDTO.PrjNodeID;
                    curPrjID = resultDTO.PrjID;
                    strMajorCode = resultDTO.MajorCode;
                }
                var theSelectedNode = m_prjExplorer.PrjDesignTree.SelectedNode;
                var theFolderDTO = theSelectedNode.Tag as ProjectFolderDTO;
                // Co-sign registers the drawings through ResultFileToPreMeeting instead of the
                // pre-audit call; an empty batch ID aborts the same way.
                var batchID = ServerProjectData.ResultFileToPreMeeting(theFolderDTO.ID, aryIDs.ToArray());
                if (string.IsNullOrEmpty(batchID))
                {
                    throw new Exception("调用预校审接口失败！");
                }

                Common.IniFile clientIniFile = GlobalData.SvrFile;
                // The base URL always comes from the MelleRiaUrl entry, whatever the project type.
                var url = clientIniFile.IniReadValue("ServerInfo", "MelleRiaUrl");
                if(string.IsNullOrEmpty(GlobalData.CurUserDTO.JWTToken))
                {
                    // SpaceCode is filled with the same value as MajorCode, taken from the last
                    // checked drawing.
                    url = url + "&MajorCode=" + strMajorCode + "&SpaceCode=" + strMajorCode + "&BatchID=" + batchID + "&WBSID=" + curWBS + "&ProjectInfoID=" + curPrjID + "&SystemName=" + HttpUtility.UrlEncode(GlobalData.CurUserDTO.Account) + "&IsDomain=False&PWD=" + HttpUtility.UrlEncode(GlobalData.CurUserDTO.Password) + "&T=" + System.DateTime.Now.ToString();
                }
                else
                {
                    url += "&MajorCode=" + strMajorCode + "&SpaceCode=" + strMajorCode + "&BatchID=" + batchID + "&WBSID=" + curWBS + "&ProjectInfoID=" + curPrjID + "&IsDomain=False&" + GlobalData.CurUserDTO.JWTTokenKey +"=" + GlobalData.CurUserDTO.JWTToken + "&T=" + System.DateTime.Now.ToString();
                }

                webhtp webform = new webhtp(url);
                
                if (webform.ShowDialog() == DialogResult.OK)
                {
                    m_prjExplorer.UpdateListView(m_prjExplorer.PrjDesignTree.SelectedNode);
                }
            }
            catch (Exception ex)
            {
                Zw.ApplicationServices.Application.ShowAlertDialog("提交会签失败:" + ex.Message);
            }
        }

        /// <summary>
        /// Runs without a surrounding try, so exceptions from opening, deleting, downloading or
        /// plotting propagate to the menu's caller. The duplicate-ID check is the only early exit
        /// after the empty-selection check.
        /// </summary>
        public static void SpiltListMenu_onSubmitPlot(object sender, EventArgs e)
        {
            if (m_prjExplorer.SpiltWorkFileList.CheckedItems.Count == 0)
            {
                MessageBox.Show("请至少选择一张图纸！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            CADBase.OpenDefDwg();
            var curSelNode = m_prjExplorer.PrjDesignTree.SelectedNode;
            var curPrjFolderDTO = curSelNode.Tag as ProjectFolderDTO;
            string curPrjID = curPrjFolderDTO.ID;
            // The local result root is derived from the selected folder's StrDirPath; downloaded
            // drawings are placed under it.
            string strResultLocalPath = FunctionTools.GetResultLocalPath((curSelNode.Tag as ProjectFolderDTO).StrDirPath);

            List<ResultDrawingDTO> selResults = new List<ResultDrawingDTO>();
            List<ResultDrawingDTO> needDownResults = new List<ResultDrawingDTO>();

            string strMarcodeMsg = string.Empty;
            // A repeated result ID aborts the whole command before any document is closed or file
            // deleted. Otherwise every checked drawing goes into both lists, so all of them are
            // downloaded again.
            foreach (ListViewItem lvi in m_prjExplorer.SpiltWorkFileList.CheckedItems)
            {
                ResultDrawingDTO resultDTO = (ResultDrawingDTO)lvi.Tag;
                if (selResults.Exists(c => c.ID == resultDTO.ID))
                {
                    MessageBox.Show("成果区异常：当前选择的成果ID有重复！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                selResults.Add(resultDTO);
                needDownResults.Add(resultDTO);
            }
            // Open copies of the target drawings are closed first, discarding unsaved edits, so
            // their local files can be deleted and replaced.
            foreach (ResultDrawingDTO resultRepeat in needDownResults)
            {
                string strLocalFilePath = FunctionTools.GetResultLocalPath(resultRepeat.FilePath);
                Document doc = CADBase.IsDwgOpen(strLocalFilePath);
                if (doc != null)
                {
                    doc.CloseAndDiscard();
                }
            }
            foreach (ResultDrawingDTO resultRepeat in needDownResults)
            {
                string strLocalFilePath = FunctionTools.GetResultLocalPath(resultRepeat.FilePath);
                // File.Delete does nothing when the file itself is absent, so drawings that were
                // never downloaded pass through this loop.
                File.Delete(strLocalFilePath);
            }
            // Unlike the gap-filling plot below, this always downloads every selected drawing
            // fresh.
            FunctionLogic.ResultDTOsBindDownload(needDownResults, strResultLocalPath, true);
            if (!Directory.Exists(GlobalData.g_strSignImageRootPath)) Directory.CreateDirectory(GlobalData.g_strSignImageRootPath);
            // Both static collections are reset so that the plot entries and auto-opened paths
            // read back after SumitPlotEntryPoint describe only this run.
            SubmitDrawingInfo.m_PoltFileInfos.Clear();
            FunctionLogic.needCloseFilePaths = string.Empty;
            FunctionLogic.SumitPlotEntryPoint(curPrjID, selResults, strResultLocalPath);
            // The submit processor is started only when the entry point produced at least one plot
            // file entry.
            if (SubmitDrawingInfo.m_PoltFileInfos.Count != 0)
            {
                SubmitDrawingInfo.StartSubmitProcessor();
            }

            // The paths are stored as "a.dwg,b.dwg," with a trailing comma; trimming it first
            // keeps Split from yielding an empty last element. Choosing Cancel leaves those
            // drawings open.
            if (!string.IsNullOrEmpty(FunctionLogic.needCloseFilePaths))
            {
                if (MessageBox.Show("是否关闭打印过程中自动打开的图档？", "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                {
                    FunctionLogic.needCloseFilePaths = FunctionLogic.needCloseFilePaths.TrimEnd(',');
                    string[] fileArr = FunctionLogic.needCloseFilePaths.Split(',');
                    foreach (string filePath in fileArr)
                    {
                        // Each close has its own try, so one failing document does not stop the
                        // rest from being closed.
                        try
                        {
                            Document doc2 = CADBase.IsDwgOpen(filePath);
                            if (doc2 != null)
                            {
                                // The document is made active before it is closed and discarded.
                                CADBase.ActiveDocment(doc2);
                                doc2.CloseAndDiscard();
                            }
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show("图档关闭错误：" + ex.Message);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 补齐打印
        /// </summary>
        public static void SpiltListMenu_onSubmitProcessPlot(object sender, System.EventArgs e)
        {

            // Gap-filling plot: it writes PDFs to a folder the user picks, downloading only the
            // drawings that have no local copy yet.
            if (m_prjExplorer.SpiltWorkFileList.CheckedItems.Count == 0)
            {
                MessageBox.Show("请至少选择一张图纸！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            // The selected folder supplies both the ID and the local result root used for
            // downloads.
            var curSelNode = m_prjExplorer.PrjDesignTree.SelectedNode;
            var curPrjFolderDTO = curSelNode.Tag as ProjectFolderDTO;
            string curPrjID = curPrjFolderDTO.ID;
            string strResultLocalPath = FunctionTools.GetResultLocalPath((curSelNode.Tag as ProjectFolderDTO).StrDirPath);

            List<ResultDrawingDTO> selResults = new List<ResultDrawingDTO>();
            List<ResultDrawingDTO> needDownResults = new List<ResultDrawingDTO>();

            string strMarcodeMsg = string.Empty;
            // As in the submit plot, a duplicate ID aborts. Here, though, only drawings whose
            // local file is missing are downloaded, and existing local copies are used as they
            // are.
            foreach (ListViewItem lvi in m_prjExplorer.SpiltWorkFileList.CheckedItems)
            {
                ResultDrawingDTO resultDTO = (ResultDrawingDTO)lvi.Tag;
                if (selResults.Exists(c => c.ID == resultDTO.ID))
                {
                    MessageBox.Show("成果区异常：当前选择的成果ID有重复！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                selResults.Add(resultDTO);
                if (!File.Exists(FunctionTools.GetResultLocalPath(resultDTO.FilePath)))
                    needDownResults.Add(resultDTO);
            }
            if (needDownResults.Count > 0)
                FunctionLogic.ResultDTOsBindDownload(needDownResults, strResultLocalPath, true);
            // The folder browser opens at d:\. Cancelling returns after any downloads have already
            // happened.
            string strFilePath = "d:\\";
            FolderBrowserDialog aFolderDlg = new FolderBrowserDialog();
            aFolderDlg.Description = "请选择生成的PDF的存放位置";
            aFolderDlg.SelectedPath = strFilePath;
            if (aFolderDlg.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            // Normalises the chosen folder to exactly one trailing backslash: "D:\out" and
            // "D:\out\" both become "D:\out\".
            strFilePath = aFolderDlg.SelectedPath.TrimEnd('\\') + "\\";
            StateProgressBar theProgress = new StateProgressBar(BarState.ExportPdf);
            theProgress.Show(); theProgress.ShowProcess(10, "开始打印", null);
            Dictionary<string, string> dicResultIDAndCode = new Dictionary<string, string>();
            // When IsBarcode is "是", all barcodes are fetched in one call. A null list or a count
            // mismatch throws out of the handler, since this method has no try block.
            if (GlobalData.IsBarcode.CompareTo("是") == 0)
            {
                List<string> ids = new List<string>();
                foreach (ResultDrawingDTO result in selResults)
                {
                    ids.Add(result.ID);
                }
                List<string> codes = ServerProjectData.GetResultBarCode(ids.ToArray());
                if (codes == null || codes.Count != ids.Count)
                {
                    throw new Exception("条码获取失败!");
                }
                // Codes are paired with IDs by position, so codes[i] belongs to ids[i]. IDs are
                // unique after the duplicate check, so Add cannot collide.
                for (int i = 0; i < codes.Count; i++)
                {
                    dicResultIDAndCode.Add(ids[i], codes[i]);
                }
            }
            Dictionary<string, QRCodeInfo> dicResultIdQRCode = new Dictionary<string, QRCodeInfo>();
            // QR images are cached by result ID in a global table. On a cache miss, an existing
            // root\ID.bmp is reused, otherwise the image is downloaded. A failed download stops
            // the whole command with the progress bar set to 100.
            if (GlobalData.IsQRcode.CompareTo("是") == 0)
            {
                foreach (ResultDrawingDTO resultDTO in selResults)
                {
                    string local = GlobalData.g_strSignImageRootPath + "\\" + resultDTO.ID + ".bmp";
                    if (!GlobalData.g_HashTbl_SignImageResultIDAndPath.ContainsKey(resultDTO.ID))
                    {
                        string strSignImagePath = string.Empty;
                        if (!File.Exists(local))
                        {
                            strSignImagePath = ServerProjectData.DownloadQRcodeImg(resultDTO.ID, GlobalData.g_strSignImageRootPath);
                            if (strSignImagePath == null || !File.Exists(strSignImagePath))
                            {
                                MessageBox.Show("二维码获取失败!");
                                theProgress.ShowProcess(100, "中断", null);
                                return;
                            }
                        }
                        else
                        {
                            strSignImagePath = GlobalData.g_strSignImageRootPath + "\\" + resultDTO.ID + ".bmp";
                        }
                        GlobalData.g_HashTbl_SignImageResultIDAndPath.Add(resultDTO.ID, strSignImagePath);
                    }
                    // LocalPath is always root\ID.bmp as built above, even when the image path
                    // came from the cache or the download call.
                    QRCodeInfo info = new QRCodeInfo();
                    info.Name = resultDTO.ID;
                    info.LocalPath = local;
                    dicResultIdQRCode.Add(resultDTO.ID, info);
                }
            }
            // This is integer division before widening to double. For 4 drawings the step is 22,
            // giving 22, 44, 66 and 88 before the final 100; for 7 the step is 12 (12 to 84). The
            // count cannot be zero because of the check at the top.
            double curProc = 90 / (selResults.Count);
            int endCount = 1;
            FunctionLogic.needCloseFilePaths = string.Empty;
            foreach (ResultDrawingDTO result in selResults)
            {
                // The post-increment makes the first drawing show one step. The bar is hidden
                // while the drawing is opened and plotted, then shown again at the end of each
                // pass.
                theProgress.ShowProcess(Convert.ToInt16(curProc * (endCount++)), result.Name + ".dwg", null);
                theProgress.Hide();
                string local = FunctionTools.GetResultLocalPath(result.FilePath);
                // An already open document is reused and not recorded. Only documents opened here
                // are appended to needCloseFilePaths, so only those are offered for closing
                // afterwards. A failed open throws out of the loop.
                Document doc = CADBase.IsDwgOpen(local);
                if (doc == null)
                {
                    doc = CADBase.OpenDwg(local, false);
                    if (doc == null)
                    {
                        throw new Exception("打开成品区：" + FunctionTools.GetResultLocalPath(result.FilePath) + "失败！");
                    }
                    FunctionLogic.needCloseFilePaths += local + ",";
                }

                // Plotting works on the active document, so each drawing is activated before the
                // plot runs.
                CADBase.ActiveDocment(doc);
                DrawingPlot thePlot = new DrawingPlot();
                // A barcode or QR image is attached only when its flag is "是" and an entry was
                // prepared for this result ID above.
                if (GlobalData.IsBarcode.CompareTo("是") == 0)
                {
                    if (dicResultIDAndCode.ContainsKey(result.ID))
                    {
                        thePlot.SetBarcode(dicResultIDAndCode[result.ID]);
                    }
                }
                if (GlobalData.IsQRcode.CompareTo("是") == 0)
                {
                    if (dicResultIdQRCode.ContainsKey(result.ID))
                    {

                        thePlot.SetQRCodeInfo(dicResultIdQRCode[result.ID]);
                    }

                }
                // Each drawing is plotted into the chosen folder before the loop moves to the next
                // one.
                thePlot.TempDrawingAllSelectPlotProcess(strFilePath, doc);
                theProgress.Show();
            }
            theProgress.ShowProcess(100, "打印完毕", null);
            // Uses the same trim, split and close-with-confirmation sequence as the submit plot,
            // limited to the documents this loop opened.
            if (!string.IsNullOrEmpty(FunctionLogic.needCloseFilePaths))
            {
                if (MessageBox.Show("是否关闭打印过程中自动打开的图档？", "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                {
                    FunctionLogic.needCloseFilePaths = FunctionLogic.needCloseFilePaths.TrimEnd(',');
                    string[] fileArr = FunctionLogic.needCloseFilePaths.Split(',');
                    foreach (string filePath in fileArr)
                    {
                        try
                        {
                            Document doc2 = CADBase.IsDwgOpen(filePath);
                            if (doc2 != null)
                            {
                                CADBase.ActiveDocment(doc2);
                                doc2.CloseAndDiscard();
                            }
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show("图档关闭错误：" + ex.Message);
                        }
                    }
                }
            }
        }
    }
}
