namespace MelleRia.Cad.ResourceDialog
{
    partial class ReplaceFont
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
            this.lbTextStyle = new System.Windows.Forms.ListBox();
            this.gbOld = new System.Windows.Forms.GroupBox();
            this.lblOldFontName = new System.Windows.Forms.Label();
            this.tbOldFontName = new System.Windows.Forms.TextBox();
            this.lblOldFontStyle = new System.Windows.Forms.Label();
            this.tbOldFontStyle = new System.Windows.Forms.TextBox();
            this.gbNew = new System.Windows.Forms.GroupBox();
            this.lblNewFontName = new System.Windows.Forms.Label();
            this.cbNewFontName = new System.Windows.Forms.ComboBox();
            this.lblNewFontStyle = new System.Windows.Forms.Label();
            this.cbNewFontStyle = new System.Windows.Forms.ComboBox();
            this.cbUseBigFont = new System.Windows.Forms.CheckBox();
            this.cbLoadFontFile = new System.Windows.Forms.CheckBox();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnReplace = new System.Windows.Forms.Button();
            this.btnExit = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 12);
            this.label1.Text = "文字样式:";
            this.label1.Name = "label1";
            this.label1.TabIndex = 0;
            // 
            // lbTextStyle
            // 
            this.lbTextStyle.Location = new System.Drawing.Point(12, 30);
            this.lbTextStyle.Size = new System.Drawing.Size(180, 220);
            this.lbTextStyle.Name = "lbTextStyle";
            this.lbTextStyle.TabIndex = 1;
            // 
            // gbOld
            // 
            this.gbOld.Location = new System.Drawing.Point(205, 12);
            this.gbOld.Size = new System.Drawing.Size(340, 85);
            this.gbOld.Text = "原字体";
            this.gbOld.Name = "gbOld";
            this.gbOld.TabIndex = 2;
            // 
            // lblOldFontName
            // 
            this.lblOldFontName.AutoSize = true;
            this.lblOldFontName.Location = new System.Drawing.Point(10, 24);
            this.lblOldFontName.Text = "SHX 字体(&X)";
            this.lblOldFontName.Name = "lblOldFontName";
            this.lblOldFontName.TabIndex = 3;
            this.gbOld.Controls.Add(this.lblOldFontName);
            // 
            // tbOldFontName
            // 
            this.tbOldFontName.Location = new System.Drawing.Point(110, 20);
            this.tbOldFontName.Size = new System.Drawing.Size(215, 21);
            this.tbOldFontName.ReadOnly = true;
            this.tbOldFontName.Name = "tbOldFontName";
            this.tbOldFontName.TabIndex = 4;
            this.gbOld.Controls.Add(this.tbOldFontName);
            // 
            // lblOldFontStyle
            // 
            this.lblOldFontStyle.AutoSize = true;
            this.lblOldFontStyle.Location = new System.Drawing.Point(10, 54);
            this.lblOldFontStyle.Text = "大字体(&B)";
            this.lblOldFontStyle.Name = "lblOldFontStyle";
            this.lblOldFontStyle.TabIndex = 5;
            this.gbOld.Controls.Add(this.lblOldFontStyle);
            // 
            // tbOldFontStyle
            // 
            this.tbOldFontStyle.Location = new System.Drawing.Point(110, 50);
            this.tbOldFontStyle.Size = new System.Drawing.Size(215, 21);
            this.tbOldFontStyle.ReadOnly = true;
            this.tbOldFontStyle.Name = "tbOldFontStyle";
            this.tbOldFontStyle.TabIndex = 6;
            this.gbOld.Controls.Add(this.tbOldFontStyle);
            // 
            // gbNew
            // 
            this.gbNew.Location = new System.Drawing.Point(205, 105);
            this.gbNew.Size = new System.Drawing.Size(340, 110);
            this.gbNew.Text = "新字体";
            this.gbNew.Name = "gbNew";
            this.gbNew.TabIndex = 7;
            // 
            // lblNewFontName
            // 
            this.lblNewFontName.AutoSize = true;
            this.lblNewFontName.Location = new System.Drawing.Point(10, 24);
            this.lblNewFontName.Text = "SHX 字体(&X)";
            this.lblNewFontName.Name = "lblNewFontName";
            this.lblNewFontName.TabIndex = 8;
            this.gbNew.Controls.Add(this.lblNewFontName);
            // 
            // cbNewFontName
            // 
            this.cbNewFontName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbNewFontName.Location = new System.Drawing.Point(110, 20);
            this.cbNewFontName.Size = new System.Drawing.Size(215, 20);
            this.cbNewFontName.Name = "cbNewFontName";
            this.cbNewFontName.TabIndex = 9;
            this.gbNew.Controls.Add(this.cbNewFontName);
            // 
            // lblNewFontStyle
            // 
            this.lblNewFontStyle.AutoSize = true;
            this.lblNewFontStyle.Location = new System.Drawing.Point(10, 54);
            this.lblNewFontStyle.Text = "大字体(&B)";
            this.lblNewFontStyle.Name = "lblNewFontStyle";
            this.lblNewFontStyle.TabIndex = 10;
            this.gbNew.Controls.Add(this.lblNewFontStyle);
            // 
            // cbNewFontStyle
            // 
            this.cbNewFontStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbNewFontStyle.Location = new System.Drawing.Point(110, 50);
            this.cbNewFontStyle.Size = new System.Drawing.Size(215, 20);
            this.cbNewFontStyle.Name = "cbNewFontStyle";
            this.cbNewFontStyle.TabIndex = 11;
            this.gbNew.Controls.Add(this.cbNewFontStyle);
            // 
            // cbUseBigFont
            // 
            this.cbUseBigFont.AutoSize = true;
            this.cbUseBigFont.Location = new System.Drawing.Point(10, 82);
            this.cbUseBigFont.Text = "使用大字体(&U)";
            this.cbUseBigFont.Checked = true;
            this.cbUseBigFont.Name = "cbUseBigFont";
            this.cbUseBigFont.TabIndex = 12;
            this.gbNew.Controls.Add(this.cbUseBigFont);
            // 
            // cbLoadFontFile
            // 
            this.cbLoadFontFile.AutoSize = true;
            this.cbLoadFontFile.Location = new System.Drawing.Point(205, 225);
            this.cbLoadFontFile.Text = "使用已保存的字体样式文件";
            this.cbLoadFontFile.Name = "cbLoadFontFile";
            this.cbLoadFontFile.TabIndex = 13;
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(300, 260);
            this.btnSave.Size = new System.Drawing.Size(75, 25);
            this.btnSave.Text = "保存";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Name = "btnSave";
            this.btnSave.TabIndex = 14;
            // 
            // btnReplace
            // 
            this.btnReplace.Location = new System.Drawing.Point(385, 260);
            this.btnReplace.Size = new System.Drawing.Size(75, 25);
            this.btnReplace.Text = "替换";
            this.btnReplace.UseVisualStyleBackColor = true;
            this.btnReplace.Name = "btnReplace";
            this.btnReplace.TabIndex = 15;
            // 
            // btnExit
            // 
            this.btnExit.Location = new System.Drawing.Point(470, 260);
            this.btnExit.Size = new System.Drawing.Size(75, 25);
            this.btnExit.Text = "退出";
            this.btnExit.UseVisualStyleBackColor = true;
            this.btnExit.Name = "btnExit";
            this.btnExit.TabIndex = 16;
            // 
            // ReplaceFont
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(560, 300);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lbTextStyle);
            this.Controls.Add(this.gbOld);
            this.Controls.Add(this.gbNew);
            this.Controls.Add(this.cbLoadFontFile);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnReplace);
            this.Controls.Add(this.btnExit);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ReplaceFont";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "字体替换";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label1;
        public System.Windows.Forms.ListBox lbTextStyle;
        private System.Windows.Forms.GroupBox gbOld;
        public System.Windows.Forms.Label lblOldFontName;
        public System.Windows.Forms.TextBox tbOldFontName;
        public System.Windows.Forms.Label lblOldFontStyle;
        public System.Windows.Forms.TextBox tbOldFontStyle;
        private System.Windows.Forms.GroupBox gbNew;
        public System.Windows.Forms.Label lblNewFontName;
        public System.Windows.Forms.ComboBox cbNewFontName;
        public System.Windows.Forms.Label lblNewFontStyle;
        public System.Windows.Forms.ComboBox cbNewFontStyle;
        public System.Windows.Forms.CheckBox cbUseBigFont;
        public System.Windows.Forms.CheckBox cbLoadFontFile;
        public System.Windows.Forms.Button btnSave;
        public System.Windows.Forms.Button btnReplace;
        public System.Windows.Forms.Button btnExit;
    }
}
