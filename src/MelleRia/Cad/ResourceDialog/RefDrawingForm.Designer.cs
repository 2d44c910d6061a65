namespace MelleRia.Cad.ResourceDialog
{
    partial class RefDrawingForm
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
            this.tb_Path = new System.Windows.Forms.TextBox();
            this.rb_Attach = new System.Windows.Forms.RadioButton();
            this.rb_Overlay = new System.Windows.Forms.RadioButton();
            this.IsSetPoint = new System.Windows.Forms.CheckBox();
            this.insertPointGroupBox = new System.Windows.Forms.GroupBox();
            this.label2 = new System.Windows.Forms.Label();
            this.tb_X = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.tb_Y = new System.Windows.Forms.TextBox();
            this.scaleGroupBox = new System.Windows.Forms.GroupBox();
            this.label4 = new System.Windows.Forms.Label();
            this.tb_ScaleX = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.tb_ScaleY = new System.Windows.Forms.TextBox();
            this.Roll = new System.Windows.Forms.GroupBox();
            this.label6 = new System.Windows.Forms.Label();
            this.tb_Angle = new System.Windows.Forms.TextBox();
            this.bt_Ok = new System.Windows.Forms.Button();
            this.bt_Cancel = new System.Windows.Forms.Button();
            this.insertPointGroupBox.SuspendLayout();
            this.scaleGroupBox.SuspendLayout();
            this.Roll.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 16);
            this.label1.Name = "label1";
            this.label1.AutoSize = true;
            this.label1.TabIndex = 0;
            this.label1.Text = "参照";
            // 
            // tb_Path
            // 
            this.tb_Path.Location = new System.Drawing.Point(60, 12);
            this.tb_Path.Name = "tb_Path";
            this.tb_Path.Size = new System.Drawing.Size(348, 21);
            this.tb_Path.TabIndex = 1;
            this.tb_Path.ReadOnly = true;
            // 
            // rb_Attach
            // 
            this.rb_Attach.Location = new System.Drawing.Point(12, 44);
            this.rb_Attach.Name = "rb_Attach";
            this.rb_Attach.AutoSize = true;
            this.rb_Attach.TabIndex = 2;
            this.rb_Attach.Text = "附着型";
            this.rb_Attach.UseVisualStyleBackColor = true;
            this.rb_Attach.Checked = true;
            // 
            // rb_Overlay
            // 
            this.rb_Overlay.Location = new System.Drawing.Point(90, 44);
            this.rb_Overlay.Name = "rb_Overlay";
            this.rb_Overlay.AutoSize = true;
            this.rb_Overlay.TabIndex = 3;
            this.rb_Overlay.Text = "覆盖型";
            this.rb_Overlay.UseVisualStyleBackColor = true;
            // 
            // IsSetPoint
            // 
            this.IsSetPoint.Location = new System.Drawing.Point(200, 46);
            this.IsSetPoint.Name = "IsSetPoint";
            this.IsSetPoint.AutoSize = true;
            this.IsSetPoint.TabIndex = 4;
            this.IsSetPoint.Text = "在屏幕上指定";
            this.IsSetPoint.UseVisualStyleBackColor = true;
            // 
            // insertPointGroupBox
            // 
            this.insertPointGroupBox.Controls.Add(this.label2);
            this.insertPointGroupBox.Controls.Add(this.tb_X);
            this.insertPointGroupBox.Controls.Add(this.label3);
            this.insertPointGroupBox.Controls.Add(this.tb_Y);
            this.insertPointGroupBox.Location = new System.Drawing.Point(12, 72);
            this.insertPointGroupBox.Name = "insertPointGroupBox";
            this.insertPointGroupBox.Size = new System.Drawing.Size(130, 100);
            this.insertPointGroupBox.TabIndex = 5;
            this.insertPointGroupBox.Text = "插入点";
            this.insertPointGroupBox.TabStop = false;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(8, 26);
            this.label2.Name = "label2";
            this.label2.AutoSize = true;
            this.label2.TabIndex = 6;
            this.label2.Text = "X";
            // 
            // tb_X
            // 
            this.tb_X.Location = new System.Drawing.Point(28, 22);
            this.tb_X.Name = "tb_X";
            this.tb_X.Size = new System.Drawing.Size(90, 21);
            this.tb_X.TabIndex = 7;
            this.tb_X.Text = "0";
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(8, 58);
            this.label3.Name = "label3";
            this.label3.AutoSize = true;
            this.label3.TabIndex = 8;
            this.label3.Text = "Y";
            // 
            // tb_Y
            // 
            this.tb_Y.Location = new System.Drawing.Point(28, 54);
            this.tb_Y.Name = "tb_Y";
            this.tb_Y.Size = new System.Drawing.Size(90, 21);
            this.tb_Y.TabIndex = 9;
            this.tb_Y.Text = "0";
            // 
            // scaleGroupBox
            // 
            this.scaleGroupBox.Controls.Add(this.label4);
            this.scaleGroupBox.Controls.Add(this.tb_ScaleX);
            this.scaleGroupBox.Controls.Add(this.label5);
            this.scaleGroupBox.Controls.Add(this.tb_ScaleY);
            this.scaleGroupBox.Location = new System.Drawing.Point(148, 72);
            this.scaleGroupBox.Name = "scaleGroupBox";
            this.scaleGroupBox.Size = new System.Drawing.Size(130, 100);
            this.scaleGroupBox.TabIndex = 10;
            this.scaleGroupBox.Text = "比例";
            this.scaleGroupBox.TabStop = false;
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(8, 26);
            this.label4.Name = "label4";
            this.label4.AutoSize = true;
            this.label4.TabIndex = 11;
            this.label4.Text = "X";
            // 
            // tb_ScaleX
            // 
            this.tb_ScaleX.Location = new System.Drawing.Point(28, 22);
            this.tb_ScaleX.Name = "tb_ScaleX";
            this.tb_ScaleX.Size = new System.Drawing.Size(90, 21);
            this.tb_ScaleX.TabIndex = 12;
            this.tb_ScaleX.Text = "1";
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(8, 58);
            this.label5.Name = "label5";
            this.label5.AutoSize = true;
            this.label5.TabIndex = 13;
            this.label5.Text = "Y";
            // 
            // tb_ScaleY
            // 
            this.tb_ScaleY.Location = new System.Drawing.Point(28, 54);
            this.tb_ScaleY.Name = "tb_ScaleY";
            this.tb_ScaleY.Size = new System.Drawing.Size(90, 21);
            this.tb_ScaleY.TabIndex = 14;
            this.tb_ScaleY.Text = "1";
            // 
            // Roll
            // 
            this.Roll.Controls.Add(this.label6);
            this.Roll.Controls.Add(this.tb_Angle);
            this.Roll.Location = new System.Drawing.Point(284, 72);
            this.Roll.Name = "Roll";
            this.Roll.Size = new System.Drawing.Size(124, 100);
            this.Roll.TabIndex = 15;
            this.Roll.Text = "旋转";
            this.Roll.TabStop = false;
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(8, 26);
            this.label6.Name = "label6";
            this.label6.AutoSize = true;
            this.label6.TabIndex = 16;
            this.label6.Text = "角度";
            // 
            // tb_Angle
            // 
            this.tb_Angle.Location = new System.Drawing.Point(42, 22);
            this.tb_Angle.Name = "tb_Angle";
            this.tb_Angle.Size = new System.Drawing.Size(70, 21);
            this.tb_Angle.TabIndex = 17;
            this.tb_Angle.Text = "0";
            // 
            // bt_Ok
            // 
            this.bt_Ok.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.bt_Ok.Location = new System.Drawing.Point(252, 192);
            this.bt_Ok.Name = "bt_Ok";
            this.bt_Ok.Size = new System.Drawing.Size(75, 25);
            this.bt_Ok.TabIndex = 18;
            this.bt_Ok.Text = "确定";
            this.bt_Ok.UseVisualStyleBackColor = true;
            // 
            // bt_Cancel
            // 
            this.bt_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bt_Cancel.Location = new System.Drawing.Point(333, 192);
            this.bt_Cancel.Name = "bt_Cancel";
            this.bt_Cancel.Size = new System.Drawing.Size(75, 25);
            this.bt_Cancel.TabIndex = 19;
            this.bt_Cancel.Text = "取消";
            this.bt_Cancel.UseVisualStyleBackColor = true;
            // 
            // RefDrawingForm
            // 
            this.AcceptButton = this.bt_Ok;
            this.CancelButton = this.bt_Cancel;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(420, 230);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.tb_Path);
            this.Controls.Add(this.rb_Attach);
            this.Controls.Add(this.rb_Overlay);
            this.Controls.Add(this.IsSetPoint);
            this.Controls.Add(this.insertPointGroupBox);
            this.Controls.Add(this.scaleGroupBox);
            this.Controls.Add(this.Roll);
            this.Controls.Add(this.bt_Ok);
            this.Controls.Add(this.bt_Cancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "参照图纸";
            this.Name = "RefDrawingForm";
            this.insertPointGroupBox.ResumeLayout(false);
            this.insertPointGroupBox.PerformLayout();
            this.scaleGroupBox.ResumeLayout(false);
            this.scaleGroupBox.PerformLayout();
            this.Roll.ResumeLayout(false);
            this.Roll.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label1;
        public System.Windows.Forms.TextBox tb_Path;
        public System.Windows.Forms.RadioButton rb_Attach;
        public System.Windows.Forms.RadioButton rb_Overlay;
        public System.Windows.Forms.CheckBox IsSetPoint;
        public System.Windows.Forms.GroupBox insertPointGroupBox;
        private System.Windows.Forms.Label label2;
        public System.Windows.Forms.TextBox tb_X;
        private System.Windows.Forms.Label label3;
        public System.Windows.Forms.TextBox tb_Y;
        public System.Windows.Forms.GroupBox scaleGroupBox;
        private System.Windows.Forms.Label label4;
        public System.Windows.Forms.TextBox tb_ScaleX;
        private System.Windows.Forms.Label label5;
        public System.Windows.Forms.TextBox tb_ScaleY;
        public System.Windows.Forms.GroupBox Roll;
        private System.Windows.Forms.Label label6;
        public System.Windows.Forms.TextBox tb_Angle;
        public System.Windows.Forms.Button bt_Ok;
        public System.Windows.Forms.Button bt_Cancel;
    }
}
