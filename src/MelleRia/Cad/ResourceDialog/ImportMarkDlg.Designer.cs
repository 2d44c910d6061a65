namespace MelleRia.Cad.ResourceDialog
{
    partial class ImportMarkDlg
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
            this.cbx_AuditType = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.cbx_ErrorType = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.rtb_Content = new System.Windows.Forms.TextBox();
            this.bt_Ok = new System.Windows.Forms.Button();
            this.bt_Cancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 16);
            this.label1.Name = "label1";
            this.label1.AutoSize = true;
            this.label1.TabIndex = 0;
            this.label1.Text = "校审类型";
            // 
            // cbx_AuditType
            // 
            this.cbx_AuditType.Location = new System.Drawing.Point(72, 12);
            this.cbx_AuditType.Name = "cbx_AuditType";
            this.cbx_AuditType.Size = new System.Drawing.Size(120, 20);
            this.cbx_AuditType.TabIndex = 1;
            this.cbx_AuditType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(210, 16);
            this.label2.Name = "label2";
            this.label2.AutoSize = true;
            this.label2.TabIndex = 2;
            this.label2.Text = "错误类型";
            // 
            // cbx_ErrorType
            // 
            this.cbx_ErrorType.Location = new System.Drawing.Point(270, 12);
            this.cbx_ErrorType.Name = "cbx_ErrorType";
            this.cbx_ErrorType.Size = new System.Drawing.Size(140, 20);
            this.cbx_ErrorType.TabIndex = 3;
            this.cbx_ErrorType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(12, 46);
            this.label3.Name = "label3";
            this.label3.AutoSize = true;
            this.label3.TabIndex = 4;
            this.label3.Text = "意见";
            // 
            // rtb_Content
            // 
            this.rtb_Content.Location = new System.Drawing.Point(72, 42);
            this.rtb_Content.Name = "rtb_Content";
            this.rtb_Content.Size = new System.Drawing.Size(630, 56);
            this.rtb_Content.TabIndex = 5;
            this.rtb_Content.Multiline = true;
            this.rtb_Content.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            // 
            // bt_Ok
            // 
            this.bt_Ok.Location = new System.Drawing.Point(713, 42);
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
            this.bt_Cancel.Location = new System.Drawing.Point(713, 73);
            this.bt_Cancel.Name = "bt_Cancel";
            this.bt_Cancel.Size = new System.Drawing.Size(75, 25);
            this.bt_Cancel.TabIndex = 7;
            this.bt_Cancel.Text = "取消";
            this.bt_Cancel.UseVisualStyleBackColor = true;
            // 
            // ImportMarkDlg
            // 
            this.AcceptButton = this.bt_Ok;
            this.CancelButton = this.bt_Cancel;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 110);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cbx_AuditType);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.cbx_ErrorType);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.rtb_Content);
            this.Controls.Add(this.bt_Ok);
            this.Controls.Add(this.bt_Cancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "校审意见";
            this.Name = "ImportMarkDlg";
            this.Load += new System.EventHandler(this.ImportMarkDlg_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label1;
        public System.Windows.Forms.ComboBox cbx_AuditType;
        private System.Windows.Forms.Label label2;
        public System.Windows.Forms.ComboBox cbx_ErrorType;
        private System.Windows.Forms.Label label3;
        public System.Windows.Forms.TextBox rtb_Content;
        public System.Windows.Forms.Button bt_Ok;
        public System.Windows.Forms.Button bt_Cancel;
    }
}
