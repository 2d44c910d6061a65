namespace MelleRia.Cad.ResourceDialog
{
    partial class StateProgressBar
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
            this.label_State = new System.Windows.Forms.Label();
            this.label_Text = new System.Windows.Forms.Label();
            this.label_SubText = new System.Windows.Forms.Label();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.SuspendLayout();
            // 
            // label_State
            // 
            this.label_State.AutoSize = true;
            this.label_State.Location = new System.Drawing.Point(12, 10);
            this.label_State.Name = "label_State";
            // 
            // label_Text
            // 
            this.label_Text.AutoEllipsis = true;
            this.label_Text.Location = new System.Drawing.Point(12, 32);
            this.label_Text.Name = "label_Text";
            this.label_Text.Size = new System.Drawing.Size(356, 18);
            // 
            // label_SubText
            // 
            this.label_SubText.AutoEllipsis = true;
            this.label_SubText.Location = new System.Drawing.Point(12, 52);
            this.label_SubText.Name = "label_SubText";
            this.label_SubText.Size = new System.Drawing.Size(356, 18);
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(12, 76);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(356, 20);
            // 
            // StateProgressBar
            // 
            this.ClientSize = new System.Drawing.Size(380, 108);
            this.ControlBox = false;
            this.Controls.Add(this.label_State);
            this.Controls.Add(this.label_Text);
            this.Controls.Add(this.label_SubText);
            this.Controls.Add(this.progressBar1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "StateProgressBar";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "进度";
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label_State;
        private System.Windows.Forms.Label label_Text;
        private System.Windows.Forms.Label label_SubText;
        private System.Windows.Forms.ProgressBar progressBar1;
    }
}
