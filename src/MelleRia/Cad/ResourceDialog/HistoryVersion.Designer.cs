namespace MelleRia.Cad.ResourceDialog
{
    partial class HistoryVersion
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
            this.HistoryTreeListView = new System.Windows.Forms.TreeListView();
            this.Btn_View = new System.Windows.Forms.Button();
            this.Btn_BindDownload = new System.Windows.Forms.Button();
            this.Btn_Compare = new System.Windows.Forms.Button();
            this.Btn_Close = new System.Windows.Forms.Button();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // HistoryTreeListView
            // 
            this.HistoryTreeListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3,
            this.columnHeader4,
            this.columnHeader5});
            this.HistoryTreeListView.Location = new System.Drawing.Point(12, 12);
            this.HistoryTreeListView.Name = "HistoryTreeListView";
            this.HistoryTreeListView.Size = new System.Drawing.Size(616, 340);
            this.HistoryTreeListView.TabIndex = 0;
            this.HistoryTreeListView.View = System.Windows.Forms.View.Details;
            this.HistoryTreeListView.FullRowSelect = true;
            this.HistoryTreeListView.HideSelection = false;
            this.HistoryTreeListView.CheckBoxes = true;
            // 
            // Btn_View
            // 
            this.Btn_View.Location = new System.Drawing.Point(304, 362);
            this.Btn_View.Name = "Btn_View";
            this.Btn_View.Size = new System.Drawing.Size(75, 25);
            this.Btn_View.TabIndex = 1;
            this.Btn_View.Text = "查看";
            this.Btn_View.UseVisualStyleBackColor = true;
            // 
            // Btn_BindDownload
            // 
            this.Btn_BindDownload.Location = new System.Drawing.Point(385, 362);
            this.Btn_BindDownload.Name = "Btn_BindDownload";
            this.Btn_BindDownload.Size = new System.Drawing.Size(75, 25);
            this.Btn_BindDownload.TabIndex = 2;
            this.Btn_BindDownload.Text = "下载";
            this.Btn_BindDownload.UseVisualStyleBackColor = true;
            // 
            // Btn_Compare
            // 
            this.Btn_Compare.Location = new System.Drawing.Point(466, 362);
            this.Btn_Compare.Name = "Btn_Compare";
            this.Btn_Compare.Size = new System.Drawing.Size(75, 25);
            this.Btn_Compare.TabIndex = 3;
            this.Btn_Compare.Text = "对比";
            this.Btn_Compare.UseVisualStyleBackColor = true;
            // 
            // Btn_Close
            // 
            this.Btn_Close.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Btn_Close.Location = new System.Drawing.Point(553, 362);
            this.Btn_Close.Name = "Btn_Close";
            this.Btn_Close.Size = new System.Drawing.Size(75, 25);
            this.Btn_Close.TabIndex = 4;
            this.Btn_Close.Text = "关闭";
            this.Btn_Close.UseVisualStyleBackColor = true;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "图名";
            this.columnHeader1.Width = 180;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "图号";
            this.columnHeader2.Width = 140;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "版本";
            this.columnHeader3.Width = 50;
            // 
            // columnHeader4
            // 
            this.columnHeader4.Text = "设计人";
            this.columnHeader4.Width = 80;
            // 
            // columnHeader5
            // 
            this.columnHeader5.Text = "备注";
            this.columnHeader5.Width = 140;
            // 
            // HistoryVersion
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(640, 400);
            this.Controls.Add(this.HistoryTreeListView);
            this.Controls.Add(this.Btn_View);
            this.Controls.Add(this.Btn_BindDownload);
            this.Controls.Add(this.Btn_Compare);
            this.Controls.Add(this.Btn_Close);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "历史版本";
            this.Name = "HistoryVersion";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        public System.Windows.Forms.TreeListView HistoryTreeListView;
        public System.Windows.Forms.Button Btn_View;
        public System.Windows.Forms.Button Btn_BindDownload;
        public System.Windows.Forms.Button Btn_Compare;
        public System.Windows.Forms.Button Btn_Close;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.ColumnHeader columnHeader4;
        private System.Windows.Forms.ColumnHeader columnHeader5;
    }
}
