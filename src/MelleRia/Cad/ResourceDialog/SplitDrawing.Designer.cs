namespace MelleRia.Cad.ResourceDialog
{
    partial class SplitDrawing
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
            this.dgv_Results = new System.Windows.Forms.DataGridView();
            this.bt_Ok = new System.Windows.Forms.Button();
            this.bt_Cancel = new System.Windows.Forms.Button();
            this.dgvColumn1 = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.dgvColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgvColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgvColumn4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgvColumn5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgvColumn6 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_Results)).BeginInit();
            this.SuspendLayout();
            // 
            // dgv_Results
            // 
            this.dgv_Results.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dgvColumn1,
            this.dgvColumn2,
            this.dgvColumn3,
            this.dgvColumn4,
            this.dgvColumn5,
            this.dgvColumn6});
            this.dgv_Results.Location = new System.Drawing.Point(12, 12);
            this.dgv_Results.Name = "dgv_Results";
            this.dgv_Results.Size = new System.Drawing.Size(696, 340);
            this.dgv_Results.TabIndex = 0;
            this.dgv_Results.AllowUserToAddRows = false;
            this.dgv_Results.RowHeadersVisible = false;
            this.dgv_Results.RowTemplate.Height = 23;
            this.dgv_Results.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            // 
            // bt_Ok
            // 
            this.bt_Ok.Location = new System.Drawing.Point(552, 362);
            this.bt_Ok.Name = "bt_Ok";
            this.bt_Ok.Size = new System.Drawing.Size(75, 25);
            this.bt_Ok.TabIndex = 1;
            this.bt_Ok.Text = "确定";
            this.bt_Ok.UseVisualStyleBackColor = true;
            this.bt_Ok.Click += new System.EventHandler(this.bt_Ok_Click);
            // 
            // bt_Cancel
            // 
            this.bt_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bt_Cancel.Location = new System.Drawing.Point(633, 362);
            this.bt_Cancel.Name = "bt_Cancel";
            this.bt_Cancel.Size = new System.Drawing.Size(75, 25);
            this.bt_Cancel.TabIndex = 2;
            this.bt_Cancel.Text = "取消";
            this.bt_Cancel.UseVisualStyleBackColor = true;
            // 
            // dgvColumn1
            // 
            this.dgvColumn1.HeaderText = "选择";
            this.dgvColumn1.Name = "dgvColumn1";
            this.dgvColumn1.Width = 40;
            // 
            // dgvColumn2
            // 
            this.dgvColumn2.HeaderText = "图号";
            this.dgvColumn2.Name = "dgvColumn2";
            this.dgvColumn2.ReadOnly = true;
            this.dgvColumn2.Width = 120;
            // 
            // dgvColumn3
            // 
            this.dgvColumn3.HeaderText = "图名";
            this.dgvColumn3.Name = "dgvColumn3";
            this.dgvColumn3.ReadOnly = true;
            this.dgvColumn3.Width = 160;
            // 
            // dgvColumn4
            // 
            this.dgvColumn4.HeaderText = "布局";
            this.dgvColumn4.Name = "dgvColumn4";
            this.dgvColumn4.ReadOnly = true;
            this.dgvColumn4.Width = 80;
            // 
            // dgvColumn5
            // 
            this.dgvColumn5.HeaderText = "图幅";
            this.dgvColumn5.Name = "dgvColumn5";
            this.dgvColumn5.ReadOnly = true;
            this.dgvColumn5.Width = 60;
            // 
            // dgvColumn6
            // 
            this.dgvColumn6.HeaderText = "文件名";
            this.dgvColumn6.Name = "dgvColumn6";
            this.dgvColumn6.Width = 200;
            // 
            // SplitDrawing
            // 
            this.CancelButton = this.bt_Cancel;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(720, 400);
            this.Controls.Add(this.dgv_Results);
            this.Controls.Add(this.bt_Ok);
            this.Controls.Add(this.bt_Cancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "拆分图纸";
            this.Name = "SplitDrawing";
            this.Load += new System.EventHandler(this.SplitDrawing_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dgv_Results)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        public System.Windows.Forms.DataGridView dgv_Results;
        public System.Windows.Forms.Button bt_Ok;
        public System.Windows.Forms.Button bt_Cancel;
        private System.Windows.Forms.DataGridViewCheckBoxColumn dgvColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dgvColumn2;
        private System.Windows.Forms.DataGridViewTextBoxColumn dgvColumn3;
        private System.Windows.Forms.DataGridViewTextBoxColumn dgvColumn4;
        private System.Windows.Forms.DataGridViewTextBoxColumn dgvColumn5;
        private System.Windows.Forms.DataGridViewTextBoxColumn dgvColumn6;
    }
}
