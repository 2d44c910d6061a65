namespace MelleRia.Cad.ResourceDialog
{
    partial class AttributeContrastDlg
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
            this.dgvContrast = new System.Windows.Forms.DataGridView();
            this.btn_Ok = new System.Windows.Forms.Button();
            this.btn_Cancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dgvContrast)).BeginInit();
            this.SuspendLayout();
            // 
            // dgvContrast
            // 
            this.dgvContrast.AllowUserToAddRows = false;
            this.dgvContrast.AllowUserToDeleteRows = false;
            this.dgvContrast.Location = new System.Drawing.Point(12, 12);
            this.dgvContrast.RowHeadersVisible = false;
            this.dgvContrast.Size = new System.Drawing.Size(396, 340);
            this.dgvContrast.ReadOnly = true;
            this.dgvContrast.Columns.Add("Config", "配置属性");
            this.dgvContrast.Columns.Add("Block", "图框属性");
            this.dgvContrast.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvContrast.Name = "dgvContrast";
            this.dgvContrast.TabIndex = 0;
            // 
            // btn_Ok
            // 
            this.btn_Ok.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btn_Ok.Location = new System.Drawing.Point(252, 363);
            this.btn_Ok.Size = new System.Drawing.Size(75, 25);
            this.btn_Ok.Text = "确定";
            this.btn_Ok.UseVisualStyleBackColor = true;
            this.btn_Ok.Name = "btn_Ok";
            this.btn_Ok.TabIndex = 1;
            // 
            // btn_Cancel
            // 
            this.btn_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btn_Cancel.Location = new System.Drawing.Point(333, 363);
            this.btn_Cancel.Size = new System.Drawing.Size(75, 25);
            this.btn_Cancel.Text = "取消";
            this.btn_Cancel.UseVisualStyleBackColor = true;
            this.btn_Cancel.Name = "btn_Cancel";
            this.btn_Cancel.TabIndex = 2;
            // 
            // AttributeContrastDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(420, 400);
            this.Controls.Add(this.dgvContrast);
            this.Controls.Add(this.btn_Ok);
            this.Controls.Add(this.btn_Cancel);
            this.AcceptButton = this.btn_Ok;
            this.CancelButton = this.btn_Cancel;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AttributeContrastDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "图框属性对照";
            ((System.ComponentModel.ISupportInitialize)(this.dgvContrast)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        public System.Windows.Forms.DataGridView dgvContrast;
        public System.Windows.Forms.Button btn_Ok;
        public System.Windows.Forms.Button btn_Cancel;
    }
}
