namespace MelleRia.Cad.ResourceDialog
{
    partial class AuditList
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
            this.lv_Audits = new System.Windows.Forms.ListView();
            this.label2 = new System.Windows.Forms.Label();
            this.lv_Results = new System.Windows.Forms.ListView();
            this.bt_Ok = new System.Windows.Forms.Button();
            this.bt_Cancel = new System.Windows.Forms.Button();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 12);
            this.label1.Name = "label1";
            this.label1.AutoSize = true;
            this.label1.TabIndex = 0;
            this.label1.Text = "进行中的流程";
            // 
            // lv_Audits
            // 
            this.lv_Audits.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3});
            this.lv_Audits.Location = new System.Drawing.Point(12, 28);
            this.lv_Audits.Name = "lv_Audits";
            this.lv_Audits.Size = new System.Drawing.Size(496, 160);
            this.lv_Audits.TabIndex = 1;
            this.lv_Audits.View = System.Windows.Forms.View.Details;
            this.lv_Audits.FullRowSelect = true;
            this.lv_Audits.HideSelection = false;
            this.lv_Audits.MultiSelect = false;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(12, 200);
            this.label2.Name = "label2";
            this.label2.AutoSize = true;
            this.label2.TabIndex = 2;
            this.label2.Text = "附加的成果";
            // 
            // lv_Results
            // 
            this.lv_Results.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader4,
            this.columnHeader5});
            this.lv_Results.Location = new System.Drawing.Point(12, 216);
            this.lv_Results.Name = "lv_Results";
            this.lv_Results.Size = new System.Drawing.Size(496, 160);
            this.lv_Results.TabIndex = 3;
            this.lv_Results.View = System.Windows.Forms.View.Details;
            this.lv_Results.FullRowSelect = true;
            this.lv_Results.HideSelection = false;
            this.lv_Results.CheckBoxes = true;
            // 
            // bt_Ok
            // 
            this.bt_Ok.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.bt_Ok.Location = new System.Drawing.Point(352, 386);
            this.bt_Ok.Name = "bt_Ok";
            this.bt_Ok.Size = new System.Drawing.Size(75, 25);
            this.bt_Ok.TabIndex = 4;
            this.bt_Ok.Text = "确定";
            this.bt_Ok.UseVisualStyleBackColor = true;
            this.bt_Ok.Click += new System.EventHandler(this.bt_Ok_Click);
            // 
            // bt_Cancel
            // 
            this.bt_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bt_Cancel.Location = new System.Drawing.Point(433, 386);
            this.bt_Cancel.Name = "bt_Cancel";
            this.bt_Cancel.Size = new System.Drawing.Size(75, 25);
            this.bt_Cancel.TabIndex = 5;
            this.bt_Cancel.Text = "取消";
            this.bt_Cancel.UseVisualStyleBackColor = true;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "流程";
            this.columnHeader1.Width = 160;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "流程编号";
            this.columnHeader2.Width = 160;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "任务";
            this.columnHeader3.Width = 160;
            // 
            // columnHeader4
            // 
            this.columnHeader4.Text = "图号";
            this.columnHeader4.Width = 160;
            // 
            // columnHeader5
            // 
            this.columnHeader5.Text = "图名";
            this.columnHeader5.Width = 300;
            // 
            // AuditList
            // 
            this.AcceptButton = this.bt_Ok;
            this.CancelButton = this.bt_Cancel;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(520, 420);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lv_Audits);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.lv_Results);
            this.Controls.Add(this.bt_Ok);
            this.Controls.Add(this.bt_Cancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "选择校审流程";
            this.Name = "AuditList";
            this.Load += new System.EventHandler(this.AuditList_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label1;
        public System.Windows.Forms.ListView lv_Audits;
        private System.Windows.Forms.Label label2;
        public System.Windows.Forms.ListView lv_Results;
        public System.Windows.Forms.Button bt_Ok;
        public System.Windows.Forms.Button bt_Cancel;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.ColumnHeader columnHeader4;
        private System.Windows.Forms.ColumnHeader columnHeader5;
    }
}
