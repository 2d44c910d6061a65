/*
 * Loads a project browsing panel from server calls: the user's focus projects into ccb_Prj, the
 * chosen project's folder tree, drawing lists for the selected folder, to-do audits, share
 * batches, plot records and messages. LoadProject rebuilds the tree, fills CacheTool with folders
 * and attended majors, and sets CurPrjID, which UpdateShareArea and MajorNodeToExpand read
 * afterwards. Selecting a tree node runs UpdateListView, which uses GetCurBranchTypes on the node
 * to choose between result drawings and design drawings from LoadDrawings. Each Update method
 * clears its control before refilling, so any of them can be called again to refresh.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using MelleRia.Cad.Common;
using MelleRia.Cad.DataInteraction;
using MelleRia.Common.Base.DTO;
using MelleRia.Common.Base.Tools;

namespace MelleRia.Cad.ResourceDialog
{
    /// <summary>
    /// 协同设计面板（建筑）：项目设计树、图纸列表、校审区、资料共享、出图区与消息区。
    /// 右键菜单与各控件的事件处理由插件挂接，本控件只负责装载数据
    /// </summary>
    public partial class PrjExplorer : PrjExploreWindow
    {
        /// <summary>拖放时高亮的节点及其原颜色，选中后改名的节点</summary>
        public static TreeNode lastNode;
        public static Color color;
        public static TreeNode lastSelectNode;

        /// <summary>
        /// Root of TvAuditList made by UpdateLvAudit; it is replaced on every rebuild, and
        /// IsAuditToDo compares against it by reference.
        /// </summary>
        private TreeNode m_ToDoNode;

        public PrjExplorer()
        {
            // The base constructor has already created DesignWorkFileList, PersonWorkFileList and
            // their image list, so this InitializeComponent only places those lists into tab
            // pages, and the split list below can share that image list.
            InitializeComponent();
            PrjDesignTree.ImageList = ImageLibrary.BlankImageList(8);
            // Sharing the base image list keeps ImageIndex values, such as those set in
            // UpdateListView, consistent across all three file lists.
            SpiltWorkFileList.SmallImageList = DesignWorkFileList.SmallImageList;
            TvAuditDrawing.ImageList = ImageLibrary.BlankImageList(12);
            TlvPlotArea.SmallImageList = ImageLibrary.BlankImageList(2);
            InitFocusProject();
            InitTitle();
            // GlobalData.CurUserDTO must already be set when the panel is built, since its ID
            // selects the to-do audits here and LoadProject also reads it.
            UpdateLvAudit(ServerProjectData.GetMyToDoAudits(GlobalData.CurUserDTO.ID));
            UpdateAllMessageArea();
            UpdatePlotArea();
            // Handlers are attached only after the initial loads. Flipping rbt_Share in either
            // direction re-lists the share area, and rbt_Archive is the only other button in its
            // panel, so each choice triggers one refresh.
            MainTabCtrl.SelectedIndexChanged += MainTabCtrl_SelectedIndexChanged;
            rbt_Share.CheckedChanged += (sender, e) => UpdateShareArea();
        }

        /// <summary>资料共享与出图区在切换到其页时重新列出</summary>
        private void MainTabCtrl_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Only the share and plot tabs reload on selection; the design, audit and message tabs
            // keep whatever was last loaded.
            if (MainTabCtrl.SelectedTab == tabPage_Share) UpdateShareArea();
            if (MainTabCtrl.SelectedTab == tabPage_Plot) UpdatePlotArea();
        }

        #region 右键菜单

        /// <summary>
        /// Each menu property reads and writes the inner control's ContextMenuStrip directly, so
        /// assigning null removes that control's menu.
        /// </summary>
        public ContextMenuStrip TreeContextMenu { get { return PrjDesignTree.ContextMenuStrip; } set { PrjDesignTree.ContextMenuStrip = value; } }
        public ContextMenuStrip DesignListContextMenu { get { return DesignWorkFileList.ContextMenuStrip; } set { DesignWorkFileList.ContextMenuStrip = value; } }
        public ContextMenuStrip PersonListContextMenu { get { return PersonWorkFileList.ContextMenuStrip; } set { PersonWorkFileList.ContextMenuStrip = value; } }
        public ContextMenuStrip SpiltListContextMenu { get { return SpiltWorkFileList.ContextMenuStrip; } set { SpiltWorkFileList.ContextMenuStrip = value; } }
        public ContextMenuStrip AuditListContextMenu { get { return TvAuditList.ContextMenuStrip; } set { TvAuditList.ContextMenuStrip = value; } }
        public ContextMenuStrip AuditDrawingContextMenu { get { return TvAuditDrawing.ContextMenuStrip; } set { TvAuditDrawing.ContextMenuStrip = value; } }
        public ContextMenuStrip ShareAreaContextMenu { get { return tlv_ShareFiles.ContextMenuStrip; } set { tlv_ShareFiles.ContextMenuStrip = value; } }
        public ContextMenuStrip PlotAreaContextMenu { get { return TlvPlotArea.ContextMenuStrip; } set { TlvPlotArea.ContextMenuStrip = value; } }
        public ContextMenuStrip MessageListContextMenu { get { return TLV_Messages.ContextMenuStrip; } set { TLV_Messages.ContextMenuStrip = value; } }

        #endregion

        #region 项目与设计树

        /// <summary>当前项目ID</summary>
        public string CurPrjID { get; private set; }

        /// <summary>当前项目只有一个专业（设计分区下只有一个专业节点）</summary>
        public bool IsProjectOneMajor { get; private set; }

        /// <summary>
        /// 装载用户关注的项目：最后设为关注的为当前项目，建立其设计树
        /// </summary>
        public void InitFocusProject()
        {
            // A null server result is treated as no projects. DataSource is cleared before
            // DisplayMember changes and rebinding, so the combo box reloads from the new list. The
            // last focus project becomes current: with three projects list[2] is loaded, and with
            // none LoadProject(null) leaves the panel empty.
            List<ProjectInfoDTO> projects = ServerProjectData.GetUserFocusProjectInfo();
            ArrayList list = new ArrayList();
            if (projects != null) list.AddRange(projects);
            ccb_Prj.DataSource = null;
            ccb_Prj.DisplayMember = "Name";
            ccb_Prj.DataSource = list;
            LoadProject(list.Count > 0 ? (ProjectInfoDTO)list[list.Count - 1] : null);
        }

        private void ccb_Prj_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // Reselecting the current project does nothing; otherwise the project is loaded only
            // when the server accepts it as the new focus project.
            ProjectInfoDTO project = ccb_Prj.SelectedItem as ProjectInfoDTO;
            if (project == null || project.ID == CurPrjID) return;
            if (ServerProjectData.SetUserFocusProjectToUri(project.ID)) LoadProject(project);
        }

        private void LoadProject(ProjectInfoDTO project)
        {
            // Everything from the previous project is cleared first. CurPrjID is set before
            // UpdateShareArea because that method reads it, so for a null project the share list
            // stays empty and IsProjectOneMajor stays false.
            PrjDesignTree.Nodes.Clear();
            ClearLists();
            CurPrjID = project == null ? null : project.ID;
            IsProjectOneMajor = false;
            UpdateShareArea();
            if (project == null) return;
            // Selects the project in the combo box so the box matches when the load comes from
            // InitFocusProject.
            ccb_Prj.SelectedItem = project;
            CacheTool.ProjectAdd(project);
            List<ProjectFolderDTO> folders = ServerProjectData.GetSubProjectInfoList(project.ID);
            // With no folder list the tree stays empty and no majors are counted.
            if (folders == null) return;
            foreach (ProjectFolderDTO folder in folders)
            {
                // A folder is a root when its ParentID matches no folder in the list;
                // AddFolderNodes then hangs its descendants beneath it. Example: A, whose parent X
                // is absent from the list, and B, whose parent is A, give one root A holding B.
                if (folders.Exists(f => f.ID == folder.ParentID)) continue;
                PrjDesignTree.Nodes.Add(AddFolderNodes(NewFolderNode(folder), folders));
            }
            // 缓存各目录；设计分区下的专业节点（Major）：计数，并记下当前用户参与的专业
            int designMajors = 0;
            // Cleared so that majors attended in a previously loaded project do not remain.
            CacheTool.m_UserAttendMajor.Clear();
            // AllNodes visits parents before children, so every folder is cached with the branch
            // type of its nearest BranchInfoDTO ancestor, or BranchTypes.MelleRia when there is
            // none.
            foreach (TreeNode node in AllNodes(PrjDesignTree.Nodes))
            {
                CacheTool.FolderAdd(node.Tag as ProjectFolderDTO, GetCurBranchTypes(node));
                BranchInfoDTO major = node.Tag as BranchInfoDTO;
                // Only Major nodes in the Design branch are counted, and each one costs a server
                // call to check whether the current user belongs to it.
                if (major == null || major.NodeType != NodeTypes.Major || major.BranchType != BranchTypes.Design) continue;
                designMajors++;
                if (ServerProjectData.GetUsersInMajor(project.ID, major.Code).Exists(m => m.ID == GlobalData.CurUserDTO.ID))
                    CacheTool.m_UserAttendMajor.Add(major);
            }
            // True only for exactly one design major; zero majors, or two or more, give false.
            IsProjectOneMajor = designMajors == 1;
            // Only the first root is expanded; deeper levels stay collapsed.
            if (PrjDesignTree.Nodes.Count > 0) PrjDesignTree.Nodes[0].Expand();
        }

        private static TreeNode NewFolderNode(ProjectFolderDTO folder)
        {
            TreeNode node = new TreeNode(folder.Name);
            node.Tag = folder;
            return node;
        }

        /// <summary>
        /// 在节点下按父ID加入其全部子目录
        /// </summary>
        private static TreeNode AddFolderNodes(TreeNode node, List<ProjectFolderDTO> folders)
        {
            // Builds depth-first by scanning the whole list for the children of each node. The
            // child.ID != id test stops a folder that names itself as parent from being added
            // under itself without end. The node's Tag must be a ProjectFolderDTO, because its ID
            // is read here.
            string id = (node.Tag as ProjectFolderDTO).ID;
            foreach (ProjectFolderDTO child in folders)
            {
                if (child.ParentID == id && child.ID != id) node.Nodes.Add(AddFolderNodes(NewFolderNode(child), folders));
            }
            return node;
        }

        /// <summary>
        /// Lazy pre-order walk: each node is yielded before its children, and siblings come in
        /// their collection order.
        /// </summary>
        private static IEnumerable<TreeNode> AllNodes(TreeNodeCollection nodes)
        {
            foreach (TreeNode node in nodes)
            {
                yield return node;
                foreach (TreeNode child in AllNodes(node.Nodes)) yield return child;
            }
        }

        /// <summary>
        /// 节点所在的数据分区：自节点向上第一个专业节点（BranchInfoDTO）的分区
        /// </summary>
        public static BranchTypes GetCurBranchTypes(TreeNode node)
        {
            // Starts with the node itself, so a major node returns its own branch type. A folder
            // under a Design major returns BranchTypes.Design, and a node with no BranchInfoDTO on
            // its path returns BranchTypes.MelleRia.
            for (TreeNode n = node; n != null; n = n.Parent)
            {
                BranchInfoDTO branch = n.Tag as BranchInfoDTO;
                if (branch != null) return branch.BranchType;
            }
            return BranchTypes.MelleRia;
        }

        /// <summary>
        /// 重新装载专业节点下的目录，并缓存这些目录
        /// </summary>
        public void MajorNodeToExpand(TreeNode majorNode, BranchTypes branchType)
        {
            // Fetches every folder of CurPrjID again and rebuilds only the descendants of the
            // major node, matched by parent ID. A null folder list leaves the existing children in
            // place. The branch type passed in is used for caching instead of being worked out
            // from the tree.
            if (majorNode == null) return;
            List<ProjectFolderDTO> folders = ServerProjectData.GetSubProjectInfoList(CurPrjID);
            if (folders == null) return;
            majorNode.Nodes.Clear();
            AddFolderNodes(majorNode, folders);
            foreach (TreeNode node in AllNodes(majorNode.Nodes))
                CacheTool.FolderAdd(node.Tag as ProjectFolderDTO, branchType);
        }

        /// <summary>
        /// 缓存专业下各目录的图纸
        /// </summary>
        public void AddCacheDrawingsInMajor(ProjectFolderDTO majorDTO, BranchTypes branchType)
        {
            // The major is found by folder ID anywhere in the tree, taking the first match in
            // pre-order, and an ID not in the tree does nothing. Only its descendants are loaded,
            // not the major node itself, and each one costs a server call through LoadDrawings.
            TreeNode majorNode = FindNode(PrjDesignTree.Nodes, majorDTO.ID);
            if (majorNode == null) return;
            foreach (TreeNode node in AllNodes(majorNode.Nodes))
                LoadDrawings(node.Tag as ProjectFolderDTO, branchType);
        }

        private static TreeNode FindNode(TreeNodeCollection nodes, string id)
        {
            foreach (TreeNode node in AllNodes(nodes))
            {
                ProjectFolderDTO folder = node.Tag as ProjectFolderDTO;
                if (folder != null && folder.ID == id) return node;
            }
            return null;
        }

        /// <summary>
        /// 目录下的图纸（全部版本）
        /// </summary>
        public List<DrawingInfoDTO> GetCoFolderDrawings(string folderID, BranchTypes branchType)
        {
            // Returns the server list for the folder, which may be null; LoadDrawings treats null
            // as no drawings.
            return ServerProjectData.GetDesignDrawingInfoList(folderID);
        }

        /// <summary>
        /// 取目录的图纸，设好本地路径并缓存；返回当前版本
        /// </summary>
        private List<DrawingInfoDTO> LoadDrawings(ProjectFolderDTO folder, BranchTypes branchType)
        {
            // A null server result returns an empty list and leaves that folder's existing cache
            // untouched, since the cache is cleared only after a list has arrived.
            List<DrawingInfoDTO> current = new List<DrawingInfoDTO>();
            List<DrawingInfoDTO> drawings = GetCoFolderDrawings(folder.ID, branchType);
            if (drawings == null) return current;
            CacheTool.DrawingClear(folder.ID, branchType);
            foreach (DrawingInfoDTO drawing in drawings)
            {
                // A drawing whose ID differs from its VersionID is a non-current version and gets
                // its version in the file name: drawing plan at version 3 in folder path P becomes
                // P\plan_3.dwg, while the current one becomes P\plan.dwg and is the only kind
                // returned. All versions are cached.
                if (drawing.ID != drawing.VersionID)
                    drawing.FilePath = folder.StrDirPath + "\\" + drawing.Name + "_" + drawing.Version + ".dwg";
                else
                {
                    drawing.FilePath = folder.StrDirPath + "\\" + drawing.Name + ".dwg";
                    current.Add(drawing);
                }
                CacheTool.DrawingAdd(drawing);
            }
            return current;
        }

        /// <summary>
        /// 目录及其全部子目录的ID，以逗号接在 ids 后
        /// </summary>
        public void GetAllSubNodeID(TreeNode node, ref string ids)
        {
            // Appends descendants only, not the node itself, in pre-order with a comma after each,
            // so a node with children B (which holds C) and D adds "B,C,D,". Nodes without a
            // ProjectFolderDTO tag add nothing, but their children are still searched.
            foreach (TreeNode child in node.Nodes)
            {
                ProjectFolderDTO folder = child.Tag as ProjectFolderDTO;
                if (folder != null) ids += folder.ID + ",";
                GetAllSubNodeID(child, ref ids);
            }
        }

        #endregion

        #region 图纸列表

        private void PrjDesignTree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            UpdateListView(e.Node);
        }

        private void ClearLists()
        {
            DesignWorkFileList.Items.Clear();
            PersonWorkFileList.Items.Clear();
            SpiltWorkFileList.Items.Clear();
        }

        /// <summary>
        /// 按所选目录刷新图纸列表：成品分区列成品，其它分区列设计图纸（本人设计的也列入个人列表）
        /// </summary>
        public void UpdateListView(TreeNode node)
        {
            // Painting is suspended on all three lists, and EndUpdate sits in finally so that
            // every early return still resumes it.
            DesignWorkFileList.BeginUpdate();
            PersonWorkFileList.BeginUpdate();
            SpiltWorkFileList.BeginUpdate();
            try
            {
                // The lists are cleared first, so selecting a node without a ProjectFolderDTO tag
                // leaves all three empty.
                ClearLists();
                ProjectFolderDTO folder = node == null ? null : node.Tag as ProjectFolderDTO;
                if (folder == null) return;
                BranchTypes branchType = GetCurBranchTypes(node);
                // In the Result branch only SpiltWorkFileList is filled, and each result's local
                // path is the folder path plus Code.Suffix; the design and personal lists stay
                // empty.
                if (branchType == BranchTypes.Result)
                {
                    List<ResultDrawingDTO> results = ServerProjectData.GetResultDrawingInfoList(folder.ID);
                    if (results == null) return;
                    foreach (ResultDrawingDTO result in results)
                    {
                        result.FilePath = folder.StrDirPath + "\\" + result.Code + "." + result.Suffix;
                        CacheTool.ResultAdd(result);
                        ListViewItem item = SpiltWorkFileList.Items.Add("");
                        item.Tag = result;
                        item.ImageIndex = 12;
                        item.SubItems.Add(result.State.ToString());
                        item.SubItems.Add(result.Code + "." + result.Suffix);
                        item.SubItems.Add(result.Designer);
                        item.SubItems.Add(result.Version);
                        item.SubItems.Add(FileSizeToKBOrMB(result.FileLength));
                    }
                    return;
                }
                // Only current versions are listed. A drawing whose Designer equals the user's
                // UserName exactly appears in both lists, so the personal list is always a subset
                // of the design list.
                string userName = GlobalData.CurUserDTO.UserName;
                foreach (DrawingInfoDTO drawing in LoadDrawings(folder, branchType))
                {
                    AddDrawingItem(DesignWorkFileList, drawing);
                    if (drawing.Designer == userName) AddDrawingItem(PersonWorkFileList, drawing);
                }
            }
            finally
            {
                DesignWorkFileList.EndUpdate();
                PersonWorkFileList.EndUpdate();
                SpiltWorkFileList.EndUpdate();
            }
        }

        private void AddDrawingItem(ListView list, DrawingInfoDTO drawing)
        {
            // Sub-items follow the designer's column order: check, status, file name, designer,
            // version, size, update date, creator, create date. A drawing with an empty FileID
            // gets image index 1 and blank version and size cells; otherwise it gets index 12.
            ListViewItem item = list.Items.Add("");
            item.Tag = drawing;
            item.ImageIndex = string.IsNullOrEmpty(drawing.FileID) ? 1 : 12;
            item.SubItems.Add(" ");
            item.SubItems.Add(drawing.Name + "." + drawing.FileType);
            item.SubItems.Add(drawing.Designer);
            item.SubItems.Add(string.IsNullOrEmpty(drawing.FileID) ? "" : drawing.Version.ToString());
            item.SubItems.Add(string.IsNullOrEmpty(drawing.FileID) ? "" : FileSizeToKBOrMB(drawing.Size));
            item.SubItems.Add(drawing.UpdateTime.ToShortDateString());
            item.SubItems.Add(drawing.Creator);
            item.SubItems.Add(drawing.CreateDate.ToShortDateString());
        }

        /// <summary>
        /// 文件大小（字节）显示为 KB 或 MB
        /// </summary>
        public string FileSizeToKBOrMB(long size)
        {
            // Uses 1,048,576 bytes as the MB threshold and two decimals: 512 gives "0.50KB", 1536
            // gives "1.50KB" and 3,145,728 gives "3.00MB". The decimal separator follows the
            // current culture.
            if (size >= 1024 * 1024) return (size / 1024.0 / 1024.0).ToString("0.00") + "MB";
            return (size / 1024.0).ToString("0.00") + "KB";
        }

        /// <summary>
        /// 切换到设计区
        /// </summary>
        public void SetTabPageDesignArea()
        {
            // Selecting this tab raises SelectedIndexChanged, but the handler reloads nothing for
            // the design tab.
            MainTabCtrl.SelectedTab = tabPage_Design;
        }

        #endregion

        #region 校审区

        /// <summary>所选校审单属于待办</summary>
        public bool IsAuditToDo
        {
            get
            {
                // Climbs to the root of the selected node. The result is true for the to-do root
                // itself or anything beneath it, and false when nothing is selected.
                TreeNode node = TvAuditList.SelectedNode;
                while (node != null && node.Parent != null) node = node.Parent;
                return node != null && node == m_ToDoNode;
            }
        }

        /// <summary>
        /// 列出待办校审单
        /// </summary>
        public void UpdateLvAudit(List<AuditListInfoDTO> audits)
        {
            // Both trees and the title are reset, so the drawings of a previously opened audit
            // disappear along with the list. The to-do root is always created, even for a null or
            // empty list.
            TvAuditList.Nodes.Clear();
            TvAuditDrawing.Nodes.Clear();
            InitTitle();
            m_ToDoNode = TvAuditList.Nodes.Add("我的待办");
            if (audits != null)
            {
                foreach (AuditListInfoDTO audit in audits)
                {
                    // The node text is the audit type description, a space and the audit ID, and
                    // the audit itself is kept in Tag for later lookup.
                    TreeNode node = m_ToDoNode.Nodes.Add(audit.AuditType.GetDescription() + " " + audit.ID);
                    node.Tag = audit;
                }
            }
            m_ToDoNode.Expand();
        }

        /// <summary>
        /// 列出校审单的图纸
        /// </summary>
        public void UpdateAuditDrawings(AuditListInfoDTO audit, List<ResultDrawingDTO> drawings)
        {
            // The drawings list must not be null, since it is enumerated directly. Paths already
            // set are kept, and only empty ones get the audit path, which is relative rather than
            // rooted.
            TvAuditDrawing.Nodes.Clear();
            label_AuditTitle.Text = audit.AuditType.GetDescription() + " " + audit.ID;
            foreach (ResultDrawingDTO drawing in drawings)
            {
                // 审阅用的本地副本：成果目录下 Audit\校审单\编码.后缀
                if (string.IsNullOrEmpty(drawing.FilePath))
                    drawing.FilePath = "Audit\\" + audit.ID + "\\" + drawing.Code + "." + drawing.Suffix;
                TreeNode node = TvAuditDrawing.Nodes.Add(drawing.Code + "." + drawing.Suffix);
                node.Tag = drawing;
            }
        }

        /// <summary>
        /// 校审图纸区标题复位
        /// </summary>
        public void InitTitle()
        {
            label_AuditTitle.Text = "校审图纸";
        }

        #endregion

        #region 资料共享

        /// <summary>
        /// 列出当前项目的共享资料：“共享”为提出资料（共享）的批次，“存档”为提资的批次。
        /// 每批一个展开的节点，本地目录为协同设计目录下 共享区\批次时间，其下为该批的文件
        /// </summary>
        public void UpdateShareArea()
        {
            // With no current project the list is left empty. The checked radio button selects the
            // source type passed to the server.
            tlv_ShareFiles.Items.Clear();
            if (CurPrjID == null) return;
            List<ShareInfoDTO> shares = ServerProjectData.GetShareInfoList(CurPrjID, rbt_Share.Checked ? ShareInfoSourceType.共享区 : ShareInfoSourceType.提资区);
            if (shares == null) return;
            // Only top-level items are registered by ID, so nesting is one level deep. An item
            // whose parent is absent, or comes later in the list, is placed at top level with its
            // own local directory.
            Dictionary<string, TreeListViewItem> nodes = new Dictionary<string, TreeListViewItem>();
            foreach (ShareInfoDTO share in shares)
            {
                // File entries display Name.Suffix; other types show the name alone.
                TreeListViewItem item = new TreeListViewItem(share.Type == "文件" ? share.Name + "." + share.Suffix : share.Name);
                item.SubItems.Add(share.Type);
                item.Tag = share;
                TreeListViewItem node;
                if (share.ParentID != null && nodes.TryGetValue(share.ParentID, out node))
                {
                    // A child's DirPath is its parent's path plus a trailing backslash, with no
                    // file name appended.
                    share.DirPath = (node.Tag as ShareInfoDTO).DirPath + "\\";
                    node.Items.Add(item);
                }
                else
                {
                    share.DirPath = FunctionTools.GetSellaNixLocalPath("共享区\\" + share.Code);
                    nodes[share.ID] = tlv_ShareFiles.Items.Add(item);
                }
            }
            // Every top-level batch is expanded after all children have been added.
            foreach (TreeListViewItem node in nodes.Values) node.Expand();
        }

        #endregion

        #region 出图区

        /// <summary>
        /// 列出当前用户的打印记录，按出图类型（过程图、成品图）分组并展开（首节点图标 1 为展开，0 为合并）
        /// </summary>
        public void UpdatePlotArea()
        {
            // Records are grouped by PlotType, with a null type going into the empty-string group;
            // groups appear in the order their first record arrives.
            TlvPlotArea.Items.Clear();
            List<PlotInfoDTO> plots = ServerProjectData.GetPlotInfoList();
            if (plots == null) return;
            Dictionary<string, TreeListViewItem> groups = new Dictionary<string, TreeListViewItem>();
            foreach (PlotInfoDTO plot in plots)
            {
                string type = plot.PlotType ?? string.Empty;
                TreeListViewItem group;
                if (!groups.TryGetValue(type, out group))
                    groups[type] = group = TlvPlotArea.Items.Add(new TreeListViewItem(type, 1));
                // The item text is Code, a space, Name and the lower-cased PlotFlieType, so a null
                // type leaves the text ending in a dot. The status column reads 未生成 when FileID is
                // empty and 已生成 otherwise.
                TreeListViewItem item = new TreeListViewItem(plot.Code + " " + plot.Name + "." + (plot.PlotFlieType ?? string.Empty).ToLower());
                item.SubItems.Add(string.IsNullOrEmpty(plot.FileID) ? "未生成" : "已生成");
                item.Tag = plot;
                group.Items.Add(item);
            }
            foreach (TreeListViewItem group in groups.Values) group.Expand();
        }

        #endregion

        #region 消息区

        /// <summary>
        /// 重新列出全部消息
        /// </summary>
        public void UpdateAllMessageArea()
        {
            // Rebuilds the list with a single root, so all messages always hang under one group.
            TLV_Messages.Items.Clear();
            TreeListViewItem root = new TreeListViewItem("消息");
            TLV_Messages.Items.Add(root);
            UpdateMessageNode(root);
        }

        /// <summary>
        /// 刷新一个消息分组
        /// </summary>
        public void UpdateMessageNode(TreeListViewItem node)
        {
            // Children are cleared before fetching, so a null server result leaves the group
            // empty. Every message dictionary must contain a Content key, and a null content
            // converts to an empty string.
            node.Items.Clear();
            List<Dictionary<string, object>> messages = ServerProjectData.GetMessages(string.Empty);
            if (messages != null)
            {
                foreach (Dictionary<string, object> message in messages)
                    node.Items.Add(new TreeListViewItem(Convert.ToString(message["Content"])));
            }
            node.Expand();
        }

        #endregion
    }
}
