namespace MelleRia.Cad.ResourceDialog
{
    partial class CreateDwgFile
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
            this.lb_Info = new System.Windows.Forms.Label();
            this.rb_New = new System.Windows.Forms.RadioButton();
            this.label1 = new System.Windows.Forms.Label();
            this.cb_Template = new System.Windows.Forms.ComboBox();
            this.rb_Current = new System.Windows.Forms.RadioButton();
            this.rb_File = new System.Windows.Forms.RadioButton();
            this.tb_ChooseFile = new System.Windows.Forms.TextBox();
            this.bt_Browse = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.tb_FileName = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.tb_FileCode = new System.Windows.Forms.TextBox();
            this.btn_Ok = new System.Windows.Forms.Button();
            this.btn_Cancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lb_Info
            // 
            this.lb_Info.Location = new System.Drawing.Point(12, 12);
            this.lb_Info.Name = "lb_Info";
            this.lb_Info.AutoSize = true;
            this.lb_Info.TabIndex = 0;
            this.lb_Info.Text = "";
            // 
            // rb_New
            // 
            this.rb_New.Location = new System.Drawing.Point(12, 34);
            this.rb_New.Name = "rb_New";
            this.rb_New.AutoSize = true;
            this.rb_New.TabIndex = 1;
            this.rb_New.Text = "新建图纸";
            this.rb_New.UseVisualStyleBackColor = true;
            this.rb_New.Checked = true;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(110, 38);
            this.label1.Name = "label1";
            this.label1.AutoSize = true;
            this.label1.TabIndex = 2;
            this.label1.Text = "模板";
            // 
            // cb_Template
            // 
            this.cb_Template.Location = new System.Drawing.Point(150, 34);
            this.cb_Template.Name = "cb_Template";
            this.cb_Template.Size = new System.Drawing.Size(278, 20);
            this.cb_Template.TabIndex = 3;
            this.cb_Template.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            // 
            // rb_Current
            // 
            this.rb_Current.Location = new System.Drawing.Point(12, 64);
            this.rb_Current.Name = "rb_Current";
            this.rb_Current.AutoSize = true;
            this.rb_Current.TabIndex = 4;
            this.rb_Current.Text = "当前图纸另存";
            this.rb_Current.UseVisualStyleBackColor = true;
            // 
            // rb_File
            // 
            this.rb_File.Location = new System.Drawing.Point(12, 94);
            this.rb_File.Name = "rb_File";
            this.rb_File.AutoSize = true;
            this.rb_File.TabIndex = 5;
            this.rb_File.Text = "选择文件";
            this.rb_File.UseVisualStyleBackColor = true;
            // 
            // tb_ChooseFile
            // 
            this.tb_ChooseFile.Location = new System.Drawing.Point(110, 94);
            this.tb_ChooseFile.Name = "tb_ChooseFile";
            this.tb_ChooseFile.Size = new System.Drawing.Size(238, 21);
            this.tb_ChooseFile.TabIndex = 6;
            // 
            // bt_Browse
            // 
            this.bt_Browse.Location = new System.Drawing.Point(354, 92);
            this.bt_Browse.Name = "bt_Browse";
            this.bt_Browse.Size = new System.Drawing.Size(75, 25);
            this.bt_Browse.TabIndex = 7;
            this.bt_Browse.Text = "浏览";
            this.bt_Browse.UseVisualStyleBackColor = true;
            this.bt_Browse.Click += new System.EventHandler(this.bt_Browse_Click);
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(12, 134);
            this.label2.Name = "label2";
            this.label2.AutoSize = true;
            this.label2.TabIndex = 8;
            this.label2.Text = "图名";
            // 
            // tb_FileName
            // 
            this.tb_FileName.Location = new System.Drawing.Point(60, 130);
            this.tb_FileName.Name = "tb_FileName";
            this.tb_FileName.Size = new System.Drawing.Size(368, 21);
            this.tb_FileName.TabIndex = 9;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(12, 164);
            this.label3.Name = "label3";
            this.label3.AutoSize = true;
            this.label3.TabIndex = 10;
            this.label3.Text = "图号";
            // 
            // tb_FileCode
            // 
            this.tb_FileCode.Location = new System.Drawing.Point(60, 160);
            this.tb_FileCode.Name = "tb_FileCode";
            this.tb_FileCode.Size = new System.Drawing.Size(368, 21);
            this.tb_FileCode.TabIndex = 11;
            // 
            // btn_Ok
            // 
            this.btn_Ok.Location = new System.Drawing.Point(272, 212);
            this.btn_Ok.Name = "btn_Ok";
            this.btn_Ok.Size = new System.Drawing.Size(75, 25);
            this.btn_Ok.TabIndex = 12;
            this.btn_Ok.Text = "确定";
            this.btn_Ok.UseVisualStyleBackColor = true;
            this.btn_Ok.Click += new System.EventHandler(this.btn_Ok_Click);
            // 
            // btn_Cancel
            // 
            this.btn_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btn_Cancel.Location = new System.Drawing.Point(353, 212);
            this.btn_Cancel.Name = "btn_Cancel";
            this.btn_Cancel.Size = new System.Drawing.Size(75, 25);
            this.btn_Cancel.TabIndex = 13;
            this.btn_Cancel.Text = "取消";
            this.btn_Cancel.UseVisualStyleBackColor = true;
            // 
            // CreateDwgFile
            // 
            this.CancelButton = this.btn_Cancel;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(440, 250);
            this.Controls.Add(this.lb_Info);
            this.Controls.Add(this.rb_New);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cb_Template);
            this.Controls.Add(this.rb_Current);
            this.Controls.Add(this.rb_File);
            this.Controls.Add(this.tb_ChooseFile);
            this.Controls.Add(this.bt_Browse);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.tb_FileName);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.tb_FileCode);
            this.Controls.Add(this.btn_Ok);
            this.Controls.Add(this.btn_Cancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "新建图纸";
            this.Name = "CreateDwgFile";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label lb_Info;
        public System.Windows.Forms.RadioButton rb_New;
        private System.Windows.Forms.Label label1;
        public System.Windows.Forms.ComboBox cb_Template;
        public System.Windows.Forms.RadioButton rb_Current;
        public System.Windows.Forms.RadioButton rb_File;
        public System.Windows.Forms.TextBox tb_ChooseFile;
        public System.Windows.Forms.Button bt_Browse;
        private System.Windows.Forms.Label label2;
        public System.Windows.Forms.TextBox tb_FileName;
        private System.Windows.Forms.Label label3;
        public System.Windows.Forms.TextBox tb_FileCode;
        public System.Windows.Forms.Button btn_Ok;
        public System.Windows.Forms.Button btn_Cancel;
    }
}
