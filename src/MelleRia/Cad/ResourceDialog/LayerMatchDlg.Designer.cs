namespace MelleRia.Cad.ResourceDialog
{
    partial class LayerMatchDlg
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
            this.cbMajor = new System.Windows.Forms.ComboBox();
            this.cbRule = new System.Windows.Forms.ComboBox();
            this.listLayerGridView = new System.Windows.Forms.DataGridView();
            this.btMatch = new System.Windows.Forms.Button();
            this.btClose = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.listLayerGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 17);
            this.label1.Name = "label1";
            this.label1.Text = "专业：";
            // 
            // cbMajor
            // 
            this.cbMajor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbMajor.Location = new System.Drawing.Point(60, 13);
            this.cbMajor.Name = "cbMajor";
            this.cbMajor.Size = new System.Drawing.Size(160, 20);
            this.cbMajor.TabIndex = 0;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(240, 17);
            this.label2.Name = "label2";
            this.label2.Text = "规则：";
            // 
            // cbRule
            // 
            this.cbRule.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbRule.Location = new System.Drawing.Point(288, 13);
            this.cbRule.Name = "cbRule";
            this.cbRule.Size = new System.Drawing.Size(160, 20);
            this.cbRule.TabIndex = 1;
            // 
            // listLayerGridView
            // 
            this.listLayerGridView.AllowUserToAddRows = false;
            this.listLayerGridView.AllowUserToDeleteRows = false;
            this.listLayerGridView.Location = new System.Drawing.Point(12, 44);
            this.listLayerGridView.Name = "listLayerGridView";
            this.listLayerGridView.ReadOnly = true;
            this.listLayerGridView.RowHeadersVisible = false;
            this.listLayerGridView.RowTemplate.Height = 23;
            this.listLayerGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.listLayerGridView.Size = new System.Drawing.Size(860, 380);
            this.listLayerGridView.TabIndex = 2;
            // 
            // btMatch
            // 
            this.btMatch.Location = new System.Drawing.Point(696, 432);
            this.btMatch.Name = "btMatch";
            this.btMatch.Size = new System.Drawing.Size(80, 25);
            this.btMatch.TabIndex = 3;
            this.btMatch.Text = "全部匹配";
            this.btMatch.UseVisualStyleBackColor = true;
            // 
            // btClose
            // 
            this.btClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btClose.Location = new System.Drawing.Point(792, 432);
            this.btClose.Name = "btClose";
            this.btClose.Size = new System.Drawing.Size(80, 25);
            this.btClose.TabIndex = 4;
            this.btClose.Text = "关闭";
            this.btClose.UseVisualStyleBackColor = true;
            // 
            // LayerMatchDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btClose;
            this.ClientSize = new System.Drawing.Size(884, 469);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cbMajor);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.cbRule);
            this.Controls.Add(this.listLayerGridView);
            this.Controls.Add(this.btMatch);
            this.Controls.Add(this.btClose);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LayerMatchDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "图层匹配";
            ((System.ComponentModel.ISupportInitialize)(this.listLayerGridView)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        public System.Windows.Forms.ComboBox cbMajor;
        public System.Windows.Forms.ComboBox cbRule;
        public System.Windows.Forms.DataGridView listLayerGridView;
        public System.Windows.Forms.Button btMatch;
        public System.Windows.Forms.Button btClose;
    }
}
