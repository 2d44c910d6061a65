namespace MelleRia.Cad.ResourceDialog
{
    partial class PrjExplorerElectricity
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
            this.label_CurUser = new System.Windows.Forms.Label();
            this.tabControl_Main = new System.Windows.Forms.TabControl();
            this.tabPage_Design = new System.Windows.Forms.TabPage();
            this.tabPage_Fetch = new System.Windows.Forms.TabPage();
            this.tabPage_Audit = new System.Windows.Forms.TabPage();
            this.tabPage_Plot = new System.Windows.Forms.TabPage();
            this.tabPage_Message = new System.Windows.Forms.TabPage();
            this.PrjDesignTree = new System.Windows.Forms.TreeView();
            this.PrjFetchTree = new System.Windows.Forms.TreeView();
            this.PrjAuditTree = new System.Windows.Forms.TreeView();
            this.PlotWorkFileList = new System.Windows.Forms.ListView();
            this.TLV_Messages = new System.Windows.Forms.TreeListView();
            this.Timer_MessageLoop = new System.Windows.Forms.Timer(this.components);
            this.tabControl_Main.SuspendLayout();
            this.SuspendLayout();
            // 
            // label_CurUser
            // 
            this.label_CurUser.Dock = System.Windows.Forms.DockStyle.Top;
            this.label_CurUser.Name = "label_CurUser";
            this.label_CurUser.Size = new System.Drawing.Size(400, 24);
            this.label_CurUser.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tabControl_Main
            // 
            this.tabControl_Main.Controls.Add(this.tabPage_Design);
            this.tabControl_Main.Controls.Add(this.tabPage_Fetch);
            this.tabControl_Main.Controls.Add(this.tabPage_Audit);
            this.tabControl_Main.Controls.Add(this.tabPage_Plot);
            this.tabControl_Main.Controls.Add(this.tabPage_Message);
            this.tabControl_Main.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl_Main.Name = "tabControl_Main";
            // 
            // tabPage_Design
            // 
            this.tabPage_Design.Controls.Add(this.PrjDesignTree);
            this.tabPage_Design.Name = "tabPage_Design";
            this.tabPage_Design.Text = "设计区";
            // 
            // tabPage_Fetch
            // 
            this.tabPage_Fetch.Controls.Add(this.PrjFetchTree);
            this.tabPage_Fetch.Name = "tabPage_Fetch";
            this.tabPage_Fetch.Text = "提资区";
            // 
            // tabPage_Audit
            // 
            this.tabPage_Audit.Controls.Add(this.PrjAuditTree);
            this.tabPage_Audit.Name = "tabPage_Audit";
            this.tabPage_Audit.Text = "校审区";
            // 
            // tabPage_Plot
            // 
            this.tabPage_Plot.Controls.Add(this.PlotWorkFileList);
            this.tabPage_Plot.Name = "tabPage_Plot";
            this.tabPage_Plot.Text = "出图区";
            // 
            // tabPage_Message
            // 
            this.tabPage_Message.Controls.Add(this.TLV_Messages);
            this.tabPage_Message.Name = "tabPage_Message";
            this.tabPage_Message.Text = "消息";
            // 
            // PrjDesignTree
            // 
            this.PrjDesignTree.CheckBoxes = true;
            this.PrjDesignTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PrjDesignTree.HideSelection = false;
            this.PrjDesignTree.Name = "PrjDesignTree";
            // 
            // PrjFetchTree
            // 
            this.PrjFetchTree.CheckBoxes = true;
            this.PrjFetchTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PrjFetchTree.HideSelection = false;
            this.PrjFetchTree.Name = "PrjFetchTree";
            // 
            // PrjAuditTree
            // 
            this.PrjAuditTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PrjAuditTree.HideSelection = false;
            this.PrjAuditTree.Name = "PrjAuditTree";
            // 
            // PlotWorkFileList
            // 
            this.PlotWorkFileList.Columns.Add("文件名", 200);
            this.PlotWorkFileList.Columns.Add("状态", 60);
            this.PlotWorkFileList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PlotWorkFileList.FullRowSelect = true;
            this.PlotWorkFileList.Name = "PlotWorkFileList";
            this.PlotWorkFileList.View = System.Windows.Forms.View.Details;
            // 
            // TLV_Messages
            // 
            this.TLV_Messages.Columns.Add("消息", 300);
            this.TLV_Messages.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TLV_Messages.Name = "TLV_Messages";
            // 
            // PrjExplorerElectricity
            // 
            this.Controls.Add(this.tabControl_Main);
            this.Controls.Add(this.label_CurUser);
            this.Name = "PrjExplorerElectricity";
            this.Size = new System.Drawing.Size(400, 700);
            this.tabControl_Main.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        public System.Windows.Forms.Label label_CurUser;
        private System.Windows.Forms.TabControl tabControl_Main;
        private System.Windows.Forms.TabPage tabPage_Design;
        private System.Windows.Forms.TabPage tabPage_Fetch;
        private System.Windows.Forms.TabPage tabPage_Audit;
        private System.Windows.Forms.TabPage tabPage_Plot;
        private System.Windows.Forms.TabPage tabPage_Message;
        public System.Windows.Forms.TreeView PrjDesignTree;
        public System.Windows.Forms.TreeView PrjFetchTree;
        public System.Windows.Forms.TreeView PrjAuditTree;
        public System.Windows.Forms.ListView PlotWorkFileList;
        public System.Windows.Forms.TreeListView TLV_Messages;
        public System.Windows.Forms.Timer Timer_MessageLoop;
    }
}
