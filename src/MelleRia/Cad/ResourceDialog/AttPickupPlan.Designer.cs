namespace MelleRia.Cad.ResourceDialog
{
    partial class AttPickupPlan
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
            this.lv_Templates = new System.Windows.Forms.ListView();
            this.label2 = new System.Windows.Forms.Label();
            this.lv_TemplateAtt = new System.Windows.Forms.ListView();
            this.bt_PostionSimulation = new System.Windows.Forms.Button();
            this.bt_Synchronization = new System.Windows.Forms.Button();
            this.contextMenuStrip_Template = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mi_Add = new System.Windows.Forms.ToolStripMenuItem();
            this.mi_SaveAs = new System.Windows.Forms.ToolStripMenuItem();
            this.mi_Del = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip_Att = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mi_AddAtt = new System.Windows.Forms.ToolStripMenuItem();
            this.mi_ModefiyAtt = new System.Windows.Forms.ToolStripMenuItem();
            this.mi_DelAtt = new System.Windows.Forms.ToolStripMenuItem();
            this.timer_Synchronization = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 12);
            this.label1.Text = "方案";
            this.label1.Name = "label1";
            this.label1.TabIndex = 0;
            // 
            // lv_Templates
            // 
            this.lv_Templates.FullRowSelect = true;
            this.lv_Templates.HideSelection = false;
            this.lv_Templates.Location = new System.Drawing.Point(12, 30);
            this.lv_Templates.Size = new System.Drawing.Size(220, 326);
            this.lv_Templates.View = System.Windows.Forms.View.Details;
            this.lv_Templates.Columns.Add("名称", 120);
            this.lv_Templates.Columns.Add("设计人", 80);
            this.lv_Templates.CheckBoxes = true;
            this.lv_Templates.MultiSelect = false;
            this.lv_Templates.ContextMenuStrip = this.contextMenuStrip_Template;
            this.lv_Templates.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.lv_Templates_ItemChecked);
            this.lv_Templates.Name = "lv_Templates";
            this.lv_Templates.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(244, 12);
            this.label2.Text = "属性";
            this.label2.Name = "label2";
            this.label2.TabIndex = 2;
            // 
            // lv_TemplateAtt
            // 
            this.lv_TemplateAtt.FullRowSelect = true;
            this.lv_TemplateAtt.HideSelection = false;
            this.lv_TemplateAtt.Location = new System.Drawing.Point(244, 30);
            this.lv_TemplateAtt.Size = new System.Drawing.Size(344, 326);
            this.lv_TemplateAtt.View = System.Windows.Forms.View.Details;
            this.lv_TemplateAtt.Columns.Add("名称", 110);
            this.lv_TemplateAtt.Columns.Add("位置", 110);
            this.lv_TemplateAtt.Columns.Add("宽", 55);
            this.lv_TemplateAtt.Columns.Add("高", 55);
            this.lv_TemplateAtt.MultiSelect = false;
            this.lv_TemplateAtt.ContextMenuStrip = this.contextMenuStrip_Att;
            this.lv_TemplateAtt.Name = "lv_TemplateAtt";
            this.lv_TemplateAtt.TabIndex = 3;
            // 
            // bt_PostionSimulation
            // 
            this.bt_PostionSimulation.Location = new System.Drawing.Point(406, 364);
            this.bt_PostionSimulation.Size = new System.Drawing.Size(90, 25);
            this.bt_PostionSimulation.Text = "位置模拟";
            this.bt_PostionSimulation.UseVisualStyleBackColor = true;
            this.bt_PostionSimulation.Name = "bt_PostionSimulation";
            this.bt_PostionSimulation.TabIndex = 4;
            // 
            // bt_Synchronization
            // 
            this.bt_Synchronization.Location = new System.Drawing.Point(498, 364);
            this.bt_Synchronization.Size = new System.Drawing.Size(90, 25);
            this.bt_Synchronization.Text = "同步保存";
            this.bt_Synchronization.UseVisualStyleBackColor = true;
            this.bt_Synchronization.Name = "bt_Synchronization";
            this.bt_Synchronization.TabIndex = 5;
            // 
            // contextMenuStrip_Template
            // 
            this.contextMenuStrip_Template.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.mi_Add, this.mi_SaveAs, this.mi_Del });
            this.contextMenuStrip_Template.Name = "contextMenuStrip_Template";
            // 
            // mi_Add
            // 
            this.mi_Add.Text = "新建";
            this.mi_Add.Name = "mi_Add";
            // 
            // mi_SaveAs
            // 
            this.mi_SaveAs.Text = "另存为";
            this.mi_SaveAs.Name = "mi_SaveAs";
            // 
            // mi_Del
            // 
            this.mi_Del.Text = "删除";
            this.mi_Del.Name = "mi_Del";
            // 
            // contextMenuStrip_Att
            // 
            this.contextMenuStrip_Att.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.mi_AddAtt, this.mi_ModefiyAtt, this.mi_DelAtt });
            this.contextMenuStrip_Att.Name = "contextMenuStrip_Att";
            // 
            // mi_AddAtt
            // 
            this.mi_AddAtt.Text = "添加属性";
            this.mi_AddAtt.Name = "mi_AddAtt";
            // 
            // mi_ModefiyAtt
            // 
            this.mi_ModefiyAtt.Text = "修改属性";
            this.mi_ModefiyAtt.Name = "mi_ModefiyAtt";
            // 
            // mi_DelAtt
            // 
            this.mi_DelAtt.Text = "删除属性";
            this.mi_DelAtt.Name = "mi_DelAtt";
            // 
            // AttPickupPlan
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(600, 400);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lv_Templates);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.lv_TemplateAtt);
            this.Controls.Add(this.bt_PostionSimulation);
            this.Controls.Add(this.bt_Synchronization);
            this.bt_Synchronization.Enabled = false;
            this.timer_Synchronization.Interval = 1000;
            this.Load += new System.EventHandler(this.AttPickupPlan_Load);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AttPickupPlan";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "属性拾取方案";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label1;
        public System.Windows.Forms.ListView lv_Templates;
        private System.Windows.Forms.Label label2;
        public System.Windows.Forms.ListView lv_TemplateAtt;
        public System.Windows.Forms.Button bt_PostionSimulation;
        public System.Windows.Forms.Button bt_Synchronization;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip_Template;
        public System.Windows.Forms.ToolStripMenuItem mi_Add;
        public System.Windows.Forms.ToolStripMenuItem mi_SaveAs;
        public System.Windows.Forms.ToolStripMenuItem mi_Del;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip_Att;
        public System.Windows.Forms.ToolStripMenuItem mi_AddAtt;
        public System.Windows.Forms.ToolStripMenuItem mi_ModefiyAtt;
        public System.Windows.Forms.ToolStripMenuItem mi_DelAtt;
        public System.Windows.Forms.Timer timer_Synchronization;
    }
}
