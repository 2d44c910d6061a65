namespace MelleRia.Cad.ResourceDialog
{
    partial class OneKeySubmitDrawing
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
            this.components = new System.ComponentModel.Container();
            this.lb_Report = new System.Windows.Forms.Label();
            this.pgb_Progress = new System.Windows.Forms.ProgressBar();
            this.timer_Rretreatment = new System.Windows.Forms.Timer(this.components);
            this.timer_Sumit = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // lb_Report
            // 
            this.lb_Report.Location = new System.Drawing.Point(12, 14);
            this.lb_Report.Name = "lb_Report";
            this.lb_Report.Size = new System.Drawing.Size(396, 20);
            this.lb_Report.TabIndex = 0;
            this.lb_Report.Text = "准备提交...";
            // 
            // pgb_Progress
            // 
            this.pgb_Progress.Location = new System.Drawing.Point(12, 44);
            this.pgb_Progress.Name = "pgb_Progress";
            this.pgb_Progress.Size = new System.Drawing.Size(396, 20);
            this.pgb_Progress.TabIndex = 1;
            // 
            // timer_Rretreatment
            // 
            // 
            // timer_Sumit
            // 
            // 
            // OneKeySubmitDrawing
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(420, 90);
            this.Controls.Add(this.lb_Report);
            this.Controls.Add(this.pgb_Progress);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "一键提交";
            this.Name = "OneKeySubmitDrawing";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        public System.Windows.Forms.Label lb_Report;
        public System.Windows.Forms.ProgressBar pgb_Progress;
        public System.Windows.Forms.Timer timer_Rretreatment;
        public System.Windows.Forms.Timer timer_Sumit;
    }
}
