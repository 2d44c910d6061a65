namespace MelleRia.Cad.ResourceDialog
{
    partial class BatchReplaceFrame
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
            this.gbMode = new System.Windows.Forms.GroupBox();
            this.ck_StandardAtt = new System.Windows.Forms.CheckBox();
            this.ck_AttBlock = new System.Windows.Forms.CheckBox();
            this.ck_Bulk = new System.Windows.Forms.CheckBox();
            this.ck_AllLayout = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.tb_AttSelMode = new System.Windows.Forms.TextBox();
            this.bt_SelModeConfig = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.cb_FrameType = new System.Windows.Forms.ComboBox();
            this.lv_Files = new System.Windows.Forms.ListView();
            this.bt_AddCurrent = new System.Windows.Forms.Button();
            this.bt_AddLocal = new System.Windows.Forms.Button();
            this.bt_Del = new System.Windows.Forms.Button();
            this.bt_SelCur = new System.Windows.Forms.Button();
            this.lv_FrameInfo = new System.Windows.Forms.DataGridView();
            this.pgBar_ModefiyPress = new System.Windows.Forms.ProgressBar();
            this.bt_Start = new System.Windows.Forms.Button();
            this.bt_Stop = new System.Windows.Forms.Button();
            this.timer_FileInitLoop = new System.Windows.Forms.Timer(this.components);
            this.timer_FileAddLoop = new System.Windows.Forms.Timer(this.components);
            this.timer_FileLoop = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.lv_FrameInfo)).BeginInit();
            this.SuspendLayout();
            // 
            // gbMode
            // 
            this.gbMode.Location = new System.Drawing.Point(12, 8);
            this.gbMode.Size = new System.Drawing.Size(736, 78);
            this.gbMode.Text = "图框识别";
            this.gbMode.Name = "gbMode";
            this.gbMode.TabIndex = 0;
            // 
            // ck_StandardAtt
            // 
            this.ck_StandardAtt.AutoSize = true;
            this.ck_StandardAtt.Location = new System.Drawing.Point(12, 22);
            this.ck_StandardAtt.Text = "标准属性图框";
            this.ck_StandardAtt.Checked = true;
            this.ck_StandardAtt.Name = "ck_StandardAtt";
            this.ck_StandardAtt.TabIndex = 1;
            this.gbMode.Controls.Add(this.ck_StandardAtt);
            // 
            // ck_AttBlock
            // 
            this.ck_AttBlock.AutoSize = true;
            this.ck_AttBlock.Location = new System.Drawing.Point(132, 22);
            this.ck_AttBlock.Text = "属性块图框";
            this.ck_AttBlock.Name = "ck_AttBlock";
            this.ck_AttBlock.TabIndex = 2;
            this.gbMode.Controls.Add(this.ck_AttBlock);
            // 
            // ck_Bulk
            // 
            this.ck_Bulk.AutoSize = true;
            this.ck_Bulk.Location = new System.Drawing.Point(252, 22);
            this.ck_Bulk.Text = "散图框";
            this.ck_Bulk.Name = "ck_Bulk";
            this.ck_Bulk.TabIndex = 3;
            this.gbMode.Controls.Add(this.ck_Bulk);
            // 
            // ck_AllLayout
            // 
            this.ck_AllLayout.AutoSize = true;
            this.ck_AllLayout.Location = new System.Drawing.Point(372, 22);
            this.ck_AllLayout.Text = "所有布局";
            this.ck_AllLayout.Checked = true;
            this.ck_AllLayout.Name = "ck_AllLayout";
            this.ck_AllLayout.TabIndex = 4;
            this.gbMode.Controls.Add(this.ck_AllLayout);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 50);
            this.label1.Text = "属性拾取方案:";
            this.label1.Name = "label1";
            this.label1.TabIndex = 5;
            this.gbMode.Controls.Add(this.label1);
            // 
            // tb_AttSelMode
            // 
            this.tb_AttSelMode.Location = new System.Drawing.Point(100, 46);
            this.tb_AttSelMode.Size = new System.Drawing.Size(200, 21);
            this.tb_AttSelMode.ReadOnly = true;
            this.tb_AttSelMode.Name = "tb_AttSelMode";
            this.tb_AttSelMode.TabIndex = 6;
            this.gbMode.Controls.Add(this.tb_AttSelMode);
            // 
            // bt_SelModeConfig
            // 
            this.bt_SelModeConfig.Location = new System.Drawing.Point(306, 45);
            this.bt_SelModeConfig.Size = new System.Drawing.Size(75, 25);
            this.bt_SelModeConfig.Text = "方案...";
            this.bt_SelModeConfig.UseVisualStyleBackColor = true;
            this.bt_SelModeConfig.Name = "bt_SelModeConfig";
            this.bt_SelModeConfig.TabIndex = 7;
            this.gbMode.Controls.Add(this.bt_SelModeConfig);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(400, 50);
            this.label2.Text = "新图框类型:";
            this.label2.Name = "label2";
            this.label2.TabIndex = 8;
            this.gbMode.Controls.Add(this.label2);
            // 
            // cb_FrameType
            // 
            this.cb_FrameType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cb_FrameType.Location = new System.Drawing.Point(480, 46);
            this.cb_FrameType.Size = new System.Drawing.Size(160, 20);
            this.cb_FrameType.Name = "cb_FrameType";
            this.cb_FrameType.TabIndex = 9;
            this.gbMode.Controls.Add(this.cb_FrameType);
            // 
            // lv_Files
            // 
            this.lv_Files.FullRowSelect = true;
            this.lv_Files.HideSelection = false;
            this.lv_Files.Location = new System.Drawing.Point(12, 94);
            this.lv_Files.Size = new System.Drawing.Size(736, 150);
            this.lv_Files.View = System.Windows.Forms.View.Details;
            this.lv_Files.Columns.Add("名称", 160);
            this.lv_Files.Columns.Add("类型", 80);
            this.lv_Files.Columns.Add("路径", 480);
            this.lv_Files.Name = "lv_Files";
            this.lv_Files.TabIndex = 10;
            // 
            // bt_AddCurrent
            // 
            this.bt_AddCurrent.Location = new System.Drawing.Point(12, 250);
            this.bt_AddCurrent.Size = new System.Drawing.Size(80, 25);
            this.bt_AddCurrent.Text = "添加当前";
            this.bt_AddCurrent.UseVisualStyleBackColor = true;
            this.bt_AddCurrent.Name = "bt_AddCurrent";
            this.bt_AddCurrent.TabIndex = 11;
            // 
            // bt_AddLocal
            // 
            this.bt_AddLocal.Location = new System.Drawing.Point(98, 250);
            this.bt_AddLocal.Size = new System.Drawing.Size(80, 25);
            this.bt_AddLocal.Text = "添加图纸";
            this.bt_AddLocal.UseVisualStyleBackColor = true;
            this.bt_AddLocal.Name = "bt_AddLocal";
            this.bt_AddLocal.TabIndex = 12;
            // 
            // bt_Del
            // 
            this.bt_Del.Location = new System.Drawing.Point(184, 250);
            this.bt_Del.Size = new System.Drawing.Size(80, 25);
            this.bt_Del.Text = "删除";
            this.bt_Del.UseVisualStyleBackColor = true;
            this.bt_Del.Name = "bt_Del";
            this.bt_Del.TabIndex = 13;
            // 
            // bt_SelCur
            // 
            this.bt_SelCur.Location = new System.Drawing.Point(270, 250);
            this.bt_SelCur.Size = new System.Drawing.Size(80, 25);
            this.bt_SelCur.Text = "选择图框";
            this.bt_SelCur.UseVisualStyleBackColor = true;
            this.bt_SelCur.Name = "bt_SelCur";
            this.bt_SelCur.TabIndex = 14;
            // 
            // lv_FrameInfo
            // 
            this.lv_FrameInfo.AllowUserToAddRows = false;
            this.lv_FrameInfo.AllowUserToDeleteRows = false;
            this.lv_FrameInfo.Location = new System.Drawing.Point(12, 282);
            this.lv_FrameInfo.RowHeadersVisible = false;
            this.lv_FrameInfo.Size = new System.Drawing.Size(736, 210);
            this.lv_FrameInfo.Columns.Add(new System.Windows.Forms.DataGridViewTextBoxColumn { HeaderText = "布局", ReadOnly = true });
            this.lv_FrameInfo.Columns.Add(new System.Windows.Forms.DataGridViewTextBoxColumn { HeaderText = "图号", ReadOnly = true });
            this.lv_FrameInfo.Columns.Add(new System.Windows.Forms.DataGridViewTextBoxColumn { HeaderText = "图名", ReadOnly = true, Width = 180 });
            this.lv_FrameInfo.Columns.Add(new System.Windows.Forms.DataGridViewTextBoxColumn { HeaderText = "幅面", ReadOnly = true });
            this.lv_FrameInfo.Columns.Add(new System.Windows.Forms.DataGridViewCheckBoxColumn { HeaderText = "替换", Width = 50 });
            this.lv_FrameInfo.Columns.Add(new System.Windows.Forms.DataGridViewComboBoxColumn { HeaderText = "新图框", Width = 200 });
            this.lv_FrameInfo.Name = "lv_FrameInfo";
            this.lv_FrameInfo.TabIndex = 15;
            // 
            // pgBar_ModefiyPress
            // 
            this.pgBar_ModefiyPress.Location = new System.Drawing.Point(12, 500);
            this.pgBar_ModefiyPress.Size = new System.Drawing.Size(736, 20);
            this.pgBar_ModefiyPress.Name = "pgBar_ModefiyPress";
            this.pgBar_ModefiyPress.TabIndex = 16;
            // 
            // bt_Start
            // 
            this.bt_Start.Location = new System.Drawing.Point(586, 527);
            this.bt_Start.Size = new System.Drawing.Size(80, 25);
            this.bt_Start.Text = "启动";
            this.bt_Start.UseVisualStyleBackColor = true;
            this.bt_Start.Name = "bt_Start";
            this.bt_Start.TabIndex = 17;
            // 
            // bt_Stop
            // 
            this.bt_Stop.Location = new System.Drawing.Point(668, 527);
            this.bt_Stop.Size = new System.Drawing.Size(80, 25);
            this.bt_Stop.Text = "暂停";
            this.bt_Stop.UseVisualStyleBackColor = true;
            this.bt_Stop.Name = "bt_Stop";
            this.bt_Stop.TabIndex = 18;
            // 
            // BatchReplaceFrame
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(760, 560);
            this.Controls.Add(this.gbMode);
            this.Controls.Add(this.lv_Files);
            this.Controls.Add(this.bt_AddCurrent);
            this.Controls.Add(this.bt_AddLocal);
            this.Controls.Add(this.bt_Del);
            this.Controls.Add(this.bt_SelCur);
            this.Controls.Add(this.lv_FrameInfo);
            this.Controls.Add(this.pgBar_ModefiyPress);
            this.Controls.Add(this.bt_Start);
            this.Controls.Add(this.bt_Stop);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BatchReplaceFrame";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "批量替换图框";
            ((System.ComponentModel.ISupportInitialize)(this.lv_FrameInfo)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.GroupBox gbMode;
        public System.Windows.Forms.CheckBox ck_StandardAtt;
        public System.Windows.Forms.CheckBox ck_AttBlock;
        public System.Windows.Forms.CheckBox ck_Bulk;
        public System.Windows.Forms.CheckBox ck_AllLayout;
        private System.Windows.Forms.Label label1;
        public System.Windows.Forms.TextBox tb_AttSelMode;
        public System.Windows.Forms.Button bt_SelModeConfig;
        private System.Windows.Forms.Label label2;
        public System.Windows.Forms.ComboBox cb_FrameType;
        public System.Windows.Forms.ListView lv_Files;
        public System.Windows.Forms.Button bt_AddCurrent;
        public System.Windows.Forms.Button bt_AddLocal;
        public System.Windows.Forms.Button bt_Del;
        public System.Windows.Forms.Button bt_SelCur;
        public System.Windows.Forms.DataGridView lv_FrameInfo;
        public System.Windows.Forms.ProgressBar pgBar_ModefiyPress;
        public System.Windows.Forms.Button bt_Start;
        public System.Windows.Forms.Button bt_Stop;
        public System.Windows.Forms.Timer timer_FileInitLoop;
        public System.Windows.Forms.Timer timer_FileAddLoop;
        public System.Windows.Forms.Timer timer_FileLoop;
    }
}
