namespace MelleRia.Cad.ResourceDialog
{
    partial class BatchAttburiteModefiy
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
            this.lv_Files = new System.Windows.Forms.ListView();
            this.label2 = new System.Windows.Forms.Label();
            this.lv_Frames = new System.Windows.Forms.ListView();
            this.pgBar_ModefiyPress = new System.Windows.Forms.ProgressBar();
            this.bt_AddLocal = new System.Windows.Forms.Button();
            this.bt_Start = new System.Windows.Forms.Button();
            this.bt_Stop = new System.Windows.Forms.Button();
            this.timer_FileLoop = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 12);
            this.label1.Text = "图纸";
            this.label1.Name = "label1";
            this.label1.TabIndex = 0;
            // 
            // lv_Files
            // 
            this.lv_Files.FullRowSelect = true;
            this.lv_Files.HideSelection = false;
            this.lv_Files.Location = new System.Drawing.Point(12, 30);
            this.lv_Files.Size = new System.Drawing.Size(676, 160);
            this.lv_Files.View = System.Windows.Forms.View.Details;
            this.lv_Files.Columns.Add("名称", 160);
            this.lv_Files.Columns.Add("类型", 80);
            this.lv_Files.Columns.Add("路径", 420);
            this.lv_Files.Name = "lv_Files";
            this.lv_Files.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 198);
            this.label2.Text = "图框";
            this.label2.Name = "label2";
            this.label2.TabIndex = 2;
            // 
            // lv_Frames
            // 
            this.lv_Frames.FullRowSelect = true;
            this.lv_Frames.HideSelection = false;
            this.lv_Frames.Location = new System.Drawing.Point(12, 216);
            this.lv_Frames.Size = new System.Drawing.Size(676, 150);
            this.lv_Frames.View = System.Windows.Forms.View.Details;
            this.lv_Frames.Columns.Add("布局", 120);
            this.lv_Frames.Columns.Add("图号", 160);
            this.lv_Frames.Columns.Add("图名", 260);
            this.lv_Frames.Columns.Add("幅面", 100);
            this.lv_Frames.CheckBoxes = true;
            this.lv_Frames.Name = "lv_Frames";
            this.lv_Frames.TabIndex = 3;
            // 
            // pgBar_ModefiyPress
            // 
            this.pgBar_ModefiyPress.Location = new System.Drawing.Point(12, 376);
            this.pgBar_ModefiyPress.Size = new System.Drawing.Size(676, 20);
            this.pgBar_ModefiyPress.Name = "pgBar_ModefiyPress";
            this.pgBar_ModefiyPress.TabIndex = 4;
            // 
            // bt_AddLocal
            // 
            this.bt_AddLocal.Location = new System.Drawing.Point(12, 405);
            this.bt_AddLocal.Size = new System.Drawing.Size(80, 25);
            this.bt_AddLocal.Text = "添加图纸";
            this.bt_AddLocal.UseVisualStyleBackColor = true;
            this.bt_AddLocal.Name = "bt_AddLocal";
            this.bt_AddLocal.TabIndex = 5;
            // 
            // bt_Start
            // 
            this.bt_Start.Location = new System.Drawing.Point(526, 405);
            this.bt_Start.Size = new System.Drawing.Size(80, 25);
            this.bt_Start.Text = "启动";
            this.bt_Start.UseVisualStyleBackColor = true;
            this.bt_Start.Name = "bt_Start";
            this.bt_Start.TabIndex = 6;
            // 
            // bt_Stop
            // 
            this.bt_Stop.Location = new System.Drawing.Point(608, 405);
            this.bt_Stop.Size = new System.Drawing.Size(80, 25);
            this.bt_Stop.Text = "暂停";
            this.bt_Stop.UseVisualStyleBackColor = true;
            this.bt_Stop.Name = "bt_Stop";
            this.bt_Stop.TabIndex = 7;
            // 
            // BatchAttburiteModefiy
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(700, 440);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lv_Files);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.lv_Frames);
            this.Controls.Add(this.pgBar_ModefiyPress);
            this.Controls.Add(this.bt_AddLocal);
            this.Controls.Add(this.bt_Start);
            this.Controls.Add(this.bt_Stop);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BatchAttburiteModefiy";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "图框属性批量修改";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label1;
        public System.Windows.Forms.ListView lv_Files;
        private System.Windows.Forms.Label label2;
        public System.Windows.Forms.ListView lv_Frames;
        public System.Windows.Forms.ProgressBar pgBar_ModefiyPress;
        public System.Windows.Forms.Button bt_AddLocal;
        public System.Windows.Forms.Button bt_Start;
        public System.Windows.Forms.Button bt_Stop;
        public System.Windows.Forms.Timer timer_FileLoop;
    }
}
