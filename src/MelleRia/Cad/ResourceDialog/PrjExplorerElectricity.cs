/*
 * Loads server data into the electrical collaborative-design panel. The constructor fills the
 * design tree's recent and all-projects roots, the fetch tree, the audit tree and the message
 * list. TransTreeViewDTO turns flat folder lists into nested nodes by recursing on ParentID. The
 * package methods add package nodes and then hang result-file leaves under each, built by
 * AddResultTreeNode. UpdateChildNodeCount then appends a child count to the folder's text. Each
 * node's Tag holds its DTO, and the count and result code read it back, so nodes added elsewhere
 * must keep that pairing.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MelleRia.Cad.Common;
using MelleRia.Cad.DataInteraction;
using MelleRia.Common.Base.DTO;

namespace MelleRia.Cad.ResourceDialog
{
    /// <summary>
    /// 协同设计面板（电气）：项目树（最近项目、全部项目）、提资树、校审树、出图列表与消息区。
    /// 右键菜单与各控件的事件处理由插件挂接，本控件只负责装载数据
    /// </summary>
    public partial class PrjExplorerElectricity : UserControl
    {
        /// <summary>
        /// Public roots of the design tree: every focus project's folder tree goes under
        /// m_NearPrjNode, and one node per project goes under m_AllPrjNode.
        /// </summary>
        public TreeNode m_NearPrjNode;
        public TreeNode m_AllPrjNode;
        private TreeNode m_FetchRootNode;

        public PrjExplorerElectricity()
        {
            InitializeComponent();
            // All three trees share one image list, and result nodes use indices 3 to 5 of it.
            PrjDesignTree.ImageList = ImageLibrary.BlankImageList(8);
            PrjFetchTree.ImageList = PrjDesignTree.ImageList;
            PrjAuditTree.ImageList = PrjDesignTree.ImageList;
            PlotWorkFileList.SmallImageList = ImageLibrary.BlankImageList(2);

            m_NearPrjNode = PrjDesignTree.Nodes.Add("最近项目");
            m_AllPrjNode = PrjDesignTree.Nodes.Add("全部项目");
            // Only the all-projects root carries a Tag; the recent-projects root has none.
            m_AllPrjNode.Tag = new ProjectInfoDTO { ID = "QBXM", Name = "全部项目" };
            ProjectFolderDTO fetchRoot = new ProjectFolderDTO { Name = "提资区", NodeType = NodeTypes.ND_FetchRoot };
            m_FetchRootNode = PrjFetchTree.Nodes.Add(fetchRoot.Name);
            m_FetchRootNode.Tag = fetchRoot;

            // A project whose folder list is null still gets its all-projects node but adds
            // nothing to the recent or fetch trees. The same folder DTO instances are tagged on
            // nodes in both trees.
            List<ProjectInfoDTO> projects = ServerProjectData.GetUserFocusProjectInfo();
            if (projects != null)
            {
                foreach (ProjectInfoDTO project in projects)
                {
                    TreeNode node = m_AllPrjNode.Nodes.Add(project.Name);
                    node.Tag = project;
                    List<ProjectFolderDTO> folders = ServerProjectData.GetSubProjectInfoList(project.ID);
                    if (folders == null) continue;
                    TransTreeViewDTO(folders, m_NearPrjNode, null, true);
                    FetchTransTreeViewDTO(folders, m_FetchRootNode, null, true);
                }
            }
            m_NearPrjNode.Expand();
            m_FetchRootNode.Expand();
            // GlobalData.CurUserDTO must already be set when the control is constructed.
            UpdateAuditTree(ServerProjectData.GetMyToDoAudits(GlobalData.CurUserDTO.ID));
            InitMessageArea();
        }

        #region 右键菜单

        public ContextMenuStrip TreeContextMenu { get { return PrjDesignTree.ContextMenuStrip; } set { PrjDesignTree.ContextMenuStrip = value; } }
        public ContextMenuStrip FetchTreeContextMenu { get { return PrjFetchTree.ContextMenuStrip; } set { PrjFetchTree.ContextMenuStrip = value; } }
        public ContextMenuStrip AuditTreeContextMenu { get { return PrjAuditTree.ContextMenuStrip; } set { PrjAuditTree.ContextMenuStrip = value; } }
        public ContextMenuStrip PlotListContextMenu { get { return PlotWorkFileList.ContextMenuStrip; } set { PlotWorkFileList.ContextMenuStrip = value; } }
        public ContextMenuStrip MessageListContextMenu { get { return TLV_Messages.ContextMenuStrip; } set { TLV_Messages.ContextMenuStrip = value; } }

        #endregion

        #region 目录树

        /// <summary>
        /// 把目录列表放到节点下：isRoot 时放入列表中的顶层目录，否则放入 parentDTO 的子目录（各带其下级）
        /// </summary>
        public void TransTreeViewDTO(List<ProjectFolderDTO> folders, TreeNode parentNode, ProjectFolderDTO parentDTO, bool isRoot = false)
        {
            foreach (ProjectFolderDTO folder in folders)
            {
                // At the root, a folder is top-level when no folder in the list has its ParentID
                // as ID. Below that, a folder is a child when its ParentID matches parentDTO and
                // it is not that folder itself. Example: A(ID 1, Parent 0), B(ID 2, Parent 1),
                // C(ID 3, Parent 2) gives A at root, B under A, C under B. Every level rescans the
                // whole list.
                bool top = isRoot ? !folders.Exists(f => f.ID == folder.ParentID) : parentDTO != null && folder.ParentID == parentDTO.ID && folder.ID != parentDTO.ID;
                if (!top) continue;
                TreeNode node = new TreeNode(folder.Name);
                node.Tag = folder;
                parentNode.Nodes.Add(node);
                TransTreeViewDTO(folders, node, folder);
            }
        }

        /// <summary>
        /// Passes straight through to TransTreeViewDTO with the same arguments.
        /// </summary>
        public void FetchTransTreeViewDTO(List<ProjectFolderDTO> folders, TreeNode parentNode, ProjectFolderDTO parentDTO, bool isRoot = false)
        {
            TransTreeViewDTO(folders, parentNode, parentDTO, isRoot);
        }

        /// <summary>
        /// 把配套（包）目录放到节点下，并列出各配套的成果
        /// </summary>
        public void TransPackageDTO(TreeNode parentNode, List<ProjectFolderDTO> packages, ProjectFolderDTO parentDTO)
        {
            // All package nodes are added first, then each one's results are queried from the
            // server, one call per package.
            foreach (TreeNode node in AddPackageNodes(parentNode, packages)) UpdatePackageTransResultDTO(node);
        }

        public void FetchTransPackageDTO(TreeNode parentNode, List<ProjectFolderDTO> packages, ProjectFolderDTO parentDTO)
        {
            foreach (TreeNode node in AddPackageNodes(parentNode, packages)) FetchUpdatePackageTransResultDTO(node);
        }

        /// <summary>
        /// Adds the nodes under parentNode in list order and returns them so each caller can fill
        /// them its own way.
        /// </summary>
        private static List<TreeNode> AddPackageNodes(TreeNode parentNode, List<ProjectFolderDTO> packages)
        {
            List<TreeNode> nodes = new List<TreeNode>();
            foreach (ProjectFolderDTO package in packages)
            {
                TreeNode node = new TreeNode(package.Name);
                node.Tag = package;
                parentNode.Nodes.Add(node);
                nodes.Add(node);
            }
            return nodes;
        }

        /// <summary>
        /// 列出目录的成果文件
        /// </summary>
        public void UpdatePackageTransResultDTO(TreeNode node)
        {
            ProjectFolderDTO folder = node.Tag as ProjectFolderDTO;
            if (folder == null) return;
            // Nodes whose Tag is not a folder are ignored; the count is refreshed only after the
            // leaves are added.
            AddResultNodes(node, folder, ServerProjectData.GetResultDrawingInfoList(folder.ID), false);
            UpdateChildNodeCount(node);
        }

        /// <summary>
        /// 列出提资目录收到的成果文件
        /// </summary>
        public void FetchUpdatePackageTransResultDTO(TreeNode node)
        {
            ProjectFolderDTO folder = node.Tag as ProjectFolderDTO;
            if (folder == null) return;
            // Received results are looked up by folder ID plus the folder's NodeType name as a
            // string.
            AddResultNodes(node, folder, ServerProjectData.GetFetchResultDrawingInfoList(folder.ID, folder.NodeType.ToString()), true);
            UpdateChildNodeCount(node);
        }

        private void AddResultNodes(TreeNode node, ProjectFolderDTO folder, List<ResultDrawingDTO> results, bool isFetch)
        {
            if (results == null) return;
            foreach (ResultDrawingDTO result in results)
            {
                // Overwrites the DTO's FilePath, e.g. StrDirPath "D:\Prj\01", Code "E-001", Suffix
                // "dwg" gives "D:\Prj\01\E-001.dwg".
                result.FilePath = folder.StrDirPath + "\\" + result.Code + "." + result.Suffix;
                // Fetch results are always built read-only.
                node.Nodes.Add(isFetch ? FetchAddResultTreeNode(result, true) : AddResultTreeNode(result, null));
            }
        }

        /// <summary>
        /// 成果节点：给定节点时更新它，否则新建（不加入树）
        /// </summary>
        public TreeNode AddResultTreeNode(ResultDrawingDTO result, TreeNode node)
        {
            // A given node is updated in place, keeping its position in the tree. The icon is 3
            // when MainFileID is null or empty, otherwise 4.
            if (node == null) node = new TreeNode();
            node.Text = result.Code + "." + result.Suffix;
            node.Tag = result;
            node.ImageIndex = node.SelectedImageIndex = string.IsNullOrEmpty(result.MainFileID) ? 3 : 4;
            return node;
        }

        /// <summary>
        /// 提资成果节点（只读时用只读图标）
        /// </summary>
        public TreeNode FetchAddResultTreeNode(ResultDrawingDTO result, bool isReadOnly)
        {
            TreeNode node = AddResultTreeNode(result, null);
            // The read-only icon replaces whichever of 3 or 4 the base method chose.
            if (isReadOnly) node.ImageIndex = node.SelectedImageIndex = 5;
            return node;
        }

        /// <summary>
        /// 目录节点名后标出其子项数
        /// </summary>
        public void UpdateChildNodeCount(TreeNode node)
        {
            // A non-folder node such as a result leaf passes the call up to the nearest folder
            // ancestor. Text is rebuilt from folder.Name each time, so repeated calls don't stack
            // suffixes: 3 children gives "Name(3)", 0 gives "Name".
            if (node == null) return;
            ProjectFolderDTO folder = node.Tag as ProjectFolderDTO;
            if (folder == null)
            {
                if (node.Parent != null) UpdateChildNodeCount(node.Parent);
                return;
            }
            node.Text = node.Nodes.Count == 0 ? folder.Name : folder.Name + "(" + node.Nodes.Count + ")";
        }

        #endregion

        #region 校审与消息

        /// <summary>
        /// 列出待办校审单
        /// </summary>
        public void UpdateAuditTree(List<AuditListInfoDTO> audits)
        {
            // Clears and rebuilds the whole tree, so it can be called again to refresh; a null
            // list leaves only the empty root.
            PrjAuditTree.Nodes.Clear();
            TreeNode root = PrjAuditTree.Nodes.Add("我的待办");
            if (audits != null)
            {
                foreach (AuditListInfoDTO audit in audits)
                {
                    TreeNode node = root.Nodes.Add(audit.AuditType.GetDescription() + " " + audit.ID);
                    node.Tag = audit;
                    // One server call per audit lists the drawings it covers.
                    foreach (ResultDrawingDTO drawing in ServerProjectData.GetAuditResultDrawings(audit.ID, audit.AuditType))
                    {
                        // 审阅用的本地副本：成果目录下 Audit\校审单\编码.后缀
                        if (string.IsNullOrEmpty(drawing.FilePath))
                            drawing.FilePath = GlobalData.g_strResultRootPath + "\\Audit\\" + audit.ID + "\\" + drawing.Code + "." + drawing.Suffix;
                        // Ties each drawing to the audit it was listed under.
                        drawing.FlowID = audit.ID;
                        node.Nodes.Add(AddResultTreeNode(drawing, null));
                    }
                }
            }
            root.Expand();
        }

        /// <summary>
        /// 重新列出全部消息
        /// </summary>
        public void InitMessageArea()
        {
            // Rebuilds from scratch on every call. Each message dictionary must hold a "Content"
            // key or the indexer throws, while a null value becomes an empty string.
            TLV_Messages.Items.Clear();
            TreeListViewItem root = new TreeListViewItem("消息");
            TLV_Messages.Items.Add(root);
            List<Dictionary<string, object>> messages = ServerProjectData.GetMessages(string.Empty);
            if (messages != null)
            {
                foreach (Dictionary<string, object> message in messages)
                    root.Items.Add(new TreeListViewItem(Convert.ToString(message["Content"])));
            }
            root.Expand();
        }

        #endregion
    }
}
