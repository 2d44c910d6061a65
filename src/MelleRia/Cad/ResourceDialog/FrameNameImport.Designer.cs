namespace MelleRia.Cad.ResourceDialog
{
    partial class FrameNameImport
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
            this.lb_Prefix = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.tb_FrameName = new System.Windows.Forms.TextBox();
            this.btn_Ok = new System.Windows.Forms.Button();
            this.btn_Cancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lb_Prefix
            // 
            this.lb_Prefix.AutoSize = true;
            this.lb_Prefix.Location = new System.Drawing.Point(12, 17);
            this.lb_Prefix.Text = "";
            this.lb_Prefix.Name = "lb_Prefix";
            this.lb_Prefix.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 47);
            this.label1.Text = "名称:";
            this.label1.Name = "label1";
            this.label1.TabIndex = 1;
            // 
            // tb_FrameName
            // 
            this.tb_FrameName.Location = new System.Drawing.Point(60, 43);
            this.tb_FrameName.Size = new System.Drawing.Size(285, 21);
            this.tb_FrameName.Name = "tb_FrameName";
            this.tb_FrameName.TabIndex = 2;
            // 
            // btn_Ok
            // 
            this.btn_Ok.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btn_Ok.Location = new System.Drawing.Point(189, 76);
            this.btn_Ok.Size = new System.Drawing.Size(75, 25);
            this.btn_Ok.Text = "确定";
            this.btn_Ok.UseVisualStyleBackColor = true;
            this.btn_Ok.Name = "btn_Ok";
            this.btn_Ok.TabIndex = 3;
            // 
            // btn_Cancel
            // 
            this.btn_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btn_Cancel.Location = new System.Drawing.Point(270, 76);
            this.btn_Cancel.Size = new System.Drawing.Size(75, 25);
            this.btn_Cancel.Text = "取消";
            this.btn_Cancel.UseVisualStyleBackColor = true;
            this.btn_Cancel.Name = "btn_Cancel";
            this.btn_Cancel.TabIndex = 4;
            // 
            // FrameNameImport
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(360, 110);
            this.Controls.Add(this.lb_Prefix);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.tb_FrameName);
            this.Controls.Add(this.btn_Ok);
            this.Controls.Add(this.btn_Cancel);
            this.AcceptButton = this.btn_Ok;
            this.CancelButton = this.btn_Cancel;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrameNameImport";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "图框模板名称";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label lb_Prefix;
        private System.Windows.Forms.Label label1;
        public System.Windows.Forms.TextBox tb_FrameName;
        public System.Windows.Forms.Button btn_Ok;
        public System.Windows.Forms.Button btn_Cancel;
    }
}
