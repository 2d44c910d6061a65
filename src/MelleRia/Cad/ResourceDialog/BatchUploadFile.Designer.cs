namespace MelleRia.Cad.ResourceDialog
{
    partial class BatchUploadFile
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
            this.pgBar_ModefiyPress = new System.Windows.Forms.ProgressBar();
            this.bt_Start = new System.Windows.Forms.Button();
            this.bt_Stop = new System.Windows.Forms.Button();
            this.timer_FileLoop = new System.Windows.Forms.Timer(this.components);
            this.timer_StartBt = new System.Windows.Forms.Timer(this.components);
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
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
            this.lv_Files.Size = new System.Drawing.Size(576, 330);
            this.lv_Files.TabIndex = 0;
            this.lv_Files.View = System.Windows.Forms.View.Details;
            this.lv_Files.FullRowSelect = true;
            this.lv_Files.HideSelection = false;
            this.lv_Files.MultiSelect = false;
            // 
            // pgBar_ModefiyPress
            // 
            this.pgBar_ModefiyPress.Location = new System.Drawing.Point(12, 358);
            this.pgBar_ModefiyPress.Name = "pgBar_ModefiyPress";
            this.pgBar_ModefiyPress.Size = new System.Drawing.Size(410, 20);
            this.pgBar_ModefiyPress.TabIndex = 1;
            // 
            // bt_Start
            // 
            this.bt_Start.Location = new System.Drawing.Point(432, 356);
            this.bt_Start.Name = "bt_Start";
            this.bt_Start.Size = new System.Drawing.Size(75, 25);
            this.bt_Start.TabIndex = 2;
            this.bt_Start.Text = "启动";
            this.bt_Start.UseVisualStyleBackColor = true;
            // 
            // bt_Stop
            // 
            this.bt_Stop.Location = new System.Drawing.Point(513, 356);
            this.bt_Stop.Name = "bt_Stop";
            this.bt_Stop.Size = new System.Drawing.Size(75, 25);
            this.bt_Stop.TabIndex = 3;
            this.bt_Stop.Text = "暂停";
            this.bt_Stop.UseVisualStyleBackColor = true;
            // 
            // timer_FileLoop
            // 
            // 
            // timer_StartBt
            // 
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "图号";
            this.columnHeader1.Width = 140;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "图名";
            this.columnHeader2.Width = 160;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "路径";
            this.columnHeader3.Width = 260;
            // 
            // BatchUploadFile
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(600, 400);
            this.Controls.Add(this.lv_Files);
            this.Controls.Add(this.pgBar_ModefiyPress);
            this.Controls.Add(this.bt_Start);
            this.Controls.Add(this.bt_Stop);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "批量上传图纸";
            this.Name = "BatchUploadFile";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        public System.Windows.Forms.ListView lv_Files;
        public System.Windows.Forms.ProgressBar pgBar_ModefiyPress;
        public System.Windows.Forms.Button bt_Start;
        public System.Windows.Forms.Button bt_Stop;
        public System.Windows.Forms.Timer timer_FileLoop;
        public System.Windows.Forms.Timer timer_StartBt;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ColumnHeader columnHeader3;
    }
}
