namespace MelleRia.Cad.ResourceDialog
{
    partial class AuditMarkEdit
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
            this.components = new System.ComponentModel.Container();
            this.label1 = new System.Windows.Forms.Label();
            this.cbxAuditStep = new System.Windows.Forms.ComboBox();
            this.bt_Synchro = new System.Windows.Forms.Button();
            this.bt_Del = new System.Windows.Forms.Button();
            this.lv_AuditMark = new System.Windows.Forms.ListView();
            this.bt_Previous = new System.Windows.Forms.Button();
            this.bt_Next = new System.Windows.Forms.Button();
            this.bt_Jump = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.tb_AuditType = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.tb_AuditUser = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.rtb_AuditMarkContent = new System.Windows.Forms.RichTextBox();
            this.rbt_NotProcessed = new System.Windows.Forms.RadioButton();
            this.rbt_Processed = new System.Windows.Forms.RadioButton();
            this.rbt_PartProcessed = new System.Windows.Forms.RadioButton();
            this.rbt_RefuseProcessed = new System.Windows.Forms.RadioButton();
            this.rbt_Dispute = new System.Windows.Forms.RadioButton();
            this.label5 = new System.Windows.Forms.Label();
            this.rtb_Feedback = new System.Windows.Forms.RichTextBox();
            this.bt_SaveFeedback = new System.Windows.Forms.Button();
            this.Time_GetSel = new System.Windows.Forms.Timer(this.components);
            this.timer_UpdateList = new System.Windows.Forms.Timer(this.components);
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader6 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader7 = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(8, 12);
            this.label1.Name = "label1";
            this.label1.AutoSize = true;
            this.label1.TabIndex = 0;
            this.label1.Text = "校审环节";
            // 
            // cbxAuditStep
            // 
            this.cbxAuditStep.Location = new System.Drawing.Point(68, 8);
            this.cbxAuditStep.Name = "cbxAuditStep";
            this.cbxAuditStep.Size = new System.Drawing.Size(120, 20);
            this.cbxAuditStep.TabIndex = 1;
            this.cbxAuditStep.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            // 
            // bt_Synchro
            // 
            this.bt_Synchro.Location = new System.Drawing.Point(220, 6);
            this.bt_Synchro.Name = "bt_Synchro";
            this.bt_Synchro.Size = new System.Drawing.Size(75, 25);
            this.bt_Synchro.TabIndex = 2;
            this.bt_Synchro.Text = "同步";
            this.bt_Synchro.UseVisualStyleBackColor = true;
            // 
            // bt_Del
            // 
            this.bt_Del.Location = new System.Drawing.Point(300, 6);
            this.bt_Del.Name = "bt_Del";
            this.bt_Del.Size = new System.Drawing.Size(75, 25);
            this.bt_Del.TabIndex = 3;
            this.bt_Del.Text = "删除";
            this.bt_Del.UseVisualStyleBackColor = true;
            // 
            // lv_AuditMark
            // 
            this.lv_AuditMark.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3,
            this.columnHeader4,
            this.columnHeader5,
            this.columnHeader6,
            this.columnHeader7});
            this.lv_AuditMark.Location = new System.Drawing.Point(8, 38);
            this.lv_AuditMark.Name = "lv_AuditMark";
            this.lv_AuditMark.Size = new System.Drawing.Size(364, 220);
            this.lv_AuditMark.TabIndex = 4;
            this.lv_AuditMark.View = System.Windows.Forms.View.Details;
            this.lv_AuditMark.FullRowSelect = true;
            this.lv_AuditMark.HideSelection = false;
            this.lv_AuditMark.MultiSelect = false;
            // 
            // bt_Previous
            // 
            this.bt_Previous.Location = new System.Drawing.Point(8, 264);
            this.bt_Previous.Name = "bt_Previous";
            this.bt_Previous.Size = new System.Drawing.Size(75, 25);
            this.bt_Previous.TabIndex = 5;
            this.bt_Previous.Text = "上一条";
            this.bt_Previous.UseVisualStyleBackColor = true;
            // 
            // bt_Next
            // 
            this.bt_Next.Location = new System.Drawing.Point(89, 264);
            this.bt_Next.Name = "bt_Next";
            this.bt_Next.Size = new System.Drawing.Size(75, 25);
            this.bt_Next.TabIndex = 6;
            this.bt_Next.Text = "下一条";
            this.bt_Next.UseVisualStyleBackColor = true;
            // 
            // bt_Jump
            // 
            this.bt_Jump.Location = new System.Drawing.Point(170, 264);
            this.bt_Jump.Name = "bt_Jump";
            this.bt_Jump.Size = new System.Drawing.Size(75, 25);
            this.bt_Jump.TabIndex = 7;
            this.bt_Jump.Text = "定位";
            this.bt_Jump.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(8, 302);
            this.label2.Name = "label2";
            this.label2.AutoSize = true;
            this.label2.TabIndex = 8;
            this.label2.Text = "错误类型";
            // 
            // tb_AuditType
            // 
            this.tb_AuditType.Location = new System.Drawing.Point(68, 298);
            this.tb_AuditType.Name = "tb_AuditType";
            this.tb_AuditType.Size = new System.Drawing.Size(110, 21);
            this.tb_AuditType.TabIndex = 9;
            this.tb_AuditType.ReadOnly = true;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(190, 302);
            this.label3.Name = "label3";
            this.label3.AutoSize = true;
            this.label3.TabIndex = 10;
            this.label3.Text = "提出人";
            // 
            // tb_AuditUser
            // 
            this.tb_AuditUser.Location = new System.Drawing.Point(240, 298);
            this.tb_AuditUser.Name = "tb_AuditUser";
            this.tb_AuditUser.Size = new System.Drawing.Size(132, 21);
            this.tb_AuditUser.TabIndex = 11;
            this.tb_AuditUser.ReadOnly = true;
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(8, 330);
            this.label4.Name = "label4";
            this.label4.AutoSize = true;
            this.label4.TabIndex = 12;
            this.label4.Text = "意见";
            // 
            // rtb_AuditMarkContent
            // 
            this.rtb_AuditMarkContent.Location = new System.Drawing.Point(8, 346);
            this.rtb_AuditMarkContent.Name = "rtb_AuditMarkContent";
            this.rtb_AuditMarkContent.Size = new System.Drawing.Size(364, 60);
            this.rtb_AuditMarkContent.TabIndex = 13;
            // 
            // rbt_NotProcessed
            // 
            this.rbt_NotProcessed.Location = new System.Drawing.Point(8, 414);
            this.rbt_NotProcessed.Name = "rbt_NotProcessed";
            this.rbt_NotProcessed.AutoSize = true;
            this.rbt_NotProcessed.TabIndex = 14;
            this.rbt_NotProcessed.Text = "未处理";
            this.rbt_NotProcessed.UseVisualStyleBackColor = true;
            // 
            // rbt_Processed
            // 
            this.rbt_Processed.Location = new System.Drawing.Point(72, 414);
            this.rbt_Processed.Name = "rbt_Processed";
            this.rbt_Processed.AutoSize = true;
            this.rbt_Processed.TabIndex = 15;
            this.rbt_Processed.Text = "已处理";
            this.rbt_Processed.UseVisualStyleBackColor = true;
            // 
            // rbt_PartProcessed
            // 
            this.rbt_PartProcessed.Location = new System.Drawing.Point(136, 414);
            this.rbt_PartProcessed.Name = "rbt_PartProcessed";
            this.rbt_PartProcessed.AutoSize = true;
            this.rbt_PartProcessed.TabIndex = 16;
            this.rbt_PartProcessed.Text = "部分修改";
            this.rbt_PartProcessed.UseVisualStyleBackColor = true;
            // 
            // rbt_RefuseProcessed
            // 
            this.rbt_RefuseProcessed.Location = new System.Drawing.Point(212, 414);
            this.rbt_RefuseProcessed.Name = "rbt_RefuseProcessed";
            this.rbt_RefuseProcessed.AutoSize = true;
            this.rbt_RefuseProcessed.TabIndex = 17;
            this.rbt_RefuseProcessed.Text = "拒绝修改";
            this.rbt_RefuseProcessed.UseVisualStyleBackColor = true;
            // 
            // rbt_Dispute
            // 
            this.rbt_Dispute.Location = new System.Drawing.Point(288, 414);
            this.rbt_Dispute.Name = "rbt_Dispute";
            this.rbt_Dispute.AutoSize = true;
            this.rbt_Dispute.TabIndex = 18;
            this.rbt_Dispute.Text = "有异议";
            this.rbt_Dispute.UseVisualStyleBackColor = true;
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(8, 440);
            this.label5.Name = "label5";
            this.label5.AutoSize = true;
            this.label5.TabIndex = 19;
            this.label5.Text = "回复";
            // 
            // rtb_Feedback
            // 
            this.rtb_Feedback.Location = new System.Drawing.Point(8, 456);
            this.rtb_Feedback.Name = "rtb_Feedback";
            this.rtb_Feedback.Size = new System.Drawing.Size(364, 64);
            this.rtb_Feedback.TabIndex = 20;
            // 
            // bt_SaveFeedback
            // 
            this.bt_SaveFeedback.Location = new System.Drawing.Point(297, 528);
            this.bt_SaveFeedback.Name = "bt_SaveFeedback";
            this.bt_SaveFeedback.Size = new System.Drawing.Size(75, 25);
            this.bt_SaveFeedback.TabIndex = 21;
            this.bt_SaveFeedback.Text = "保存回复";
            this.bt_SaveFeedback.UseVisualStyleBackColor = true;
            // 
            // Time_GetSel
            // 
            // 
            // timer_UpdateList
            // 
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "序号";
            this.columnHeader1.Width = 40;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "内容";
            this.columnHeader2.Width = 120;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "类型";
            this.columnHeader3.Width = 60;
            // 
            // columnHeader4
            // 
            this.columnHeader4.Text = "图号";
            this.columnHeader4.Width = 80;
            // 
            // columnHeader5
            // 
            this.columnHeader5.Text = "图名";
            this.columnHeader5.Width = 100;
            // 
            // columnHeader6
            // 
            this.columnHeader6.Text = "提出人";
            this.columnHeader6.Width = 60;
            // 
            // columnHeader7
            // 
            this.columnHeader7.Text = "时间";
            this.columnHeader7.Width = 110;
            // 
            // AuditMarkEdit
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Size = new System.Drawing.Size(380, 560);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cbxAuditStep);
            this.Controls.Add(this.bt_Synchro);
            this.Controls.Add(this.bt_Del);
            this.Controls.Add(this.lv_AuditMark);
            this.Controls.Add(this.bt_Previous);
            this.Controls.Add(this.bt_Next);
            this.Controls.Add(this.bt_Jump);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.tb_AuditType);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.tb_AuditUser);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.rtb_AuditMarkContent);
            this.Controls.Add(this.rbt_NotProcessed);
            this.Controls.Add(this.rbt_Processed);
            this.Controls.Add(this.rbt_PartProcessed);
            this.Controls.Add(this.rbt_RefuseProcessed);
            this.Controls.Add(this.rbt_Dispute);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.rtb_Feedback);
            this.Controls.Add(this.bt_SaveFeedback);
            this.Name = "AuditMarkEdit";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label1;
        public System.Windows.Forms.ComboBox cbxAuditStep;
        public System.Windows.Forms.Button bt_Synchro;
        public System.Windows.Forms.Button bt_Del;
        public System.Windows.Forms.ListView lv_AuditMark;
        public System.Windows.Forms.Button bt_Previous;
        public System.Windows.Forms.Button bt_Next;
        public System.Windows.Forms.Button bt_Jump;
        private System.Windows.Forms.Label label2;
        public System.Windows.Forms.TextBox tb_AuditType;
        private System.Windows.Forms.Label label3;
        public System.Windows.Forms.TextBox tb_AuditUser;
        private System.Windows.Forms.Label label4;
        public System.Windows.Forms.RichTextBox rtb_AuditMarkContent;
        public System.Windows.Forms.RadioButton rbt_NotProcessed;
        public System.Windows.Forms.RadioButton rbt_Processed;
        public System.Windows.Forms.RadioButton rbt_PartProcessed;
        public System.Windows.Forms.RadioButton rbt_RefuseProcessed;
        public System.Windows.Forms.RadioButton rbt_Dispute;
        private System.Windows.Forms.Label label5;
        public System.Windows.Forms.RichTextBox rtb_Feedback;
        public System.Windows.Forms.Button bt_SaveFeedback;
        public System.Windows.Forms.Timer Time_GetSel;
        public System.Windows.Forms.Timer timer_UpdateList;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.ColumnHeader columnHeader4;
        private System.Windows.Forms.ColumnHeader columnHeader5;
        private System.Windows.Forms.ColumnHeader columnHeader6;
        private System.Windows.Forms.ColumnHeader columnHeader7;
    }
}
