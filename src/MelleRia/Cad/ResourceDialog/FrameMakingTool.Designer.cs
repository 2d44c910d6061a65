namespace MelleRia.Cad.ResourceDialog
{
    partial class FrameMakingTool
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
            this.bt_CheckDwg = new System.Windows.Forms.Button();
            this.bt_SelNeedObj = new System.Windows.Forms.Button();
            this.bt_Dim = new System.Windows.Forms.Button();
            this.bt_Explod = new System.Windows.Forms.Button();
            this.bt_Scale = new System.Windows.Forms.Button();
            this.bt_ModefiyBlkRec = new System.Windows.Forms.Button();
            this.bt_Purge = new System.Windows.Forms.Button();
            this.bt_Bedit = new System.Windows.Forms.Button();
            this.bt_Stretch = new System.Windows.Forms.Button();
            this.bt_Move = new System.Windows.Forms.Button();
            this.tb_AttName = new System.Windows.Forms.TextBox();
            this.ck_IsHideAtt = new System.Windows.Forms.CheckBox();
            this.tb_FrameName = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.bt_AddAtt = new System.Windows.Forms.Button();
            this.bt_MakingBlock = new System.Windows.Forms.Button();
            this.bt_SaveFile = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // bt_CheckDwg
            // 
            this.bt_CheckDwg.Location = new System.Drawing.Point(12, 12);
            this.bt_CheckDwg.Name = "bt_CheckDwg";
            this.bt_CheckDwg.Size = new System.Drawing.Size(100, 25);
            this.bt_CheckDwg.Text = "检查图纸单位";
            this.bt_CheckDwg.UseVisualStyleBackColor = true;
            // 
            // bt_SelNeedObj
            // 
            this.bt_SelNeedObj.Location = new System.Drawing.Point(124, 12);
            this.bt_SelNeedObj.Name = "bt_SelNeedObj";
            this.bt_SelNeedObj.Size = new System.Drawing.Size(100, 25);
            this.bt_SelNeedObj.Text = "选择图框图元";
            this.bt_SelNeedObj.UseVisualStyleBackColor = true;
            // 
            // bt_Dim
            // 
            this.bt_Dim.Location = new System.Drawing.Point(12, 48);
            this.bt_Dim.Name = "bt_Dim";
            this.bt_Dim.Size = new System.Drawing.Size(78, 25);
            this.bt_Dim.Text = "测量长度";
            this.bt_Dim.UseVisualStyleBackColor = true;
            // 
            // bt_Explod
            // 
            this.bt_Explod.Location = new System.Drawing.Point(96, 48);
            this.bt_Explod.Name = "bt_Explod";
            this.bt_Explod.Size = new System.Drawing.Size(78, 25);
            this.bt_Explod.Text = "分解";
            this.bt_Explod.UseVisualStyleBackColor = true;
            // 
            // bt_Scale
            // 
            this.bt_Scale.Location = new System.Drawing.Point(180, 48);
            this.bt_Scale.Name = "bt_Scale";
            this.bt_Scale.Size = new System.Drawing.Size(78, 25);
            this.bt_Scale.Text = "缩放";
            this.bt_Scale.UseVisualStyleBackColor = true;
            // 
            // bt_ModefiyBlkRec
            // 
            this.bt_ModefiyBlkRec.Location = new System.Drawing.Point(264, 48);
            this.bt_ModefiyBlkRec.Name = "bt_ModefiyBlkRec";
            this.bt_ModefiyBlkRec.Size = new System.Drawing.Size(78, 25);
            this.bt_ModefiyBlkRec.Text = "修改块";
            this.bt_ModefiyBlkRec.UseVisualStyleBackColor = true;
            // 
            // bt_Purge
            // 
            this.bt_Purge.Location = new System.Drawing.Point(12, 79);
            this.bt_Purge.Name = "bt_Purge";
            this.bt_Purge.Size = new System.Drawing.Size(78, 25);
            this.bt_Purge.Text = "清理冗余";
            this.bt_Purge.UseVisualStyleBackColor = true;
            // 
            // bt_Bedit
            // 
            this.bt_Bedit.Location = new System.Drawing.Point(96, 79);
            this.bt_Bedit.Name = "bt_Bedit";
            this.bt_Bedit.Size = new System.Drawing.Size(78, 25);
            this.bt_Bedit.Text = "块编辑";
            this.bt_Bedit.UseVisualStyleBackColor = true;
            // 
            // bt_Stretch
            // 
            this.bt_Stretch.Location = new System.Drawing.Point(180, 79);
            this.bt_Stretch.Name = "bt_Stretch";
            this.bt_Stretch.Size = new System.Drawing.Size(78, 25);
            this.bt_Stretch.Text = "拉伸变形";
            this.bt_Stretch.UseVisualStyleBackColor = true;
            // 
            // bt_Move
            // 
            this.bt_Move.Location = new System.Drawing.Point(264, 79);
            this.bt_Move.Name = "bt_Move";
            this.bt_Move.Size = new System.Drawing.Size(78, 25);
            this.bt_Move.Text = "平移";
            this.bt_Move.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 120);
            this.label1.Name = "label1";
            this.label1.Text = "属性名：";
            // 
            // tb_AttName
            // 
            this.tb_AttName.Location = new System.Drawing.Point(72, 116);
            this.tb_AttName.Name = "tb_AttName";
            this.tb_AttName.Size = new System.Drawing.Size(120, 21);
            // 
            // ck_IsHideAtt
            // 
            this.ck_IsHideAtt.AutoSize = true;
            this.ck_IsHideAtt.Location = new System.Drawing.Point(200, 118);
            this.ck_IsHideAtt.Name = "ck_IsHideAtt";
            this.ck_IsHideAtt.Text = "隐藏";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 156);
            this.label2.Name = "label2";
            this.label2.Text = "图框名：";
            // 
            // tb_FrameName
            // 
            this.tb_FrameName.Location = new System.Drawing.Point(72, 152);
            this.tb_FrameName.Name = "tb_FrameName";
            this.tb_FrameName.Size = new System.Drawing.Size(120, 21);
            // 
            // bt_AddAtt
            // 
            this.bt_AddAtt.Location = new System.Drawing.Point(260, 114);
            this.bt_AddAtt.Name = "bt_AddAtt";
            this.bt_AddAtt.Size = new System.Drawing.Size(78, 25);
            this.bt_AddAtt.Text = "添加属性";
            this.bt_AddAtt.UseVisualStyleBackColor = true;
            // 
            // bt_MakingBlock
            // 
            this.bt_MakingBlock.Location = new System.Drawing.Point(260, 150);
            this.bt_MakingBlock.Name = "bt_MakingBlock";
            this.bt_MakingBlock.Size = new System.Drawing.Size(78, 25);
            this.bt_MakingBlock.Text = "制作图块";
            this.bt_MakingBlock.UseVisualStyleBackColor = true;
            // 
            // bt_SaveFile
            // 
            this.bt_SaveFile.Location = new System.Drawing.Point(260, 186);
            this.bt_SaveFile.Name = "bt_SaveFile";
            this.bt_SaveFile.Size = new System.Drawing.Size(78, 25);
            this.bt_SaveFile.Text = "保存图框";
            this.bt_SaveFile.UseVisualStyleBackColor = true;
            // 
            // FrameMakingTool
            // 
            this.ClientSize = new System.Drawing.Size(352, 222);
            this.Controls.Add(this.bt_CheckDwg);
            this.Controls.Add(this.bt_SelNeedObj);
            this.Controls.Add(this.bt_Dim);
            this.Controls.Add(this.bt_Explod);
            this.Controls.Add(this.bt_Scale);
            this.Controls.Add(this.bt_ModefiyBlkRec);
            this.Controls.Add(this.bt_Purge);
            this.Controls.Add(this.bt_Bedit);
            this.Controls.Add(this.bt_Stretch);
            this.Controls.Add(this.bt_Move);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.tb_AttName);
            this.Controls.Add(this.ck_IsHideAtt);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.tb_FrameName);
            this.Controls.Add(this.bt_AddAtt);
            this.Controls.Add(this.bt_MakingBlock);
            this.Controls.Add(this.bt_SaveFile);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "FrameMakingTool";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "图框制作";
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        public System.Windows.Forms.Button bt_CheckDwg;
        public System.Windows.Forms.Button bt_SelNeedObj;
        public System.Windows.Forms.Button bt_Dim;
        public System.Windows.Forms.Button bt_Explod;
        public System.Windows.Forms.Button bt_Scale;
        public System.Windows.Forms.Button bt_ModefiyBlkRec;
        public System.Windows.Forms.Button bt_Purge;
        public System.Windows.Forms.Button bt_Bedit;
        public System.Windows.Forms.Button bt_Stretch;
        public System.Windows.Forms.Button bt_Move;
        public System.Windows.Forms.Button bt_AddAtt;
        public System.Windows.Forms.Button bt_MakingBlock;
        public System.Windows.Forms.Button bt_SaveFile;
        public System.Windows.Forms.TextBox tb_AttName;
        public System.Windows.Forms.CheckBox ck_IsHideAtt;
        public System.Windows.Forms.TextBox tb_FrameName;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
    }
}
