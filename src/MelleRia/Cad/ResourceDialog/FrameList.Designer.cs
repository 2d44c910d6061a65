namespace MelleRia.Cad.ResourceDialog
{
    partial class FrameList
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
            this.cbxCatalogType = new System.Windows.Forms.ComboBox();
            this.dgvFrames = new System.Windows.Forms.DataGridView();
            this.btn_Ok = new System.Windows.Forms.Button();
            this.btn_Cancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dgvFrames)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 17);
            this.label1.Text = "目录类型:";
            this.label1.Name = "label1";
            this.label1.TabIndex = 0;
            // 
            // cbxCatalogType
            // 
            this.cbxCatalogType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxCatalogType.Location = new System.Drawing.Point(80, 13);
            this.cbxCatalogType.Size = new System.Drawing.Size(200, 20);
            this.cbxCatalogType.Name = "cbxCatalogType";
            this.cbxCatalogType.TabIndex = 1;
            // 
            // dgvFrames
            // 
            this.dgvFrames.AllowUserToAddRows = false;
            this.dgvFrames.AllowUserToDeleteRows = false;
            this.dgvFrames.Location = new System.Drawing.Point(12, 44);
            this.dgvFrames.RowHeadersVisible = false;
            this.dgvFrames.Size = new System.Drawing.Size(776, 370);
            this.dgvFrames.Name = "dgvFrames";
            this.dgvFrames.TabIndex = 2;
            // 
            // btn_Ok
            // 
            this.btn_Ok.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btn_Ok.Location = new System.Drawing.Point(632, 424);
            this.btn_Ok.Size = new System.Drawing.Size(75, 25);
            this.btn_Ok.Text = "确定";
            this.btn_Ok.UseVisualStyleBackColor = true;
            this.btn_Ok.Name = "btn_Ok";
            this.btn_Ok.TabIndex = 3;
            // 
            // btn_Cancel
            // 
            this.btn_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btn_Cancel.Location = new System.Drawing.Point(713, 424);
            this.btn_Cancel.Size = new System.Drawing.Size(75, 25);
            this.btn_Cancel.Text = "取消";
            this.btn_Cancel.UseVisualStyleBackColor = true;
            this.btn_Cancel.Name = "btn_Cancel";
            this.btn_Cancel.TabIndex = 4;
            // 
            // FrameList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 460);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cbxCatalogType);
            this.Controls.Add(this.dgvFrames);
            this.Controls.Add(this.btn_Ok);
            this.Controls.Add(this.btn_Cancel);
            this.AcceptButton = this.btn_Ok;
            this.CancelButton = this.btn_Cancel;
            this.Load += new System.EventHandler(this.FrameList_Load);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrameList";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "生成图纸目录";
            ((System.ComponentModel.ISupportInitialize)(this.dgvFrames)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label1;
        public System.Windows.Forms.ComboBox cbxCatalogType;
        public System.Windows.Forms.DataGridView dgvFrames;
        public System.Windows.Forms.Button btn_Ok;
        public System.Windows.Forms.Button btn_Cancel;
    }
}
