namespace MelleRia.Cad.Common
{
    partial class QuickSubmitProcessManager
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
            this.lb_Drawing = new System.Windows.Forms.Label();
            this.lv_Results = new System.Windows.Forms.ListView();
            this.bt_Submit = new System.Windows.Forms.Button();
            this.bt_Cancel = new System.Windows.Forms.Button();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // lb_Drawing
            // 
            this.lb_Drawing.Location = new System.Drawing.Point(12, 12);
            this.lb_Drawing.Name = "lb_Drawing";
            this.lb_Drawing.AutoSize = true;
            this.lb_Drawing.TabIndex = 0;
            this.lb_Drawing.Text = "";
            // 
            // lv_Results
            // 
            this.lv_Results.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3,
            this.columnHeader4});
            this.lv_Results.Location = new System.Drawing.Point(12, 30);
            this.lv_Results.Name = "lv_Results";
            this.lv_Results.Size = new System.Drawing.Size(496, 220);
            this.lv_Results.TabIndex = 1;
            this.lv_Results.View = System.Windows.Forms.View.Details;
            this.lv_Results.FullRowSelect = true;
            this.lv_Results.HideSelection = false;
            // 
            // bt_Submit
            // 
            this.bt_Submit.Location = new System.Drawing.Point(352, 262);
            this.bt_Submit.Name = "bt_Submit";
            this.bt_Submit.Size = new System.Drawing.Size(75, 25);
            this.bt_Submit.TabIndex = 2;
            this.bt_Submit.Text = "发起";
            this.bt_Submit.UseVisualStyleBackColor = true;
            this.bt_Submit.Click += new System.EventHandler(this.bt_Submit_Click);
            // 
            // bt_Cancel
            // 
            this.bt_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bt_Cancel.Location = new System.Drawing.Point(433, 262);
            this.bt_Cancel.Name = "bt_Cancel";
            this.bt_Cancel.Size = new System.Drawing.Size(75, 25);
            this.bt_Cancel.TabIndex = 3;
            this.bt_Cancel.Text = "取消";
            this.bt_Cancel.UseVisualStyleBackColor = true;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "图号";
            this.columnHeader1.Width = 140;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "图名";
            this.columnHeader2.Width = 200;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "版本";
            this.columnHeader3.Width = 60;
            // 
            // columnHeader4
            // 
            this.columnHeader4.Text = "状态";
            this.columnHeader4.Width = 80;
            // 
            // QuickSubmitProcessManager
            // 
            this.CancelButton = this.bt_Cancel;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(520, 300);
            this.Controls.Add(this.lb_Drawing);
            this.Controls.Add(this.lv_Results);
            this.Controls.Add(this.bt_Submit);
            this.Controls.Add(this.bt_Cancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "快捷流程";
            this.Name = "QuickSubmitProcessManager";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label lb_Drawing;
        public System.Windows.Forms.ListView lv_Results;
        public System.Windows.Forms.Button bt_Submit;
        public System.Windows.Forms.Button bt_Cancel;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.ColumnHeader columnHeader4;
    }
}
