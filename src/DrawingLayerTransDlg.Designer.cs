namespace MelleRia.Cad.PlugIn
{
    partial class DrawingLayerTransDlg
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.ck_IsBatch = new System.Windows.Forms.CheckBox();
            this.ck_IsSameLayer = new System.Windows.Forms.CheckBox();
            this.DGV_SelObjInfoListView = new System.Windows.Forms.DataGridView();
            this.bt_OK = new System.Windows.Forms.Button();
            this.bt_Cancle = new System.Windows.Forms.Button();
            this.IsColorBy = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.EntType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Major = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.MajorRule = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.LayerName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.NewMajor = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.NewRule = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.NewLayer = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.DGV_SelObjInfoListView)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.ck_IsBatch);
            this.groupBox1.Controls.Add(this.ck_IsSameLayer);
            this.groupBox1.Location = new System.Drawing.Point(12, 13);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(589, 63);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "转换设置";
            // 
            // ck_IsBatch
            // 
            this.ck_IsBatch.AutoSize = true;
            this.ck_IsBatch.Location = new System.Drawing.Point(123, 29);
            this.ck_IsBatch.Name = "ck_IsBatch";
            this.ck_IsBatch.Size = new System.Drawing.Size(120, 16);
            this.ck_IsBatch.TabIndex = 1;
            this.ck_IsBatch.Text = "同层物体批量转换";
            this.ck_IsBatch.UseVisualStyleBackColor = true;
            // 
            // ck_IsSameLayer
            // 
            this.ck_IsSameLayer.AutoSize = true;
            this.ck_IsSameLayer.Location = new System.Drawing.Point(19, 29);
            this.ck_IsSameLayer.Name = "ck_IsSameLayer";
            this.ck_IsSameLayer.Size = new System.Drawing.Size(72, 16);
            this.ck_IsSameLayer.TabIndex = 1;
            this.ck_IsSameLayer.Text = "统一图层";
            this.ck_IsSameLayer.UseVisualStyleBackColor = true;
            // 
            // DGV_SelObjInfoListView
            // 
            this.DGV_SelObjInfoListView.AllowUserToAddRows = false;
            this.DGV_SelObjInfoListView.AllowUserToDeleteRows = false;
            this.DGV_SelObjInfoListView.AllowUserToResizeRows = false;
            this.DGV_SelObjInfoListView.BackgroundColor = System.Drawing.SystemColors.ControlDark;
            this.DGV_SelObjInfoListView.CausesValidation = false;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.DGV_SelObjInfoListView.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.DGV_SelObjInfoListView.ColumnHeadersHeight = 25;
            this.DGV_SelObjInfoListView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.DGV_SelObjInfoListView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.IsColorBy,
            this.EntType,
            this.Major,
            this.MajorRule,
            this.LayerName,
            this.NewMajor,
            this.NewRule,
            this.NewLayer});
            this.DGV_SelObjInfoListView.Location = new System.Drawing.Point(12, 82);
            this.DGV_SelObjInfoListView.Name = "DGV_SelObjInfoListView";
            this.DGV_SelObjInfoListView.RowHeadersVisible = false;
            this.DGV_SelObjInfoListView.RowHeadersWidth = 4;
            this.DGV_SelObjInfoListView.RowTemplate.Height = 23;
            this.DGV_SelObjInfoListView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.DGV_SelObjInfoListView.Size = new System.Drawing.Size(589, 270);
            this.DGV_SelObjInfoListView.TabIndex = 11;
            this.DGV_SelObjInfoListView.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.DGV_SelObjInfoListView_CellMouseDown);
            // 
            // bt_OK
            // 
            this.bt_OK.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bt_OK.Location = new System.Drawing.Point(52, 370);
            this.bt_OK.Name = "bt_OK";
            this.bt_OK.Size = new System.Drawing.Size(75, 23);
            this.bt_OK.TabIndex = 12;
            this.bt_OK.Text = "确定";
            this.bt_OK.UseVisualStyleBackColor = true;
            this.bt_OK.Click += new System.EventHandler(this.bt_OK_Click);
            // 
            // bt_Cancle
            // 
            this.bt_Cancle.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bt_Cancle.Location = new System.Drawing.Point(418, 370);
            this.bt_Cancle.Name = "bt_Cancle";
            this.bt_Cancle.Size = new System.Drawing.Size(75, 23);
            this.bt_Cancle.TabIndex = 12;
            this.bt_Cancle.Text = "取消";
            this.bt_Cancle.UseVisualStyleBackColor = true;
            // 
            // IsColorBy
            // 
            this.IsColorBy.HeaderText = "颜色随层";
            this.IsColorBy.Name = "IsColorBy";
            this.IsColorBy.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.IsColorBy.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;
            this.IsColorBy.Width = 60;
            // 
            // EntType
            // 
            this.EntType.HeaderText = "图元类型";
            this.EntType.Name = "EntType";
            this.EntType.ReadOnly = true;
            this.EntType.Width = 80;
            // 
            // Major
            // 
            this.Major.HeaderText = "专业";
            this.Major.Name = "Major";
            this.Major.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.Major.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Major.Width = 40;
            // 
            // MajorRule
            // 
            this.MajorRule.HeaderText = "规则";
            this.MajorRule.Name = "MajorRule";
            this.MajorRule.Width = 80;
            // 
            // LayerName
            // 
            this.LayerName.HeaderText = "层名";
            this.LayerName.Name = "LayerName";
            this.LayerName.ReadOnly = true;
            // 
            // NewMajor
            // 
            this.NewMajor.HeaderText = "新专业";
            this.NewMajor.Name = "NewMajor";
            this.NewMajor.Width = 50;
            // 
            // NewRule
            // 
            this.NewRule.HeaderText = "新规则";
            this.NewRule.Name = "NewRule";
            this.NewRule.Width = 80;
            // 
            // NewLayer
            // 
            this.NewLayer.HeaderText = "新层名";
            this.NewLayer.Name = "NewLayer";
            this.NewLayer.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.NewLayer.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // DrawingLayerTransDlg
            // 
            this.AcceptButton = this.bt_OK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.bt_Cancle;
            this.ClientSize = new System.Drawing.Size(609, 405);
            this.Controls.Add(this.bt_Cancle);
            this.Controls.Add(this.bt_OK);
            this.Controls.Add(this.DGV_SelObjInfoListView);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DrawingLayerTransDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "图层转换";
            this.Load += new System.EventHandler(this.DrawingLayerTransDlg_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.DGV_SelObjInfoListView)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        public System.Windows.Forms.CheckBox ck_IsBatch;
        public System.Windows.Forms.CheckBox ck_IsSameLayer;
        public System.Windows.Forms.DataGridView DGV_SelObjInfoListView;
        public System.Windows.Forms.Button bt_OK;
        public System.Windows.Forms.Button bt_Cancle;
        private System.Windows.Forms.DataGridViewCheckBoxColumn IsColorBy;
        private System.Windows.Forms.DataGridViewTextBoxColumn EntType;
        private System.Windows.Forms.DataGridViewTextBoxColumn Major;
        private System.Windows.Forms.DataGridViewTextBoxColumn MajorRule;
        private System.Windows.Forms.DataGridViewTextBoxColumn LayerName;
        private System.Windows.Forms.DataGridViewTextBoxColumn NewMajor;
        private System.Windows.Forms.DataGridViewTextBoxColumn NewRule;
        private System.Windows.Forms.DataGridViewTextBoxColumn NewLayer;
    }
}
