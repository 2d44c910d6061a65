namespace MelleRia.Cad.ResourceDialog
{
    partial class UserLogin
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
            this.UserName = new System.Windows.Forms.TextBox();
            this.Token = new System.Windows.Forms.TextBox();
            this.checkBox_RememberPd = new System.Windows.Forms.CheckBox();
            this.btn_Ok = new System.Windows.Forms.Button();
            this.btn_Cancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(24, 27);
            this.label1.Name = "label1";
            this.label1.Text = "用户名：";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(24, 62);
            this.label2.Name = "label2";
            this.label2.Text = "密  码：";
            // 
            // UserName
            // 
            this.UserName.Location = new System.Drawing.Point(88, 24);
            this.UserName.Name = "UserName";
            this.UserName.Size = new System.Drawing.Size(180, 21);
            this.UserName.TabIndex = 0;
            // 
            // Token
            // 
            this.Token.Location = new System.Drawing.Point(88, 59);
            this.Token.Name = "Token";
            this.Token.PasswordChar = '*';
            this.Token.Size = new System.Drawing.Size(180, 21);
            this.Token.TabIndex = 1;
            // 
            // checkBox_RememberPd
            // 
            this.checkBox_RememberPd.AutoSize = true;
            this.checkBox_RememberPd.Location = new System.Drawing.Point(88, 92);
            this.checkBox_RememberPd.Name = "checkBox_RememberPd";
            this.checkBox_RememberPd.TabIndex = 2;
            this.checkBox_RememberPd.Text = "记住密码";
            this.checkBox_RememberPd.UseVisualStyleBackColor = true;
            // 
            // btn_Ok
            // 
            this.btn_Ok.Location = new System.Drawing.Point(88, 124);
            this.btn_Ok.Name = "btn_Ok";
            this.btn_Ok.Size = new System.Drawing.Size(75, 25);
            this.btn_Ok.TabIndex = 3;
            this.btn_Ok.Text = "登录";
            this.btn_Ok.UseVisualStyleBackColor = true;
            // 
            // btn_Cancel
            // 
            this.btn_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btn_Cancel.Location = new System.Drawing.Point(193, 124);
            this.btn_Cancel.Name = "btn_Cancel";
            this.btn_Cancel.Size = new System.Drawing.Size(75, 25);
            this.btn_Cancel.TabIndex = 4;
            this.btn_Cancel.Text = "取消";
            this.btn_Cancel.UseVisualStyleBackColor = true;
            // 
            // UserLogin
            // 
            this.AcceptButton = this.btn_Ok;
            this.CancelButton = this.btn_Cancel;
            this.ClientSize = new System.Drawing.Size(300, 168);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.UserName);
            this.Controls.Add(this.Token);
            this.Controls.Add(this.checkBox_RememberPd);
            this.Controls.Add(this.btn_Ok);
            this.Controls.Add(this.btn_Cancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "UserLogin";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "用户登录";
            this.Load += new System.EventHandler(this.UserLogin_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        public System.Windows.Forms.TextBox UserName;
        public System.Windows.Forms.TextBox Token;
        public System.Windows.Forms.CheckBox checkBox_RememberPd;
        public System.Windows.Forms.Button btn_Ok;
        private System.Windows.Forms.Button btn_Cancel;
    }
}
