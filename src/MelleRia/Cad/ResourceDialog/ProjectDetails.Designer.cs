namespace MelleRia.Cad.ResourceDialog
{
    partial class ProjectDetails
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
            this.tb_Details = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // tb_Details
            // 
            this.tb_Details.Location = new System.Drawing.Point(12, 12);
            this.tb_Details.Name = "tb_Details";
            this.tb_Details.Size = new System.Drawing.Size(336, 216);
            this.tb_Details.TabIndex = 0;
            this.tb_Details.Multiline = true;
            this.tb_Details.ReadOnly = true;
            this.tb_Details.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            // 
            // ProjectDetails
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(360, 240);
            this.Controls.Add(this.tb_Details);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "项目详情";
            this.Name = "ProjectDetails";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        public System.Windows.Forms.TextBox tb_Details;
    }
}
