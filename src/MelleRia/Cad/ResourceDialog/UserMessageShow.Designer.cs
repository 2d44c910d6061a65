namespace MelleRia.Cad.ResourceDialog
{
    partial class UserMessageShow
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
            this.label_Title = new System.Windows.Forms.Label();
            this.bt_Close = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label_Title
            // 
            this.label_Title.AutoSize = true;
            this.label_Title.Location = new System.Drawing.Point(15, 10);
            this.label_Title.Name = "label_Title";
            this.label_Title.Text = "消息提醒";
            // 
            // bt_Close
            // 
            this.bt_Close.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.bt_Close.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.bt_Close.Location = new System.Drawing.Point(200, 6);
            this.bt_Close.Name = "bt_Close";
            this.bt_Close.Size = new System.Drawing.Size(22, 22);
            this.bt_Close.TabIndex = 0;
            this.bt_Close.Text = "×";
            this.bt_Close.UseVisualStyleBackColor = true;
            // 
            // UserMessageShow
            // 
            this.BackColor = System.Drawing.Color.LightYellow;
            this.ClientSize = new System.Drawing.Size(230, 150);
            this.Controls.Add(this.label_Title);
            this.Controls.Add(this.bt_Close);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "UserMessageShow";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "消息提醒";
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label_Title;
        public System.Windows.Forms.Button bt_Close;
    }
}
