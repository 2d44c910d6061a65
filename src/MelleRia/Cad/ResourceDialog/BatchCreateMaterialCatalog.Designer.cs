namespace MelleRia.Cad.ResourceDialog
{
    partial class BatchCreateMaterialCatalog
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
            this.cbxTableCatalog = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.comBo_Scale = new System.Windows.Forms.ComboBox();
            this.dgv_FrameInfoListView = new System.Windows.Forms.DataGridView();
            this.bt_Ok = new System.Windows.Forms.Button();
            this.bt_Cancle = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_FrameInfoListView)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 16);
            this.label1.Name = "label1";
            this.label1.AutoSize = true;
            this.label1.TabIndex = 0;
            this.label1.Text = "表格尺寸";
            // 
            // cbxTableCatalog
            // 
            this.cbxTableCatalog.Location = new System.Drawing.Point(72, 12);
            this.cbxTableCatalog.Name = "cbxTableCatalog";
            this.cbxTableCatalog.Size = new System.Drawing.Size(160, 20);
            this.cbxTableCatalog.TabIndex = 1;
            this.cbxTableCatalog.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(250, 16);
            this.label2.Name = "label2";
            this.label2.AutoSize = true;
            this.label2.TabIndex = 2;
            this.label2.Text = "比例 1:";
            // 
            // comBo_Scale
            // 
            this.comBo_Scale.Location = new System.Drawing.Point(300, 12);
            this.comBo_Scale.Name = "comBo_Scale";
            this.comBo_Scale.Size = new System.Drawing.Size(100, 20);
            this.comBo_Scale.TabIndex = 3;
            this.comBo_Scale.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            // 
            // dgv_FrameInfoListView
            // 
            this.dgv_FrameInfoListView.Location = new System.Drawing.Point(12, 44);
            this.dgv_FrameInfoListView.Name = "dgv_FrameInfoListView";
            this.dgv_FrameInfoListView.Size = new System.Drawing.Size(736, 386);
            this.dgv_FrameInfoListView.TabIndex = 4;
            this.dgv_FrameInfoListView.AllowUserToAddRows = false;
            this.dgv_FrameInfoListView.RowHeadersVisible = false;
            this.dgv_FrameInfoListView.RowTemplate.Height = 23;
            this.dgv_FrameInfoListView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            // 
            // bt_Ok
            // 
            this.bt_Ok.Location = new System.Drawing.Point(592, 442);
            this.bt_Ok.Name = "bt_Ok";
            this.bt_Ok.Size = new System.Drawing.Size(75, 25);
            this.bt_Ok.TabIndex = 5;
            this.bt_Ok.Text = "确定";
            this.bt_Ok.UseVisualStyleBackColor = true;
            // 
            // bt_Cancle
            // 
            this.bt_Cancle.Location = new System.Drawing.Point(673, 442);
            this.bt_Cancle.Name = "bt_Cancle";
            this.bt_Cancle.Size = new System.Drawing.Size(75, 25);
            this.bt_Cancle.TabIndex = 6;
            this.bt_Cancle.Text = "取消";
            this.bt_Cancle.UseVisualStyleBackColor = true;
            // 
            // BatchCreateMaterialCatalog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(760, 480);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cbxTableCatalog);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.comBo_Scale);
            this.Controls.Add(this.dgv_FrameInfoListView);
            this.Controls.Add(this.bt_Ok);
            this.Controls.Add(this.bt_Cancle);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "生成材料表";
            this.Name = "BatchCreateMaterialCatalog";
            ((System.ComponentModel.ISupportInitialize)(this.dgv_FrameInfoListView)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label1;
        public System.Windows.Forms.ComboBox cbxTableCatalog;
        private System.Windows.Forms.Label label2;
        public System.Windows.Forms.ComboBox comBo_Scale;
        public System.Windows.Forms.DataGridView dgv_FrameInfoListView;
        public System.Windows.Forms.Button bt_Ok;
        public System.Windows.Forms.Button bt_Cancle;
    }
}
