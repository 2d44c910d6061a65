namespace MelleRia.Cad.ResourceDialog
{
    partial class DrawingCompare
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
            this.lb_Current = new System.Windows.Forms.Label();
            this.lv_Versions = new System.Windows.Forms.ListView();
            this.bt_Ok = new System.Windows.Forms.Button();
            this.bt_Cancel = new System.Windows.Forms.Button();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // lb_Current
            // 
            this.lb_Current.Location = new System.Drawing.Point(12, 12);
            this.lb_Current.Name = "lb_Current";
            this.lb_Current.AutoSize = true;
            this.lb_Current.TabIndex = 0;
            this.lb_Current.Text = "";
            // 
            // lv_Versions
            // 
            this.lv_Versions.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3});
            this.lv_Versions.Location = new System.Drawing.Point(12, 30);
            this.lv_Versions.Name = "lv_Versions";
            this.lv_Versions.Size = new System.Drawing.Size(396, 220);
            this.lv_Versions.TabIndex = 1;
            this.lv_Versions.View = System.Windows.Forms.View.Details;
            this.lv_Versions.FullRowSelect = true;
            this.lv_Versions.HideSelection = false;
            this.lv_Versions.MultiSelect = false;
            // 
            // bt_Ok
            // 
            this.bt_Ok.Location = new System.Drawing.Point(252, 262);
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
            this.bt_Cancel.Location = new System.Drawing.Point(333, 262);
            this.bt_Cancel.Name = "bt_Cancel";
            this.bt_Cancel.Size = new System.Drawing.Size(75, 25);
            this.bt_Cancel.TabIndex = 3;
            this.bt_Cancel.Text = "取消";
            this.bt_Cancel.UseVisualStyleBackColor = true;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "版本";
            this.columnHeader1.Width = 60;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "图名";
            this.columnHeader2.Width = 150;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "更新时间";
            this.columnHeader3.Width = 150;
            // 
            // DrawingCompare
            // 
            this.AcceptButton = this.bt_Ok;
            this.CancelButton = this.bt_Cancel;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(420, 300);
            this.Controls.Add(this.lb_Current);
            this.Controls.Add(this.lv_Versions);
            this.Controls.Add(this.bt_Ok);
            this.Controls.Add(this.bt_Cancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "选择对比版本";
            this.Name = "DrawingCompare";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label lb_Current;
        public System.Windows.Forms.ListView lv_Versions;
        public System.Windows.Forms.Button bt_Ok;
        public System.Windows.Forms.Button bt_Cancel;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ColumnHeader columnHeader3;
    }
}
