namespace MelleRia.Cad.ResourceDialog
{
    partial class PelDestLayer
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
            this.DestLayerGridView = new System.Windows.Forms.DataGridView();
            this.BtnOK = new System.Windows.Forms.Button();
            this.BtnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.DestLayerGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // DestLayerGridView
            // 
            this.DestLayerGridView.AllowUserToDeleteRows = false;
            this.DestLayerGridView.Location = new System.Drawing.Point(12, 12);
            this.DestLayerGridView.Name = "DestLayerGridView";
            this.DestLayerGridView.RowTemplate.Height = 23;
            this.DestLayerGridView.Size = new System.Drawing.Size(680, 330);
            this.DestLayerGridView.TabIndex = 0;
            // 
            // BtnOK
            // 
            this.BtnOK.Location = new System.Drawing.Point(516, 350);
            this.BtnOK.Name = "BtnOK";
            this.BtnOK.Size = new System.Drawing.Size(80, 25);
            this.BtnOK.TabIndex = 1;
            this.BtnOK.Text = "确定";
            this.BtnOK.UseVisualStyleBackColor = true;
            // 
            // BtnCancel
            // 
            this.BtnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.BtnCancel.Location = new System.Drawing.Point(612, 350);
            this.BtnCancel.Name = "BtnCancel";
            this.BtnCancel.Size = new System.Drawing.Size(80, 25);
            this.BtnCancel.TabIndex = 2;
            this.BtnCancel.Text = "取消";
            this.BtnCancel.UseVisualStyleBackColor = true;
            // 
            // PelDestLayer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.BtnCancel;
            this.ClientSize = new System.Drawing.Size(704, 387);
            this.Controls.Add(this.DestLayerGridView);
            this.Controls.Add(this.BtnOK);
            this.Controls.Add(this.BtnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PelDestLayer";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "选择目标图层";
            ((System.ComponentModel.ISupportInitialize)(this.DestLayerGridView)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        public System.Windows.Forms.DataGridView DestLayerGridView;
        public System.Windows.Forms.Button BtnOK;
        public System.Windows.Forms.Button BtnCancel;
    }
}
