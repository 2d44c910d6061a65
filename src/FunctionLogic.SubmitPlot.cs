/*
 * Prepares and runs the plotting of result drawings, and also includes folder-tree helpers for the
 * co-design project tree. SumitPlotEntryPoint gathers every per-drawing input before any drawing
 * is plotted: signature entries grouped by audit step, QR code images, barcode strings and stamp
 * images, each held in a dictionary keyed by result ID. It then opens or activates each drawing in
 * turn, passes the enabled inputs to a DrawingPlot, and appends the produced file paths to
 * SubmitDrawingInfo.m_PoltFileInfos. Signature and QR image paths are cached in GlobalData
 * hashtables, and a local file is reused in place of a download when one exists. The folder
 * helpers rebuild derived paths down a TreeNode subtree, refuse to delete folders that hold
 * drawings, and set ListView selection by drawing name.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ZwSoft.ZwCAD.ApplicationServices;
using Application = ZwSoft.ZwCAD.ApplicationServices.Application;
using MelleRia.Cad.Common;

using MelleRia.Cad.DataInteraction;
using MelleRia.Cad.ResourceDialog;
using MelleRia.Common.Base.Tools;
using MelleRia.Common.Base.DTO;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;

namespace MelleRia.Cad.PlugIn
{
    public partial class FunctionLogic
    {

        /// <summary>
        /// 更改相关联的辅助文件路径
        /// </summary>
        /// <param name="folder"></param>
        /// <param name="branch"></param>
        public static void RefreshPathByNode(TreeNode folder, BranchTypes branch)
        {
            // A null node ends this branch of the recursion at once. The node's Tag is read as a
            // ProjectFolderDTO whose StrDirPath is used as the base for every path below it.
            if (folder == null) return;
            ProjectFolderDTO current = folder.Tag as ProjectFolderDTO;
            // Each drawing in this folder gets its FilePath rebuilt as directory, backslash, name,
            // dot, type. For example, StrDirPath "P\A", Name "plan" and FileType "dwg" give
            // "P\A\plan.dwg".
            List<DrawingInfoDTO> drawings = CacheTool.DrawingGetByFolderID(current.ID, branch);
            foreach (var drawing in drawings)
            {
                drawing.FilePath = current.StrDirPath + @"\" + drawing.Name + "." + drawing.FileType;
            }
            // The walk is depth-first. A child's StrDirPath must be set before the recursive call,
            // because that call uses it as the base for the child's own drawings and subfolders.
            foreach (TreeNode item in folder.Nodes)
            {
                // The child DTO is fetched again from the cache by the ID held in the node's
                // current Tag. A child the cache does not return is skipped together with its
                // whole subtree.
                ProjectFolderDTO child = CacheTool.FolderGet((item.Tag as ProjectFolderDTO).ID, branch);
                if (child == null) continue;
                child.StrDirPath = current.StrDirPath + @"\" + child.Name;
                // The node's Tag is replaced with the fetched DTO so that the recursive call reads
                // the updated StrDirPath.
                item.Tag = child;
                RefreshPathByNode(item, branch);
            }
        }

        /// <summary>
        /// 删除选中文件夹节点以及下面的文件夹节点
        /// </summary>
        /// <param name="currentNode"></param>
        public static void DeleteSelfFolder(TreeNode currentNode)
        {
            // Any exception in the checks, the server call or the local delete ends up in the
            // single catch. That catch always shows the local-folder-failure message, even when
            // the error came from the server call.
            try
            {
                // This method reads Tag as a CoFolderDTO, while RefreshPathByNode reads it as a
                // ProjectFolderDTO.
                CoFolderDTO cdf = currentNode.Tag as CoFolderDTO;
                bool Isok;
                //若删除子文件夹节点则需要判断目录下是否有图纸文件，只一层直接删除
                if (currentNode.FirstNode == null)
                {
                    //判断文件夹目录下是否有图纸文件，如果有则弹窗提示，无则直接删除
                    List<DrawingInfoDTO> drawinfolist = ServerProjectData.GetDesignDrawingInfoList((currentNode.Tag as CoFolderDTO).ID);
                    // A leaf folder is checked against the server's drawing list. A non-empty
                    // result stops the deletion before anything is removed.
                    if (drawinfolist != null && drawinfolist.Count != 0)
                    {
                        MessageBox.Show("该目录下存在图纸,请先清空图纸！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return;
                    }
                }
                else
                {
                    //存在多级文件目录，需要判断各级下文件夹是否含有图纸文件
                    if (CheckDwgInFolderNode(currentNode))
                    {
                        // A folder with subfolders is checked by CheckDwgInFolderNode, which reads
                        // the local Work-branch cache instead of the server.
                        MessageBox.Show("该目录下级目录存在图纸，无法删除！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return;

                    }

                }
                // The server record is deleted first. The tree node and the local directory are
                // removed only when the server reports success. If it returns false, nothing else
                // happens and no message is shown.
                Isok = ServerProjectData.DeleteSelfFolderInfo(cdf.ID);
                if (Isok)
                {
                    currentNode.Remove();
                    // The local path is derived from StrDirPath, and the directory is removed
                    // recursively with all of its contents only if it exists.
                    if (Directory.Exists(MelleRia.Cad.Common.FunctionTools.GetCoDesginLocalPath(cdf.StrDirPath)))
                        Directory.Delete(MelleRia.Cad.Common.FunctionTools.GetCoDesginLocalPath(cdf.StrDirPath), true);
                    MessageBox.Show("自定义目录删除成功！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception)
            {
                MessageBox.Show("删除本地文件夹失败！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

        }
        /// <summary>
        /// 检查文件节点下是否存在图纸
        /// </summary>
        /// <param name="currentNode"></param>
        /// <returns></returns>
        private static bool CheckDwgInFolderNode(TreeNode currentNode)
        {
            // Any exception makes the method return true. A folder whose check fails is therefore
            // treated as containing drawings, and DeleteSelfFolder then refuses to delete it.
            try
            {
                CoFolderDTO cdf = (CoFolderDTO)currentNode.Tag;
                // For a leaf node, the result is simply whether the cache holds at least one
                // Work-branch drawing for that folder. A null list counts as none.
                if (currentNode.FirstNode == null)
                {
                    List<DrawingInfoDTO> drawinfolist = CacheTool.DrawingGetByFolderID(cdf.ID, BranchTypes.Work);
                    if (drawinfolist == null || drawinfolist.Count == 0)
                        return false;
                    return true;
                }
                // Drawings stored directly in a folder that has subfolders are counted too.
                List<DrawingInfoDTO> ownDrawings = CacheTool.DrawingGetByFolderID(cdf.ID, BranchTypes.Work);
                if (ownDrawings != null && ownDrawings.Count != 0)
                    return true;
                // Sibling subfolders are visited through NextNode, recursing into each one. The
                // walk stops at the first subfolder that reports a drawing.
                for (TreeNode node = currentNode.FirstNode; node != null; node = node.NextNode)
                {
                    if (CheckDwgInFolderNode(node))
                        return true;
                }
                return false;
            }
            catch (Exception)
            {
                return true;
            }
        }
        /// <summary>
        /// 面向多选处理，将listDwgNames列表中的名称在ListView中以选中的形式显示
        /// </summary>
        /// <param name="listDwgNames">作为筛选使用的列表</param>
        /// <param name="workList"></param>
        public static void SetItemSelected(List<string> listDwgNames, ListView workList)
        {
            // An empty name list or a null ListView leaves the selection unchanged. Items whose
            // names are not in the list are never deselected, so any earlier selection is kept.
            if (listDwgNames.Count == 0 || workList == null)
                return;
            foreach (ListViewItem item in workList.Items)
            {
                // Each item's Tag must be a DrawingInfoDTO. Names are matched by exact,
                // case-sensitive string equality through List.Contains.
                if (listDwgNames.Contains((item.Tag as DrawingInfoDTO).Name))
                    item.Selected = true;
            }
        }
        /// <summary>
        /// 面向单选处理
        /// </summary>
        /// <param name="strDwgName"></param>
        /// <param name="workList"></param>
        public static void SetItemSelected(string strDwgName, ListView workList)
        {
            // Only the first item whose drawing name equals strDwgName (case-sensitive) is
            // selected, and the break stops the search there. A null or empty name returns without
            // changing anything.
            if (string.IsNullOrEmpty(strDwgName) || workList == null)
                return;
            foreach (ListViewItem item in workList.Items)
            {
                if ((item.Tag as DrawingInfoDTO).Name.Equals(strDwgName))
                {
                    item.Selected = true;
                    break;
                }
            }
        }

        /// <summary>
        /// Builds one signature-attribute entry and appends it to the caller's list. Unlike
        /// GetRoleSignInfo, it needs no image path, so the user does not have to be in the
        /// signature image hashtable.
        /// </summary>
        public static void GetRoleSignAttInfo(ref List<SignAttInfo> signAttInfos, string strUserName, string strUserID, string strDate, string strRoleName, string strRoleDec, int signIndex)
        {
            SignAttInfo attInfos = new SignAttInfo();
            // The role name is the label with the per-role counter appended. A label "X" with
            // index 2 becomes "X2", which tells apart several signers of the same step.
            attInfos.RoleName = strRoleName + signIndex.ToString();
            attInfos.UserName = strUserName;
            attInfos.UserID = strUserID;
            attInfos.Date = strDate;
            attInfos.RoleDes = strRoleDec;
            signAttInfos.Add(attInfos);
        }
        /// <summary>
        /// 获取签名
        /// </summary>
        /// <param name="signInfos"></param>
        public static void GetRoleSignInfo(ref List<SignInfo> signInfos, string strUserName, string strUserID, string strDate, string roleName, string strRoleDes, int signIndex)
        {
            // Appends a signature entry that carries the signer's image path. The same numbered
            // role-name rule as GetRoleSignAttInfo applies.
            SignInfo signInfo = new SignInfo();
            signInfo.RoleName = roleName + signIndex.ToString();
            signInfo.UserName = strUserName;
            signInfo.UserID = strUserID;
            // The hashtable must already hold strUserID. SumitPlotEntryPoint ensures this by
            // adding the downloaded or existing image path before it calls this method.
            signInfo.LocalPath = GlobalData.g_HashTbl_SignImageUserIDAndPath[strUserID].ToString();
            signInfo.Date = strDate;
            signInfo.RoleDes = strRoleDes;
            signInfos.Add(signInfo);
        }
        /// <summary>
        /// 获取会签
        /// </summary>
        /// <param name="coSignInfos"></param>
        public static void GetRoleCoSignInfo(ref List<CoSignInfo> coSignInfos, string code, string strUserName, string strUserID, string strMajor, string strDate, string roleName, string strRoleDes, int coSignIndex)
        {
            // Adds a countersign entry that also records the drawing code and the signer's major.
            // Its image path is read from the same hashtable as GetRoleSignInfo, so that entry
            // must exist first.
            CoSignInfo coSignInfo = new CoSignInfo();
            coSignInfo.DrawingCode = code;
            coSignInfo.RoleName = roleName + coSignIndex.ToString();
            coSignInfo.UserName = strUserName;
            coSignInfo.UserID = strUserID;
            coSignInfo.LocalPath = GlobalData.g_HashTbl_SignImageUserIDAndPath[strUserID].ToString();
            coSignInfo.Date = strDate;
            coSignInfo.Major = strMajor;
            coSignInfo.RoleDes = strRoleDes;
            coSignInfos.Add(coSignInfo);
        }
        /// <summary>
        /// 成品区打印方式二
        /// </summary>
        /// <param name="strSelectedPackageDirPath">要提交的文件所在的文件夹路径</param>
        public static void SumitPlotEntryPoint(string strPackageID, List<ResultDrawingDTO> needFiles, string strSelectedPackageDirPath)
        {
            //打开打印描述对话框
            DialogResult result = MessageBox.Show("是否对本次打印添加备注信息？", "协同设计", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            // If the user declines to add a note, the plot description is the current time as a
            // long time string. If the user accepts, the dialog's textbox text is used, even when
            // it is empty.
            string plotDescribe = DateTime.Now.ToLongTimeString(); //默认的打印描述信息
            if (result == DialogResult.Yes)
            {
                PlotDescribe plotTD = new PlotDescribe();
                plotTD.ShowDialog();
                plotDescribe = plotTD.tbxPlotDes.Text;
            }
            // The progress window starts at 10 and is hidden around each drawing's open and plot
            // steps. It shows 100 on either completion or interruption.
            StateProgressBar stateProcess = new StateProgressBar(BarState.Plot);  //状态对话框设置                                     
            stateProcess.Show();
            stateProcess.ShowProcess(10, "开始打印", null);
            try
            {
                //下载签名信息-始终使用临时的签名信息
                List<string> lstResultIDs = new List<string>();
                for (int i = 0; i < needFiles.Count; i++)
                {
                    lstResultIDs.Add(needFiles[i].ID);
                }
                // Signature records for every requested result ID are fetched in a single call. An
                // empty or null response aborts the whole plot before any drawing is opened.
                List<AuditSignInfo> ListAuditSignInfo = ServerProjectData.GetResultSignInfo(lstResultIDs.ToArray());
                if (ListAuditSignInfo == null || ListAuditSignInfo.Count == 0)
                {
                    throw new Exception("服务器签名信息为空，打印中断！");
                }
                Dictionary<string, List<SignAttInfo>> dictSignAttInfo = new Dictionary<string, List<SignAttInfo>>();
                Dictionary<string, List<SignInfo>> dictSignInfo = new Dictionary<string, List<SignInfo>>();
                Dictionary<string, List<CoSignInfo>> dictCoSignInfo = new Dictionary<string, List<CoSignInfo>>();
                // Builds three lists per result ID: signature attributes, signature images and
                // countersigns. Each result ID gets an entry in all three dictionaries, even when
                // a list stays empty. A result ID repeated in needFiles would make Dictionary.Add
                // throw, and the catch would then interrupt the plot.
                foreach (string product in lstResultIDs)
                {
                    List<SignAttInfo> signAttInfoList = new List<SignAttInfo>();
                    List<SignInfo> signInfoList = new List<SignInfo>();
                    List<CoSignInfo> coSignInfoList = new List<CoSignInfo>();

                    List<AuditSignInfo> listOneSignInfo = new List<AuditSignInfo>();
                    foreach (AuditSignInfo signInfo in ListAuditSignInfo)
                    {
                        if (product != signInfo.ProductID)
                        {
                            continue;
                        }
                        listOneSignInfo.Add(signInfo);
                    }
                    // Each audit role keeps its own 1-based counter, reset for every result. For
                    // example, two Design signers and one Check signer give Design labels ending
                    // in 1 and 2 and a Check label ending in 1. The counters designIndex,
                    // countersignIndex and the others all follow this rule.
                    int designIndex = 1;
                    int checkIndex = 1;
                    int auditIndex = 1;
                    int countersignIndex = 1;
                    int approveIndex = 1;
                    int colleIndex = 1;
                    int permitIndex = 1;
                    int buildIndex = 1;
                    int proofIndex = 1;
                    int resultIndex = 1;
                    int safeIndex = 1;
                    foreach (AuditSignInfo signInfo in listOneSignInfo)
                    {
                        // Records without a user ID or user name are skipped and do not advance
                        // any counter.
                        if (string.IsNullOrEmpty(signInfo.SignUserID) || string.IsNullOrEmpty(signInfo.SignUserName))
                            continue;
                        else
                        {
                            // The signature image path is keyed by user ID, so one image serves
                            // every result that user signs. The hashtable is checked first, and a
                            // local .bmp in the image root is reused before any download is
                            // attempted.
                            string localSignImgPath = GlobalData.g_strSignImageRootPath + "\\" + signInfo.SignUserID + ".bmp";
                            if (GlobalData.g_HashTbl_SignImageUserIDAndPath.ContainsKey(signInfo.SignUserID) == false)
                            {
                                //二维码图像和签名的目录不分离，放在一起，如果有则不需要创建
                                String finalPath = String.Empty;
                                if (!File.Exists(localSignImgPath))
                                {
                                    // The download's returned path is stored only if that file
                                    // actually exists. Otherwise the plot stops with an error that
                                    // names the signer.
                                    finalPath = ServerProjectData.DownloadSignImg(signInfo.SignUserID, GlobalData.g_strSignImageRootPath);
                                    if (!File.Exists(finalPath))
                                    {
                                        throw new Exception(signInfo.SignUserName + "签名路径出错!");
                                    }
                                }
                                else
                                {
                                    finalPath = GlobalData.g_strSignImageRootPath + "\\" + signInfo.SignUserID + ".bmp";
                                }
                                GlobalData.g_HashTbl_SignImageUserIDAndPath.Add(signInfo.SignUserID, finalPath);
                            }
                            // The invariant culture keeps the "yyyy/MM/dd" separators as slashes
                            // whatever the machine's regional settings are.
                            string strDate = signInfo.SignDate.ToString("yyyy/MM/dd", DateTimeFormatInfo.InvariantInfo);
                            switch (signInfo.AuditStep)
                            {

                                case PackageStateTypes.CountersignLead:
                                    // Each signing step adds both a signature entry and a
                                    // signature-attribute entry under the same numbered label,
                                    // then advances its own counter. The Design, Check, Audit,
                                    // CheckCollegiately, Safety, Ratify, Build, Proofread and
                                    // ResultCheck cases below follow the same pattern.
                                    GetRoleSignInfo(ref signInfoList, signInfo.SignUserName, signInfo.SignUserID, strDate, GlobalData.FrameDefaultAttMge.GetSignLabel(PackageStateTypes.CountersignLead.ToString()), signInfo.AuditStepDes, countersignIndex);
                                    GetRoleSignAttInfo(ref signAttInfoList, signInfo.SignUserName, signInfo.SignUserID, strDate, GlobalData.FrameDefaultAttMge.GetSignLabel(PackageStateTypes.CountersignLead.ToString()), signInfo.AuditStepDes, countersignIndex);
                                    countersignIndex++;
                                    break;

                                case PackageStateTypes.Design:
                                    GetRoleSignInfo(ref signInfoList, signInfo.SignUserName, signInfo.SignUserID, strDate, GlobalData.FrameDefaultAttMge.GetSignLabel(PackageStateTypes.Design.ToString()), signInfo.AuditStepDes, designIndex);
                                    GetRoleSignAttInfo(ref signAttInfoList, signInfo.SignUserName, signInfo.SignUserID, strDate, GlobalData.FrameDefaultAttMge.GetSignLabel(PackageStateTypes.Design.ToString()), signInfo.AuditStepDes, designIndex);
                                    designIndex++;
                                    break;
                                case PackageStateTypes.Check:
                                    GetRoleSignInfo(ref signInfoList, signInfo.SignUserName, signInfo.SignUserID, strDate, GlobalData.FrameDefaultAttMge.GetSignLabel(PackageStateTypes.Check.ToString()), signInfo.AuditStepDes, checkIndex);
                                    GetRoleSignAttInfo(ref signAttInfoList, signInfo.SignUserName, signInfo.SignUserID, strDate, GlobalData.FrameDefaultAttMge.GetSignLabel(PackageStateTypes.Check.ToString()), signInfo.AuditStepDes, checkIndex);
                                    checkIndex++;
                                    break;
                                case PackageStateTypes.Audit:
                                    GetRoleSignInfo(ref signInfoList, signInfo.SignUserName, signInfo.SignUserID, strDate, GlobalData.FrameDefaultAttMge.GetSignLabel(PackageStateTypes.Audit.ToString()), signInfo.AuditStepDes, auditIndex);
                                    GetRoleSignAttInfo(ref signAttInfoList, signInfo.SignUserName, signInfo.SignUserID, strDate, GlobalData.FrameDefaultAttMge.GetSignLabel(PackageStateTypes.Audit.ToString()), signInfo.AuditStepDes, auditIndex);
                                    auditIndex++;
                                    break;
                                case PackageStateTypes.CheckCollegiately:
                                    GetRoleSignInfo(ref signInfoList, signInfo.SignUserName, signInfo.SignUserID, strDate, GlobalData.FrameDefaultAttMge.GetSignLabel(PackageStateTypes.CheckCollegiately.ToString()), signInfo.AuditStepDes, colleIndex);
                                    GetRoleSignAttInfo(ref signAttInfoList, signInfo.SignUserName, signInfo.SignUserID, strDate, GlobalData.FrameDefaultAttMge.GetSignLabel(PackageStateTypes.CheckCollegiately.ToString()), signInfo.AuditStepDes, colleIndex);
                                    colleIndex++;
                                    break;
                                case PackageStateTypes.Safety:
                                    GetRoleSignInfo(ref signInfoList, signInfo.SignUserName, signInfo.SignUserID, strDate, GlobalData.FrameDefaultAttMge.GetSignLabel(PackageStateTypes.Safety.ToString()), signInfo.AuditStepDes, safeIndex);
                                    GetRoleSignAttInfo(ref signAttInfoList, signInfo.SignUserName, signInfo.SignUserID, strDate, GlobalData.FrameDefaultAttMge.GetSignLabel(PackageStateTypes.Safety.ToString()), signInfo.AuditStepDes, safeIndex);
                                    safeIndex++;
                                    break;
                                case PackageStateTypes.Ratify:
                                    GetRoleSignInfo(ref signInfoList, signInfo.SignUserName, signInfo.SignUserID, strDate, GlobalData.FrameDefaultAttMge.GetSignLabel(PackageStateTypes.Ratify.ToString()), signInfo.AuditStepDes, permitIndex);
                                    GetRoleSignAttInfo(ref signAttInfoList, signInfo.SignUserName, signInfo.SignUserID, strDate, GlobalData.FrameDefaultAttMge.GetSignLabel(PackageStateTypes.Ratify.ToString()), signInfo.AuditStepDes, permitIndex);
                                    permitIndex++;
                                    break;
                                case PackageStateTypes.Build:
                                    GetRoleSignInfo(ref signInfoList, signInfo.SignUserName, signInfo.SignUserID, strDate, GlobalData.FrameDefaultAttMge.GetSignLabel(PackageStateTypes.Build.ToString()), signInfo.AuditStepDes, buildIndex);
                                    GetRoleSignAttInfo(ref signAttInfoList, signInfo.SignUserName, signInfo.SignUserID, strDate, GlobalData.FrameDefaultAttMge.GetSignLabel(PackageStateTypes.Build.ToString()), signInfo.AuditStepDes, buildIndex);
                                    buildIndex++;
                                    break;
                                case PackageStateTypes.Proofread:
                                    GetRoleSignInfo(ref signInfoList, signInfo.SignUserName, signInfo.SignUserID, strDate, GlobalData.FrameDefaultAttMge.GetSignLabel(PackageStateTypes.Proofread.ToString()), signInfo.AuditStepDes, proofIndex);
                                    GetRoleSignAttInfo(ref signAttInfoList, signInfo.SignUserName, signInfo.SignUserID, strDate, GlobalData.FrameDefaultAttMge.GetSignLabel(PackageStateTypes.Proofread.ToString()), signInfo.AuditStepDes, proofIndex);
                                    proofIndex++;
                                    break;
                                case PackageStateTypes.ResultCheck:
                                    GetRoleSignInfo(ref signInfoList, signInfo.SignUserName, signInfo.SignUserID, strDate, GlobalData.FrameDefaultAttMge.GetSignLabel(PackageStateTypes.ResultCheck.ToString()), signInfo.AuditStepDes, resultIndex);
                                    GetRoleSignAttInfo(ref signAttInfoList, signInfo.SignUserName, signInfo.SignUserID, strDate, GlobalData.FrameDefaultAttMge.GetSignLabel(PackageStateTypes.ResultCheck.ToString()), signInfo.AuditStepDes, resultIndex);
                                    resultIndex++;
                                    break;


                                // Qualified, Current and MainEditorAudit records add no signature
                                // content of any kind.
                                case PackageStateTypes.Qualified:

                                    break;
                                case PackageStateTypes.Current:

                                    break;
                                case PackageStateTypes.CheckStand:
                                    // CheckStand records produce only countersign entries,
                                    // labelled through GetCoSignLabel and numbered by
                                    // approveIndex. They add no signature or attribute entries.
                                    GetRoleCoSignInfo(ref coSignInfoList, signInfo.ProductCode, signInfo.SignUserName, signInfo.SignUserID, signInfo.SignMajor, strDate, GlobalData.FrameDefaultAttMge.GetCoSignLabel(PackageStateTypes.CheckStand.ToString()), signInfo.AuditStepDes, approveIndex);
                                    approveIndex++;
                                    break;

                                case PackageStateTypes.MainEditorAudit:

                                    break;
                            }
                        }
                    }
                    // The lists are stored under the result ID, which matches ResultDrawingDTO.ID
                    // in the plot loop.
                    dictSignAttInfo.Add(product, signAttInfoList);
                    dictSignInfo.Add(product, signInfoList);
                    dictCoSignInfo.Add(product, coSignInfoList);
                }
                //获取QRcode二维码和记录QRcode字符串
                Dictionary<string, QRCodeInfo> dictQRCodeInfo = new Dictionary<string, QRCodeInfo>();
                // The feature switches are compared with the literal "是". Any other value turns
                // the feature off, and the feature's dictionary then stays empty.
                if (GlobalData.IsQRcode.CompareTo("是") == 0)
                {
                    foreach (string product in lstResultIDs)
                    {
                        // QR images share the signature image folder and are named by result ID
                        // with a .bmp extension. They are cached in a separate hashtable keyed by
                        // result ID.
                        string localSignImgPath = GlobalData.g_strSignImageRootPath + "\\" + product + ".bmp";
                        if (GlobalData.g_HashTbl_SignImageResultIDAndPath.ContainsKey(product) == false)
                        {
                            //二维码图像和签名的目录不分离，放在一起，如果有则不需要创建
                            String finalPath = String.Empty;
                            if (!File.Exists(localSignImgPath))
                            {
                                finalPath = ServerProjectData.DownloadQRcodeImg(product, GlobalData.g_strSignImageRootPath);
                                if (!File.Exists(finalPath))
                                {
                                    throw new Exception("二维码获取失败!");
                                }
                            }
                            else
                            {
                                finalPath = GlobalData.g_strSignImageRootPath + "\\" + product + ".bmp";
                            }
                            GlobalData.g_HashTbl_SignImageResultIDAndPath.Add(product, finalPath);
                        }
                        QRCodeInfo qrCodeInfo = new QRCodeInfo();
                        qrCodeInfo.Name = product;
                        // The QRCodeInfo path is always the root-folder path built from the result
                        // ID, whether or not a download took place.
                        qrCodeInfo.LocalPath = localSignImgPath;
                        dictQRCodeInfo.Add(product, qrCodeInfo);
                    }
                }
                //获取条码标记字符串
                Dictionary<string, string> dictBarcodeInfo = new Dictionary<string, string>();
                if (GlobalData.IsBarcode.CompareTo("是") == 0)
                {
                    // Only the first SN seen for each ProductID is kept. Later records for the
                    // same product are ignored.
                    foreach (AuditSignInfo signInfo in ListAuditSignInfo)
                    {
                        if (!dictBarcodeInfo.ContainsKey(signInfo.ProductID))
                        {
                            dictBarcodeInfo.Add(signInfo.ProductID, signInfo.SN);
                        }
                    }
                }
                //获取图章信息
                Dictionary<string, List<StampInfo>> dictStampInfo = new Dictionary<string, List<StampInfo>>();
                if (GlobalData.IsStamp.CompareTo("是") == 0)
                {
                    List<string> lstIDs = new List<string>();
                    // The first pass over the stamp records collects the distinct product IDs in
                    // order of first appearance. It also makes sure each main stamp image and each
                    // entourage stamp image exists locally.
                    List<StampInfoDTO> listStampInfo = ServerProjectData.GetMainResultStampInfo(lstResultIDs.ToArray());
                    foreach (var item in listStampInfo)
                    {
                        if (!lstIDs.Contains(item.ProductID))
                        {
                            lstIDs.Add(item.ProductID);
                        }

                        string localSignImgPath = GlobalData.g_strSignImageRootPath + "\\" + item.MainID + ".png";
                        if (GlobalData.g_HashTbl_SignImageResultIDAndPath.ContainsKey(item.MainID) == false)
                        {
                            // A stamp image whose ID is not in the result-ID hashtable is
                            // downloaded, and a missing file after download aborts the plot. The
                            // downloaded path is not added to the hashtable here.
                            localSignImgPath = ServerProjectData.DownloadStampImg(item.MainID, GlobalData.g_strSignImageRootPath);
                            if (!File.Exists(localSignImgPath))
                            {
                                throw new Exception("主图章路径出错!");
                            }
                        }
                        foreach (string strID in item.EntourageIDs)
                        {
                            localSignImgPath = GlobalData.g_strSignImageRootPath + "\\" + strID + ".png";
                            if (GlobalData.g_HashTbl_SignImageResultIDAndPath.ContainsKey(strID) == false)
                            {
                                localSignImgPath = ServerProjectData.DownloadStampImg(strID, GlobalData.g_strSignImageRootPath);
                                if (!File.Exists(localSignImgPath))
                                {
                                    throw new Exception("从图章路径出错!");
                                }
                            }
                        }
                    }
                    // The second pass builds one StampInfo list per product. Stamps are numbered
                    // from 1 in record order, so a product with two stamp records gets labels
                    // ending in 1 and 2.
                    foreach (string strID in lstIDs)
                    {
                        int stampIndex = 1;
                        List<StampInfo> lstStampInfo = new List<StampInfo>();
                        foreach (var item in listStampInfo)
                        {
                            if (item.ProductID != strID)
                                continue;
                            StampInfo stampInfo = new StampInfo();
                            stampInfo.Type = SignType.ePicture;
                            stampInfo.Name = GlobalData.FrameDefaultAttMge.GetStampLabel("Stamp") + stampIndex.ToString();
                            // The main stamp path and each child stamp path are rebuilt as root
                            // folder, backslash, ID, ".png". Each child stamp is named by its own
                            // ID.
                            stampInfo.LocalPath = GlobalData.g_strSignImageRootPath + "\\" + item.MainID + ".png";
                            //加载从图章
                            foreach (string childID in item.EntourageIDs)
                            {
                                StampInfo childStamp = new StampInfo();
                                childStamp.Type = SignType.ePicture;
                                childStamp.Name = childID;
                                childStamp.LocalPath = GlobalData.g_strSignImageRootPath + "\\" + childID + ".png";
                                stampInfo.ChildStampInfo.Add(childStamp);
                            }
                            lstStampInfo.Add(stampInfo);
                            stampIndex++;
                        }
                        dictStampInfo.Add(strID, lstStampInfo);
                    }
                }
                // 90 is divided as an integer before the result is stored in the double, so 7
                // files give a step of 12, not 12.86. With 3 files, the progress shows 30, 60 and
                // 90, then 100 after the loop.
                double plotStep = 90 / needFiles.Count;
                int plotedNum = 1; //指定提示栏的目录
                foreach (ResultDrawingDTO fileInfo in needFiles)
                {
                    stateProcess.ShowProcess((int)Convert.ToInt16((plotStep * plotedNum++)), fileInfo.Name + ".dwg", null);

                    // 检查要打印的图纸文件是否已经被打开，否则，先打开文件，解决跨文档memoyblock无法删除的问题
                    stateProcess.Hide();
                    string filePath = FunctionTools.GetResultLocalPath(fileInfo.FilePath);
                    // A document that is already open is reused. Otherwise the drawing is opened,
                    // and failure to open it aborts the whole plot.
                    Document mydb = CADBase.IsDwgOpen(filePath);
                    if (mydb == null)
                    {
                        mydb = CADBase.OpenDwg(filePath, false);
                        if (mydb == null)
                        {
                            throw new Exception("打开成品区：" + FunctionTools.GetResultLocalPath(fileInfo.FilePath) + "失败！");
                        }
                        // Only drawings opened here are appended to needCloseFilePaths, each
                        // followed by a comma.
                        needCloseFilePaths = needCloseFilePaths + filePath + ",";
                    }

                    CADBase.ActiveDocment(mydb); //激活打印图纸所在文档

                    //打印功能以缓存DrawingDTO作为输入
                    CacheTool.ResultAdd(fileInfo);

                    // 插入图片内嵌框
                    using (mydb.LockDocument())
                    {
                        Application.SetSystemVariable("IMAGEFRAME", Convert.ToInt16(1));
                        Application.SetSystemVariable("IMAGEFRAME", Convert.ToInt16(0));
                    }

                    PlotFileInfo newObj = new PlotFileInfo();
                    newObj.belongResult = fileInfo;

                    DrawingPlot drawingPlot = new DrawingPlot();
                    // Each input is passed to the plotter only when its feature switch is "是" and
                    // the matching dictionary holds this result ID. Results with no entry are
                    // plotted without that content.
                    if (GlobalData.IsBarcode.CompareTo("是") == 0)
                    {
                        if (dictBarcodeInfo.ContainsKey(fileInfo.ID))
                        {
                            drawingPlot.SetBarcode(dictBarcodeInfo[fileInfo.ID]);
                        }
                    }

                    if (GlobalData.IsSignAtt.CompareTo("是") == 0)
                    {
                        if (dictSignAttInfo.ContainsKey(fileInfo.ID))
                        {
                            drawingPlot.SetSignAttInfo(dictSignAttInfo[fileInfo.ID]);
                        }
                    }
                    if (GlobalData.IsSign.CompareTo("是") == 0)
                    {
                        if (dictSignInfo.ContainsKey(fileInfo.ID))
                        {
                            drawingPlot.SetSignInfo(dictSignInfo[fileInfo.ID]);
                        }
                    }
                    if (GlobalData.IsCountersign.CompareTo("是") == 0)
                    {
                        if (dictCoSignInfo.ContainsKey(fileInfo.ID))
                        {
                            drawingPlot.SetCoSignInfo(dictCoSignInfo[fileInfo.ID]);
                        }
                    }
                    if (GlobalData.IsStamp.CompareTo("是") == 0)
                    {
                        if (dictStampInfo.ContainsKey(fileInfo.ID))
                        {
                            drawingPlot.SetStampInfo(dictStampInfo[fileInfo.ID]);
                        }
                    }
                    if (GlobalData.IsQRcode.CompareTo("是") == 0)
                    {
                        if (dictQRCodeInfo.ContainsKey(fileInfo.ID))
                        {
                            drawingPlot.SetQRCodeInfo(dictQRCodeInfo[fileInfo.ID]);
                        }
                    }

                    // A false result from the plot aborts the whole run. No entry is then added
                    // for this drawing.
                    bool isFinished = drawingPlot.DrawingPlotProcess(plotDescribe);
                    if (!isFinished)
                    {
                        throw new Exception("打印文件失败！");
                    }
                    // Only the first file of each output type is recorded. The string "不打印" is
                    // stored in place of a path when that type produced no file. The PDF, PLT, DWF
                    // and TIF blocks below all follow this rule.
                    List<string> lstFile = drawingPlot.GetPlotFile(PlotType.eToPdf);
                    if (lstFile.Count > 0)
                    {
                        newObj.PDFFilePath = lstFile[0];
                    }
                    else
                    {
                        newObj.PDFFilePath = "不打印";
                    }
                    lstFile = drawingPlot.GetPlotFile(PlotType.eToPlt);
                    if (lstFile.Count > 0)
                    {
                        newObj.PLTFilePath = lstFile[0];
                    }
                    else
                    {
                        newObj.PLTFilePath = "不打印";
                    }
                    lstFile = drawingPlot.GetPlotFile(PlotType.eToDwf);
                    if (lstFile.Count > 0)
                    {
                        newObj.DWFFilePath = lstFile[0];
                    }
                    else
                    {
                        newObj.DWFFilePath = "不打印";
                    }
                    lstFile = drawingPlot.GetPlotFile(PlotType.eToTif);
                    if (lstFile.Count > 0)
                    {
                        newObj.TIFFilePath = lstFile[0];
                    }
                    else
                    {
                        newObj.TIFFilePath = "不打印";
                    }

                    //将打印好的文件地址放入要提交的文件数组
                    SubmitDrawingInfo.m_PoltFileInfos.Add(newObj);
                    stateProcess.Show();
                }
                stateProcess.ShowProcess(100, "已完成", null);
            }
            catch (Exception except)
            {
                // On any failure the progress window shows the interruption, and the host alert
                // shows the message. The whole m_PoltFileInfos list is then cleared, including
                // entries added before this call.
                stateProcess.ShowProcess(100, "已中断", null);
                Application.ShowAlertDialog("打印异常：" + except.Message);
                SubmitDrawingInfo.m_PoltFileInfos.Clear();
            }
        }
    }
}
