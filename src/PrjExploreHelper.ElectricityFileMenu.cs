/*
 * Handles the right-click menu commands and mouse events of the electricity panel's project
 * explorer. The panel holds a design tree, a fetch tree, an audit tree, a plot file list and a
 * message area. The mouse-down handlers select the node under the cursor and install a context
 * menu filtered for that node. Each menu handler then reads that SelectedNode and branches on its
 * Tag: ProjectFolderDTO for folders, ResultDrawingDTO for drawing files, AuditListInfoDTO for
 * audit items. Shared state is the static m_prjExplorerElectricity panel and GlobalData. Local
 * files are changed only after the matching ServerProjectData call, and an open drawing is closed
 * before its file is touched.
 */
using ZwSoft.ZwCAD.ApplicationServices;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using MelleRia.Common.Base;
using MelleRia.Common.Base.DTO;
using MelleRia.Cad.Common;
using MelleRia.Cad.ResourceDialog;
using MelleRia.Cad.DataInteraction;

namespace MelleRia.Cad.PlugIn
{
    public partial class PrjExploreHelper
    {
        #region 配电专业
        #region 设计文件所有right_button方法：

        //Electricity打开目录菜单方法--ECCN
        public static void ElectricityTreeMenu_onOpenFolder(object sender, EventArgs e)
        {
            try
            {
                string strDirPath = string.Empty;
                // The folder to open comes from the selected node: a folder node gives its own
                // StrDirPath, and any other node gives the path of its nearest folder ancestor. A
                // missing selection throws here, and the catch reports it in the error box.
                TreeNode treeNode = m_prjExplorerElectricity.PrjDesignTree.SelectedNode;
                ProjectFolderDTO folderDTO = treeNode.Tag as ProjectFolderDTO;
                if (folderDTO != null)
                {

                    strDirPath = folderDTO.StrDirPath;
                }
                else
                {
                    // Walks upward one parent at a time until a parent's Tag is a
                    // ProjectFolderDTO. For example, a drawing nested under another drawing that
                    // sits in a folder needs two steps. If no ancestor is a folder, Parent
                    // eventually becomes null and the exception reaches the catch below.
                    TreeNode tempNode = treeNode;
                    while (true)
                    {

                        folderDTO = tempNode.Parent.Tag as ProjectFolderDTO;

                        if (folderDTO != null)
                        {
                            break;
                        }
                        tempNode = tempNode.Parent;
                    }
                    strDirPath = folderDTO.StrDirPath;
                }

                // Explorer is started only when the directory exists on disk; otherwise nothing
                // happens and no message is shown.
                if (Directory.Exists(strDirPath))
                {
                    Process.Start("Explorer.exe", strDirPath);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("打开目录异常：" + ex.Message, "协同设计", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        //Electricity获取新版菜单方法--ECCN
        public static void ElectricityTreeMenu_onDownloadResult(object sender, EventArgs e)
        {
            // Created before the try so that the catch can also drive the progress form to 100
            // percent when an error occurs.
            StateProgressBar progressForm = new StateProgressBar(BarState.waiting);
            try
            {
                TreeNode treeNode = m_prjExplorerElectricity.PrjDesignTree.SelectedNode;
                if (treeNode == null)
                {
                    return;
                }
                progressForm.Show();


                // Two independent checks on the Tag type. A folder selection refreshes its checked
                // child drawings, and a drawing selection refreshes just that drawing. Each node
                // carries only one Tag, so only one of the two blocks does any work.
                ProjectFolderDTO folderDTO = treeNode.Tag as ProjectFolderDTO;
                if (folderDTO != null)
                {
                    // Only checked children are processed, and each checked child's Tag is read as
                    // a ResultDrawingDTO.
                    foreach (TreeNode node in treeNode.Nodes)
                    {
                        if (!node.Checked)
                            continue;
                        ResultDrawingDTO resultDTO = node.Tag as ResultDrawingDTO;
                        string strFile = resultDTO.FilePath;//获取设计文件的路径

                        //关闭已经打开的文件
                        Document doc = CADBase.IsDwgOpen(strFile);
                        // The drawing is closed (saved) when it is open in the CAD session, so
                        // that its local file can be deleted and replaced. The new copy is then
                        // downloaded by MainFileID to the same FilePath.
                        if (doc != null)
                        {
                            CADBase.CloseAndSave(doc, true);
                        }

                        File.Delete(strFile);
                        try
                        {
                            ServerProjectData.DownloadDrawingFromUri(resultDTO.MainFileID, resultDTO.FilePath);
                        }
                        catch (Exception)
                        {
                            // A failed download asks whether to go on. Any answer other than OK
                            // leaves the loop: files already handled keep their new copies, and
                            // later checked files stay as they were.
                            if (MessageBox.Show(Path.GetFileName(resultDTO.FilePath) + "获取新版失败!是否继续？", "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK)
                            {
                                break;
                            }
                        }
                    }
                    //更新设计文件
                    treeNode.Checked = false;
                    // Clearing the children and calling UpdatePackageTransResultDTO rebuilds the
                    // folder's file list, so the tree shows the refreshed entries. Unchecking the
                    // folder resets its check mark.
                    treeNode.Nodes.Clear();

                    m_prjExplorerElectricity.UpdatePackageTransResultDTO(treeNode);
                }

                // Between the two branches the form is hidden, set to a 50 percent waiting state,
                // and shown again.
                progressForm.Hide();
                progressForm.ShowProcess(BarState.waiting, 50, "新版获取中...............");

                progressForm.Show();
                ResultDrawingDTO resultDrawingDTO = treeNode.Tag as ResultDrawingDTO;
                if (resultDrawingDTO != null)
                {
                    // Only DWG drawings are refreshed. ToUpper makes the match ignore case, so
                    // "dwg" and "Dwg" both pass; other suffixes go straight to the completion
                    // step.
                    if (resultDrawingDTO.Suffix.ToUpper() == "DWG")
                    {
                        string strFile = resultDrawingDTO.FilePath;//获取设计文件的路径

                        //关闭已经打开的文件
                        Document doc = CADBase.IsDwgOpen(strFile);
                        if (doc != null)
                        {
                            CADBase.CloseAndSave(doc, true);
                        }

                        File.Delete(strFile);
                        // Unlike in the folder loop, a failed download here is not caught locally.
                        // It goes to the outer catch, which shows the failure box.
                        ServerProjectData.DownloadDrawingFromUri(resultDrawingDTO.MainFileID, resultDrawingDTO.FilePath);

                        // The parent folder is rebuilt instead of the drawing node, because
                        // clearing parent.Nodes also removes the selected node. For example,
                        // refreshing A.dwg inside folder F clears F and repopulates all of F's
                        // files.
                        TreeNode parent = treeNode.Parent;
                        parent.Checked = false;
                        parent.Nodes.Clear();
                        m_prjExplorerElectricity.UpdatePackageTransResultDTO(parent);
                    }
                }

                // The success path and the catch both set the progress to 100, so the form ends in
                // the completed state either way.
                progressForm.ShowProcess(100, "完成");
            }
            catch (Exception ex)
            {
                progressForm.ShowProcess(100, "完成");

                MessageBox.Show("获取新版失败！", "协同设计", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        //Electricity绑定下载菜单方法--ECCN
        public static void ElectricityTreeMenu_onBindingDownload(object sender, EventArgs e)
        {
            try
            {
                TreeNode treeNode = m_prjExplorerElectricity.PrjDesignTree.SelectedNode;
                // Copies the selected design-tree branch into a folder the user picks. No
                // selection, or a cancelled dialog, returns before anything is written.
                if (treeNode == null)
                {
                    return;
                }

                //3.1.2FolderDialog选择路径：
                FolderDialog CADFolderDialog = new FolderDialog();
                if (CADFolderDialog.DisplayDialog() != DialogResult.OK)
                {
                    return;
                }
                string strBindPath = CADFolderDialog.Path.ToString();

                TransDownload(treeNode, strBindPath);
            }
            catch (Exception)
            {
            }
        }

        //Electricity转正区下载
        private static void TransDownload(TreeNode treeNode, string strBindPath)
        {
            // Builds download batches from the tree. Each folder level gets its own batch, written
            // into its own mirrored directory, and subfolders are handled by recursive calls.
            ProjectFolderDTO folderDTO = treeNode.Tag as ProjectFolderDTO;
            if (folderDTO != null)
            {

                string resultPath = folderDTO.StrDirPath;
                // Maps the local design-area path to the chosen target by replacing the design
                // root plus the design-area segment with strBindPath. For example, with root D:\R
                // and bind path E:\Out, D:\R\设计区\P1\S1 becomes E:\Out\P1\S1. A path that does not
                // contain this prefix keeps its value.
                resultPath = resultPath.Replace(GlobalData.g_strDesignRootPath + "\\设计区", strBindPath);
                resultPath.CreatFolder();
                List<ResultDrawingDTO> dtoList = new List<ResultDrawingDTO>();
                foreach (TreeNode childeNode in treeNode.Nodes)
                {
                    ProjectFolderDTO childeFolder = childeNode.Tag as ProjectFolderDTO;
                    if (childeFolder != null)
                    {
                        TransDownload(childeNode, strBindPath);
                    }
                    // A drawing child is added together with its direct child nodes, whose Tags
                    // are also read as ResultDrawingDTO. This goes only one level below the
                    // drawing.
                    ResultDrawingDTO resultDTO = childeNode.Tag as ResultDrawingDTO;
                    if (resultDTO != null)
                    {

                        dtoList.Add(resultDTO);
                        foreach (TreeNode node in childeNode.Nodes)
                        {
                            resultDTO = node.Tag as ResultDrawingDTO;
                            dtoList.Add(resultDTO);
                        }
                    }
                }
                // This batch holds only the drawings directly in this folder and their immediate
                // children. Drawings in subfolders were already sent by the recursive calls, so no
                // drawing is sent twice.
                FunctionLogic.ResultDTOsBindDownload(dtoList, resultPath, true);
            }
            else
            {

                // A drawing selection sends the drawing and its direct children straight to
                // strBindPath, without mirroring any folders. If the node is neither a folder nor
                // a drawing, an empty list is still passed on.
                List<ResultDrawingDTO> dtoList = new List<ResultDrawingDTO>();
                ResultDrawingDTO resultDTO = treeNode.Tag as ResultDrawingDTO;
                if (resultDTO != null)
                {

                    dtoList.Add(resultDTO);
                    foreach (TreeNode node in treeNode.Nodes)
                    {
                        resultDTO = node.Tag as ResultDrawingDTO;
                        dtoList.Add(resultDTO);
                    }
                }
                FunctionLogic.ResultDTOsBindDownload(dtoList, strBindPath, true);
            }
        }



        //ECCN----ECCN对话框中删除设计文件methods
        public static void ElectricityTreeMenu_onDeleteDrawing(object sender, EventArgs e)
		{
			try
			{
				TreeNode treeNode = m_prjExplorerElectricity.PrjDesignTree.SelectedNode;
				// A folder selection is handed whole to FunctionLogic.DelChildeNodes. A drawing is
				// deleted on the server first.
				ProjectFolderDTO folderDTO = treeNode.Tag as ProjectFolderDTO;
				if (folderDTO != null)
				{
					
					FunctionLogic.DelChildeNodes(treeNode);
				}
				ResultDrawingDTO resultDTO = treeNode.Tag as ResultDrawingDTO;
				if (resultDTO != null)
				{
					string strErrMsg=string.Empty;
					// Only when the server delete succeeds are the open document closed, the local
					// file removed and the node taken out of the tree. A server refusal leaves all
					// three unchanged.
					if (ServerProjectData.DeleteCreatInfToUri(resultDTO.ID,ref strErrMsg))
					{
						string strFile = resultDTO.FilePath;

						Document doc = CADBase.IsDwgOpen(strFile);
						if (doc != null)
							CADBase.CloseAndSave(doc, true);
						// The existence check skips File.Delete when the local copy was never
						// downloaded.
						if (File.Exists(strFile))
						{
							File.Delete(strFile);
						}
						treeNode.Remove();
					}
                }
                // Runs for both folder and drawing selections, including after the node has been
                // removed from the tree.
                m_prjExplorerElectricity.UpdateChildNodeCount(treeNode);
			}
			catch (Exception ex)
			{
				MessageBox.Show("删除文件异常：" + ex.Message, "协同设计", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
        }
       
        //ECCN---对话框中文件作废菜单方法
        public static void ElectricityTreeMenu_onCancleDrawing(object sender, EventArgs e)
        {
            try
            {
                // For a folder selection, each checked child drawing is voided on the server
                // through CancleDrawing. Successful ones turn gray. A selection that is not a
                // folder does nothing.
                TreeNode treeNode = m_prjExplorerElectricity.PrjDesignTree.SelectedNode;
                ProjectFolderDTO folderDTO = treeNode.Tag as ProjectFolderDTO;
                if (folderDTO != null)
                {
                    //绑定子节点
                    foreach (TreeNode node in treeNode.Nodes)
                    {
                        if (!node.Checked)
                            continue;
                        ResultDrawingDTO resultDTO = node.Tag as ResultDrawingDTO;
                        if (ServerProjectData.CancleDrawing(resultDTO.ID))
                        {
                            node.ForeColor = System.Drawing.Color.Gray;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("文件作废异常：" + ex.Message, "协同设计", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        //ECCN---对话框中撤销作废菜单方法
        public static void ElectricityTreeMenu_onRevokeDrawing(object sender, EventArgs e)
        {
            try
            {
                // After RevokeDrawing succeeds, the node colour is restored from the drawing's
                // package state. The colours are green for sended, royal blue for inited, brown
                // for transimited, and red for any other state.
                TreeNode treeNode = m_prjExplorerElectricity.PrjDesignTree.SelectedNode;
                ProjectFolderDTO folderDTO = treeNode.Tag as ProjectFolderDTO;
                if (folderDTO != null)
                {
                    //绑定子节点
                    foreach (TreeNode node in treeNode.Nodes)
                    {
                        if (!node.Checked)
                            continue;
                        ResultDrawingDTO resultDTO = node.Tag as ResultDrawingDTO;
                        if (ServerProjectData.RevokeDrawing(resultDTO.ID))
                        {
                            if (resultDTO.State == PackageStateTypes.PACKAGE_STATE_SENDED)
                            {

                                node.ForeColor = System.Drawing.Color.Green;
                            }
                            else if (resultDTO.State == PackageStateTypes.PACKAGE_STATE_INITED)
                            {

                                node.ForeColor = System.Drawing.Color.RoyalBlue;
                            }
                            else if (resultDTO.State == PackageStateTypes.PACKAGE_STATE_TRANSIMITED)
                            {

                                node.ForeColor = System.Drawing.Color.Brown;
                            }
                            else
                            {
                                node.ForeColor = System.Drawing.Color.Red;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("撤销作废异常：" + ex.Message, "协同设计", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        #endregion

        #region 配电提资文件所有right_button方法：

        //Electricity刷新菜单方法
        public static void ElectricityFetchTreeMenu_onRefresh(object sender, EventArgs e)
		{
			try
			{
				//获取所选节点
				TreeNode treeNode = m_prjExplorerElectricity.PrjFetchTree.SelectedNode;
				// Rebuilds part of the fetch tree from the server, depending on the selected
				// folder's NodeType. A selection that is not a folder returns at once. The ifs are
				// separate, but a node has only one NodeType, so only one branch runs.
				ProjectFolderDTO folderDTO = treeNode.Tag as ProjectFolderDTO;
				if (folderDTO == null)
				{
					return;
				}
				//更新树
				if (folderDTO.NodeType == NodeTypes.ND_FetchRoot)
				{
					//清除节点
					treeNode.Nodes.Clear();
					// The root is cleared before the project list is read. A null list therefore
					// leaves the root empty, and projects whose folder list is null add nothing.
					List<ProjectInfoDTO> prjList = ServerProjectData.GetUserFocusProjectInfo();
					if (prjList == null)
						return;
					foreach (ProjectInfoDTO prj in prjList)
					{
						List<ProjectFolderDTO> folderDTOs = ServerProjectData.GetSubProjectInfoList(prj.ID);
						if (folderDTOs == null)
						{
							continue;
						}
						m_prjExplorerElectricity.FetchTransTreeViewDTO(folderDTOs, treeNode, null, true);
					}
				}
				if (folderDTO.NodeType == NodeTypes.ND_PRJROOT)
				{
					//清除节点
					treeNode.Nodes.Clear();
					List<ProjectFolderDTO> folderDTOs = ServerProjectData.GetSubProjectInfoList(folderDTO.PrjID);
					if (folderDTOs != null)
					{
						m_prjExplorerElectricity.FetchTransTreeViewDTO(folderDTOs, treeNode, folderDTO);
					}
				}
				if (folderDTO.NodeType == NodeTypes.ND_SUBPRJ)
				{
					// A sub-project is refreshed by rebuilding its whole project. The loop walks
					// up to the ND_PRJROOT ancestor, clears it and reloads it from that project's
					// PrjID. For example, selecting sub-project S under project P reloads all of
					// P's sub-projects.
					TreeNode parentNode = treeNode;
					ProjectFolderDTO parentFolder = null;
					while (true)
					{
						parentNode = parentNode.Parent;
						parentFolder = parentNode.Tag as ProjectFolderDTO;
						if (parentFolder.NodeType == NodeTypes.ND_PRJROOT)
						{
							break;
						}
					}
					//清除节点
					parentNode.Nodes.Clear();
					List<ProjectFolderDTO> folderDTOs = ServerProjectData.GetSubProjectInfoList(parentFolder.PrjID);
					if (folderDTOs != null)
					{
						m_prjExplorerElectricity.FetchTransTreeViewDTO(folderDTOs, parentNode, parentFolder);
					}
				}
				if (folderDTO.NodeType == NodeTypes.ND_SUBITM)
				{
					//清除节点
					treeNode.Nodes.Clear();
					List<ResultDrawingDTO> fetchResultFiles = ServerProjectData.GetFetchResultDrawingInfoList(folderDTO.ID, folderDTO.NodeType.ToString());
					if (fetchResultFiles != null)
					{
						foreach (ResultDrawingDTO fetchResult in fetchResultFiles)
						{
							// The local path is the folder path plus Code and Suffix. For example,
							// StrDirPath C:\W\S1, Code A01 and Suffix dwg give C:\W\S1\A01.dwg.
							fetchResult.FilePath = folderDTO.StrDirPath + "\\" + fetchResult.Code + "." + fetchResult.Suffix;
							TreeNode childeNode = m_prjExplorerElectricity.FetchAddResultTreeNode(fetchResult, true);
							// The Tag is set after FetchAddResultTreeNode returns, so the node
							// carries this DTO with the path just built.
							childeNode.Tag = fetchResult;
							treeNode.Nodes.Add(childeNode);
						}
					}
					// Package nodes are added only when the server returns a non-empty list; null
					// or zero packages add nothing.
					List<ProjectFolderDTO> packageDTOs = ServerProjectData.GetFetchAreaPackage(folderDTO.PrjID, folderDTO.ID);
					if (packageDTOs != null && packageDTOs.Count != 0)
					{
						m_prjExplorerElectricity.FetchTransPackageDTO(treeNode, packageDTOs, folderDTO);
					}
				}
				if (folderDTO.NodeType == NodeTypes.ND_MYATT)
				{
					// The ND_MYATT node is emptied and then refilled by
					// FetchUpdatePackageTransResultDTO.
					treeNode.Nodes.Clear();
					m_prjExplorerElectricity.FetchUpdatePackageTransResultDTO(treeNode);
				}
			}
			catch (Exception ex)
			{
			}
        }

        //Electricity打开目录菜单方法
        public static void ElectricityFetchTreeMenu_onOpenFolder(object sender, EventArgs e)
        {
            try
            {
                string strDirPath = string.Empty;
                // Same folder lookup as the design-tree version, but on PrjFetchTree. Here any
                // failure ends without a message.
                TreeNode treeNode = m_prjExplorerElectricity.PrjFetchTree.SelectedNode;
                ProjectFolderDTO folderDTO = treeNode.Tag as ProjectFolderDTO;
                if (folderDTO != null)
                {

                    strDirPath = folderDTO.StrDirPath;
                }
                else
                {
                    TreeNode tempNode = treeNode;
                    while (true)
                    {

                        folderDTO = tempNode.Parent.Tag as ProjectFolderDTO;

                        if (folderDTO != null)
                        {
                            break;
                        }
                        tempNode = tempNode.Parent;
                    }
                    strDirPath = folderDTO.StrDirPath;
                }

                if (Directory.Exists(strDirPath))
                {
                    Process.Start("Explorer.exe", strDirPath);
                }
            }
            catch (Exception ex)
            {
            }
        }

        //Electricity绑定下载菜单方法
        public static void ElectricityFetchTreeMenu_onBindingDownload(object sender, EventArgs e)
        {
            try
            {
                // Same flow as the design-tree binding download, but it walks the fetch tree
                // through FetchTransDownload.
                TreeNode treeNode = m_prjExplorerElectricity.PrjFetchTree.SelectedNode;
                if (treeNode == null)
                {
                    return;
                }

                //3.1.2FolderDialog选择路径：
                FolderDialog CADFolderDialog = new FolderDialog();
                if (CADFolderDialog.DisplayDialog() != DialogResult.OK)
                {
                    return;
                }
                string strBindPath = CADFolderDialog.Path.ToString();

                FetchTransDownload(treeNode, strBindPath);
            }
            catch (Exception)
            {
            }
        }

        //Electricity提资下载
        private static void FetchTransDownload(TreeNode treeNode, string strBindPath)
        {
            ProjectFolderDTO folderDTO = treeNode.Tag as ProjectFolderDTO;
            if (folderDTO != null)
            {

                string resultPath = folderDTO.StrDirPath;
                // Same mapping as in TransDownload, except that the fetch-area segment under the
                // design root is the part replaced by strBindPath.
                resultPath = resultPath.Replace(GlobalData.g_strDesignRootPath + "\\提资区", strBindPath);
                resultPath.CreatFolder();
                List<ResultDrawingDTO> dtoList = new List<ResultDrawingDTO>();
                foreach (TreeNode childeNode in treeNode.Nodes)
                {
                    ProjectFolderDTO childeFolder = childeNode.Tag as ProjectFolderDTO;
                    if (childeFolder != null)
                    {
                        FetchTransDownload(childeNode, strBindPath);
                    }
                    ResultDrawingDTO resultDTO = childeNode.Tag as ResultDrawingDTO;
                    if (resultDTO != null)
                    {

                        dtoList.Add(resultDTO);
                        foreach (TreeNode node in childeNode.Nodes)
                        {
                            resultDTO = node.Tag as ResultDrawingDTO;
                            dtoList.Add(resultDTO);
                        }
                    }
                }
                FunctionLogic.ResultDTOsBindDownload(dtoList, resultPath, true);
            }
            else
            {

                List<ResultDrawingDTO> dtoList = new List<ResultDrawingDTO>();
                ResultDrawingDTO resultDTO = treeNode.Tag as ResultDrawingDTO;
                if (resultDTO != null)
                {

                    dtoList.Add(resultDTO);
                    foreach (TreeNode node in treeNode.Nodes)
                    {
                        resultDTO = node.Tag as ResultDrawingDTO;
                        dtoList.Add(resultDTO);
                    }
                }
                FunctionLogic.ResultDTOsBindDownload(dtoList, strBindPath, true);
            }
        }

        //ECCN----ECCN对话框中   删除设计文件methods
        public static void ElectricityFetchTreeMenu_onDeleteDrawing(object sender, EventArgs e)
		{
			try
			{
				TreeNode treeNode = m_prjExplorerElectricity.PrjFetchTree.SelectedNode;
				// Only drawing nodes are handled. The server delete through DeleteDrawing must
				// succeed before the local file is removed and the node leaves the tree. Unlike
				// the design-tree delete, there is no File.Exists check before File.Delete.
				ResultDrawingDTO resultDTO = treeNode.Tag as ResultDrawingDTO;
				if (resultDTO != null)
				{
					if (ServerProjectData.DeleteDrawing(resultDTO.ID))
					{
						string strFile = resultDTO.FilePath;

						Document doc = CADBase.IsDwgOpen(strFile);
						if (doc != null) CADBase.CloseAndSave(doc, true);
						File.Delete(strFile);
						treeNode.Remove();
					}
				}
			}
			catch (Exception ex)
			{
			}
		}

        #endregion



        #region 配电审核所有right_button方法：

        //Electricity提资审核菜单方法
        public static void ElectricityAudiTreeMenu_onAuditSubmit(object sender, EventArgs e)
		{
			try
			{
				// Reads the server URL from the ServerInfo section of the INI file, chosen by
				// AuditType. The ifs run in order and later matches overwrite earlier ones, so
				// DesignChangeNoticeAudit ends with DesignChangeNoticeUrl. Any type not listed
				// keeps an empty URL.
				AuditListInfoDTO auditListInfoDTO = m_prjExplorerElectricity.PrjAuditTree.SelectedNode.Tag as AuditListInfoDTO;
				IniFile svrFile = GlobalData.SvrFile;
				string strUrl = string.Empty;
				if (auditListInfoDTO.AuditType == AuditType.PrjFileAudit
					|| auditListInfoDTO.AuditType == AuditType.DesignChangeNoticeAudit)
				{
					strUrl = svrFile.IniReadValue("ServerInfo", "AuditListUrl");
				}
				if (auditListInfoDTO.AuditType == AuditType.PrjFileAudit)
				{
					strUrl = svrFile.IniReadValue("ServerInfo", "AuditListUrl");
				}
					if (auditListInfoDTO.AuditType == AuditType.TrainTaskAudit)
				{
					strUrl = svrFile.IniReadValue("ServerInfo", "MelleRiaUrl");
				}
				if (auditListInfoDTO.AuditType == AuditType.DesignChangeNoticeAudit)
				{
					strUrl = svrFile.IniReadValue("ServerInfo", "DesignChangeNoticeUrl");
				}
				if (auditListInfoDTO.AuditType == AuditType.FetchAudit)
				{
					strUrl = svrFile.IniReadValue("ServerInfo", "FetchListUrl");
				}
				// Which query string is appended depends on whether the current user has a JWT
				// token. Both forms carry TaskExecID, ID, IsDomain=False and T set to the current
				// time.
				if (string.IsNullOrEmpty(GlobalData.CurUserDTO.JWTToken))
				{
					strUrl += "&TaskExecID=" + auditListInfoDTO.TaskExecID + "&ID=" + auditListInfoDTO.ID +
						"&SystemName=" + System.Web.HttpUtility.UrlEncode(GlobalData.CurUserDTO.Account) +
						"&IsDomain=False" +
						"&PWD=" + System.Web.HttpUtility.UrlEncode(GlobalData.CurUserDTO.Password) + "&T=" + DateTime.Now.ToString();
				}
				else
				{
					strUrl += "&TaskExecID=" + auditListInfoDTO.TaskExecID + "&ID=" + auditListInfoDTO.ID +
						"&IsDomain=False&" + GlobalData.CurUserDTO.JWTTokenKey + "=" + GlobalData.CurUserDTO.JWTToken +
						"&T=" + DateTime.Now.ToString();
				}
				// The webhtp window opens on the built URL, titled with the audit type's
				// description. An OK result reloads the user's to-do audits and rebuilds the audit
				// tree from that list.
				webhtp frm = new webhtp(strUrl);
				frm.Text = auditListInfoDTO.AuditType.GetDescription();
				if (frm.ShowDialog() == DialogResult.OK)
				{

					List<AuditListInfoDTO> auditListInfoDTOList = ServerProjectData.GetMyToDoAudits(GlobalData.CurUserDTO.ID);
					m_prjExplorerElectricity.UpdateAuditTree(auditListInfoDTOList);
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}

		//Electricity审核明细菜单方法
		public static void ElectricityAuditListMenu_onAuditView(object sender, EventArgs e)
		{
			try
			{
				// Uses the same URL selection and query building as the submit handler, but
				// PrjFileAudit is matched by only one branch here, and the window gets no custom
				// title.
				AuditListInfoDTO auditListInfoDTO = m_prjExplorerElectricity.PrjAuditTree.SelectedNode.Tag as AuditListInfoDTO;
				string strUserName = GlobalData.CurUserDTO.Account;
				string strPws = GlobalData.CurUserDTO.Password;
				IniFile svrFile = GlobalData.SvrFile;
				string strUrl = string.Empty;
				if (auditListInfoDTO.AuditType == AuditType.PrjFileAudit)
				{
					strUrl = svrFile.IniReadValue("ServerInfo", "AuditListUrl");
				}
				if (auditListInfoDTO.AuditType == AuditType.TrainTaskAudit)
				{
					strUrl = svrFile.IniReadValue("ServerInfo", "MelleRiaUrl");
				}
				if (auditListInfoDTO.AuditType == AuditType.DesignChangeNoticeAudit)
				{
					strUrl = svrFile.IniReadValue("ServerInfo", "DesignChangeNoticeUrl");
				}
				if (auditListInfoDTO.AuditType == AuditType.FetchAudit)
				{
					strUrl = svrFile.IniReadValue("ServerInfo", "FetchListUrl");
				}
				if (string.IsNullOrEmpty(GlobalData.CurUserDTO.JWTToken))
				{
					strUrl += "&TaskExecID=" + auditListInfoDTO.TaskExecID + "&ID=" + auditListInfoDTO.ID +
									"&SystemName=" + System.Web.HttpUtility.UrlEncode(GlobalData.CurUserDTO.Account) +
									"&IsDomain=False" +
									"&PWD=" + System.Web.HttpUtility.UrlEncode(GlobalData.CurUserDTO.Password) + "&T=" + DateTime.Now.ToString();
				}
				else
				{
					strUrl += "&TaskExecID=" + auditListInfoDTO.TaskExecID + "&ID=" + auditListInfoDTO.ID +
						"&IsDomain=False&"+ GlobalData.CurUserDTO.JWTTokenKey +"=" + GlobalData.CurUserDTO.JWTToken +
						"&T=" + DateTime.Now.ToString();
				}
				webhtp frm = new webhtp(strUrl);

				if (frm.ShowDialog() == DialogResult.OK)
				{
					List<AuditListInfoDTO> auditListInfoDTOList = ServerProjectData.GetMyToDoAudits(GlobalData.CurUserDTO.ID);
					m_prjExplorerElectricity.UpdateAuditTree(auditListInfoDTOList);
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
        }
        #endregion
        #region 打印窗口
        public static void ElectricityPrintListMenu_OnCheckFile(object sender, EventArgs e)
        {
            // Exactly one plot file must be selected. More than one is rejected before the try,
            // and none is rejected inside it; the single item then goes to OpenPrintAreaPlotFile.
            if (m_prjExplorerElectricity.PlotWorkFileList.SelectedItems.Count > 1)
            {
                MessageBox.Show("请选择一个文件！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            try
            {
                if (m_prjExplorerElectricity.PlotWorkFileList.SelectedItems.Count == 0)
                {
                    MessageBox.Show("请至少选择一个文件！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
                FunctionLogic.OpenPrintAreaPlotFile(m_prjExplorerElectricity.PlotWorkFileList.SelectedItems[0]);
            }
            catch (Exception ex)
            {
                ZwSoft.ZwCAD.ApplicationServices.Application.ShowAlertDialog("PDF查看失败:" + ex.Message);
            }
        }

        public static void ElectricityMessageListMenu_OnUpdate(object sender, EventArgs e)
        {
            try
            {
                // Reloads the message area; a failure is reported through the CAD alert dialog.
                m_prjExplorerElectricity.InitMessageArea();
            }
            catch (Exception ex)
            {
                ZwSoft.ZwCAD.ApplicationServices.Application.ShowAlertDialog("PDF查看失败:" + ex.Message);
            }
        }
        #endregion

        #endregion

        #region 配电相关事件
        public static void ElectricityTree_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            try
            {
                // Only the right button acts. The node under the cursor, which is null over empty
                // space, becomes SelectedNode before the filtered menu is installed, because every
                // design-tree menu handler reads SelectedNode.
                if (e.Button == MouseButtons.Right)
                {
                    IsRightClick = true;
                    TreeNode node = m_prjExplorerElectricity.PrjDesignTree.GetNodeAt(new System.Drawing.Point(e.X, e.Y));
                    m_prjExplorerElectricity.PrjDesignTree.SelectedNode = node;
                    m_prjExplorerElectricity.TreeContextMenu = FilterTreeMenuByElectricity(node);
                }
            }
            catch (Exception)
            {
            }
        }
        public static void ElectricityFetchTree_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
         {
             try
             {
                 if (e.Button == MouseButtons.Right)
                 {
                     IsRightClick = true;
                     // Same as the design-tree handler, applied to the fetch tree and its own
                     // filtered context menu.
                     TreeNode node = m_prjExplorerElectricity.PrjFetchTree.GetNodeAt(new System.Drawing.Point(e.X, e.Y));
                     m_prjExplorerElectricity.PrjFetchTree.SelectedNode = node;
                     m_prjExplorerElectricity.FetchTreeContextMenu = FilterFetchTreeMenuByElectricity(node);
                 }
             }
             catch (Exception ex)
             {
                 MessageBox.Show(ex.Message, "协同设计", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
             }
         }
         public static void ElectricityAuditTree_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
         {
             try
             {
                 if (e.Button == MouseButtons.Right)
                 {
                     // Unlike the other two trees, the audit tree does not set IsRightClick; it
                     // only selects the node and installs the filtered audit menu.
                     TreeNode node = m_prjExplorerElectricity.PrjAuditTree.GetNodeAt(new System.Drawing.Point(e.X, e.Y));
                     m_prjExplorerElectricity.PrjAuditTree.SelectedNode = node;
                     m_prjExplorerElectricity.AuditTreeContextMenu = FilterAuditTreeMenuByElectricity(node);
                 }
             }
             catch (Exception ex)
             {
                 MessageBox.Show(ex.Message, "协同设计", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
             }
         }
        #endregion




    }
}
