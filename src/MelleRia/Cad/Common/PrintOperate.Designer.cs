namespace MelleRia.Cad.Common
{
    partial class PrintOperate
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
            this.lv_Configs = new System.Windows.Forms.ListView();
            this.label1 = new System.Windows.Forms.Label();
            this.tb_Printer = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.tb_StyleTable = new System.Windows.Forms.TextBox();
            this.bt_Active = new System.Windows.Forms.Button();
            this.bt_Ok = new System.Windows.Forms.Button();
            this.bt_Cancel = new System.Windows.Forms.Button();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // lv_Configs
            // 
            this.lv_Configs.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3});
            this.lv_Configs.Location = new System.Drawing.Point(12, 12);
            this.lv_Configs.Name = "lv_Configs";
            this.lv_Configs.Size = new System.Drawing.Size(456, 170);
            this.lv_Configs.TabIndex = 0;
            this.lv_Configs.View = System.Windows.Forms.View.Details;
            this.lv_Configs.FullRowSelect = true;
            this.lv_Configs.HideSelection = false;
            this.lv_Configs.MultiSelect = false;
            this.lv_Configs.SelectedIndexChanged += new System.EventHandler(this.lv_Configs_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 196);
            this.label1.Name = "label1";
            this.label1.AutoSize = true;
            this.label1.TabIndex = 1;
            this.label1.Text = "打印机";
            // 
            // tb_Printer
            // 
            this.tb_Printer.Location = new System.Drawing.Point(72, 192);
            this.tb_Printer.Name = "tb_Printer";
            this.tb_Printer.Size = new System.Drawing.Size(396, 21);
            this.tb_Printer.TabIndex = 2;
            this.tb_Printer.TextChanged += new System.EventHandler(this.tb_TextChanged);
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(12, 226);
            this.label2.Name = "label2";
            this.label2.AutoSize = true;
            this.label2.TabIndex = 3;
            this.label2.Text = "打印样式";
            // 
            // tb_StyleTable
            // 
            this.tb_StyleTable.Location = new System.Drawing.Point(72, 222);
            this.tb_StyleTable.Name = "tb_StyleTable";
            this.tb_StyleTable.Size = new System.Drawing.Size(396, 21);
            this.tb_StyleTable.TabIndex = 4;
            this.tb_StyleTable.TextChanged += new System.EventHandler(this.tb_TextChanged);
            // 
            // bt_Active
            // 
            this.bt_Active.Location = new System.Drawing.Point(12, 262);
            this.bt_Active.Name = "bt_Active";
            this.bt_Active.Size = new System.Drawing.Size(75, 25);
            this.bt_Active.TabIndex = 5;
            this.bt_Active.Text = "设为当前";
            this.bt_Active.UseVisualStyleBackColor = true;
            this.bt_Active.Click += new System.EventHandler(this.bt_Active_Click);
            // 
            // bt_Ok
            // 
            this.bt_Ok.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.bt_Ok.Location = new System.Drawing.Point(312, 262);
            this.bt_Ok.Name = "bt_Ok";
            this.bt_Ok.Size = new System.Drawing.Size(75, 25);
            this.bt_Ok.TabIndex = 6;
            this.bt_Ok.Text = "保存";
            this.bt_Ok.UseVisualStyleBackColor = true;
            this.bt_Ok.Click += new System.EventHandler(this.bt_Ok_Click);
            // 
            // bt_Cancel
            // 
            this.bt_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bt_Cancel.Location = new System.Drawing.Point(393, 262);
            this.bt_Cancel.Name = "bt_Cancel";
            this.bt_Cancel.Size = new System.Drawing.Size(75, 25);
            this.bt_Cancel.TabIndex = 7;
            this.bt_Cancel.Text = "取消";
            this.bt_Cancel.UseVisualStyleBackColor = true;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "打印机";
            this.columnHeader1.Width = 200;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "打印样式";
            this.columnHeader2.Width = 160;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "当前";
            this.columnHeader3.Width = 60;
            // 
            // PrintOperate
            // 
            this.CancelButton = this.bt_Cancel;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(480, 300);
            this.Controls.Add(this.lv_Configs);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.tb_Printer);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.tb_StyleTable);
            this.Controls.Add(this.bt_Active);
            this.Controls.Add(this.bt_Ok);
            this.Controls.Add(this.bt_Cancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "打印配置";
            this.Name = "PrintOperate";
            this.Load += new System.EventHandler(this.PrintOperate_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        public System.Windows.Forms.ListView lv_Configs;
        private System.Windows.Forms.Label label1;
        public System.Windows.Forms.TextBox tb_Printer;
        private System.Windows.Forms.Label label2;
        public System.Windows.Forms.TextBox tb_StyleTable;
        public System.Windows.Forms.Button bt_Active;
        public System.Windows.Forms.Button bt_Ok;
        public System.Windows.Forms.Button bt_Cancel;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ColumnHeader columnHeader3;
    }
}
