namespace MelleRia.Cad.ResourceDialog
{
    partial class PrjExploreWindow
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

        #region 组件设计器生成的代码

        private void InitializeComponent()
        {
            this.DesignWorkFileList = new System.Windows.Forms.ListView();
            this.PersonWorkFileList = new System.Windows.Forms.ListView();
            this.SuspendLayout();
            // 
            // DesignWorkFileList
            // 
            this.DesignWorkFileList.CheckBoxes = true;
            this.DesignWorkFileList.Columns.AddRange(DrawingColumns());
            this.DesignWorkFileList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DesignWorkFileList.FullRowSelect = true;
            this.DesignWorkFileList.HideSelection = false;
            this.DesignWorkFileList.Name = "DesignWorkFileList";
            this.DesignWorkFileList.View = System.Windows.Forms.View.Details;
            // 
            // PersonWorkFileList
            // 
            this.PersonWorkFileList.CheckBoxes = true;
            this.PersonWorkFileList.Columns.AddRange(DrawingColumns());
            this.PersonWorkFileList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PersonWorkFileList.FullRowSelect = true;
            this.PersonWorkFileList.HideSelection = false;
            this.PersonWorkFileList.Name = "PersonWorkFileList";
            this.PersonWorkFileList.View = System.Windows.Forms.View.Details;
            // 
            // PrjExploreWindow
            // 
            this.Name = "PrjExploreWindow";
            this.Size = new System.Drawing.Size(400, 700);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// 图纸列表的列：选择、状态、文件名、设计人、版本、大小、更新日期、创建人、创建日期
        /// </summary>
        private static System.Windows.Forms.ColumnHeader[] DrawingColumns()
        {
            string[] titles = { "", "状态", "文件名", "设计人", "版本", "大小", "更新日期", "创建人", "创建日期" };
            int[] widths = { 40, 40, 160, 60, 40, 60, 80, 60, 80 };
            System.Windows.Forms.ColumnHeader[] columns = new System.Windows.Forms.ColumnHeader[titles.Length];
            for (int i = 0; i < titles.Length; i++)
            {
                columns[i] = new System.Windows.Forms.ColumnHeader();
                columns[i].Text = titles[i];
                columns[i].Width = widths[i];
            }
            return columns;
        }

        #endregion

        public System.Windows.Forms.ListView DesignWorkFileList;
        public System.Windows.Forms.ListView PersonWorkFileList;
    }
}
