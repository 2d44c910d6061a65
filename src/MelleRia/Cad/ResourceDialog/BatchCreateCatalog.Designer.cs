namespace MelleRia.Cad.ResourceDialog
{
    partial class BatchCreateCatalog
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
            this.cbxDrawCatalog = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.cbxFrameSelect = new System.Windows.Forms.ComboBox();
            this.lvDwgInfo = new System.Windows.Forms.ListView();
            this.cbxAllChoose = new System.Windows.Forms.CheckBox();
            this.cbxNoneChoose = new System.Windows.Forms.CheckBox();
            this.btnAddLocal = new System.Windows.Forms.Button();
            this.dgv_FrameInfoListView = new System.Windows.Forms.DataGridView();
            this.bt_MoveUp = new System.Windows.Forms.Button();
            this.bt_MoveDown = new System.Windows.Forms.Button();
            this.bt_Index = new System.Windows.Forms.Button();
            this.bt_Del = new System.Windows.Forms.Button();
            this.bt_CommentTable = new System.Windows.Forms.Button();
            this.bt_Ok = new System.Windows.Forms.Button();
            this.bt_Cancle = new System.Windows.Forms.Button();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_FrameInfoListView)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 16);
            this.label1.Name = "label1";
            this.label1.AutoSize = true;
            this.label1.TabIndex = 0;
            this.label1.Text = "目录类型";
            // 
            // cbxDrawCatalog
            // 
            this.cbxDrawCatalog.Location = new System.Drawing.Point(72, 12);
            this.cbxDrawCatalog.Name = "cbxDrawCatalog";
            this.cbxDrawCatalog.Size = new System.Drawing.Size(160, 20);
            this.cbxDrawCatalog.TabIndex = 1;
            this.cbxDrawCatalog.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(250, 16);
            this.label2.Name = "label2";
            this.label2.AutoSize = true;
            this.label2.TabIndex = 2;
            this.label2.Text = "目录图框";
            // 
            // cbxFrameSelect
            // 
            this.cbxFrameSelect.Location = new System.Drawing.Point(310, 12);
            this.cbxFrameSelect.Name = "cbxFrameSelect";
            this.cbxFrameSelect.Size = new System.Drawing.Size(200, 20);
            this.cbxFrameSelect.TabIndex = 3;
            this.cbxFrameSelect.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            // 
            // lvDwgInfo
            // 
            this.lvDwgInfo.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2});
            this.lvDwgInfo.Location = new System.Drawing.Point(12, 44);
            this.lvDwgInfo.Name = "lvDwgInfo";
            this.lvDwgInfo.Size = new System.Drawing.Size(300, 430);
            this.lvDwgInfo.TabIndex = 4;
            this.lvDwgInfo.View = System.Windows.Forms.View.Details;
            this.lvDwgInfo.FullRowSelect = true;
            this.lvDwgInfo.HideSelection = false;
            this.lvDwgInfo.CheckBoxes = true;
            // 
            // cbxAllChoose
            // 
            this.cbxAllChoose.Location = new System.Drawing.Point(12, 484);
            this.cbxAllChoose.Name = "cbxAllChoose";
            this.cbxAllChoose.AutoSize = true;
            this.cbxAllChoose.TabIndex = 5;
            this.cbxAllChoose.Text = "全选";
            this.cbxAllChoose.UseVisualStyleBackColor = true;
            // 
            // cbxNoneChoose
            // 
            this.cbxNoneChoose.Location = new System.Drawing.Point(70, 484);
            this.cbxNoneChoose.Name = "cbxNoneChoose";
            this.cbxNoneChoose.AutoSize = true;
            this.cbxNoneChoose.TabIndex = 6;
            this.cbxNoneChoose.Text = "全不选";
            this.cbxNoneChoose.UseVisualStyleBackColor = true;
            // 
            // btnAddLocal
            // 
            this.btnAddLocal.Location = new System.Drawing.Point(210, 480);
            this.btnAddLocal.Name = "btnAddLocal";
            this.btnAddLocal.Size = new System.Drawing.Size(100, 25);
            this.btnAddLocal.TabIndex = 7;
            this.btnAddLocal.Text = "添加本地图纸";
            this.btnAddLocal.UseVisualStyleBackColor = true;
            // 
            // dgv_FrameInfoListView
            // 
            this.dgv_FrameInfoListView.Location = new System.Drawing.Point(324, 44);
            this.dgv_FrameInfoListView.Name = "dgv_FrameInfoListView";
            this.dgv_FrameInfoListView.Size = new System.Drawing.Size(564, 430);
            this.dgv_FrameInfoListView.TabIndex = 8;
            this.dgv_FrameInfoListView.AllowUserToAddRows = false;
            this.dgv_FrameInfoListView.RowHeadersVisible = false;
            this.dgv_FrameInfoListView.RowTemplate.Height = 23;
            this.dgv_FrameInfoListView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            // 
            // bt_MoveUp
            // 
            this.bt_MoveUp.Location = new System.Drawing.Point(324, 480);
            this.bt_MoveUp.Name = "bt_MoveUp";
            this.bt_MoveUp.Size = new System.Drawing.Size(75, 25);
            this.bt_MoveUp.TabIndex = 9;
            this.bt_MoveUp.Text = "上移";
            this.bt_MoveUp.UseVisualStyleBackColor = true;
            // 
            // bt_MoveDown
            // 
            this.bt_MoveDown.Location = new System.Drawing.Point(405, 480);
            this.bt_MoveDown.Name = "bt_MoveDown";
            this.bt_MoveDown.Size = new System.Drawing.Size(75, 25);
            this.bt_MoveDown.TabIndex = 10;
            this.bt_MoveDown.Text = "下移";
            this.bt_MoveDown.UseVisualStyleBackColor = true;
            // 
            // bt_Index
            // 
            this.bt_Index.Location = new System.Drawing.Point(486, 480);
            this.bt_Index.Name = "bt_Index";
            this.bt_Index.Size = new System.Drawing.Size(75, 25);
            this.bt_Index.TabIndex = 11;
            this.bt_Index.Text = "序号";
            this.bt_Index.UseVisualStyleBackColor = true;
            // 
            // bt_Del
            // 
            this.bt_Del.Location = new System.Drawing.Point(567, 480);
            this.bt_Del.Name = "bt_Del";
            this.bt_Del.Size = new System.Drawing.Size(75, 25);
            this.bt_Del.TabIndex = 12;
            this.bt_Del.Text = "删除";
            this.bt_Del.UseVisualStyleBackColor = true;
            // 
            // bt_CommentTable
            // 
            this.bt_CommentTable.Location = new System.Drawing.Point(648, 480);
            this.bt_CommentTable.Name = "bt_CommentTable";
            this.bt_CommentTable.Size = new System.Drawing.Size(90, 25);
            this.bt_CommentTable.TabIndex = 13;
            this.bt_CommentTable.Text = "使用通用表";
            this.bt_CommentTable.UseVisualStyleBackColor = true;
            // 
            // bt_Ok
            // 
            this.bt_Ok.Location = new System.Drawing.Point(732, 520);
            this.bt_Ok.Name = "bt_Ok";
            this.bt_Ok.Size = new System.Drawing.Size(75, 25);
            this.bt_Ok.TabIndex = 14;
            this.bt_Ok.Text = "确定";
            this.bt_Ok.UseVisualStyleBackColor = true;
            // 
            // bt_Cancle
            // 
            this.bt_Cancle.Location = new System.Drawing.Point(813, 520);
            this.bt_Cancle.Name = "bt_Cancle";
            this.bt_Cancle.Size = new System.Drawing.Size(75, 25);
            this.bt_Cancle.TabIndex = 15;
            this.bt_Cancle.Text = "取消";
            this.bt_Cancle.UseVisualStyleBackColor = true;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "图纸";
            this.columnHeader1.Width = 220;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "来源";
            this.columnHeader2.Width = 60;
            // 
            // BatchCreateCatalog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(900, 560);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cbxDrawCatalog);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.cbxFrameSelect);
            this.Controls.Add(this.lvDwgInfo);
            this.Controls.Add(this.cbxAllChoose);
            this.Controls.Add(this.cbxNoneChoose);
            this.Controls.Add(this.btnAddLocal);
            this.Controls.Add(this.dgv_FrameInfoListView);
            this.Controls.Add(this.bt_MoveUp);
            this.Controls.Add(this.bt_MoveDown);
            this.Controls.Add(this.bt_Index);
            this.Controls.Add(this.bt_Del);
            this.Controls.Add(this.bt_CommentTable);
            this.Controls.Add(this.bt_Ok);
            this.Controls.Add(this.bt_Cancle);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "批量生成图纸目录";
            this.Name = "BatchCreateCatalog";
            ((System.ComponentModel.ISupportInitialize)(this.dgv_FrameInfoListView)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label1;
        public System.Windows.Forms.ComboBox cbxDrawCatalog;
        private System.Windows.Forms.Label label2;
        public System.Windows.Forms.ComboBox cbxFrameSelect;
        public System.Windows.Forms.ListView lvDwgInfo;
        public System.Windows.Forms.CheckBox cbxAllChoose;
        public System.Windows.Forms.CheckBox cbxNoneChoose;
        public System.Windows.Forms.Button btnAddLocal;
        public System.Windows.Forms.DataGridView dgv_FrameInfoListView;
        public System.Windows.Forms.Button bt_MoveUp;
        public System.Windows.Forms.Button bt_MoveDown;
        public System.Windows.Forms.Button bt_Index;
        public System.Windows.Forms.Button bt_Del;
        public System.Windows.Forms.Button bt_CommentTable;
        public System.Windows.Forms.Button bt_Ok;
        public System.Windows.Forms.Button bt_Cancle;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
    }
}
