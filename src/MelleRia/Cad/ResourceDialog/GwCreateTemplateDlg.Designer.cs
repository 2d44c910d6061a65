namespace MelleRia.Cad.ResourceDialog
{
    partial class GwCreateTemplateDlg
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
            this.cbFrameType = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.cbDirection = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.cbSize = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.cbTuqian = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.cbScale = new System.Windows.Forms.ComboBox();
            this.btn_Ok = new System.Windows.Forms.Button();
            this.btn_Cancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 17);
            this.label1.Text = "图框类型:";
            this.label1.Name = "label1";
            this.label1.TabIndex = 0;
            // 
            // cbFrameType
            // 
            this.cbFrameType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbFrameType.Location = new System.Drawing.Point(90, 13);
            this.cbFrameType.Size = new System.Drawing.Size(195, 20);
            this.cbFrameType.Name = "cbFrameType";
            this.cbFrameType.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 47);
            this.label2.Text = "方向:";
            this.label2.Name = "label2";
            this.label2.TabIndex = 2;
            // 
            // cbDirection
            // 
            this.cbDirection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbDirection.Location = new System.Drawing.Point(90, 43);
            this.cbDirection.Size = new System.Drawing.Size(195, 20);
            this.cbDirection.Name = "cbDirection";
            this.cbDirection.TabIndex = 3;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 77);
            this.label3.Text = "幅面:";
            this.label3.Name = "label3";
            this.label3.TabIndex = 4;
            // 
            // cbSize
            // 
            this.cbSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbSize.Location = new System.Drawing.Point(90, 73);
            this.cbSize.Size = new System.Drawing.Size(195, 20);
            this.cbSize.Name = "cbSize";
            this.cbSize.TabIndex = 5;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(12, 107);
            this.label4.Text = "图签:";
            this.label4.Name = "label4";
            this.label4.TabIndex = 6;
            // 
            // cbTuqian
            // 
            this.cbTuqian.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbTuqian.Location = new System.Drawing.Point(90, 103);
            this.cbTuqian.Size = new System.Drawing.Size(195, 20);
            this.cbTuqian.Name = "cbTuqian";
            this.cbTuqian.TabIndex = 7;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(12, 137);
            this.label5.Text = "比例 1:";
            this.label5.Name = "label5";
            this.label5.TabIndex = 8;
            // 
            // cbScale
            // 
            this.cbScale.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
            this.cbScale.Location = new System.Drawing.Point(90, 133);
            this.cbScale.Size = new System.Drawing.Size(195, 20);
            this.cbScale.Name = "cbScale";
            this.cbScale.TabIndex = 9;
            // 
            // btn_Ok
            // 
            this.btn_Ok.Location = new System.Drawing.Point(129, 172);
            this.btn_Ok.Size = new System.Drawing.Size(75, 25);
            this.btn_Ok.Text = "确定";
            this.btn_Ok.UseVisualStyleBackColor = true;
            this.btn_Ok.Name = "btn_Ok";
            this.btn_Ok.TabIndex = 10;
            // 
            // btn_Cancel
            // 
            this.btn_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btn_Cancel.Location = new System.Drawing.Point(210, 172);
            this.btn_Cancel.Size = new System.Drawing.Size(75, 25);
            this.btn_Cancel.Text = "取消";
            this.btn_Cancel.UseVisualStyleBackColor = true;
            this.btn_Cancel.Name = "btn_Cancel";
            this.btn_Cancel.TabIndex = 11;
            // 
            // GwCreateTemplateDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(300, 210);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cbFrameType);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.cbDirection);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.cbSize);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.cbTuqian);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.cbScale);
            this.Controls.Add(this.btn_Ok);
            this.Controls.Add(this.btn_Cancel);
            this.AcceptButton = this.btn_Ok;
            this.CancelButton = this.btn_Cancel;
            this.Load += new System.EventHandler(this.GwCreateTemplateDlg_Load);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "GwCreateTemplateDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "插入图框";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label1;
        public System.Windows.Forms.ComboBox cbFrameType;
        private System.Windows.Forms.Label label2;
        public System.Windows.Forms.ComboBox cbDirection;
        private System.Windows.Forms.Label label3;
        public System.Windows.Forms.ComboBox cbSize;
        private System.Windows.Forms.Label label4;
        public System.Windows.Forms.ComboBox cbTuqian;
        private System.Windows.Forms.Label label5;
        public System.Windows.Forms.ComboBox cbScale;
        public System.Windows.Forms.Button btn_Ok;
        public System.Windows.Forms.Button btn_Cancel;
    }
}
