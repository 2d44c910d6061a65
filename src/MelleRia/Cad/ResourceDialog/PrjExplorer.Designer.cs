namespace MelleRia.Cad.ResourceDialog
{
    partial class PrjExplorer
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.panel_Top = new System.Windows.Forms.Panel();
            this.label_CurUser = new System.Windows.Forms.Label();
            this.ccb_Prj = new System.Windows.Forms.ComboBox();
            this.MainTabCtrl = new System.Windows.Forms.TabControl();
            this.tabPage_Design = new System.Windows.Forms.TabPage();
            this.tabPage_Audit = new System.Windows.Forms.TabPage();
            this.tabPage_Share = new System.Windows.Forms.TabPage();
            this.tabPage_Plot = new System.Windows.Forms.TabPage();
            this.tabPage_Message = new System.Windows.Forms.TabPage();
            this.splitContainer_Design = new System.Windows.Forms.SplitContainer();
            this.PrjDesignTree = new System.Windows.Forms.TreeView();
            this.SplitContainer_PreviewAndRef = new System.Windows.Forms.SplitContainer();
            this.tabControl_Lists = new System.Windows.Forms.TabControl();
            this.tabPage_AllFiles = new System.Windows.Forms.TabPage();
            this.tabPage_PersonFiles = new System.Windows.Forms.TabPage();
            this.tabPage_SpiltFiles = new System.Windows.Forms.TabPage();
            this.SpiltWorkFileList = new System.Windows.Forms.ListView();
            this.splitContainer_Preview = new System.Windows.Forms.SplitContainer();
            this.PicBox_DesignImage = new System.Windows.Forms.PictureBox();
            this.TLV_Refs = new System.Windows.Forms.TreeListView();
            this.splitContainer_Audit = new System.Windows.Forms.SplitContainer();
            this.TvAuditList = new System.Windows.Forms.TreeView();
            this.label_AuditTitle = new System.Windows.Forms.Label();
            this.TvAuditDrawing = new System.Windows.Forms.TreeView();
            this.panel_Share = new System.Windows.Forms.Panel();
            this.rbt_Share = new System.Windows.Forms.RadioButton();
            this.rbt_Archive = new System.Windows.Forms.RadioButton();
            this.tlv_ShareFiles = new System.Windows.Forms.TreeListView();
            this.TlvPlotArea = new System.Windows.Forms.TreeListView();
            this.TLV_Messages = new System.Windows.Forms.TreeListView();
            this.Timer_MessageLoop = new System.Windows.Forms.Timer(this.components);
            this.panel_Top.SuspendLayout();
            this.MainTabCtrl.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel_Top
            // 
            this.panel_Top.Controls.Add(this.ccb_Prj);
            this.panel_Top.Controls.Add(this.label_CurUser);
            this.panel_Top.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel_Top.Name = "panel_Top";
            this.panel_Top.Size = new System.Drawing.Size(400, 28);
            // 
            // label_CurUser
            // 
            this.label_CurUser.Dock = System.Windows.Forms.DockStyle.Left;
            this.label_CurUser.Name = "label_CurUser";
            this.label_CurUser.Size = new System.Drawing.Size(100, 28);
            this.label_CurUser.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ccb_Prj
            // 
            this.ccb_Prj.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ccb_Prj.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ccb_Prj.Name = "ccb_Prj";
            this.ccb_Prj.SelectionChangeCommitted += new System.EventHandler(this.ccb_Prj_SelectionChangeCommitted);
            // 
            // MainTabCtrl
            // 
            this.MainTabCtrl.Controls.Add(this.tabPage_Design);
            this.MainTabCtrl.Controls.Add(this.tabPage_Audit);
            this.MainTabCtrl.Controls.Add(this.tabPage_Share);
            this.MainTabCtrl.Controls.Add(this.tabPage_Plot);
            this.MainTabCtrl.Controls.Add(this.tabPage_Message);
            this.MainTabCtrl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MainTabCtrl.Name = "MainTabCtrl";
            this.MainTabCtrl.SelectedIndex = 0;
            // 
            // tabPage_Design
            // 
            this.tabPage_Design.Controls.Add(this.splitContainer_Design);
            this.tabPage_Design.Name = "tabPage_Design";
            this.tabPage_Design.Text = "设计区";
            // 
            // splitContainer_Design
            // 
            this.splitContainer_Design.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer_Design.Name = "splitContainer_Design";
            this.splitContainer_Design.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitContainer_Design.Panel1.Controls.Add(this.PrjDesignTree);
            this.splitContainer_Design.Panel2.Controls.Add(this.SplitContainer_PreviewAndRef);
            // 
            // PrjDesignTree
            // 
            this.PrjDesignTree.AllowDrop = true;
            this.PrjDesignTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PrjDesignTree.HideSelection = false;
            this.PrjDesignTree.Name = "PrjDesignTree";
            this.PrjDesignTree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.PrjDesignTree_AfterSelect);
            // 
            // SplitContainer_PreviewAndRef
            // 
            this.SplitContainer_PreviewAndRef.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SplitContainer_PreviewAndRef.Name = "SplitContainer_PreviewAndRef";
            this.SplitContainer_PreviewAndRef.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.SplitContainer_PreviewAndRef.Panel1.Controls.Add(this.tabControl_Lists);
            this.SplitContainer_PreviewAndRef.Panel2.Controls.Add(this.splitContainer_Preview);
            this.SplitContainer_PreviewAndRef.Panel2Collapsed = true;
            // 
            // tabControl_Lists
            // 
            this.tabControl_Lists.Controls.Add(this.tabPage_AllFiles);
            this.tabControl_Lists.Controls.Add(this.tabPage_PersonFiles);
            this.tabControl_Lists.Controls.Add(this.tabPage_SpiltFiles);
            this.tabControl_Lists.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl_Lists.Name = "tabControl_Lists";
            // 
            // tabPage_AllFiles
            // 
            this.tabPage_AllFiles.Controls.Add(this.DesignWorkFileList);
            this.tabPage_AllFiles.Name = "tabPage_AllFiles";
            this.tabPage_AllFiles.Text = "全部图纸";
            // 
            // tabPage_PersonFiles
            // 
            this.tabPage_PersonFiles.Controls.Add(this.PersonWorkFileList);
            this.tabPage_PersonFiles.Name = "tabPage_PersonFiles";
            this.tabPage_PersonFiles.Text = "个人图纸";
            // 
            // tabPage_SpiltFiles
            // 
            this.tabPage_SpiltFiles.Controls.Add(this.SpiltWorkFileList);
            this.tabPage_SpiltFiles.Name = "tabPage_SpiltFiles";
            this.tabPage_SpiltFiles.Text = "成品图纸";
            // 
            // SpiltWorkFileList
            // 
            this.SpiltWorkFileList.CheckBoxes = true;
            this.SpiltWorkFileList.Columns.Add("", 40);
            this.SpiltWorkFileList.Columns.Add("状态", 60);
            this.SpiltWorkFileList.Columns.Add("文件名", 160);
            this.SpiltWorkFileList.Columns.Add("设计人", 60);
            this.SpiltWorkFileList.Columns.Add("版本", 40);
            this.SpiltWorkFileList.Columns.Add("大小", 60);
            this.SpiltWorkFileList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SpiltWorkFileList.FullRowSelect = true;
            this.SpiltWorkFileList.HideSelection = false;
            this.SpiltWorkFileList.Name = "SpiltWorkFileList";
            this.SpiltWorkFileList.View = System.Windows.Forms.View.Details;
            // 
            // splitContainer_Preview
            // 
            this.splitContainer_Preview.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer_Preview.Name = "splitContainer_Preview";
            this.splitContainer_Preview.Panel1.Controls.Add(this.PicBox_DesignImage);
            this.splitContainer_Preview.Panel2.Controls.Add(this.TLV_Refs);
            // 
            // PicBox_DesignImage
            // 
            this.PicBox_DesignImage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PicBox_DesignImage.Name = "PicBox_DesignImage";
            this.PicBox_DesignImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            // 
            // TLV_Refs
            // 
            this.TLV_Refs.Columns.Add("图纸", 120);
            this.TLV_Refs.Columns.Add("分区", 60);
            this.TLV_Refs.Columns.Add("专业", 60);
            this.TLV_Refs.Columns.Add("版本", 40);
            this.TLV_Refs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TLV_Refs.Name = "TLV_Refs";
            // 
            // tabPage_Audit
            // 
            this.tabPage_Audit.Controls.Add(this.splitContainer_Audit);
            this.tabPage_Audit.Name = "tabPage_Audit";
            this.tabPage_Audit.Text = "校审区";
            // 
            // splitContainer_Audit
            // 
            this.splitContainer_Audit.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer_Audit.Name = "splitContainer_Audit";
            this.splitContainer_Audit.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitContainer_Audit.Panel1.Controls.Add(this.TvAuditList);
            this.splitContainer_Audit.Panel2.Controls.Add(this.TvAuditDrawing);
            this.splitContainer_Audit.Panel2.Controls.Add(this.label_AuditTitle);
            // 
            // TvAuditList
            // 
            this.TvAuditList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TvAuditList.HideSelection = false;
            this.TvAuditList.Name = "TvAuditList";
            // 
            // label_AuditTitle
            // 
            this.label_AuditTitle.Dock = System.Windows.Forms.DockStyle.Top;
            this.label_AuditTitle.Name = "label_AuditTitle";
            this.label_AuditTitle.Size = new System.Drawing.Size(400, 22);
            this.label_AuditTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // TvAuditDrawing
            // 
            this.TvAuditDrawing.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TvAuditDrawing.HideSelection = false;
            this.TvAuditDrawing.Name = "TvAuditDrawing";
            // 
            // tabPage_Share
            // 
            this.tabPage_Share.Controls.Add(this.tlv_ShareFiles);
            this.tabPage_Share.Controls.Add(this.panel_Share);
            this.tabPage_Share.Name = "tabPage_Share";
            this.tabPage_Share.Text = "资料共享";
            // 
            // panel_Share
            // 
            this.panel_Share.Controls.Add(this.rbt_Archive);
            this.panel_Share.Controls.Add(this.rbt_Share);
            this.panel_Share.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel_Share.Name = "panel_Share";
            this.panel_Share.Size = new System.Drawing.Size(400, 26);
            // 
            // rbt_Share
            // 
            this.rbt_Share.AutoSize = true;
            this.rbt_Share.Checked = true;
            this.rbt_Share.Location = new System.Drawing.Point(6, 4);
            this.rbt_Share.Name = "rbt_Share";
            this.rbt_Share.Text = "共享";
            // 
            // rbt_Archive
            // 
            this.rbt_Archive.AutoSize = true;
            this.rbt_Archive.Location = new System.Drawing.Point(80, 4);
            this.rbt_Archive.Name = "rbt_Archive";
            this.rbt_Archive.Text = "存档";
            // 
            // tlv_ShareFiles
            // 
            this.tlv_ShareFiles.Columns.Add("名称", 200);
            this.tlv_ShareFiles.Columns.Add("类型", 60);
            this.tlv_ShareFiles.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlv_ShareFiles.Name = "tlv_ShareFiles";
            // 
            // tabPage_Plot
            // 
            this.tabPage_Plot.Controls.Add(this.TlvPlotArea);
            this.tabPage_Plot.Name = "tabPage_Plot";
            this.tabPage_Plot.Text = "出图区";
            // 
            // TlvPlotArea
            // 
            this.TlvPlotArea.Columns.Add("名称", 200);
            this.TlvPlotArea.Columns.Add("状态", 60);
            this.TlvPlotArea.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TlvPlotArea.Name = "TlvPlotArea";
            // 
            // tabPage_Message
            // 
            this.tabPage_Message.Controls.Add(this.TLV_Messages);
            this.tabPage_Message.Name = "tabPage_Message";
            this.tabPage_Message.Text = "消息";
            // 
            // TLV_Messages
            // 
            this.TLV_Messages.Columns.Add("消息", 300);
            this.TLV_Messages.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TLV_Messages.Name = "TLV_Messages";
            // 
            // PrjExplorer
            // 
            this.Controls.Add(this.MainTabCtrl);
            this.Controls.Add(this.panel_Top);
            this.Name = "PrjExplorer";
            this.Size = new System.Drawing.Size(400, 700);
            this.panel_Top.ResumeLayout(false);
            this.MainTabCtrl.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Panel panel_Top;
        public System.Windows.Forms.Label label_CurUser;
        public System.Windows.Forms.ComboBox ccb_Prj;
        public System.Windows.Forms.TabControl MainTabCtrl;
        private System.Windows.Forms.TabPage tabPage_Design;
        private System.Windows.Forms.TabPage tabPage_Audit;
        private System.Windows.Forms.TabPage tabPage_Share;
        private System.Windows.Forms.TabPage tabPage_Plot;
        private System.Windows.Forms.TabPage tabPage_Message;
        private System.Windows.Forms.SplitContainer splitContainer_Design;
        public System.Windows.Forms.TreeView PrjDesignTree;
        public System.Windows.Forms.SplitContainer SplitContainer_PreviewAndRef;
        private System.Windows.Forms.TabControl tabControl_Lists;
        private System.Windows.Forms.TabPage tabPage_AllFiles;
        private System.Windows.Forms.TabPage tabPage_PersonFiles;
        private System.Windows.Forms.TabPage tabPage_SpiltFiles;
        public System.Windows.Forms.ListView SpiltWorkFileList;
        private System.Windows.Forms.SplitContainer splitContainer_Preview;
        public System.Windows.Forms.PictureBox PicBox_DesignImage;
        public System.Windows.Forms.TreeListView TLV_Refs;
        private System.Windows.Forms.SplitContainer splitContainer_Audit;
        public System.Windows.Forms.TreeView TvAuditList;
        private System.Windows.Forms.Label label_AuditTitle;
        public System.Windows.Forms.TreeView TvAuditDrawing;
        private System.Windows.Forms.Panel panel_Share;
        public System.Windows.Forms.RadioButton rbt_Share;
        private System.Windows.Forms.RadioButton rbt_Archive;
        public System.Windows.Forms.TreeListView tlv_ShareFiles;
        public System.Windows.Forms.TreeListView TlvPlotArea;
        public System.Windows.Forms.TreeListView TLV_Messages;
        public System.Windows.Forms.Timer Timer_MessageLoop;
    }
}
