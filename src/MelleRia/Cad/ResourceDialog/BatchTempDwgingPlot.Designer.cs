namespace MelleRia.Cad.ResourceDialog
{
    partial class BatchTempDwgingPlot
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
            this.lv_Files = new System.Windows.Forms.ListView();
            this.lv_Frames = new System.Windows.Forms.ListView();
            this.bt_AddCurrent = new System.Windows.Forms.Button();
            this.bt_AddLocal = new System.Windows.Forms.Button();
            this.bt_Del = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.ck_PDF = new System.Windows.Forms.CheckBox();
            this.ck_PLT = new System.Windows.Forms.CheckBox();
            this.ck_DWF = new System.Windows.Forms.CheckBox();
            this.ck_TIF = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.rbYes = new System.Windows.Forms.RadioButton();
            this.rbNo = new System.Windows.Forms.RadioButton();
            this.label3 = new System.Windows.Forms.Label();
            this.tb_Notes = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.tb_Folder = new System.Windows.Forms.TextBox();
            this.bt_Folder = new System.Windows.Forms.Button();
            this.pgBar_ModefiyPress = new System.Windows.Forms.ProgressBar();
            this.bt_Start = new System.Windows.Forms.Button();
            this.bt_Stop = new System.Windows.Forms.Button();
            this.timer_FileLoop = new System.Windows.Forms.Timer(this.components);
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader6 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader7 = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // lv_Files
            // 
            this.lv_Files.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3});
            this.lv_Files.Location = new System.Drawing.Point(12, 12);
            this.lv_Files.Name = "lv_Files";
            this.lv_Files.Size = new System.Drawing.Size(360, 360);
            this.lv_Files.TabIndex = 0;
            this.lv_Files.View = System.Windows.Forms.View.Details;
            this.lv_Files.FullRowSelect = true;
            this.lv_Files.HideSelection = false;
            this.lv_Files.MultiSelect = false;
            // 
            // lv_Frames
            // 
            this.lv_Frames.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader4,
            this.columnHeader5,
            this.columnHeader6,
            this.columnHeader7});
            this.lv_Frames.Location = new System.Drawing.Point(384, 12);
            this.lv_Frames.Name = "lv_Frames";
            this.lv_Frames.Size = new System.Drawing.Size(364, 360);
            this.lv_Frames.TabIndex = 1;
            this.lv_Frames.View = System.Windows.Forms.View.Details;
            this.lv_Frames.FullRowSelect = true;
            this.lv_Frames.HideSelection = false;
            this.lv_Frames.CheckBoxes = true;
            // 
            // bt_AddCurrent
            // 
            this.bt_AddCurrent.Location = new System.Drawing.Point(12, 380);
            this.bt_AddCurrent.Name = "bt_AddCurrent";
            this.bt_AddCurrent.Size = new System.Drawing.Size(80, 25);
            this.bt_AddCurrent.TabIndex = 2;
            this.bt_AddCurrent.Text = "添加当前";
            this.bt_AddCurrent.UseVisualStyleBackColor = true;
            // 
            // bt_AddLocal
            // 
            this.bt_AddLocal.Location = new System.Drawing.Point(98, 380);
            this.bt_AddLocal.Name = "bt_AddLocal";
            this.bt_AddLocal.Size = new System.Drawing.Size(80, 25);
            this.bt_AddLocal.TabIndex = 3;
            this.bt_AddLocal.Text = "添加本地";
            this.bt_AddLocal.UseVisualStyleBackColor = true;
            // 
            // bt_Del
            // 
            this.bt_Del.Location = new System.Drawing.Point(184, 380);
            this.bt_Del.Name = "bt_Del";
            this.bt_Del.Size = new System.Drawing.Size(80, 25);
            this.bt_Del.TabIndex = 4;
            this.bt_Del.Text = "删除";
            this.bt_Del.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(384, 384);
            this.label1.Name = "label1";
            this.label1.AutoSize = true;
            this.label1.TabIndex = 5;
            this.label1.Text = "输出格式";
            // 
            // ck_PDF
            // 
            this.ck_PDF.Location = new System.Drawing.Point(444, 384);
            this.ck_PDF.Name = "ck_PDF";
            this.ck_PDF.AutoSize = true;
            this.ck_PDF.TabIndex = 6;
            this.ck_PDF.Text = "PDF";
            this.ck_PDF.UseVisualStyleBackColor = true;
            this.ck_PDF.Checked = true;
            // 
            // ck_PLT
            // 
            this.ck_PLT.Location = new System.Drawing.Point(500, 384);
            this.ck_PLT.Name = "ck_PLT";
            this.ck_PLT.AutoSize = true;
            this.ck_PLT.TabIndex = 7;
            this.ck_PLT.Text = "PLT";
            this.ck_PLT.UseVisualStyleBackColor = true;
            // 
            // ck_DWF
            // 
            this.ck_DWF.Location = new System.Drawing.Point(556, 384);
            this.ck_DWF.Name = "ck_DWF";
            this.ck_DWF.AutoSize = true;
            this.ck_DWF.TabIndex = 8;
            this.ck_DWF.Text = "DWF";
            this.ck_DWF.UseVisualStyleBackColor = true;
            // 
            // ck_TIF
            // 
            this.ck_TIF.Location = new System.Drawing.Point(612, 384);
            this.ck_TIF.Name = "ck_TIF";
            this.ck_TIF.AutoSize = true;
            this.ck_TIF.TabIndex = 9;
            this.ck_TIF.Text = "TIF";
            this.ck_TIF.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(12, 420);
            this.label2.Name = "label2";
            this.label2.AutoSize = true;
            this.label2.TabIndex = 10;
            this.label2.Text = "合并PDF";
            // 
            // rbYes
            // 
            this.rbYes.Location = new System.Drawing.Point(72, 420);
            this.rbYes.Name = "rbYes";
            this.rbYes.AutoSize = true;
            this.rbYes.Size = new System.Drawing.Size(44, 24);
            this.rbYes.TabIndex = 11;
            this.rbYes.Text = "是";
            this.rbYes.UseVisualStyleBackColor = true;
            this.rbYes.Checked = true;
            // 
            // rbNo
            // 
            this.rbNo.Location = new System.Drawing.Point(120, 420);
            this.rbNo.Name = "rbNo";
            this.rbNo.AutoSize = true;
            this.rbNo.TabIndex = 12;
            this.rbNo.Text = "否";
            this.rbNo.UseVisualStyleBackColor = true;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(384, 420);
            this.label3.Name = "label3";
            this.label3.AutoSize = true;
            this.label3.TabIndex = 13;
            this.label3.Text = "备注";
            // 
            // tb_Notes
            // 
            this.tb_Notes.Location = new System.Drawing.Point(420, 416);
            this.tb_Notes.Name = "tb_Notes";
            this.tb_Notes.Size = new System.Drawing.Size(328, 21);
            this.tb_Notes.TabIndex = 14;
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(12, 452);
            this.label4.Name = "label4";
            this.label4.AutoSize = true;
            this.label4.TabIndex = 15;
            this.label4.Text = "输出路径";
            // 
            // tb_Folder
            // 
            this.tb_Folder.Location = new System.Drawing.Point(72, 448);
            this.tb_Folder.Name = "tb_Folder";
            this.tb_Folder.Size = new System.Drawing.Size(594, 21);
            this.tb_Folder.TabIndex = 16;
            // 
            // bt_Folder
            // 
            this.bt_Folder.Location = new System.Drawing.Point(672, 446);
            this.bt_Folder.Name = "bt_Folder";
            this.bt_Folder.Size = new System.Drawing.Size(75, 25);
            this.bt_Folder.TabIndex = 17;
            this.bt_Folder.Text = "浏览";
            this.bt_Folder.UseVisualStyleBackColor = true;
            this.bt_Folder.Click += new System.EventHandler(this.bt_Folder_Click);
            // 
            // pgBar_ModefiyPress
            // 
            this.pgBar_ModefiyPress.Location = new System.Drawing.Point(12, 484);
            this.pgBar_ModefiyPress.Name = "pgBar_ModefiyPress";
            this.pgBar_ModefiyPress.Size = new System.Drawing.Size(570, 20);
            this.pgBar_ModefiyPress.TabIndex = 18;
            // 
            // bt_Start
            // 
            this.bt_Start.Location = new System.Drawing.Point(592, 482);
            this.bt_Start.Name = "bt_Start";
            this.bt_Start.Size = new System.Drawing.Size(75, 25);
            this.bt_Start.TabIndex = 19;
            this.bt_Start.Text = "启动";
            this.bt_Start.UseVisualStyleBackColor = true;
            // 
            // bt_Stop
            // 
            this.bt_Stop.Location = new System.Drawing.Point(673, 482);
            this.bt_Stop.Name = "bt_Stop";
            this.bt_Stop.Size = new System.Drawing.Size(75, 25);
            this.bt_Stop.TabIndex = 20;
            this.bt_Stop.Text = "暂停";
            this.bt_Stop.UseVisualStyleBackColor = true;
            // 
            // timer_FileLoop
            // 
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "文件名";
            this.columnHeader1.Width = 140;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "类型";
            this.columnHeader2.Width = 60;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "路径";
            this.columnHeader3.Width = 300;
            // 
            // columnHeader4
            // 
            this.columnHeader4.Text = "布局";
            this.columnHeader4.Width = 80;
            // 
            // columnHeader5
            // 
            this.columnHeader5.Text = "图号";
            this.columnHeader5.Width = 100;
            // 
            // columnHeader6
            // 
            this.columnHeader6.Text = "图名";
            this.columnHeader6.Width = 120;
            // 
            // columnHeader7
            // 
            this.columnHeader7.Text = "图幅";
            this.columnHeader7.Width = 50;
            // 
            // BatchTempDwgingPlot
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(760, 520);
            this.Controls.Add(this.lv_Files);
            this.Controls.Add(this.lv_Frames);
            this.Controls.Add(this.bt_AddCurrent);
            this.Controls.Add(this.bt_AddLocal);
            this.Controls.Add(this.bt_Del);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.ck_PDF);
            this.Controls.Add(this.ck_PLT);
            this.Controls.Add(this.ck_DWF);
            this.Controls.Add(this.ck_TIF);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.rbYes);
            this.Controls.Add(this.rbNo);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.tb_Notes);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.tb_Folder);
            this.Controls.Add(this.bt_Folder);
            this.Controls.Add(this.pgBar_ModefiyPress);
            this.Controls.Add(this.bt_Start);
            this.Controls.Add(this.bt_Stop);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "批量打印";
            this.Name = "BatchTempDwgingPlot";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        public System.Windows.Forms.ListView lv_Files;
        public System.Windows.Forms.ListView lv_Frames;
        public System.Windows.Forms.Button bt_AddCurrent;
        public System.Windows.Forms.Button bt_AddLocal;
        public System.Windows.Forms.Button bt_Del;
        private System.Windows.Forms.Label label1;
        public System.Windows.Forms.CheckBox ck_PDF;
        public System.Windows.Forms.CheckBox ck_PLT;
        public System.Windows.Forms.CheckBox ck_DWF;
        public System.Windows.Forms.CheckBox ck_TIF;
        private System.Windows.Forms.Label label2;
        public System.Windows.Forms.RadioButton rbYes;
        public System.Windows.Forms.RadioButton rbNo;
        private System.Windows.Forms.Label label3;
        public System.Windows.Forms.TextBox tb_Notes;
        private System.Windows.Forms.Label label4;
        public System.Windows.Forms.TextBox tb_Folder;
        public System.Windows.Forms.Button bt_Folder;
        public System.Windows.Forms.ProgressBar pgBar_ModefiyPress;
        public System.Windows.Forms.Button bt_Start;
        public System.Windows.Forms.Button bt_Stop;
        public System.Windows.Forms.Timer timer_FileLoop;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.ColumnHeader columnHeader4;
        private System.Windows.Forms.ColumnHeader columnHeader5;
        private System.Windows.Forms.ColumnHeader columnHeader6;
        private System.Windows.Forms.ColumnHeader columnHeader7;
    }
}
