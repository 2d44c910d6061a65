namespace MelleRia.Cad.ResourceDialog
{
    partial class BatchModMapNumber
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
            this.label2 = new System.Windows.Forms.Label();
            this.lvOldNumbers = new System.Windows.Forms.ListView();
            this.lvNewNumbers = new System.Windows.Forms.ListView();
            this.label3 = new System.Windows.Forms.Label();
            this.tbNumber = new System.Windows.Forms.TextBox();
            this.btnModifyNumber = new System.Windows.Forms.Button();
            this.NumberIncreaseModify = new System.Windows.Forms.Button();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.btnRestore = new System.Windows.Forms.Button();
            this.btnStart = new System.Windows.Forms.Button();
            this.btnExit = new System.Windows.Forms.Button();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 12);
            this.label1.Name = "label1";
            this.label1.AutoSize = true;
            this.label1.TabIndex = 0;
            this.label1.Text = "原图号";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(324, 12);
            this.label2.Name = "label2";
            this.label2.AutoSize = true;
            this.label2.TabIndex = 1;
            this.label2.Text = "新图号";
            // 
            // lvOldNumbers
            // 
            this.lvOldNumbers.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2});
            this.lvOldNumbers.Location = new System.Drawing.Point(12, 30);
            this.lvOldNumbers.Name = "lvOldNumbers";
            this.lvOldNumbers.Size = new System.Drawing.Size(300, 330);
            this.lvOldNumbers.TabIndex = 2;
            this.lvOldNumbers.View = System.Windows.Forms.View.Details;
            this.lvOldNumbers.FullRowSelect = true;
            this.lvOldNumbers.HideSelection = false;
            // 
            // lvNewNumbers
            // 
            this.lvNewNumbers.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader3,
            this.columnHeader4});
            this.lvNewNumbers.Location = new System.Drawing.Point(324, 30);
            this.lvNewNumbers.Name = "lvNewNumbers";
            this.lvNewNumbers.Size = new System.Drawing.Size(304, 330);
            this.lvNewNumbers.TabIndex = 3;
            this.lvNewNumbers.View = System.Windows.Forms.View.Details;
            this.lvNewNumbers.FullRowSelect = true;
            this.lvNewNumbers.HideSelection = false;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(12, 376);
            this.label3.Name = "label3";
            this.label3.AutoSize = true;
            this.label3.TabIndex = 4;
            this.label3.Text = "图号";
            // 
            // tbNumber
            // 
            this.tbNumber.Location = new System.Drawing.Point(48, 372);
            this.tbNumber.Name = "tbNumber";
            this.tbNumber.Size = new System.Drawing.Size(260, 21);
            this.tbNumber.TabIndex = 5;
            // 
            // btnModifyNumber
            // 
            this.btnModifyNumber.Location = new System.Drawing.Point(324, 370);
            this.btnModifyNumber.Name = "btnModifyNumber";
            this.btnModifyNumber.Size = new System.Drawing.Size(75, 25);
            this.btnModifyNumber.TabIndex = 6;
            this.btnModifyNumber.Text = "修改";
            this.btnModifyNumber.UseVisualStyleBackColor = true;
            // 
            // NumberIncreaseModify
            // 
            this.NumberIncreaseModify.Location = new System.Drawing.Point(405, 370);
            this.NumberIncreaseModify.Name = "NumberIncreaseModify";
            this.NumberIncreaseModify.Size = new System.Drawing.Size(75, 25);
            this.NumberIncreaseModify.TabIndex = 7;
            this.NumberIncreaseModify.Text = "递增";
            this.NumberIncreaseModify.UseVisualStyleBackColor = true;
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(12, 416);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(290, 20);
            this.progressBar1.TabIndex = 8;
            // 
            // btnRestore
            // 
            this.btnRestore.Location = new System.Drawing.Point(324, 414);
            this.btnRestore.Name = "btnRestore";
            this.btnRestore.Size = new System.Drawing.Size(75, 25);
            this.btnRestore.TabIndex = 9;
            this.btnRestore.Text = "还原";
            this.btnRestore.UseVisualStyleBackColor = true;
            // 
            // btnStart
            // 
            this.btnStart.Location = new System.Drawing.Point(405, 414);
            this.btnStart.Name = "btnStart";
            this.btnStart.Size = new System.Drawing.Size(75, 25);
            this.btnStart.TabIndex = 10;
            this.btnStart.Text = "开始";
            this.btnStart.UseVisualStyleBackColor = true;
            // 
            // btnExit
            // 
            this.btnExit.Location = new System.Drawing.Point(486, 414);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new System.Drawing.Size(75, 25);
            this.btnExit.TabIndex = 11;
            this.btnExit.Text = "退出";
            this.btnExit.UseVisualStyleBackColor = true;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "图号";
            this.columnHeader1.Width = 140;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "图名";
            this.columnHeader2.Width = 150;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "图号";
            this.columnHeader3.Width = 140;
            // 
            // columnHeader4
            // 
            this.columnHeader4.Text = "图名";
            this.columnHeader4.Width = 150;
            // 
            // BatchModMapNumber
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(640, 460);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.lvOldNumbers);
            this.Controls.Add(this.lvNewNumbers);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.tbNumber);
            this.Controls.Add(this.btnModifyNumber);
            this.Controls.Add(this.NumberIncreaseModify);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.btnRestore);
            this.Controls.Add(this.btnStart);
            this.Controls.Add(this.btnExit);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "图号批量修改";
            this.Name = "BatchModMapNumber";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        public System.Windows.Forms.ListView lvOldNumbers;
        public System.Windows.Forms.ListView lvNewNumbers;
        private System.Windows.Forms.Label label3;
        public System.Windows.Forms.TextBox tbNumber;
        public System.Windows.Forms.Button btnModifyNumber;
        public System.Windows.Forms.Button NumberIncreaseModify;
        public System.Windows.Forms.ProgressBar progressBar1;
        public System.Windows.Forms.Button btnRestore;
        public System.Windows.Forms.Button btnStart;
        public System.Windows.Forms.Button btnExit;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.ColumnHeader columnHeader4;
    }
}
