/*
 * Context-menu handlers for the electricity project tree. Most of them start from the selected
 * node, require its Tag to be a ProjectFolderDTO, and flatten the nodes under it with
 * ToolFun.TransTreeNode. They then collect the ResultDrawingDTO items, call a server check or
 * preparation method in ServerProjectData, and build a URL from an INI base value plus query
 * parameters. That URL is shown in a modal webhtp dialog, and an OK result is mirrored into node
 * text, colour or Tag. The signing handler instead downloads PDFs grouped by folder, signs them
 * and uploads the signed copies, and the refresh handler rebuilds children according to NodeType.
 * All handlers share m_prjExplorerElectricity and GlobalData.CurUserDTO, and each turns any
 * exception into one message box.
 */
using MelleRia.Cad.Common;
using MelleRia.Cad.DataInteraction;
using MelleRia.Cad.ResourceDialog;
using MelleRia.Common.Base.DTO;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Web;
using System.Drawing;

namespace MelleRia.Cad.PlugIn
{
    public partial class PrjExploreHelper
    {
        #region 右键快捷菜单实现


        /// <summary>
        /// 提交校审
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void ElectricityTreeMenu_onAuditSubmit(object sender, EventArgs e)
        {
            // Every failure, including the exceptions thrown on purpose below for an empty
            // selection or a missing batch ID, lands in the single catch. Nothing after the
            // failing step runs, and the user sees one error box.
            try
            {

                // SelectedNode is null when nothing is selected. The Tag access on the next line
                // then throws, and that error is reported through the catch.
                TreeNode selectedNodeForm = m_prjExplorerElectricity.PrjDesignTree.SelectedNode;
                // Only folder nodes proceed. If the selected node's Tag is not a ProjectFolderDTO
                // (for example, a drawing node), the handler does nothing and shows no message.
                ProjectFolderDTO curPrjFolderDTO = selectedNodeForm.Tag as ProjectFolderDTO;
                if (curPrjFolderDTO != null)
                {
                    #region 生成ResultId作为请求入参
                    // These three values are overwritten for each checked drawing, so the last
                    // checked drawing in traversal order decides the WBSID, project ID and major
                    // code sent in the URL.
                    string strWBSID = string.Empty; //所属WBSID
                    string strPrjID = string.Empty;
                    string PackageId = string.Empty;
                    string strMajorCode = string.Empty;
                    List<string> listResultDrawing = new List<string>();
                    // Holds the checked drawing nodes so their labels and Tag states can be
                    // updated after the dialog returns OK.
                    List<TreeNode> listSelectedChildNodeForm = new List<TreeNode>();    // 选中的结果文件对应节点
                    var listDrawingTreeNode = new List<TreeNode>();
                    // TransTreeNode fills listDrawingTreeNode by ref starting from the selected
                    // folder. The loops below filter it by Checked and by Tag type, so it may hold
                    // nodes of any kind.
                    ToolFun.TransTreeNode(selectedNodeForm, ref listDrawingTreeNode);

                    foreach (var itemTreeNode in listDrawingTreeNode)
                    {
                        // Unchecked nodes do not take part in the submission.
                        if (!itemTreeNode.Checked) continue;

                        ResultDrawingDTO resultDrawingDTO = itemTreeNode.Tag as ResultDrawingDTO;
                        // Nodes whose Tag is not a ResultDrawingDTO, such as nested folder nodes,
                        // are skipped.
                        if (resultDrawingDTO == null) continue;

                        listSelectedChildNodeForm.Add(itemTreeNode);
                        listResultDrawing.Add(resultDrawingDTO.ID);
                        strWBSID = resultDrawingDTO.PrjNodeID;
                        strPrjID = resultDrawingDTO.PrjID;
                        strMajorCode = resultDrawingDTO.MajorCode;
                    }

                    // With nothing checked, the exception message appears after the audit error
                    // prefix, and no server call is made.
                    if (listResultDrawing.Count == 0)
                    {
                        throw new Exception("未勾选成果！");
                    }

                    //校审前检查位置点
                    List<ResultDrawingDTO> resultDTOs = new List<ResultDrawingDTO>();
                    // A second pass over the same nodes with the same filters keeps only DWG
                    // files. ToUpper makes the suffix test case-insensitive, so "dwg" and "Dwg"
                    // both match.
                    foreach (var itemTreeNode in listDrawingTreeNode)
                    {
                        if (!itemTreeNode.Checked) continue;

                        ResultDrawingDTO resultDrawingDTO = itemTreeNode.Tag as ResultDrawingDTO;
                        if (resultDrawingDTO == null) continue;

                        if (resultDrawingDTO.Suffix.ToUpper() == "DWG")
                        {
                            resultDTOs.Add(resultDrawingDTO);
                        }
                    }
                    // Runs before the pre-audit server call, so an exception raised by this check
                    // stops the submission before any batch is created.
                    FunctionLogic.ResultCheck(resultDTOs);

                    //调用预校审接口准备校审任务

                    String sBatchId = ServerProjectData.ResultFileToPreAudit(curPrjFolderDTO.ID, listResultDrawing.ToArray());
                    // The pre-audit call receives the folder ID and the IDs of all checked
                    // drawings of any suffix. A null or empty batch ID counts as failure and is
                    // reported through the catch.
                    if (String.IsNullOrEmpty(sBatchId))
                    {
                        throw new Exception("调用预校审接口失败！");
                    }


                    // The password is only placed in the URL when the user has no JWT token; the
                    // token branch sends the token instead.
                    string name = GlobalData.CurUserDTO.Account;
                    string pwd = GlobalData.CurUserDTO.Password;

                    IniFile file = GlobalData.SvrFile;

                    // Every parameter is appended with a leading "&", so the configured
                    // AuditListUrl is expected to already contain the start of a query string.
                    string url = file.IniReadValue("ServerInfo", "AuditListUrl");

                    // There are two login modes. Without a token, the account and password are
                    // URL-encoded and sent as SystemName and PWD. With a token, the parameter name
                    // comes from JWTTokenKey and the token value is appended.
                    if (string.IsNullOrEmpty(GlobalData.CurUserDTO.JWTToken))
                    {
                        // T is DateTime.Now formatted in the current culture, so two otherwise
                        // identical requests made at different times produce different URLs.
                        url += "&MajorCode=" + strMajorCode + "&BatchID=" + sBatchId + "&WBSID=" + strWBSID + "&ProjectInfoID=" + strPrjID + "&SystemName=" + HttpUtility.UrlEncode(name) + "&IsDomain=False&PWD=" + HttpUtility.UrlEncode(pwd) + "&T=" + DateTime.Now.ToString();
                    }
                    else
                    {
                        url += "&MajorCode=" + strMajorCode + "&BatchID=" + sBatchId + "&WBSID=" + strWBSID + "&ProjectInfoID=" + strPrjID + "&IsDomain=False&" + GlobalData.CurUserDTO.JWTTokenKey + "=" + GlobalData.CurUserDTO.JWTToken + "&T=" + DateTime.Now.ToString();
                    }
 
                    // The dialog is built with the finished URL and shown modally. Text only sets
                    // the window title.
                    webhtp webhtp = new webhtp(url);
                    webhtp.Text = "校审";
                    var result = webhtp.ShowDialog(); 
                    // Only an OK result changes the local tree. Any other result leaves labels and
                    // Tags as they were, even though the batch was already prepared on the server.
                    if (result == DialogResult.OK)
                    {
                        foreach (var childNode in listSelectedChildNodeForm)
                        {
                            string strNodeaudit = childNode.Text;
                            // Swaps the bracketed NotToAudit description for the bracketed Audit
                            // description inside the label; other text is kept. A label "X[n]"
                            // becomes "X[a]", where n and a are those two descriptions. A label
                            // without the bracketed text stays unchanged.
                            strNodeaudit = strNodeaudit.Replace("[" + FunctionTools.GetDescription(PackageStateTypes.NotToAudit) + "]", "[" + FunctionTools.GetDescription(PackageStateTypes.Audit) + "]");
                            childNode.Text = strNodeaudit;

                            ResultDrawingDTO itemResultDrawingDTO = childNode.Tag as ResultDrawingDTO;
                            // The state moves only from NotToAudit to Audit, so drawings already
                            // in another state keep it. Assigning the Tag back stores the same
                            // object again.
                            if (itemResultDrawingDTO.State == PackageStateTypes.NotToAudit)
                            {
                                itemResultDrawingDTO.State = PackageStateTypes.Audit;
                                childNode.Tag = itemResultDrawingDTO;
                            }
                        }
                    }
                    #endregion
                }
            }
            catch (Exception exp)
            {
                // Every failure in this handler is shown with the audit error prefix and the
                // exception message.
                MessageBox.Show("提交校审异常：" + exp.Message, "协同设计", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }


        /// <summary>
        /// 出图申请
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void ElectricityTreeMenu_onPublishApply(object sender, EventArgs e)
        {
            // Unlike the other submit handlers, this one needs no checked drawings and makes no
            // server preparation call.
            try
            {
                TreeNode selectedNodeForm = m_prjExplorerElectricity.PrjDesignTree.SelectedNode;
                ProjectFolderDTO curPrjFolderDTO = selectedNodeForm.Tag as ProjectFolderDTO;
                if (curPrjFolderDTO != null)
                {
                    #region 生成ResultId作为请求入参
                    // The folder's Code becomes SpaceCode and its PrjID becomes ProjectInfoID;
                    // both come directly from the selected folder rather than from drawings.
                    string strWBSID = curPrjFolderDTO.Code; //配套编码
                    string strPrjID = curPrjFolderDTO.PrjID;

                    string name = GlobalData.CurUserDTO.Account;
                    string pwd = GlobalData.CurUserDTO.Password;

                    IniFile file = GlobalData.SvrFile;

                    // Uses the same URL pattern as the audit handler, but with the PublishApplyUrl
                    // base and without a batch or major code.
                    string url = file.IniReadValue("ServerInfo", "PublishApplyUrl");

                    if (string.IsNullOrEmpty(GlobalData.CurUserDTO.JWTToken))
                    {
                        // Same two login modes as in the audit handler: an encoded account and
                        // password when there is no token, or the token under JWTTokenKey when
                        // there is one.
                        url += "&SpaceCode=" + strWBSID + "&ProjectInfoID=" + strPrjID + "&SystemName=" + HttpUtility.UrlEncode(name) + "&IsDomain=False&PWD=" + HttpUtility.UrlEncode(pwd) + "&T=" + DateTime.Now.ToString();
                    }
                    else
                    {
                        url += "&SpaceCode=" + strWBSID + "&ProjectInfoID=" + strPrjID + "&IsDomain=False&" + GlobalData.CurUserDTO.JWTTokenKey + "=" + GlobalData.CurUserDTO.JWTToken + "&T=" + DateTime.Now.ToString();
                    }

                    webhtp webhtp = new webhtp(url);
                    webhtp.Text = "出图申请";
                    // The dialog result is ignored, so the tree is never updated after a publish
                    // application.
                    webhtp.ShowDialog();
                    #endregion
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("提交出图申请异常：" + ex.Message, "协同设计", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// 提交会签
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void ElectricityTreeMenu_onCoSignSubmit(object sender, EventArgs e)
        {
            try
            {
                TreeNode selectedNodeForm = m_prjExplorerElectricity.PrjDesignTree.SelectedNode;
                ProjectFolderDTO curPrjFolderDTO = selectedNodeForm.Tag as ProjectFolderDTO;
                if (curPrjFolderDTO != null)
                {
                    #region 生成ResultId作为请求入参
                    string strWBSID = string.Empty; //所属WBSID
                    string strPrjID = string.Empty;
                    string PackageId = string.Empty;
                    string strMajorCode = string.Empty;
                    List<string> listResultDrawing = new List<string>();
                    // Collects the DWG drawings that are passed to ResultCheck before co-signing.
                    List<ResultDrawingDTO> listResultDrawingDTO = new List<ResultDrawingDTO>();    // 会签图纸
                    // Collects the PDF nodes whose co-sign state is updated when the dialog
                    // returns OK.
                    List<TreeNode> listPdfForm = new List<TreeNode>();              // pdf 转表单
                    var listDrawingTreeNode = new List<TreeNode>();
                    // A single pass sorts checked drawings into DWG and PDF lists and records the
                    // IDs of every checked drawing, whatever its suffix.
                    ToolFun.TransTreeNode(selectedNodeForm, ref listDrawingTreeNode);
                    foreach (var itemTreeNode in listDrawingTreeNode)
                    {
                        if (!itemTreeNode.Checked) continue;
                        ResultDrawingDTO resultDrawingDTO = itemTreeNode.Tag as ResultDrawingDTO;
                        if (resultDrawingDTO == null) continue;

                        //会签前检查dwg图位置点
                        if (resultDrawingDTO.Suffix.ToUpper() == "DWG")
                        {
                            listResultDrawingDTO.Add(resultDrawingDTO);
                        }

                        //会签需要选择表单
                        if (resultDrawingDTO.Suffix.ToUpper() == "PDF")
                        {
                            listPdfForm.Add(itemTreeNode);
                        }

                        // Every checked drawing is sent for co-signing, including files that are
                        // neither DWG nor PDF. As in the audit handler, the last drawing decides
                        // the WBSID, project ID and major code.
                        listResultDrawing.Add(resultDrawingDTO.ID);
                        strWBSID = resultDrawingDTO.PrjNodeID;
                        strPrjID = resultDrawingDTO.PrjID;
                        strMajorCode = resultDrawingDTO.MajorCode;

                    }

                    // With no checked drawings, this exception is shown with the co-sign error
                    // prefix.
                    if (listResultDrawing.Count == 0)
                    {
                        throw new Exception("未勾选成果！");
                    }

                    // Only DWG drawings are checked. If just PDFs were chosen, ResultCheck
                    // receives an empty list.
                    FunctionLogic.ResultCheck(listResultDrawingDTO);

                    // The pre-meeting call receives the folder ID and all checked IDs. An empty or
                    // null batch ID stops the handler before any dialog opens.
                    String sBatchId = ServerProjectData.ResultFileToPreMeeting(curPrjFolderDTO.ID, listResultDrawing.ToArray());
                    if (String.IsNullOrEmpty(sBatchId))
                    {
                        throw new Exception("获取批次ID失败！");
                    }

                    string name = GlobalData.CurUserDTO.Account;
                    string pwd = GlobalData.CurUserDTO.Password;

                    IniFile file = GlobalData.SvrFile;

                    // The base URL is read from its own key in the ServerInfo section; parameters
                    // are appended with "&" as in the other handlers.
                    string url = file.IniReadValue("ServerInfo", "MelleRiaUrl");

                    if (string.IsNullOrEmpty(GlobalData.CurUserDTO.JWTToken))
                    {
                        // strMajorCode is sent twice, once as MajorCode and once as SpaceCode.
                        url += "&MajorCode=" + strMajorCode + "&SpaceCode=" + strMajorCode + "&BatchID=" + sBatchId + "&WBSID=" + strWBSID + "&ProjectInfoID=" + strPrjID + "&SystemName=" + HttpUtility.UrlEncode(name) + "&IsDomain=False&PWD=" + HttpUtility.UrlEncode(pwd) + "&T=" + DateTime.Now.ToString();
                    }
                    else
                    {
                        url += "&MajorCode=" + strMajorCode + "&SpaceCode=" + strMajorCode + "&BatchID=" + sBatchId + "&WBSID=" + strWBSID + "&ProjectInfoID=" + strPrjID + "&IsDomain=False&" + GlobalData.CurUserDTO.JWTTokenKey + "=" + GlobalData.CurUserDTO.JWTToken + "&T=" + DateTime.Now.ToString();
                    }


                    webhtp webhtp = new webhtp(url);
                    webhtp.Text = "会签";
                    var result = webhtp.ShowDialog();
                    // On OK, only PDF nodes change: the label's bracketed NotToConvert description
                    // becomes the Convert one, and CoSignState moves from NotToConvert to Convert.
                    // DWG nodes are left as they are.
                    if (result == DialogResult.OK)
                    {
                        foreach (var childNode in listPdfForm)
                        {
                            string strNodeaudit = childNode.Text;
                            strNodeaudit = strNodeaudit.Replace("[" + FunctionTools.GetDescription(CoSignStateTypes.NotToConvert) + "]", "[" + FunctionTools.GetDescription(CoSignStateTypes.Convert) + "]");
                            childNode.Text = strNodeaudit;

                            ResultDrawingDTO itemResultDrawingDTO = childNode.Tag as ResultDrawingDTO;
                            if (itemResultDrawingDTO.CoSignState == CoSignStateTypes.NotToConvert)
                            {
                                itemResultDrawingDTO.CoSignState = CoSignStateTypes.Convert;
                                childNode.Tag = itemResultDrawingDTO;
                            }

                        }
                    }
                    #endregion
                }
            }
            catch (Exception exp)
            {
                MessageBox.Show("提交会签异常：" + exp.Message, "协同设计", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }


        /// <summary>
        /// 修改属性
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void ElectricityTreeMenu_onModifyAttribute(object sender, EventArgs e)
        {
            try
            {
                TreeNode selectedNodeForm = m_prjExplorerElectricity.PrjDesignTree.SelectedNode;
                ProjectFolderDTO curPrjFolderDTO = selectedNodeForm.Tag as ProjectFolderDTO;
                if (curPrjFolderDTO == null) return;

                int checkCount = 0;

                // Only direct children of the selected folder are counted here, not the
                // TransTreeNode traversal, so a checked DWG in a nested folder does not count.
                foreach (TreeNode childNode in selectedNodeForm.Nodes)
                {
                    if (!childNode.Checked) continue;
                    ResultDrawingDTO resultDrawingDTO = childNode.Tag as ResultDrawingDTO;
                    // A child counts only if it is checked and its Tag is a DWG drawing;
                    // everything else is skipped.
                    if (resultDrawingDTO == null || resultDrawingDTO.Suffix.ToUpper() != "DWG")
                        continue;

                    checkCount++;
                }

                // If no DWG is checked, the user gets an information box and ModifyAttribute is
                // never called.
                if (checkCount == 0)
                {
                    MessageBox.Show("请选择至少一张图纸！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                // checkCount only gates the call. ModifyAttribute receives a fixed label string
                // and no list of the checked nodes.
                FunctionLogic.ModifyAttribute("电力院");
            }
            catch (Exception exp)
            {
                MessageBox.Show("修改属性异常：" + exp.Message, "协同设计", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// 提交变更
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void ElectricityTreeMenu_onDesignChange(object sender, EventArgs e)
        {
            try
            {
                TreeNode selectedNodeForm = m_prjExplorerElectricity.PrjDesignTree.SelectedNode;
                ProjectFolderDTO curPrjFolderDTO = selectedNodeForm.Tag as ProjectFolderDTO;
                if (curPrjFolderDTO != null)
                {
                    //添加提交变更申请前状态校验
                    string changeValidateStr = ServerProjectData.DesignChangeApplyValidate(curPrjFolderDTO.ID);
                    // An empty validation reply ends the handler with no message at all.
                    if (string.IsNullOrEmpty(changeValidateStr)) return;
                    // The reply is read as "state;message". ss[0] is compared with the enum name
                    // of TaskWorkChangeState.Passed.
                    string[] ss = changeValidateStr.Split(';');
                    // If the state is Passed, the change marker is removed and the label turns
                    // black. Otherwise the marker is appended once, guarded by Contains, and the
                    // label turns blue.
                    if (ss[0] == TaskWorkChangeState.Passed.ToString())
                    {
                        selectedNodeForm.Text = selectedNodeForm.Text.Replace("（变更）", "");
                        selectedNodeForm.ForeColor = Color.Black;
                    }
                    else
                    {
                        if (!selectedNodeForm.Text.Contains("（变更）"))
                        {
                            selectedNodeForm.Text += "（变更）";
                            selectedNodeForm.ForeColor = Color.Blue;
                        }


                    }
                    // The label update above happens first; only then is a non-empty second part
                    // thrown as the error. "Passed;" clears the marker without an error, while
                    // "S;reason" marks the node blue and then shows "reason". A reply with three
                    // parts never throws here.
                    if (ss.Length == 2 && !string.IsNullOrEmpty(ss[1]))
                    {
                        throw new Exception(ss[1]);
                    }
                    #region 生成ResultId作为请求入参
                    string strWBSID = string.Empty; //所属WBSID
                    string strPrjID = string.Empty;
                    string strMajorCode = string.Empty;
                    List<string> listResultDrawing = new List<string>();
                    List<TreeNode> listDrawingTreeNode= new List<TreeNode>();
                    ToolFun.TransTreeNode(selectedNodeForm, ref listDrawingTreeNode);

                    // Unlike the audit handler, this loop applies no Checked or Tag-type filter.
                    // Every traversed node contributes its ID, and the last one decides the
                    // identifiers.
                    foreach (var itemTreeNode in listDrawingTreeNode)
                    {
                        ResultDrawingDTO resultDrawingDTO = itemTreeNode.Tag as ResultDrawingDTO;
                        listResultDrawing.Add(resultDrawingDTO.ID);
                        strWBSID = resultDrawingDTO.PrjNodeID;
                        strPrjID = resultDrawingDTO.PrjID;
                        strMajorCode = resultDrawingDTO.MajorCode;
                    }
                    // If the traversal found nothing, the identifiers come from the folder itself:
                    // its PrjID, its ID as WBSID, and a major code taken from the nearest ancestor
                    // whose NodeType is PackageFolder.
                    if (listDrawingTreeNode.Count == 0)
                    {
                        strPrjID = curPrjFolderDTO.PrjID;
                        strWBSID = curPrjFolderDTO.ID;
                        TreeNode parentaNode = selectedNodeForm.Parent;
                        // The walk stops at the first PackageFolder ancestor or at the top of the
                        // tree. If no PackageFolder ancestor exists, strMajorCode stays empty and
                        // is sent as an empty SpaceCode.
                        while (parentaNode!=null)
                        {
                            ProjectFolderDTO dto = parentaNode.Tag as ProjectFolderDTO;
                            if (dto.NodeType == NodeTypes.PackageFolder)
                            {
                                strMajorCode = dto.Code;
                                break;
                            }
                            else
                            {
                                parentaNode = parentaNode.Parent;
                            }
                        }
                    }

                    string name = GlobalData.CurUserDTO.Account;
                    string pwd = GlobalData.CurUserDTO.Password;

                    IniFile file = GlobalData.SvrFile;

                    // This URL carries SpaceCode, WBSID and ProjectInfoID but no batch ID, since
                    // no preparation call is made for a change application.
                    string url = file.IniReadValue("ServerInfo", "DesignChangeUrl");

                    if (string.IsNullOrEmpty(GlobalData.CurUserDTO.JWTToken))
                    {
                        url += "&SpaceCode=" + strMajorCode + "&WBSID=" + strWBSID + "&ProjectInfoID=" + strPrjID + "&SystemName=" + HttpUtility.UrlEncode(name) + "&IsDomain=False&PWD=" + HttpUtility.UrlEncode(pwd) + "&T=" + DateTime.Now.ToString();
                    }
                    else
                    {
                        url += "&SpaceCode=" + strMajorCode + "&WBSID=" + strWBSID + "&ProjectInfoID=" + strPrjID + "&IsDomain=False&" + GlobalData.CurUserDTO.JWTTokenKey + "=" + GlobalData.CurUserDTO.JWTToken + "&T=" + DateTime.Now.ToString();
                    }



                    webhtp webhtp = new webhtp(url);
                    webhtp.Text = "变更申请";
                    var result = webhtp.ShowDialog();
                    // On OK the folder is unchecked and always shown as changed: the marker is
                    // added once if missing and the label turns blue.
                    if (result == DialogResult.OK)
                    {
                        selectedNodeForm.Checked = false;
                        if (!selectedNodeForm.Text.Contains("（变更）"))
                            selectedNodeForm.Text += "（变更）";
                        selectedNodeForm.ForeColor = Color.Blue;
                    }
                    #endregion
                }
            }
            catch (Exception exp)
            {
                // This handler reports failures with a warning icon and its own prefix instead of
                // the error icon used elsewhere.
                MessageBox.Show("提交变更申请失败:" + exp.Message, "信息", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Starts a change notice for the selected folder. Its validation works the opposite way to
        /// the change application: any non-empty reply is treated as an error message and stops the
        /// handler.
        /// </summary>
        public static void ElectricityTreeMenu_onDesignChangeNotice(object sender, EventArgs e)
        {
            try
            {
                TreeNode selectedNodeForm = m_prjExplorerElectricity.PrjDesignTree.SelectedNode;
                ProjectFolderDTO curPrjFolderDTO = selectedNodeForm.Tag as ProjectFolderDTO;
                if (curPrjFolderDTO != null)
                {

                    //添加发起变更通知前状态校验
                    string changeNoticeValidateStr = ServerProjectData.DesignChangeNoticeApplyValidate(curPrjFolderDTO.ID);
                    if (!String.IsNullOrEmpty(changeNoticeValidateStr))
                    {
                        throw new Exception(changeNoticeValidateStr);
                    }

                    #region 生成ResultId作为请求入参
                    string strWBSID = string.Empty; //所属WBSID
                    string strPrjID = string.Empty;
                    string strMajorCode = string.Empty;
                    List<string> listResultDrawing = new List<string>();
                    var listDrawingTreeNode = new List<TreeNode>();
                    ToolFun.TransTreeNode(selectedNodeForm, ref listDrawingTreeNode);

                    // As in the change application, every traversed node is used without a Checked
                    // filter, and the last one decides the identifiers.
                    foreach (var itemTreeNode in listDrawingTreeNode)
                    {
                        ResultDrawingDTO resultDrawingDTO = itemTreeNode.Tag as ResultDrawingDTO;
                        listResultDrawing.Add(resultDrawingDTO.ID);
                        strWBSID = resultDrawingDTO.PrjNodeID;
                        strPrjID = resultDrawingDTO.PrjID;
                        strMajorCode = resultDrawingDTO.MajorCode;
                    }

                    // Unlike the change application, there is no fallback to the folder's own
                    // identifiers, so a folder with nothing underneath raises this error.
                    if (listResultDrawing.Count == 0)
                    {
                        throw new Exception("未勾选成果！");
                    }

                    string name = GlobalData.CurUserDTO.Account;
                    string pwd = GlobalData.CurUserDTO.Password;

                    IniFile file = GlobalData.SvrFile;

                    // The notice URL carries MajorCode, WBSID and ProjectInfoID from the traversed
                    // drawings, plus the login parameters.
                    string url = file.IniReadValue("ServerInfo", "DesignChangeNoticeUrl");

                    if (string.IsNullOrEmpty(GlobalData.CurUserDTO.JWTToken))
                    {
                        url += "&MajorCode=" + strMajorCode + "&WBSID=" + strWBSID + "&ProjectInfoID=" + strPrjID + "&SystemName=" + HttpUtility.UrlEncode(name) + "&IsDomain=False&PWD=" + HttpUtility.UrlEncode(pwd) + "&T=" + DateTime.Now.ToString();
                    }
                    else
                    {
                        url += "&MajorCode=" + strMajorCode + "&WBSID=" + strWBSID + "&ProjectInfoID=" + strPrjID + "&IsDomain=False&" + GlobalData.CurUserDTO.JWTTokenKey + "=" + GlobalData.CurUserDTO.JWTToken + "&T=" + DateTime.Now.ToString();
                    }



                    webhtp webhtp = new webhtp(url);
                    webhtp.Text = "变更通知";
                    var result = webhtp.ShowDialog();
                    if (result == DialogResult.OK)
                    {

                        //判断如果下载的为配套，子节点为 已批准 或 需补充的不显示
                        selectedNodeForm.Checked = false;
                        // On OK the folder is unchecked, its children are removed, and they are
                        // rebuilt by UpdatePackageTransResultDTO. Clearing first keeps the rebuild
                        // from adding duplicates to the old children.
                        selectedNodeForm.Nodes.Clear();
                        m_prjExplorerElectricity.UpdatePackageTransResultDTO(selectedNodeForm);
                    }
                    #endregion
                }
            }
            catch (Exception exp)
            {
                MessageBox.Show("提交变更通知失败:" + exp.Message, "信息", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// 提交签名
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void ElectricityTreeMenu_onSignSubmit(object sender, EventArgs e)
        {
            // The progress bar is created before the try so the catch can also update it. The
            // steps run at 10, 50, 80 and 100 percent, and the bar is hidden while the download
            // and signing steps show their own interfaces.
            StateProgressBar pro = new StateProgressBar(BarState.MarqueeWithProgress);
            pro.Show();
            pro.ShowProcess(10, "开始签名校验");
            try
            {
                TreeNode selectedNodeForm = m_prjExplorerElectricity.PrjDesignTree.SelectedNode;
                ProjectFolderDTO curPrjFolderDTO = selectedNodeForm.Tag as ProjectFolderDTO;
                if (curPrjFolderDTO == null) return;

                #region 初始化
                // dictprj keeps each parent folder once, keyed by folder ID. childPrjfolderDTOs
                // runs parallel to listResultDrawingDTO: index i holds the folder of drawing i, or
                // null.
                Dictionary<string, ProjectFolderDTO> dictprj = new Dictionary<string, ProjectFolderDTO>();     
                List<ProjectFolderDTO> childPrjfolderDTOs = new List<ProjectFolderDTO>();     
                List<ResultDrawingDTO> listResultDrawingDTO = new List<ResultDrawingDTO>();    // 选中的需要签名的PDF
                #endregion
                #region 选中有效且需要签字的PDF
                List<TreeNode> listDrawingTreeNode = new List<TreeNode>();
                ToolFun.TransTreeNode(selectedNodeForm, ref listDrawingTreeNode);
                foreach (var itemTreeNode in listDrawingTreeNode)
                {
                    if (!itemTreeNode.Checked) continue;

                    ResultDrawingDTO resultDrawingDTO = itemTreeNode.Tag as ResultDrawingDTO;
                    if (resultDrawingDTO == null) continue;

                    // Only checked PDF drawings are signed; all other suffixes are ignored.
                    if (resultDrawingDTO.Suffix.ToUpper() != "PDF") continue;


                    //先删除旧文件

                    if (File.Exists(resultDrawingDTO.FilePath))
                    {
                        // Removes any existing local copy at FilePath before the grouped download
                        // below fetches the drawing again.
                        File.Delete(resultDrawingDTO.FilePath);
                    }

                    listResultDrawingDTO.Add(resultDrawingDTO);
                    TreeNode parentaNode = itemTreeNode.Parent;
                    ProjectFolderDTO ofolderDTO = null;
                    // Walks up from the drawing's parent until it finds a node tagged with a
                    // ProjectFolderDTO, or runs out of parents and leaves ofolderDTO null.
                    while(true)
                    {
                        ofolderDTO = parentaNode.Tag as ProjectFolderDTO;
                        if (ofolderDTO != null)
                        {
                            break;
                        }else
                        {
                            parentaNode = parentaNode.Parent;
                            if (parentaNode == null) break;
                        }
                    }
                    // A null is still added when no folder is found, so the indexes of the two
                    // parallel lists keep matching.
                    if (ofolderDTO != null)//转换节点可能为空 ，Vault可能会变更
                    {
                        if (!dictprj.ContainsKey(ofolderDTO.ID))
                        {
                            dictprj.Add(ofolderDTO.ID, ofolderDTO);
                        }
                        childPrjfolderDTOs.Add(ofolderDTO);
                    }
                    else
                    {
                        childPrjfolderDTOs.Add(null);
                    }

                   
                }
                #endregion
                pro.Hide();
                #region 下载PDF供签名（json传参限制，下载完一组做一个签名,按下载目录）
                if (listResultDrawingDTO.Count > 0)
                {
                    // Downloads one group per distinct folder into that folder's StrDirPath.
                    // Drawings A and B under F1 and C under F2 give two calls: [A, B] to F1's path
                    // and [C] to F2's. Drawings with a null folder are never downloaded but are
                    // still passed to signing.
                    foreach (KeyValuePair<string, ProjectFolderDTO> pp in dictprj)
                    {
                        List<ResultDrawingDTO> ts = new List<ResultDrawingDTO>();

                        for (int i = 0; i < childPrjfolderDTOs.Count; i++)
                        {
                            if (childPrjfolderDTOs[i]==null)
                            {
                                continue;
                            }
                            if (childPrjfolderDTOs[i].ID == pp.Key)
                            {
                                ts.Add(listResultDrawingDTO[i]);
                            }
                        }
                        //下载到成果根目录
                        if (ts.Count > 0)
                        {
                            FunctionLogic.ResultDTOsBindDownload(ts, pp.Value.StrDirPath, true);
                        }
                    }
                }
                #endregion
                pro.Show();
                pro.ShowProcess(50, "下载完成！开始签名");
                #region 调用签名 
                 
                // Makes sure the signing image root folder exists before the signing entry point
                // runs.
                if (!System.IO.Directory.Exists(MelleRia.Cad.Common.GlobalData.g_strSignImageRootPath))
                    System.IO.Directory.CreateDirectory(MelleRia.Cad.Common.GlobalData.g_strSignImageRootPath);
                
                pro.Hide();
                // All selected PDFs go to the signing entry point in one call. A false result
                // raises the signing failure message through the catch.
                if (!FunctionLogic.SumitPDFSignEntryPoint(listResultDrawingDTO))
                {
                    throw new Exception("PDF签名签章失败！");
                }
                pro.Show();
                pro.ShowProcess(80, "签名完成！");
                foreach (ResultDrawingDTO drawingResult in listResultDrawingDTO)
                {
                    //同名PDF替换成功果，名字加_sign.PDF
                    string prmDrawingResultFilePath = drawingResult.FilePath;
                    // The signed copy is expected next to the original with "_sign" added to its
                    // name; for example, D:\r\A.pdf leads to D:\r\A_sign.pdf.
                    string signFilePath = System.IO.Path.GetDirectoryName(prmDrawingResultFilePath) + @"\" + System.IO.Path.GetFileNameWithoutExtension(prmDrawingResultFilePath) + "_sign.pdf";//已加签
                    // Only signed files that actually exist are uploaded, under the original
                    // drawing's ID. Drawings without a signed copy are skipped with no message.
                    if (System.IO.File.Exists(signFilePath))
                    {
                        ServerProjectData.UploadResultMainDrawingInfo(drawingResult.ID, signFilePath);
                        
                    }
                }
                selectedNodeForm.Checked = false;

                pro.ShowProcess(100, "签名完成！");
                #endregion
            }
            catch (Exception exp)
            {
                // Moves the bar to 100 with a failure text before the error box appears.
                pro.ShowProcess(100, "签名失败！");
                MessageBox.Show("签名异常：" + exp.Message, "协同设计", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }


        /// <summary>
        /// 树界面刷新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void ElectricityTreeMenu_onRefresh(object sender, EventArgs e)
        {
            try
            {

                TreeNode selectedNodeForm = m_prjExplorerElectricity.PrjDesignTree.SelectedNode;
                ProjectFolderDTO curPrjFolderDTO = selectedNodeForm.Tag as ProjectFolderDTO;
                if (curPrjFolderDTO == null) return;
                // For a Root node, its children are dropped and rebuilt from the sub-project list
                // fetched by PrjID. A null list leaves the root with no children.
                if (curPrjFolderDTO.NodeType == NodeTypes.Root)
                {
                    //重新加载子项目
                    selectedNodeForm.Nodes.Clear();
                    List<ProjectFolderDTO> lstProjectFolderDTO = ServerProjectData.GetSubProjectInfoList(curPrjFolderDTO.PrjID);
                    if (lstProjectFolderDTO != null)
                    {
                        m_prjExplorerElectricity.TransTreeViewDTO(lstProjectFolderDTO, selectedNodeForm, curPrjFolderDTO);
                    }
                }
                // For a SubProject node, the nearest Root ancestor is found and all of its
                // children are rebuilt, so the selected sub-project node itself is replaced by a
                // fresh one.
                if (curPrjFolderDTO.NodeType == NodeTypes.SubProject)
                {
                    TreeNode nodepe = selectedNodeForm;
                    ProjectFolderDTO dto = null;
                    while (true)
                    {
                        nodepe = nodepe.Parent;
                        dto = nodepe.Tag as ProjectFolderDTO;
                        if (dto.NodeType == NodeTypes.Root)
                        {
                            break;
                        }
                    }
                    nodepe.Nodes.Clear();
                    List<ProjectFolderDTO> lstProjectFolderDTO = ServerProjectData.GetSubProjectInfoList(dto.PrjID);
                    if (lstProjectFolderDTO != null)
                    {
                        m_prjExplorerElectricity.TransTreeViewDTO(lstProjectFolderDTO, nodepe, dto);
                    }
                }

                // For package and version folders, the node is unchecked and cleared. Results and
                // packages are rebuilt only when the server returns a non-empty list; otherwise
                // the node stays empty.
                if (curPrjFolderDTO.NodeType == NodeTypes.PackageFolder || curPrjFolderDTO.NodeType == NodeTypes.VersionFolder)
                {
                    //重新加载配套
                    selectedNodeForm.Checked = false;
                    selectedNodeForm.Nodes.Clear();
                    List<ProjectFolderDTO> listPackageDTO = ServerProjectData.GetPackageInfoList(curPrjFolderDTO.PrjID, curPrjFolderDTO.ID);
                    if (listPackageDTO != null && listPackageDTO.Count != 0)
                    {
                        m_prjExplorerElectricity.UpdatePackageTransResultDTO(selectedNodeForm);
                        m_prjExplorerElectricity.TransPackageDTO(selectedNodeForm, listPackageDTO,curPrjFolderDTO);
                    }
                }
                // For PackageTrans nodes, only the result drawings are rebuilt; there is no server
                // list call here.
                if (curPrjFolderDTO.NodeType == NodeTypes.PackageTrans)
                {
                    selectedNodeForm.Checked = false;
                    selectedNodeForm.Nodes.Clear();
                    m_prjExplorerElectricity.UpdatePackageTransResultDTO(selectedNodeForm);
               
                }

                // Runs after whichever branch matched, and also for node types that matched none,
                // so the child count is always recalculated for the originally selected node.
                m_prjExplorerElectricity.UpdateChildNodeCount(selectedNodeForm);


            }
            catch (Exception exp)
            {
                MessageBox.Show("刷新异常：" + exp.Message, "协同设计", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
       #endregion
    }

}
