namespace MelleRia.Cad.ResourceDialog
{
    partial class ReplaceLineType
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
            this.lbLineTypeStyle = new System.Windows.Forms.ListBox();
            this.label2 = new System.Windows.Forms.Label();
            this.tbOldShxFileName = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.tbNewShxFileName = new System.Windows.Forms.TextBox();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnReplace = new System.Windows.Forms.Button();
            this.btnExit = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 12);
            this.label1.Text = "线型:";
            this.label1.Name = "label1";
            this.label1.TabIndex = 0;
            // 
            // lbLineTypeStyle
            // 
            this.lbLineTypeStyle.Location = new System.Drawing.Point(12, 30);
            this.lbLineTypeStyle.Size = new System.Drawing.Size(180, 184);
            this.lbLineTypeStyle.Name = "lbLineTypeStyle";
            this.lbLineTypeStyle.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(210, 34);
            this.label2.Text = "原形文件:";
            this.label2.Name = "label2";
            this.label2.TabIndex = 2;
            // 
            // tbOldShxFileName
            // 
            this.tbOldShxFileName.Location = new System.Drawing.Point(290, 30);
            this.tbOldShxFileName.Size = new System.Drawing.Size(255, 21);
            this.tbOldShxFileName.ReadOnly = true;
            this.tbOldShxFileName.Name = "tbOldShxFileName";
            this.tbOldShxFileName.TabIndex = 3;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(210, 68);
            this.label3.Text = "新形文件:";
            this.label3.Name = "label3";
            this.label3.TabIndex = 4;
            // 
            // tbNewShxFileName
            // 
            this.tbNewShxFileName.Location = new System.Drawing.Point(290, 64);
            this.tbNewShxFileName.Size = new System.Drawing.Size(175, 21);
            this.tbNewShxFileName.Name = "tbNewShxFileName";
            this.tbNewShxFileName.TabIndex = 5;
            // 
            // btnBrowse
            // 
            this.btnBrowse.Location = new System.Drawing.Point(470, 63);
            this.btnBrowse.Size = new System.Drawing.Size(75, 25);
            this.btnBrowse.Text = "浏览...";
            this.btnBrowse.UseVisualStyleBackColor = true;
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.TabIndex = 6;
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(300, 222);
            this.btnSave.Size = new System.Drawing.Size(75, 25);
            this.btnSave.Text = "保存";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Name = "btnSave";
            this.btnSave.TabIndex = 7;
            // 
            // btnReplace
            // 
            this.btnReplace.Location = new System.Drawing.Point(385, 222);
            this.btnReplace.Size = new System.Drawing.Size(75, 25);
            this.btnReplace.Text = "替换";
            this.btnReplace.UseVisualStyleBackColor = true;
            this.btnReplace.Name = "btnReplace";
            this.btnReplace.TabIndex = 8;
            // 
            // btnExit
            // 
            this.btnExit.Location = new System.Drawing.Point(470, 222);
            this.btnExit.Size = new System.Drawing.Size(75, 25);
            this.btnExit.Text = "退出";
            this.btnExit.UseVisualStyleBackColor = true;
            this.btnExit.Name = "btnExit";
            this.btnExit.TabIndex = 9;
            // 
            // ReplaceLineType
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(560, 260);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lbLineTypeStyle);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.tbOldShxFileName);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.tbNewShxFileName);
            this.Controls.Add(this.btnBrowse);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnReplace);
            this.Controls.Add(this.btnExit);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ReplaceLineType";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "线型替换";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label1;
        public System.Windows.Forms.ListBox lbLineTypeStyle;
        private System.Windows.Forms.Label label2;
        public System.Windows.Forms.TextBox tbOldShxFileName;
        private System.Windows.Forms.Label label3;
        public System.Windows.Forms.TextBox tbNewShxFileName;
        public System.Windows.Forms.Button btnBrowse;
        public System.Windows.Forms.Button btnSave;
        public System.Windows.Forms.Button btnReplace;
        public System.Windows.Forms.Button btnExit;
    }
}
