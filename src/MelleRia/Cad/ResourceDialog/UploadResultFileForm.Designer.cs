namespace MelleRia.Cad.ResourceDialog
{
    partial class UploadResultFileForm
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
            this.tb_File = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.tb_Name = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.tb_Code = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.cb_Monomer = new System.Windows.Forms.ComboBox();
            this.bt_Ok = new System.Windows.Forms.Button();
            this.bt_Cancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 16);
            this.label1.Name = "label1";
            this.label1.AutoSize = true;
            this.label1.TabIndex = 0;
            this.label1.Text = "文件";
            // 
            // tb_File
            // 
            this.tb_File.Location = new System.Drawing.Point(72, 12);
            this.tb_File.Name = "tb_File";
            this.tb_File.Size = new System.Drawing.Size(336, 21);
            this.tb_File.TabIndex = 1;
            this.tb_File.ReadOnly = true;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(12, 46);
            this.label2.Name = "label2";
            this.label2.AutoSize = true;
            this.label2.TabIndex = 2;
            this.label2.Text = "名称";
            // 
            // tb_Name
            // 
            this.tb_Name.Location = new System.Drawing.Point(72, 42);
            this.tb_Name.Name = "tb_Name";
            this.tb_Name.Size = new System.Drawing.Size(336, 21);
            this.tb_Name.TabIndex = 3;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(12, 76);
            this.label3.Name = "label3";
            this.label3.AutoSize = true;
            this.label3.TabIndex = 4;
            this.label3.Text = "编号";
            // 
            // tb_Code
            // 
            this.tb_Code.Location = new System.Drawing.Point(72, 72);
            this.tb_Code.Name = "tb_Code";
            this.tb_Code.Size = new System.Drawing.Size(336, 21);
            this.tb_Code.TabIndex = 5;
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(12, 106);
            this.label4.Name = "label4";
            this.label4.AutoSize = true;
            this.label4.TabIndex = 6;
            this.label4.Text = "单体";
            // 
            // cb_Monomer
            // 
            this.cb_Monomer.Location = new System.Drawing.Point(72, 102);
            this.cb_Monomer.Name = "cb_Monomer";
            this.cb_Monomer.Size = new System.Drawing.Size(336, 20);
            this.cb_Monomer.TabIndex = 7;
            this.cb_Monomer.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            // 
            // bt_Ok
            // 
            this.bt_Ok.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.bt_Ok.Location = new System.Drawing.Point(252, 142);
            this.bt_Ok.Name = "bt_Ok";
            this.bt_Ok.Size = new System.Drawing.Size(75, 25);
            this.bt_Ok.TabIndex = 8;
            this.bt_Ok.Text = "确定";
            this.bt_Ok.UseVisualStyleBackColor = true;
            // 
            // bt_Cancel
            // 
            this.bt_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bt_Cancel.Location = new System.Drawing.Point(333, 142);
            this.bt_Cancel.Name = "bt_Cancel";
            this.bt_Cancel.Size = new System.Drawing.Size(75, 25);
            this.bt_Cancel.TabIndex = 9;
            this.bt_Cancel.Text = "取消";
            this.bt_Cancel.UseVisualStyleBackColor = true;
            // 
            // UploadResultFileForm
            // 
            this.AcceptButton = this.bt_Ok;
            this.CancelButton = this.bt_Cancel;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(420, 180);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.tb_File);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.tb_Name);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.tb_Code);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.cb_Monomer);
            this.Controls.Add(this.bt_Ok);
            this.Controls.Add(this.bt_Cancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "导入成果文件";
            this.Name = "UploadResultFileForm";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label1;
        public System.Windows.Forms.TextBox tb_File;
        private System.Windows.Forms.Label label2;
        public System.Windows.Forms.TextBox tb_Name;
        private System.Windows.Forms.Label label3;
        public System.Windows.Forms.TextBox tb_Code;
        private System.Windows.Forms.Label label4;
        public System.Windows.Forms.ComboBox cb_Monomer;
        public System.Windows.Forms.Button bt_Ok;
        public System.Windows.Forms.Button bt_Cancel;
    }
}
