namespace MelleRia.Cad.ResourceDialog
{
    partial class SelectTemplateDlg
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
            this.lb_Extents = new System.Windows.Forms.Label();
            this.lv_Sizes = new System.Windows.Forms.ListView();
            this.btn_Ok = new System.Windows.Forms.Button();
            this.btn_Cancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lb_Extents
            // 
            this.lb_Extents.AutoSize = true;
            this.lb_Extents.Location = new System.Drawing.Point(12, 12);
            this.lb_Extents.Text = "";
            this.lb_Extents.Name = "lb_Extents";
            this.lb_Extents.TabIndex = 0;
            // 
            // lv_Sizes
            // 
            this.lv_Sizes.FullRowSelect = true;
            this.lv_Sizes.HideSelection = false;
            this.lv_Sizes.Location = new System.Drawing.Point(12, 32);
            this.lv_Sizes.Size = new System.Drawing.Size(276, 226);
            this.lv_Sizes.View = System.Windows.Forms.View.Details;
            this.lv_Sizes.Columns.Add("幅面", 120);
            this.lv_Sizes.Columns.Add("高*宽", 140);
            this.lv_Sizes.MultiSelect = false;
            this.lv_Sizes.Name = "lv_Sizes";
            this.lv_Sizes.TabIndex = 1;
            // 
            // btn_Ok
            // 
            this.btn_Ok.Location = new System.Drawing.Point(132, 266);
            this.btn_Ok.Size = new System.Drawing.Size(75, 25);
            this.btn_Ok.Text = "确定";
            this.btn_Ok.UseVisualStyleBackColor = true;
            this.btn_Ok.Name = "btn_Ok";
            this.btn_Ok.TabIndex = 2;
            // 
            // btn_Cancel
            // 
            this.btn_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btn_Cancel.Location = new System.Drawing.Point(213, 266);
            this.btn_Cancel.Size = new System.Drawing.Size(75, 25);
            this.btn_Cancel.Text = "取消";
            this.btn_Cancel.UseVisualStyleBackColor = true;
            this.btn_Cancel.Name = "btn_Cancel";
            this.btn_Cancel.TabIndex = 3;
            // 
            // SelectTemplateDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(300, 300);
            this.Controls.Add(this.lb_Extents);
            this.Controls.Add(this.lv_Sizes);
            this.Controls.Add(this.btn_Ok);
            this.Controls.Add(this.btn_Cancel);
            this.AcceptButton = this.btn_Ok;
            this.CancelButton = this.btn_Cancel;
            this.Load += new System.EventHandler(this.SelectTemplateDlg_Load);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SelectTemplateDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "选择图框幅面";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label lb_Extents;
        public System.Windows.Forms.ListView lv_Sizes;
        public System.Windows.Forms.Button btn_Ok;
        public System.Windows.Forms.Button btn_Cancel;
    }
}
