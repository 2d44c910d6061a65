/*
 * Lets the user edit the printer and style table of each plot configuration, mark exactly one as
 * current, and save the list. Each list row keeps its PlotConfig in Tag, so edits go straight into
 * the objects in m_Configs, and nothing is written out until Save. A selection change copies the
 * config into the two boxes, and a text change copies both boxes back into the config and its row.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MelleRia.Cad.Common
{
    /// <summary>
    /// 打印配置：编辑各配置的打印机和打印样式，选定打印时使用的一个（active 为“是”），保存回配置文件
    /// </summary>
    public partial class PrintOperate : Form
    {
        private List<PlotConfig> m_Configs;
        /// <summary>
        /// True while the selection handler fills the text boxes, so that tb_TextChanged ignores
        /// the changes this causes.
        /// </summary>
        private bool m_Showing = false;

        public PrintOperate()
        {
            InitializeComponent();
        }

        public void ShowDlg()
        {
            ShowDialog();
        }

        private void PrintOperate_Load(object sender, EventArgs e)
        {
            m_Configs = Configs.GetPlotConfig();
            foreach (PlotConfig config in m_Configs)
            {
                ListViewItem item = new ListViewItem(config.printer);
                item.SubItems.Add(config.styleTable);
                item.SubItems.Add(config.active);
                item.Tag = config;
                lv_Configs.Items.Add(item);
            }
            // Selecting the first row fires SelectedIndexChanged, which fills the text boxes. An
            // empty list leaves them blank.
            if (lv_Configs.Items.Count > 0)
                lv_Configs.Items[0].Selected = true;
        }

        private PlotConfig Selected
        {
            // Null when no row is selected. MultiSelect is off, so at most one row can be
            // selected.
            get { return lv_Configs.SelectedItems.Count > 0 ? lv_Configs.SelectedItems[0].Tag as PlotConfig : null; }
        }

        private void lv_Configs_SelectedIndexChanged(object sender, EventArgs e)
        {
            PlotConfig config = Selected;
            if (config == null)
                return;
            // Setting tb_Printer fires tb_TextChanged before tb_StyleTable is updated. Without the
            // flag, the newly selected config would take the previous row's style table.
            m_Showing = true;
            tb_Printer.Text = config.printer;
            tb_StyleTable.Text = config.styleTable;
            m_Showing = false;
        }

        private void tb_TextChanged(object sender, EventArgs e)
        {
            PlotConfig config = Selected;
            if (config == null || m_Showing)
                return;
            config.printer = tb_Printer.Text;
            config.styleTable = tb_StyleTable.Text;
            lv_Configs.SelectedItems[0].Text = config.printer;
            lv_Configs.SelectedItems[0].SubItems[1].Text = config.styleTable;
        }

        private void bt_Active_Click(object sender, EventArgs e)
        {
            PlotConfig selected = Selected;
            if (selected == null)
                return;
            foreach (ListViewItem item in lv_Configs.Items)
            {
                PlotConfig config = item.Tag as PlotConfig;
                // Exactly one config ends up as "是" and every other one as "否".
                config.active = config == selected ? "是" : "否";
                item.SubItems[2].Text = config.active;
            }
        }

        private void bt_Ok_Click(object sender, EventArgs e)
        {
            // Writes the edited in-memory list. The button's DialogResult of OK then closes the
            // dialog.
            Configs.SavePlotConfig(m_Configs);
        }
    }
}
