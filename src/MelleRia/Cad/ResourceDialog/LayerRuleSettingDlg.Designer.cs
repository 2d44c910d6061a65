namespace MelleRia.Cad.ResourceDialog
{
    partial class LayerRuleSettingDlg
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
            this.label_major = new System.Windows.Forms.Label();
            this.cbo_majorLayerRule = new System.Windows.Forms.ComboBox();
            this.label_name = new System.Windows.Forms.Label();
            this.XrefRuleName = new System.Windows.Forms.TextBox();
            this.RuLayerGridView = new System.Windows.Forms.DataGridView();
            this.bt_Ok = new System.Windows.Forms.Button();
            this.bt_Cancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.RuLayerGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // label_major
            // 
            this.label_major.AutoSize = true;
            this.label_major.Location = new System.Drawing.Point(12, 17);
            this.label_major.Name = "label_major";
            this.label_major.Text = "图层规则:";
            // 
            // cbo_majorLayerRule
            // 
            this.cbo_majorLayerRule.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbo_majorLayerRule.Location = new System.Drawing.Point(130, 13);
            this.cbo_majorLayerRule.Name = "cbo_majorLayerRule";
            this.cbo_majorLayerRule.Size = new System.Drawing.Size(180, 20);
            this.cbo_majorLayerRule.TabIndex = 0;
            this.cbo_majorLayerRule.SelectedIndexChanged += new System.EventHandler(this.cbo_majorLayerRule_SelectedIndexChanged);
            // 
            // label_name
            // 
            this.label_name.AutoSize = true;
            this.label_name.Location = new System.Drawing.Point(340, 17);
            this.label_name.Name = "label_name";
            this.label_name.Text = "引用规则名称:";
            // 
            // XrefRuleName
            // 
            this.XrefRuleName.Location = new System.Drawing.Point(430, 13);
            this.XrefRuleName.Name = "XrefRuleName";
            this.XrefRuleName.Size = new System.Drawing.Size(180, 21);
            this.XrefRuleName.TabIndex = 1;
            // 
            // RuLayerGridView
            // 
            this.RuLayerGridView.AllowUserToDeleteRows = false;
            this.RuLayerGridView.Location = new System.Drawing.Point(12, 44);
            this.RuLayerGridView.Name = "RuLayerGridView";
            this.RuLayerGridView.RowTemplate.Height = 23;
            this.RuLayerGridView.Size = new System.Drawing.Size(760, 360);
            this.RuLayerGridView.TabIndex = 2;
            // 
            // bt_Ok
            // 
            this.bt_Ok.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.bt_Ok.Location = new System.Drawing.Point(596, 412);
            this.bt_Ok.Name = "bt_Ok";
            this.bt_Ok.Size = new System.Drawing.Size(80, 25);
            this.bt_Ok.TabIndex = 3;
            this.bt_Ok.Text = "确定";
            this.bt_Ok.UseVisualStyleBackColor = true;
            // 
            // bt_Cancel
            // 
            this.bt_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bt_Cancel.Location = new System.Drawing.Point(692, 412);
            this.bt_Cancel.Name = "bt_Cancel";
            this.bt_Cancel.Size = new System.Drawing.Size(80, 25);
            this.bt_Cancel.TabIndex = 4;
            this.bt_Cancel.Text = "取消";
            this.bt_Cancel.UseVisualStyleBackColor = true;
            // 
            // LayerRuleSettingDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.bt_Cancel;
            this.ClientSize = new System.Drawing.Size(784, 449);
            this.Controls.Add(this.label_major);
            this.Controls.Add(this.cbo_majorLayerRule);
            this.Controls.Add(this.label_name);
            this.Controls.Add(this.XrefRuleName);
            this.Controls.Add(this.RuLayerGridView);
            this.Controls.Add(this.bt_Ok);
            this.Controls.Add(this.bt_Cancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LayerRuleSettingDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "引用图层规则设置";
            ((System.ComponentModel.ISupportInitialize)(this.RuLayerGridView)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        public System.Windows.Forms.Label label_major;
        public System.Windows.Forms.ComboBox cbo_majorLayerRule;
        private System.Windows.Forms.Label label_name;
        public System.Windows.Forms.TextBox XrefRuleName;
        public System.Windows.Forms.DataGridView RuLayerGridView;
        public System.Windows.Forms.Button bt_Ok;
        public System.Windows.Forms.Button bt_Cancel;
    }
}
