/*
 * Lists split drawings in a grid with one checkbox per row, and on OK narrows SpResults and
 * SpResultsHandles to the checked rows. The caller fills both parallel lists before showing the
 * dialog and reads them back after OK.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MelleRia.Common.Base.DTO;

namespace MelleRia.Cad.ResourceDialog
{
    /// <summary>
    /// 拆分图纸：列出拆出的图纸（SpResults，与 SpResultsHandles 一一对应），确定时只留下勾选的
    /// </summary>
    public partial class SplitDrawing : Form
    {
        /// <summary>
        /// Index i pairs with index i in SpResultsHandles and with grid row i. On OK both lists are
        /// replaced by new filtered lists.
        /// </summary>
        public List<SplitDrawingInfo> SpResults = new List<SplitDrawingInfo>();
        public List<long> SpResultsHandles = new List<long>();

        public SplitDrawing()
        {
            InitializeComponent();
        }

        private void SplitDrawing_Load(object sender, EventArgs e)
        {
            dgv_Results.Rows.Clear();
            foreach (SplitDrawingInfo info in SpResults)
            {
                // Every row starts checked, so pressing OK without changes keeps all entries.
                dgv_Results.Rows.Add(true, info._DrawingCode, info._DrawingName, info._LayoutName, info._DrawingUnit, info._SplitDrawingFileName);
            }
        }

        private void bt_Ok_Click(object sender, EventArgs e)
        {
            // Commits a pending checkbox edit, so a box the user just clicked is read with its new
            // value.
            dgv_Results.EndEdit();
            List<SplitDrawingInfo> results = new List<SplitDrawingInfo>();
            List<long> handles = new List<long>();
            // For example, three rows with the second unchecked give SpResults [0,2] and
            // SpResultsHandles [h0,h2], in their original order.
            for (int i = 0; i < dgv_Results.Rows.Count && i < SpResults.Count; i++)
            {
                if (!Convert.ToBoolean(dgv_Results.Rows[i].Cells[0].Value))
                    continue;
                results.Add(SpResults[i]);
                handles.Add(SpResultsHandles[i]);
            }
            SpResults = results;
            SpResultsHandles = handles;
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
