namespace MelleRia.Cad.ResourceDialog
{
    partial class LayerXrefManagerDlg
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
            this.TypeCb = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.HostCb = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.XrefCb = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.XrefRuleCb = new System.Windows.Forms.ComboBox();
            this.XreftView = new System.Windows.Forms.DataGridView();
            this.SearchXrefLayerBt = new System.Windows.Forms.Button();
            this.AddXrefLayerBt = new System.Windows.Forms.Button();
            this.ModifyXrefLayerBt = new System.Windows.Forms.Button();
            this.DelXrefLayerBt = new System.Windows.Forms.Button();
            this.ImportXrefLayerBt = new System.Windows.Forms.Button();
            this.ExportXrefLayerBt = new System.Windows.Forms.Button();
            this.ApplyRuleXrefLayerBt = new System.Windows.Forms.Button();
            this.OkXrefLayerBt = new System.Windows.Forms.Button();
            this.ApplyXrefLayerBt = new System.Windows.Forms.Button();
            this.CancelXrefLayerBt = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.XreftView)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 17);
            this.label1.Text = "类型:";
            this.label1.Name = "label1";
            this.label1.TabIndex = 0;
            // 
            // TypeCb
            // 
            this.TypeCb.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.TypeCb.Location = new System.Drawing.Point(60, 13);
            this.TypeCb.Size = new System.Drawing.Size(80, 20);
            this.TypeCb.Name = "TypeCb";
            this.TypeCb.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(160, 17);
            this.label2.Text = "图档专业:";
            this.label2.Name = "label2";
            this.label2.TabIndex = 2;
            // 
            // HostCb
            // 
            this.HostCb.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
            this.HostCb.Location = new System.Drawing.Point(225, 13);
            this.HostCb.Size = new System.Drawing.Size(140, 20);
            this.HostCb.Name = "HostCb";
            this.HostCb.TabIndex = 3;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(380, 17);
            this.label3.Text = "外参专业:";
            this.label3.Name = "label3";
            this.label3.TabIndex = 4;
            // 
            // XrefCb
            // 
            this.XrefCb.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
            this.XrefCb.Location = new System.Drawing.Point(445, 13);
            this.XrefCb.Size = new System.Drawing.Size(140, 20);
            this.XrefCb.Name = "XrefCb";
            this.XrefCb.TabIndex = 5;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(600, 17);
            this.label4.Text = "规则名称:";
            this.label4.Name = "label4";
            this.label4.TabIndex = 6;
            // 
            // XrefRuleCb
            // 
            this.XrefRuleCb.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
            this.XrefRuleCb.Location = new System.Drawing.Point(665, 13);
            this.XrefRuleCb.Size = new System.Drawing.Size(140, 20);
            this.XrefRuleCb.Name = "XrefRuleCb";
            this.XrefRuleCb.TabIndex = 7;
            // 
            // XreftView
            // 
            this.XreftView.AllowUserToAddRows = false;
            this.XreftView.AllowUserToDeleteRows = false;
            this.XreftView.Columns.Add("RuleType", "类型");
            this.XreftView.Columns.Add("HostMajor", "图档专业");
            this.XreftView.Columns.Add("XrefMajor", "外参专业");
            this.XreftView.Columns.Add("RuleName", "规则名称");
            this.XreftView.Location = new System.Drawing.Point(12, 44);
            this.XreftView.ReadOnly = true;
            this.XreftView.RowHeadersVisible = false;
            this.XreftView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.XreftView.Size = new System.Drawing.Size(720, 340);
            this.XreftView.Name = "XreftView";
            this.XreftView.TabIndex = 8;
            // 
            // SearchXrefLayerBt
            // 
            this.SearchXrefLayerBt.Location = new System.Drawing.Point(745, 44);
            this.SearchXrefLayerBt.Size = new System.Drawing.Size(75, 25);
            this.SearchXrefLayerBt.Text = "查询";
            this.SearchXrefLayerBt.UseVisualStyleBackColor = true;
            this.SearchXrefLayerBt.Name = "SearchXrefLayerBt";
            this.SearchXrefLayerBt.TabIndex = 9;
            // 
            // AddXrefLayerBt
            // 
            this.AddXrefLayerBt.Location = new System.Drawing.Point(745, 77);
            this.AddXrefLayerBt.Size = new System.Drawing.Size(75, 25);
            this.AddXrefLayerBt.Text = "添加";
            this.AddXrefLayerBt.UseVisualStyleBackColor = true;
            this.AddXrefLayerBt.Name = "AddXrefLayerBt";
            this.AddXrefLayerBt.TabIndex = 10;
            // 
            // ModifyXrefLayerBt
            // 
            this.ModifyXrefLayerBt.Location = new System.Drawing.Point(745, 110);
            this.ModifyXrefLayerBt.Size = new System.Drawing.Size(75, 25);
            this.ModifyXrefLayerBt.Text = "修改";
            this.ModifyXrefLayerBt.UseVisualStyleBackColor = true;
            this.ModifyXrefLayerBt.Name = "ModifyXrefLayerBt";
            this.ModifyXrefLayerBt.TabIndex = 11;
            // 
            // DelXrefLayerBt
            // 
            this.DelXrefLayerBt.Location = new System.Drawing.Point(745, 143);
            this.DelXrefLayerBt.Size = new System.Drawing.Size(75, 25);
            this.DelXrefLayerBt.Text = "删除";
            this.DelXrefLayerBt.UseVisualStyleBackColor = true;
            this.DelXrefLayerBt.Name = "DelXrefLayerBt";
            this.DelXrefLayerBt.TabIndex = 12;
            // 
            // ImportXrefLayerBt
            // 
            this.ImportXrefLayerBt.Location = new System.Drawing.Point(745, 176);
            this.ImportXrefLayerBt.Size = new System.Drawing.Size(75, 25);
            this.ImportXrefLayerBt.Text = "导入";
            this.ImportXrefLayerBt.UseVisualStyleBackColor = true;
            this.ImportXrefLayerBt.Name = "ImportXrefLayerBt";
            this.ImportXrefLayerBt.TabIndex = 13;
            // 
            // ExportXrefLayerBt
            // 
            this.ExportXrefLayerBt.Location = new System.Drawing.Point(745, 209);
            this.ExportXrefLayerBt.Size = new System.Drawing.Size(75, 25);
            this.ExportXrefLayerBt.Text = "导出";
            this.ExportXrefLayerBt.UseVisualStyleBackColor = true;
            this.ExportXrefLayerBt.Name = "ExportXrefLayerBt";
            this.ExportXrefLayerBt.TabIndex = 14;
            // 
            // ApplyRuleXrefLayerBt
            // 
            this.ApplyRuleXrefLayerBt.Location = new System.Drawing.Point(745, 242);
            this.ApplyRuleXrefLayerBt.Size = new System.Drawing.Size(75, 25);
            this.ApplyRuleXrefLayerBt.Text = "应用到图纸";
            this.ApplyRuleXrefLayerBt.UseVisualStyleBackColor = true;
            this.ApplyRuleXrefLayerBt.Name = "ApplyRuleXrefLayerBt";
            this.ApplyRuleXrefLayerBt.TabIndex = 15;
            // 
            // OkXrefLayerBt
            // 
            this.OkXrefLayerBt.Location = new System.Drawing.Point(580, 395);
            this.OkXrefLayerBt.Size = new System.Drawing.Size(75, 25);
            this.OkXrefLayerBt.Text = "确定";
            this.OkXrefLayerBt.UseVisualStyleBackColor = true;
            this.OkXrefLayerBt.Name = "OkXrefLayerBt";
            this.OkXrefLayerBt.TabIndex = 16;
            // 
            // ApplyXrefLayerBt
            // 
            this.ApplyXrefLayerBt.Location = new System.Drawing.Point(660, 395);
            this.ApplyXrefLayerBt.Size = new System.Drawing.Size(75, 25);
            this.ApplyXrefLayerBt.Text = "应用";
            this.ApplyXrefLayerBt.UseVisualStyleBackColor = true;
            this.ApplyXrefLayerBt.Name = "ApplyXrefLayerBt";
            this.ApplyXrefLayerBt.TabIndex = 17;
            // 
            // CancelXrefLayerBt
            // 
            this.CancelXrefLayerBt.Location = new System.Drawing.Point(745, 395);
            this.CancelXrefLayerBt.Size = new System.Drawing.Size(75, 25);
            this.CancelXrefLayerBt.Text = "取消";
            this.CancelXrefLayerBt.UseVisualStyleBackColor = true;
            this.CancelXrefLayerBt.Name = "CancelXrefLayerBt";
            this.CancelXrefLayerBt.TabIndex = 18;
            // 
            // LayerXrefManagerDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(832, 432);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.TypeCb);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.HostCb);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.XrefCb);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.XrefRuleCb);
            this.Controls.Add(this.XreftView);
            this.Controls.Add(this.SearchXrefLayerBt);
            this.Controls.Add(this.AddXrefLayerBt);
            this.Controls.Add(this.ModifyXrefLayerBt);
            this.Controls.Add(this.DelXrefLayerBt);
            this.Controls.Add(this.ImportXrefLayerBt);
            this.Controls.Add(this.ExportXrefLayerBt);
            this.Controls.Add(this.ApplyRuleXrefLayerBt);
            this.Controls.Add(this.OkXrefLayerBt);
            this.Controls.Add(this.ApplyXrefLayerBt);
            this.Controls.Add(this.CancelXrefLayerBt);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LayerXrefManagerDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "图层提资/引用规则设置";
            ((System.ComponentModel.ISupportInitialize)(this.XreftView)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label1;
        public System.Windows.Forms.ComboBox TypeCb;
        private System.Windows.Forms.Label label2;
        public System.Windows.Forms.ComboBox HostCb;
        private System.Windows.Forms.Label label3;
        public System.Windows.Forms.ComboBox XrefCb;
        private System.Windows.Forms.Label label4;
        public System.Windows.Forms.ComboBox XrefRuleCb;
        public System.Windows.Forms.DataGridView XreftView;
        public System.Windows.Forms.Button SearchXrefLayerBt;
        public System.Windows.Forms.Button AddXrefLayerBt;
        public System.Windows.Forms.Button ModifyXrefLayerBt;
        public System.Windows.Forms.Button DelXrefLayerBt;
        public System.Windows.Forms.Button ImportXrefLayerBt;
        public System.Windows.Forms.Button ExportXrefLayerBt;
        public System.Windows.Forms.Button ApplyRuleXrefLayerBt;
        public System.Windows.Forms.Button OkXrefLayerBt;
        public System.Windows.Forms.Button ApplyXrefLayerBt;
        public System.Windows.Forms.Button CancelXrefLayerBt;
    }
}
