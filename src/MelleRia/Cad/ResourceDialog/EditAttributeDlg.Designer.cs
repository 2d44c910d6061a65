namespace MelleRia.Cad.ResourceDialog
{
    partial class EditAttributeDlg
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
            this.dgvAttributes = new System.Windows.Forms.DataGridView();
            this.button_ReadMis = new System.Windows.Forms.Button();
            this.button_OK = new System.Windows.Forms.Button();
            this.button_Cancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dgvAttributes)).BeginInit();
            this.SuspendLayout();
            // 
            // dgvAttributes
            // 
            this.dgvAttributes.AllowUserToAddRows = false;
            this.dgvAttributes.AllowUserToDeleteRows = false;
            this.dgvAttributes.Location = new System.Drawing.Point(12, 12);
            this.dgvAttributes.RowHeadersVisible = false;
            this.dgvAttributes.Size = new System.Drawing.Size(536, 400);
            this.dgvAttributes.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvAttributes.Columns.Add(new System.Windows.Forms.DataGridViewTextBoxColumn { HeaderText = "图框", ReadOnly = true });
            this.dgvAttributes.Columns.Add(new System.Windows.Forms.DataGridViewTextBoxColumn { HeaderText = "属性", ReadOnly = true });
            this.dgvAttributes.Columns.Add(new System.Windows.Forms.DataGridViewTextBoxColumn { HeaderText = "值" });
            this.dgvAttributes.Name = "dgvAttributes";
            this.dgvAttributes.TabIndex = 0;
            // 
            // button_ReadMis
            // 
            this.button_ReadMis.Location = new System.Drawing.Point(12, 423);
            this.button_ReadMis.Size = new System.Drawing.Size(100, 25);
            this.button_ReadMis.Text = "读取项目信息";
            this.button_ReadMis.UseVisualStyleBackColor = true;
            this.button_ReadMis.Name = "button_ReadMis";
            this.button_ReadMis.TabIndex = 1;
            // 
            // button_OK
            // 
            this.button_OK.Location = new System.Drawing.Point(392, 423);
            this.button_OK.Size = new System.Drawing.Size(75, 25);
            this.button_OK.Text = "确定";
            this.button_OK.UseVisualStyleBackColor = true;
            this.button_OK.Name = "button_OK";
            this.button_OK.TabIndex = 2;
            // 
            // button_Cancel
            // 
            this.button_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button_Cancel.Location = new System.Drawing.Point(473, 423);
            this.button_Cancel.Size = new System.Drawing.Size(75, 25);
            this.button_Cancel.Text = "取消";
            this.button_Cancel.UseVisualStyleBackColor = true;
            this.button_Cancel.Name = "button_Cancel";
            this.button_Cancel.TabIndex = 3;
            // 
            // EditAttributeDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(560, 460);
            this.Controls.Add(this.dgvAttributes);
            this.Controls.Add(this.button_ReadMis);
            this.Controls.Add(this.button_OK);
            this.Controls.Add(this.button_Cancel);
            this.CancelButton = this.button_Cancel;
            this.button_ReadMis.Click += new System.EventHandler(this.button_ReadMis_Click);
            this.button_OK.Click += new System.EventHandler(this.button_OK_Click);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EditAttributeDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "编辑图框属性";
            ((System.ComponentModel.ISupportInitialize)(this.dgvAttributes)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        public System.Windows.Forms.DataGridView dgvAttributes;
        public System.Windows.Forms.Button button_ReadMis;
        public System.Windows.Forms.Button button_OK;
        public System.Windows.Forms.Button button_Cancel;
    }
}
