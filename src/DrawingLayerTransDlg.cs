/*
 * Lists each item of m_SelObjInfoList as one grid row, so that list must be assigned before the
 * form loads. Clicking a cell in column 4 opens a LayerManagerDlg with its editing buttons
 * disabled. Selections in its tree and grid record a major, a rule and a layer into three shared
 * fields. When that picker returns OK and all three fields are non-empty, they are written into
 * columns 5–7 of the clicked row and into the list item with the same index.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MelleRia.Cad.Common;

namespace MelleRia.Cad.PlugIn
{
    public partial class DrawingLayerTransDlg : Form
    {
        /// <summary>
        /// Edits are written back by row index, so grid row i pairs with list item i because Load
        /// adds the rows in list order.
        /// </summary>
        public List<SelObjInfo> m_SelObjInfoList;

        public DrawingLayerTransDlg()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Cells are added in the designer's column order; the click handler relies on that order
        /// when it addresses columns 4–7 by number. Each row's Tag holds its item.
        /// </summary>
        private void DrawingLayerTransDlg_Load(object sender, EventArgs e)
        {
            foreach (SelObjInfo item in m_SelObjInfoList)
            {
                DataGridViewRow rowTemp = new DataGridViewRow();
                rowTemp.Tag = item;

                //颜色随层
                DataGridViewCheckBoxCell cell = new DataGridViewCheckBoxCell();
                cell.Value = item.isLayerBy;
                rowTemp.Cells.Add(cell);

                //图元类型
                DataGridViewTextBoxCell cellType = new DataGridViewTextBoxCell();
                cellType.Value = item.strType;
                rowTemp.Cells.Add(cellType);

                //专业
                DataGridViewTextBoxCell cellMajor = new DataGridViewTextBoxCell();
                cellMajor.Value = item.strMajor;
                rowTemp.Cells.Add(cellMajor);

                //规则
                DataGridViewTextBoxCell cellRule = new DataGridViewTextBoxCell();
                cellRule.Value = item.strRule;
                rowTemp.Cells.Add(cellRule);

                //原图层名
                DataGridViewTextBoxCell cellLayer = new DataGridViewTextBoxCell();
                cellLayer.Value = item.strLayer;
                rowTemp.Cells.Add(cellLayer);

                //新专业
                DataGridViewTextBoxCell cellNewMajor = new DataGridViewTextBoxCell();
                cellNewMajor.Value = item.strNewMajor;
                rowTemp.Cells.Add(cellNewMajor);

                //新规则
                DataGridViewTextBoxCell cellNewRule = new DataGridViewTextBoxCell();
                cellNewRule.Value = item.strNewRule;
                rowTemp.Cells.Add(cellNewRule);

                //新图层名
                DataGridViewTextBoxCell cellNewLayer = new DataGridViewTextBoxCell();
                cellNewLayer.Value = item.strNewLayer;
                rowTemp.Cells.Add(cellNewLayer);

                DGV_SelObjInfoListView.Rows.Add(rowTemp);
            }
        }

        /// <summary>
        /// Right clicks, the header row (RowIndex -1) and the row-header column (ColumnIndex -1)
        /// are ignored. Only the original layer name column (4) opens a picker, and a new picker
        /// with freshly attached handlers is built on every click.
        /// </summary>
        private void DGV_SelObjInfoListView_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right && (e.RowIndex != -1))
            {
                if (e.ColumnIndex == -1)
                {
                    return;
                }

                int nCol = e.ColumnIndex;
                if (nCol == 4)
                {
                    m_layerManager = new ResourceDialog.LayerManagerDlg();
                    m_layerManager.Load += new EventHandler(m_layerManager_Load);
                    m_layerManager.MajorTree.AfterSelect += new TreeViewEventHandler(MajorTree_AfterSelect);
                    m_layerManager.Savebt.Click += new EventHandler(Savebt_Click);
                    m_layerManager.LayerGridView.CellMouseDown += new DataGridViewCellMouseEventHandler(LayerGridView_CellMouseDown);                    
                    DialogResult result = m_layerManager.ShowDialog();
                    
                    // Only Savebt_Click sets OK, so cancelling or closing the picker leaves the
                    // row unchanged. The three fields keep their values from earlier picks, so
                    // confirming without a new selection applies the last pick. Before any rule
                    // node has been chosen, the major is still empty and nothing is applied.
                    if (result == DialogResult.OK && !String.IsNullOrEmpty(m_SelMajor) && !string.IsNullOrEmpty(m_SelRule) && !string.IsNullOrEmpty(m_SelLayer))
                    {
                        DGV_SelObjInfoListView[5, e.RowIndex].Value = m_SelMajor;
                        DGV_SelObjInfoListView[6, e.RowIndex].Value = m_SelRule;
                        DGV_SelObjInfoListView[7, e.RowIndex].Value = m_SelLayer;

                        m_SelObjInfoList[e.RowIndex].strNewMajor = m_SelMajor;
                        m_SelObjInfoList[e.RowIndex].strNewRule = m_SelRule;
                        m_SelObjInfoList[e.RowIndex].strNewLayer = m_SelLayer;
                    }
                }        
            }
        }

        /// <summary>
        /// These fields are filled by the picker's handlers and read after ShowDialog returns.
        /// </summary>
        private string m_SelMajor = string.Empty;
        private string m_SelRule = string.Empty;
        private string m_SelLayer = string.Empty;

        /// <summary>
        /// Button.OnClick applies bt_OK's designer result (Cancel) before raising Click, so setting
        /// OK here overrides it.
        /// </summary>
        private void bt_OK_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// 选择需要转换的图层
        /// </summary>
        private ResourceDialog.LayerManagerDlg m_layerManager = null;
        /// <summary>
        /// 界面加载完毕以后执行的代码
        /// </summary>
        public void m_layerManager_Load(object sender, EventArgs e)
        {
            // Fills the picker's tree from the LayerTableXmlManager singleton, then disables the
            // add, delete, import and export buttons. Savebt is relabelled to act as the confirm
            // button. Any error is shown in a message box.
            try
            {
                //更新图层界面
                //初始化树形控件
                m_layerManager.BuildTreeNode(LayerTableXmlManager.GetInstance().m_LayerMajorInfo);


                //设置界面上按钮属性
                m_layerManager.AddMajorBt.Enabled = false;
                m_layerManager.AddRuleBt.Enabled = false;
                m_layerManager.DeleteMajorOrRuleBt.Enabled = false;
                m_layerManager.AddLayerBt.Enabled = false;
                m_layerManager.DeleteLayerBt.Enabled = false;
                m_layerManager.ImportLayerBt.Enabled = false;
                m_layerManager.ExportBt.Enabled = false;
                m_layerManager.Savebt.Text = "确定";
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 选择需要转换的图层，树形图
        /// </summary>
        public void MajorTree_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            // A node at level 2 is a rule whose parent is a major. Only such a node fills the
            // layer list and sets m_SelRule and m_SelMajor. Any other level shows an empty grid
            // and leaves the fields unchanged.
            try
            {
                TreeNode treenode = m_layerManager.MajorTree.SelectedNode;
                //把属于选中的专业的规则读出来
                List<LayerInfo> listLayInfo = new List<LayerInfo>();
                if (treenode.Level == 2)
                {
                    // Each rule node's Tag is read as a LayerRuleInfo, and its listLayerInfo
                    // supplies the rows shown in the grid.
                    LayerRuleInfo layRuleInfo = treenode.Tag as LayerRuleInfo;
                    foreach (var log in layRuleInfo.listLayerInfo)
                    {
                        listLayInfo.Add(log as LayerInfo);
                    }

                    m_SelRule = treenode.Text;
                    m_SelMajor = treenode.Parent.Text;
                }

                //根据选中显示图层信息
                m_layerManager.UpdataGridView(listLayInfo);

                // The first grid row's column 0 becomes the default layer. If the grid is empty,
                // the loop body never runs and m_SelLayer keeps its previous value.
                if (treenode.Level == 2)
                {
                    foreach (var item in m_layerManager.LayerGridView.Rows)
                    {
                        DataGridViewRow log = item as DataGridViewRow;
                        m_SelLayer = log.Cells[0].Value as string;
                        break;
                    }
                }
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 选择需要转换的图层，更新图层领域图层
        /// </summary>
        public void LayerGridView_CellMouseDown(object sender, System.Windows.Forms.DataGridViewCellMouseEventArgs e)
        {
            // A non-right click on any data cell takes the layer name from column 0 of that row,
            // whichever column was clicked. Errors go to the ZwCAD alert dialog.
            try
            {
                //非鼠标右键被点击
                if (e.Button != System.Windows.Forms.MouseButtons.Right && (e.RowIndex != -1))
                {
                    if (e.ColumnIndex == -1)
                    {
                        return;
                    }
                    //根据选中内容调整领域图层界面根据选中内容
                    m_SelLayer = m_layerManager.LayerGridView[0, e.RowIndex].Value as string;
                }
            }
            catch (System.Exception ex)
            {
                ZwSoft.ZwCAD.ApplicationServices.Application.ShowAlertDialog(ex.Message);
            }
        }

        /// <summary>
        /// This is the only path that returns OK from the picker, which the caller requires before
        /// applying the selection.
        /// </summary>
        public void Savebt_Click(object sender, System.EventArgs e)
        {
            m_layerManager.DialogResult = System.Windows.Forms.DialogResult.OK;
            m_layerManager.Close();
        }
    }
}
