namespace MelleRia.Cad.ResourceDialog
{
    partial class LayerManagerDlg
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

        private System.Windows.Forms.Button NewButton(string name, string text, int x, int y)
        {
            System.Windows.Forms.Button button = new System.Windows.Forms.Button();
            button.Name = name;
            button.Text = text;
            button.Location = new System.Drawing.Point(x, y);
            button.Size = new System.Drawing.Size(80, 25);
            button.UseVisualStyleBackColor = true;
            this.Controls.Add(button);
            return button;
        }

        private void InitializeComponent()
        {
            this.MajorTree = new System.Windows.Forms.TreeView();
            this.LayerGridView = new System.Windows.Forms.DataGridView();
            ((System.ComponentModel.ISupportInitialize)(this.LayerGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // MajorTree
            // 
            this.MajorTree.HideSelection = false;
            this.MajorTree.LabelEdit = true;
            this.MajorTree.Location = new System.Drawing.Point(12, 12);
            this.MajorTree.Name = "MajorTree";
            this.MajorTree.Size = new System.Drawing.Size(180, 400);
            this.MajorTree.TabIndex = 0;
            // 
            // LayerGridView
            // 
            this.LayerGridView.AllowUserToDeleteRows = false;
            this.LayerGridView.Location = new System.Drawing.Point(200, 12);
            this.LayerGridView.Name = "LayerGridView";
            this.LayerGridView.RowTemplate.Height = 23;
            this.LayerGridView.Size = new System.Drawing.Size(680, 400);
            this.LayerGridView.TabIndex = 1;
            // 
            // 按钮
            // 
            this.AddMajorBt = NewButton("AddMajorBt", "添加专业", 12, 420);
            this.AddRuleBt = NewButton("AddRuleBt", "添加规则", 98, 420);
            this.DeleteMajorOrRuleBt = NewButton("DeleteMajorOrRuleBt", "删除", 184, 420);
            this.AddLayerBt = NewButton("AddLayerBt", "添加图层", 290, 420);
            this.DeleteLayerBt = NewButton("DeleteLayerBt", "删除图层", 376, 420);
            this.ImportLayerBt = NewButton("ImportLayerBt", "从图纸导入", 462, 420);
            this.ExportBt = NewButton("ExportBt", "导出到图纸", 548, 420);
            this.Savebt = NewButton("Savebt", "保存", 714, 420);
            this.CloseBt = NewButton("CloseBt", "关闭", 800, 420);
            this.CloseBt.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            // 
            // LayerManagerDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(892, 457);
            this.Controls.Add(this.LayerGridView);
            this.Controls.Add(this.MajorTree);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LayerManagerDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "标准图层管理";
            ((System.ComponentModel.ISupportInitialize)(this.LayerGridView)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        public System.Windows.Forms.TreeView MajorTree;
        public System.Windows.Forms.DataGridView LayerGridView;
        public System.Windows.Forms.Button AddMajorBt;
        public System.Windows.Forms.Button AddRuleBt;
        public System.Windows.Forms.Button DeleteMajorOrRuleBt;
        public System.Windows.Forms.Button AddLayerBt;
        public System.Windows.Forms.Button DeleteLayerBt;
        public System.Windows.Forms.Button ImportLayerBt;
        public System.Windows.Forms.Button ExportBt;
        public System.Windows.Forms.Button Savebt;
        public System.Windows.Forms.Button CloseBt;
    }
}
