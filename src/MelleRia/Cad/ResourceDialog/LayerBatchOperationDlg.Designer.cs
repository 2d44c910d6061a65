namespace MelleRia.Cad.ResourceDialog
{
    partial class LayerBatchOperationDlg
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
            this.bt_textSearch = new System.Windows.Forms.TextBox();
            this.bt_dataGridView = new System.Windows.Forms.DataGridView();
            this.bt_button = new System.Windows.Forms.Button();
            this.bt_Close = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.bt_dataGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 17);
            this.label1.Text = "图层名:";
            this.label1.Name = "label1";
            this.label1.TabIndex = 0;
            // 
            // bt_textSearch
            // 
            this.bt_textSearch.Location = new System.Drawing.Point(70, 13);
            this.bt_textSearch.Size = new System.Drawing.Size(200, 21);
            this.bt_textSearch.Name = "bt_textSearch";
            this.bt_textSearch.TabIndex = 1;
            // 
            // bt_dataGridView
            // 
            this.bt_dataGridView.AllowUserToAddRows = false;
            this.bt_dataGridView.AllowUserToDeleteRows = false;
            this.bt_dataGridView.Location = new System.Drawing.Point(12, 44);
            this.bt_dataGridView.RowHeadersVisible = false;
            this.bt_dataGridView.Size = new System.Drawing.Size(760, 360);
            this.bt_dataGridView.Name = "bt_dataGridView";
            this.bt_dataGridView.TabIndex = 2;
            // 
            // bt_button
            // 
            this.bt_button.Location = new System.Drawing.Point(596, 412);
            this.bt_button.Size = new System.Drawing.Size(80, 25);
            this.bt_button.Text = "应用";
            this.bt_button.UseVisualStyleBackColor = true;
            this.bt_button.Name = "bt_button";
            this.bt_button.TabIndex = 3;
            // 
            // bt_Close
            // 
            this.bt_Close.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bt_Close.Location = new System.Drawing.Point(692, 412);
            this.bt_Close.Size = new System.Drawing.Size(80, 25);
            this.bt_Close.Text = "关闭";
            this.bt_Close.UseVisualStyleBackColor = true;
            this.bt_Close.Name = "bt_Close";
            this.bt_Close.TabIndex = 4;
            // 
            // LayerBatchOperationDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(784, 449);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.bt_textSearch);
            this.Controls.Add(this.bt_dataGridView);
            this.Controls.Add(this.bt_button);
            this.Controls.Add(this.bt_Close);
            this.CancelButton = this.bt_Close;
            this.Shown += new System.EventHandler(this.LayerBatchOperationDlg_Shown);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LayerBatchOperationDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "参照图层批量修改";
            ((System.ComponentModel.ISupportInitialize)(this.bt_dataGridView)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label1;
        public System.Windows.Forms.TextBox bt_textSearch;
        public System.Windows.Forms.DataGridView bt_dataGridView;
        public System.Windows.Forms.Button bt_button;
        public System.Windows.Forms.Button bt_Close;
    }
}
