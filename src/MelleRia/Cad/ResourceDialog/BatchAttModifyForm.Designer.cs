namespace MelleRia.Cad.ResourceDialog
{
    partial class BatchAttModifyForm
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
            this.DgvAttrModify = new System.Windows.Forms.DataGridView();
            this.btn_Ok = new System.Windows.Forms.Button();
            this.btn_Cancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.DgvAttrModify)).BeginInit();
            this.SuspendLayout();
            // 
            // DgvAttrModify
            // 
            this.DgvAttrModify.AllowUserToAddRows = false;
            this.DgvAttrModify.AllowUserToDeleteRows = false;
            this.DgvAttrModify.Location = new System.Drawing.Point(12, 12);
            this.DgvAttrModify.RowHeadersVisible = false;
            this.DgvAttrModify.Size = new System.Drawing.Size(436, 360);
            this.DgvAttrModify.AutoGenerateColumns = false;
            this.DgvAttrModify.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.DgvAttrModify.Columns.Add(new System.Windows.Forms.DataGridViewTextBoxColumn { Name = "AttributeTag", DataPropertyName = "AttributeTag", HeaderText = "属性", ReadOnly = true });
            this.DgvAttrModify.Columns.Add(new System.Windows.Forms.DataGridViewTextBoxColumn { Name = "AttributeValue", DataPropertyName = "AttributeValue", HeaderText = "值" });
            this.DgvAttrModify.Name = "DgvAttrModify";
            this.DgvAttrModify.TabIndex = 0;
            // 
            // btn_Ok
            // 
            this.btn_Ok.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btn_Ok.Location = new System.Drawing.Point(292, 383);
            this.btn_Ok.Size = new System.Drawing.Size(75, 25);
            this.btn_Ok.Text = "确定";
            this.btn_Ok.UseVisualStyleBackColor = true;
            this.btn_Ok.Name = "btn_Ok";
            this.btn_Ok.TabIndex = 1;
            // 
            // btn_Cancel
            // 
            this.btn_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btn_Cancel.Location = new System.Drawing.Point(373, 383);
            this.btn_Cancel.Size = new System.Drawing.Size(75, 25);
            this.btn_Cancel.Text = "取消";
            this.btn_Cancel.UseVisualStyleBackColor = true;
            this.btn_Cancel.Name = "btn_Cancel";
            this.btn_Cancel.TabIndex = 2;
            // 
            // BatchAttModifyForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(460, 420);
            this.Controls.Add(this.DgvAttrModify);
            this.Controls.Add(this.btn_Ok);
            this.Controls.Add(this.btn_Cancel);
            this.CancelButton = this.btn_Cancel;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BatchAttModifyForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "批量修改图框属性";
            ((System.ComponentModel.ISupportInitialize)(this.DgvAttrModify)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        public System.Windows.Forms.DataGridView DgvAttrModify;
        public System.Windows.Forms.Button btn_Ok;
        public System.Windows.Forms.Button btn_Cancel;
    }
}
