namespace MelleRia.Cad.ResourceDialog.Dialog
{
    partial class MaterialList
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
            this.ck_All = new System.Windows.Forms.CheckBox();
            this.dgv_Materials = new System.Windows.Forms.DataGridView();
            this.bt_Ok = new System.Windows.Forms.Button();
            this.bt_Cancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_Materials)).BeginInit();
            this.SuspendLayout();
            // 
            // ck_All
            // 
            this.ck_All.Location = new System.Drawing.Point(12, 12);
            this.ck_All.Name = "ck_All";
            this.ck_All.AutoSize = true;
            this.ck_All.TabIndex = 0;
            this.ck_All.Text = "全选";
            this.ck_All.UseVisualStyleBackColor = true;
            this.ck_All.Checked = true;
            this.ck_All.CheckedChanged += new System.EventHandler(this.ck_All_CheckedChanged);
            // 
            // dgv_Materials
            // 
            this.dgv_Materials.Location = new System.Drawing.Point(12, 36);
            this.dgv_Materials.Name = "dgv_Materials";
            this.dgv_Materials.Size = new System.Drawing.Size(736, 380);
            this.dgv_Materials.TabIndex = 1;
            this.dgv_Materials.AllowUserToAddRows = false;
            this.dgv_Materials.RowHeadersVisible = false;
            this.dgv_Materials.RowTemplate.Height = 23;
            this.dgv_Materials.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            // 
            // bt_Ok
            // 
            this.bt_Ok.Location = new System.Drawing.Point(592, 426);
            this.bt_Ok.Name = "bt_Ok";
            this.bt_Ok.Size = new System.Drawing.Size(75, 25);
            this.bt_Ok.TabIndex = 2;
            this.bt_Ok.Text = "确定";
            this.bt_Ok.UseVisualStyleBackColor = true;
            this.bt_Ok.Click += new System.EventHandler(this.bt_Ok_Click);
            // 
            // bt_Cancel
            // 
            this.bt_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bt_Cancel.Location = new System.Drawing.Point(673, 426);
            this.bt_Cancel.Name = "bt_Cancel";
            this.bt_Cancel.Size = new System.Drawing.Size(75, 25);
            this.bt_Cancel.TabIndex = 3;
            this.bt_Cancel.Text = "取消";
            this.bt_Cancel.UseVisualStyleBackColor = true;
            // 
            // MaterialList
            // 
            this.CancelButton = this.bt_Cancel;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(760, 460);
            this.Controls.Add(this.ck_All);
            this.Controls.Add(this.dgv_Materials);
            this.Controls.Add(this.bt_Ok);
            this.Controls.Add(this.bt_Cancel);
            this.MinimizeBox = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "生成材料表";
            this.Name = "MaterialList";
            ((System.ComponentModel.ISupportInitialize)(this.dgv_Materials)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        public System.Windows.Forms.CheckBox ck_All;
        public System.Windows.Forms.DataGridView dgv_Materials;
        public System.Windows.Forms.Button bt_Ok;
        public System.Windows.Forms.Button bt_Cancel;
    }
}
