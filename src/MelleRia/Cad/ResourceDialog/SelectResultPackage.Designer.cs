namespace MelleRia.Cad.ResourceDialog
{
    partial class SelectResultPackage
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
            this.PackageCheckedList = new System.Windows.Forms.CheckedListBox();
            this.ck_Mian = new System.Windows.Forms.CheckBox();
            this.ck_Spilt = new System.Windows.Forms.CheckBox();
            this.bt_Ok = new System.Windows.Forms.Button();
            this.bt_Cancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 12);
            this.label1.Name = "label1";
            this.label1.AutoSize = true;
            this.label1.TabIndex = 0;
            this.label1.Text = "工作包";
            // 
            // PackageCheckedList
            // 
            this.PackageCheckedList.Location = new System.Drawing.Point(12, 28);
            this.PackageCheckedList.Name = "PackageCheckedList";
            this.PackageCheckedList.Size = new System.Drawing.Size(396, 220);
            this.PackageCheckedList.TabIndex = 1;
            this.PackageCheckedList.CheckOnClick = true;
            this.PackageCheckedList.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.PackageCheckedList_ItemCheck);
            // 
            // ck_Mian
            // 
            this.ck_Mian.Location = new System.Drawing.Point(12, 258);
            this.ck_Mian.Name = "ck_Mian";
            this.ck_Mian.AutoSize = true;
            this.ck_Mian.TabIndex = 2;
            this.ck_Mian.Text = "提交原图";
            this.ck_Mian.UseVisualStyleBackColor = true;
            this.ck_Mian.Checked = true;
            // 
            // ck_Spilt
            // 
            this.ck_Spilt.Location = new System.Drawing.Point(100, 258);
            this.ck_Spilt.Name = "ck_Spilt";
            this.ck_Spilt.AutoSize = true;
            this.ck_Spilt.TabIndex = 3;
            this.ck_Spilt.Text = "提交拆图";
            this.ck_Spilt.UseVisualStyleBackColor = true;
            // 
            // bt_Ok
            // 
            this.bt_Ok.Location = new System.Drawing.Point(252, 292);
            this.bt_Ok.Name = "bt_Ok";
            this.bt_Ok.Size = new System.Drawing.Size(75, 25);
            this.bt_Ok.TabIndex = 4;
            this.bt_Ok.Text = "确定";
            this.bt_Ok.UseVisualStyleBackColor = true;
            this.bt_Ok.Click += new System.EventHandler(this.bt_Ok_Click);
            // 
            // bt_Cancel
            // 
            this.bt_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bt_Cancel.Location = new System.Drawing.Point(333, 292);
            this.bt_Cancel.Name = "bt_Cancel";
            this.bt_Cancel.Size = new System.Drawing.Size(75, 25);
            this.bt_Cancel.TabIndex = 5;
            this.bt_Cancel.Text = "取消";
            this.bt_Cancel.UseVisualStyleBackColor = true;
            // 
            // SelectResultPackage
            // 
            this.AcceptButton = this.bt_Ok;
            this.CancelButton = this.bt_Cancel;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(420, 330);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.PackageCheckedList);
            this.Controls.Add(this.ck_Mian);
            this.Controls.Add(this.ck_Spilt);
            this.Controls.Add(this.bt_Ok);
            this.Controls.Add(this.bt_Cancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "选择成品区工作包";
            this.Name = "SelectResultPackage";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label1;
        public System.Windows.Forms.CheckedListBox PackageCheckedList;
        public System.Windows.Forms.CheckBox ck_Mian;
        public System.Windows.Forms.CheckBox ck_Spilt;
        public System.Windows.Forms.Button bt_Ok;
        public System.Windows.Forms.Button bt_Cancel;
    }
}
