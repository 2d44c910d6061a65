namespace MelleRia.Cad.ResourceDialog
{
    partial class SelectFetchMajor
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
            this.lv_Drawings = new System.Windows.Forms.ListView();
            this.rb_Audit = new System.Windows.Forms.RadioButton();
            this.rb_Mutual = new System.Windows.Forms.RadioButton();
            this.ck_IsSpilt = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.clb_Plans = new System.Windows.Forms.CheckedListBox();
            this.bt_Ok = new System.Windows.Forms.Button();
            this.bt_Cancel = new System.Windows.Forms.Button();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // lv_Drawings
            // 
            this.lv_Drawings.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2});
            this.lv_Drawings.Location = new System.Drawing.Point(12, 12);
            this.lv_Drawings.Name = "lv_Drawings";
            this.lv_Drawings.Size = new System.Drawing.Size(456, 150);
            this.lv_Drawings.TabIndex = 0;
            this.lv_Drawings.View = System.Windows.Forms.View.Details;
            this.lv_Drawings.FullRowSelect = true;
            this.lv_Drawings.HideSelection = false;
            // 
            // rb_Audit
            // 
            this.rb_Audit.Location = new System.Drawing.Point(12, 172);
            this.rb_Audit.Name = "rb_Audit";
            this.rb_Audit.AutoSize = true;
            this.rb_Audit.TabIndex = 1;
            this.rb_Audit.Text = "交审";
            this.rb_Audit.UseVisualStyleBackColor = true;
            this.rb_Audit.CheckedChanged += new System.EventHandler(this.rb_Audit_CheckedChanged);
            // 
            // rb_Mutual
            // 
            this.rb_Mutual.Location = new System.Drawing.Point(80, 172);
            this.rb_Mutual.Name = "rb_Mutual";
            this.rb_Mutual.AutoSize = true;
            this.rb_Mutual.TabIndex = 2;
            this.rb_Mutual.Text = "互提";
            this.rb_Mutual.UseVisualStyleBackColor = true;
            this.rb_Mutual.Checked = true;
            // 
            // ck_IsSpilt
            // 
            this.ck_IsSpilt.Location = new System.Drawing.Point(160, 174);
            this.ck_IsSpilt.Name = "ck_IsSpilt";
            this.ck_IsSpilt.AutoSize = true;
            this.ck_IsSpilt.TabIndex = 3;
            this.ck_IsSpilt.Text = "拆分图纸";
            this.ck_IsSpilt.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 200);
            this.label1.Name = "label1";
            this.label1.AutoSize = true;
            this.label1.TabIndex = 4;
            this.label1.Text = "提资计划";
            // 
            // clb_Plans
            // 
            this.clb_Plans.Location = new System.Drawing.Point(12, 216);
            this.clb_Plans.Name = "clb_Plans";
            this.clb_Plans.Size = new System.Drawing.Size(456, 100);
            this.clb_Plans.TabIndex = 5;
            this.clb_Plans.CheckOnClick = true;
            this.clb_Plans.Enabled = false;
            // 
            // bt_Ok
            // 
            this.bt_Ok.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.bt_Ok.Location = new System.Drawing.Point(312, 326);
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
            this.bt_Cancel.Location = new System.Drawing.Point(393, 326);
            this.bt_Cancel.Name = "bt_Cancel";
            this.bt_Cancel.Size = new System.Drawing.Size(75, 25);
            this.bt_Cancel.TabIndex = 7;
            this.bt_Cancel.Text = "取消";
            this.bt_Cancel.UseVisualStyleBackColor = true;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "图名";
            this.columnHeader1.Width = 200;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "图号";
            this.columnHeader2.Width = 200;
            // 
            // SelectFetchMajor
            // 
            this.AcceptButton = this.bt_Ok;
            this.CancelButton = this.bt_Cancel;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(480, 360);
            this.Controls.Add(this.lv_Drawings);
            this.Controls.Add(this.rb_Audit);
            this.Controls.Add(this.rb_Mutual);
            this.Controls.Add(this.ck_IsSpilt);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.clb_Plans);
            this.Controls.Add(this.bt_Ok);
            this.Controls.Add(this.bt_Cancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "提出资料";
            this.Name = "SelectFetchMajor";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        public System.Windows.Forms.ListView lv_Drawings;
        public System.Windows.Forms.RadioButton rb_Audit;
        public System.Windows.Forms.RadioButton rb_Mutual;
        public System.Windows.Forms.CheckBox ck_IsSpilt;
        private System.Windows.Forms.Label label1;
        public System.Windows.Forms.CheckedListBox clb_Plans;
        public System.Windows.Forms.Button bt_Ok;
        public System.Windows.Forms.Button bt_Cancel;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
    }
}
