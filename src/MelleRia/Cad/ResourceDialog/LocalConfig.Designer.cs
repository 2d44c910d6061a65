namespace MelleRia.Cad.ResourceDialog
{
    partial class LocalConfig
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
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.tb_StorePath = new System.Windows.Forms.TextBox();
            this.tb_DesignRootPath = new System.Windows.Forms.TextBox();
            this.bt_BrowseStore = new System.Windows.Forms.Button();
            this.bt_BrowseDesign = new System.Windows.Forms.Button();
            this.ck_MessageTip = new System.Windows.Forms.CheckBox();
            this.ck_UseUpdate = new System.Windows.Forms.CheckBox();
            this.bt_Ok = new System.Windows.Forms.Button();
            this.bt_Cancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 20);
            this.label1.Name = "label1";
            this.label1.Text = "服务器数据目录：";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 55);
            this.label2.Name = "label2";
            this.label2.Text = "本地工作目录：";
            // 
            // tb_StorePath
            // 
            this.tb_StorePath.Location = new System.Drawing.Point(120, 17);
            this.tb_StorePath.Name = "tb_StorePath";
            this.tb_StorePath.Size = new System.Drawing.Size(260, 21);
            this.tb_StorePath.TabIndex = 0;
            // 
            // tb_DesignRootPath
            // 
            this.tb_DesignRootPath.Location = new System.Drawing.Point(120, 52);
            this.tb_DesignRootPath.Name = "tb_DesignRootPath";
            this.tb_DesignRootPath.Size = new System.Drawing.Size(260, 21);
            this.tb_DesignRootPath.TabIndex = 2;
            // 
            // bt_BrowseStore
            // 
            this.bt_BrowseStore.Location = new System.Drawing.Point(386, 16);
            this.bt_BrowseStore.Name = "bt_BrowseStore";
            this.bt_BrowseStore.Size = new System.Drawing.Size(30, 23);
            this.bt_BrowseStore.TabIndex = 1;
            this.bt_BrowseStore.Text = "…";
            this.bt_BrowseStore.UseVisualStyleBackColor = true;
            this.bt_BrowseStore.Click += new System.EventHandler(this.bt_Browse_Click);
            // 
            // bt_BrowseDesign
            // 
            this.bt_BrowseDesign.Location = new System.Drawing.Point(386, 51);
            this.bt_BrowseDesign.Name = "bt_BrowseDesign";
            this.bt_BrowseDesign.Size = new System.Drawing.Size(30, 23);
            this.bt_BrowseDesign.TabIndex = 3;
            this.bt_BrowseDesign.Text = "…";
            this.bt_BrowseDesign.UseVisualStyleBackColor = true;
            this.bt_BrowseDesign.Click += new System.EventHandler(this.bt_Browse_Click);
            // 
            // ck_MessageTip
            // 
            this.ck_MessageTip.AutoSize = true;
            this.ck_MessageTip.Location = new System.Drawing.Point(120, 88);
            this.ck_MessageTip.Name = "ck_MessageTip";
            this.ck_MessageTip.TabIndex = 4;
            this.ck_MessageTip.Text = "消息提醒";
            this.ck_MessageTip.UseVisualStyleBackColor = true;
            // 
            // ck_UseUpdate
            // 
            this.ck_UseUpdate.AutoSize = true;
            this.ck_UseUpdate.Location = new System.Drawing.Point(240, 88);
            this.ck_UseUpdate.Name = "ck_UseUpdate";
            this.ck_UseUpdate.TabIndex = 5;
            this.ck_UseUpdate.Text = "启动时检查更新";
            this.ck_UseUpdate.UseVisualStyleBackColor = true;
            // 
            // bt_Ok
            // 
            this.bt_Ok.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.bt_Ok.Location = new System.Drawing.Point(260, 124);
            this.bt_Ok.Name = "bt_Ok";
            this.bt_Ok.Size = new System.Drawing.Size(75, 25);
            this.bt_Ok.TabIndex = 6;
            this.bt_Ok.Text = "确定";
            this.bt_Ok.UseVisualStyleBackColor = true;
            this.bt_Ok.Click += new System.EventHandler(this.bt_Ok_Click);
            // 
            // bt_Cancel
            // 
            this.bt_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bt_Cancel.Location = new System.Drawing.Point(341, 124);
            this.bt_Cancel.Name = "bt_Cancel";
            this.bt_Cancel.Size = new System.Drawing.Size(75, 25);
            this.bt_Cancel.TabIndex = 7;
            this.bt_Cancel.Text = "取消";
            this.bt_Cancel.UseVisualStyleBackColor = true;
            // 
            // LocalConfig
            // 
            this.AcceptButton = this.bt_Ok;
            this.CancelButton = this.bt_Cancel;
            this.ClientSize = new System.Drawing.Size(430, 162);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.tb_StorePath);
            this.Controls.Add(this.tb_DesignRootPath);
            this.Controls.Add(this.bt_BrowseStore);
            this.Controls.Add(this.bt_BrowseDesign);
            this.Controls.Add(this.ck_MessageTip);
            this.Controls.Add(this.ck_UseUpdate);
            this.Controls.Add(this.bt_Ok);
            this.Controls.Add(this.bt_Cancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LocalConfig";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "本地设置";
            this.Load += new System.EventHandler(this.LocalConfig_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        public System.Windows.Forms.TextBox tb_StorePath;
        public System.Windows.Forms.TextBox tb_DesignRootPath;
        private System.Windows.Forms.Button bt_BrowseStore;
        private System.Windows.Forms.Button bt_BrowseDesign;
        public System.Windows.Forms.CheckBox ck_MessageTip;
        public System.Windows.Forms.CheckBox ck_UseUpdate;
        public System.Windows.Forms.Button bt_Ok;
        private System.Windows.Forms.Button bt_Cancel;
    }
}
