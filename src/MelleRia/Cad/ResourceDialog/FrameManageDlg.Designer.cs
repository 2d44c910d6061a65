namespace MelleRia.Cad.ResourceDialog
{
    partial class FrameManageDlg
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

        #region Windows 窗体设计器生成的代码

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.label1 = new System.Windows.Forms.Label();
            this.lv_FrameType = new System.Windows.Forms.ListView();
            this.label2 = new System.Windows.Forms.Label();
            this.lv_FrameName = new System.Windows.Forms.ListView();
            this.contextMenuStrip_Frame = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mi_FrameAdd = new System.Windows.Forms.ToolStripMenuItem();
            this.mi_FrameDel = new System.Windows.Forms.ToolStripMenuItem();
            this.mi_ModifyConfig = new System.Windows.Forms.ToolStripMenuItem();
            this.mi_DownToLocal = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip_Name = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mi_NameAdd = new System.Windows.Forms.ToolStripMenuItem();
            this.mi_NameImports = new System.Windows.Forms.ToolStripMenuItem();
            this.mi_NameDel = new System.Windows.Forms.ToolStripMenuItem();
            this.timer_BatchRoundRobin = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 12);
            this.label1.Text = "图框类型";
            this.label1.Name = "label1";
            this.label1.TabIndex = 0;
            // 
            // lv_FrameType
            // 
            this.lv_FrameType.FullRowSelect = true;
            this.lv_FrameType.HideSelection = false;
            this.lv_FrameType.Location = new System.Drawing.Point(12, 30);
            this.lv_FrameType.Size = new System.Drawing.Size(200, 378);
            this.lv_FrameType.View = System.Windows.Forms.View.Details;
            this.lv_FrameType.Columns.Add("类型", 180);
            this.lv_FrameType.MultiSelect = false;
            this.lv_FrameType.Name = "lv_FrameType";
            this.lv_FrameType.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(224, 12);
            this.label2.Text = "图框模板";
            this.label2.Name = "label2";
            this.label2.TabIndex = 2;
            // 
            // lv_FrameName
            // 
            this.lv_FrameName.FullRowSelect = true;
            this.lv_FrameName.HideSelection = false;
            this.lv_FrameName.Location = new System.Drawing.Point(224, 30);
            this.lv_FrameName.Size = new System.Drawing.Size(364, 378);
            this.lv_FrameName.View = System.Windows.Forms.View.Details;
            this.lv_FrameName.Columns.Add("模板", 340);
            this.lv_FrameName.Name = "lv_FrameName";
            this.lv_FrameName.TabIndex = 3;
            // 
            // contextMenuStrip_Frame
            // 
            this.contextMenuStrip_Frame.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.mi_FrameAdd, this.mi_FrameDel, this.mi_ModifyConfig, this.mi_DownToLocal });
            this.contextMenuStrip_Frame.Name = "contextMenuStrip_Frame";
            // 
            // mi_FrameAdd
            // 
            this.mi_FrameAdd.Text = "新建";
            this.mi_FrameAdd.Name = "mi_FrameAdd";
            // 
            // mi_FrameDel
            // 
            this.mi_FrameDel.Text = "删除";
            this.mi_FrameDel.Name = "mi_FrameDel";
            // 
            // mi_ModifyConfig
            // 
            this.mi_ModifyConfig.Text = "修改配置";
            this.mi_ModifyConfig.Name = "mi_ModifyConfig";
            // 
            // mi_DownToLocal
            // 
            this.mi_DownToLocal.Text = "同步到本地";
            this.mi_DownToLocal.Name = "mi_DownToLocal";
            // 
            // contextMenuStrip_Name
            // 
            this.contextMenuStrip_Name.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.mi_NameAdd, this.mi_NameImports, this.mi_NameDel });
            this.contextMenuStrip_Name.Name = "contextMenuStrip_Name";
            // 
            // mi_NameAdd
            // 
            this.mi_NameAdd.Text = "添加";
            this.mi_NameAdd.Name = "mi_NameAdd";
            // 
            // mi_NameImports
            // 
            this.mi_NameImports.Text = "批量导入";
            this.mi_NameImports.Name = "mi_NameImports";
            // 
            // mi_NameDel
            // 
            this.mi_NameDel.Text = "删除";
            this.mi_NameDel.Name = "mi_NameDel";
            // 
            // FrameManageDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(600, 420);
            this.lv_FrameType.ContextMenuStrip = this.contextMenuStrip_Frame;
            this.lv_FrameName.ContextMenuStrip = this.contextMenuStrip_Name;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lv_FrameType);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.lv_FrameName);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrameManageDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "图框管理";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label1;
        public System.Windows.Forms.ListView lv_FrameType;
        private System.Windows.Forms.Label label2;
        public System.Windows.Forms.ListView lv_FrameName;
        public System.Windows.Forms.ContextMenuStrip contextMenuStrip_Frame;
        public System.Windows.Forms.ToolStripMenuItem mi_FrameAdd;
        public System.Windows.Forms.ToolStripMenuItem mi_FrameDel;
        public System.Windows.Forms.ToolStripMenuItem mi_ModifyConfig;
        public System.Windows.Forms.ToolStripMenuItem mi_DownToLocal;
        public System.Windows.Forms.ContextMenuStrip contextMenuStrip_Name;
        public System.Windows.Forms.ToolStripMenuItem mi_NameAdd;
        public System.Windows.Forms.ToolStripMenuItem mi_NameImports;
        public System.Windows.Forms.ToolStripMenuItem mi_NameDel;
        public System.Windows.Forms.Timer timer_BatchRoundRobin;
    }
}
