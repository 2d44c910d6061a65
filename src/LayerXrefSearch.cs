/*
 * Runs a modal dialog that lists the layers of attached external references and lets the user
 * filter them by name and edit visibility, freeze, lock, colour, linetype, lineweight and plot
 * settings in a grid. LayerXrefSearchCmd loads the layer list once into m_LayerInfos, attaches
 * three handlers and blocks on ShowDialog; the handlers then share that list and the dialog. A
 * cell click changes only the grid, the apply button writes grid rows to the drawing and merges
 * them into the list, and the search box rebuilds the grid from the list. A regeneration is queued
 * after closing only if the last apply succeeded.
 */
using MelleRia.Cad.Common;
using MelleRia.Cad.ResourceDialog;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Windows;
using Application = ZwSoft.ZwCAD.ApplicationServices.Application;

namespace MelleRia.Cad.PlugIn
{
    class LayerXrefSearch
    {
        private LayerBatchOperationDlg m_layerBatchOperationDlg = null;
        /// <summary>
        /// Full layer list loaded when the command starts; searches filter from it rather than from
        /// the grid, so rows hidden by one search come back with the next, and applied edits are
        /// merged into it by layer name.
        /// </summary>
        private List<LayerInfo> m_LayerInfos;
        /// <summary>
        /// Set only by a successful apply and reset at each command start; decides whether the
        /// drawing is regenerated after the dialog closes.
        /// </summary>
        private Boolean m_IsUpdate;
        public void LayerXrefSearchCmd()
        {
            m_IsUpdate = false;
            m_LayerInfos = new List<LayerInfo>();
            // A new dialog and list are built on every run, so rows and handlers from an earlier
            // run do not carry over.
            m_layerBatchOperationDlg = new LayerBatchOperationDlg();
            // Handlers must be attached before ShowDialog, which blocks until the dialog closes.
            m_layerBatchOperationDlg.bt_button.Click += new EventHandler(this.bt_button_Click);
            m_layerBatchOperationDlg.bt_textSearch.TextChanged += new EventHandler(this.bt_textSearch_TextChanged);
            m_layerBatchOperationDlg.bt_dataGridView.CellMouseDown += new DataGridViewCellMouseEventHandler(LayerGridView_CellMouseDown);
            List<LayerInfo> layerInfos = new List<LayerInfo>();
            // GetXrefLayerInfo fills the list passed by reference; its entries are copied into
            // m_LayerInfos, which every search reads from.
            ArxLayer.GetXrefLayerInfo(ref layerInfos);
            m_LayerInfos.AddRange(layerInfos);
            m_layerBatchOperationDlg.ShowDialog();

            // Runs only after the modal dialog has closed.
            if (NeedUpdate())
            {
                Document doc = Application.DocumentManager.MdiActiveDocument;
                String strCommand = "REGEN ";
                // The queued string runs REGEN and then sets NOMUTT back to the value read here,
                // while NOMUTT is forced to 1 now so the regeneration messages are muted; e.g.
                // with NOMUTT at 0 the string becomes "REGEN _NOMUTT 0 ".
                object nomutt = Application.GetSystemVariable("NOMUTT");
                strCommand += "_NOMUTT " + nomutt.ToString() + " ";
                Application.SetSystemVariable("NOMUTT", 1);
                // The command is queued rather than run at once, with the document activated and
                // no echo; the spaces in the string act as Enter.
                doc.SendStringToExecute(strCommand, true, false, false);
            }
        }

        public void bt_button_Click(Object sender, EventArgs e)
        {
            try
            {
                // The grid rows are written back. The matching entries of the full list are then
                // replaced, so a later search or "all" still lists every layer with its edits.
                List<LayerInfo> rowInfos = new List<LayerInfo>();
                // Every row currently in the grid is read back, which after a search is only the
                // matching layers.
                foreach (DataGridViewRow row in m_layerBatchOperationDlg.bt_dataGridView.Rows)
                {
                    LayerInfo layerInfo = m_layerBatchOperationDlg.Row2Layer(row);
                    rowInfos.Add(layerInfo);
                }
                // The drawing is written before the list is touched, so if writing throws the list
                // keeps its old entries.
                ArxLayer.SetXrefLayerInfoToDwg(rowInfos);
                foreach (LayerInfo rowInfo in rowInfos)
                {
                    // Rows are matched to the full list by full layer name; a row with no match is
                    // written to the drawing but not kept in the list.
                    int index = m_LayerInfos.FindIndex(x => x.strLayerName == rowInfo.strLayerName);
                    if (index >= 0)
                        m_LayerInfos[index] = rowInfo;
                }
                m_IsUpdate = true;
            }
            catch (System.Exception ex)
            {
                // Any failure clears the flag, even if an earlier apply in the same dialog session
                // succeeded, so then no regeneration is queued.
                m_IsUpdate = false;
                MessageBox.Show(ex.Message);
            }
        }

        public void bt_textSearch_TextChanged(Object sender, EventArgs e)
        {
            String content = m_layerBatchOperationDlg.bt_textSearch.Text;
            // An empty box leaves the grid as it is, so clearing the text does not list every
            // layer; typing all does that.
            if (String.IsNullOrEmpty(content))
            {
                return;
            }
            //清除所有
            m_layerBatchOperationDlg.bt_dataGridView.Rows.Clear();
            m_layerBatchOperationDlg.bt_dataGridView.Update();
            // An exact, case-sensitive match on all lists the whole stored list, including edits
            // merged by apply.
            if(String.Compare(content,"all")==0)
            {
                
                foreach (LayerInfo layer in m_LayerInfos)
                {
                    DataGridViewRow row = new DataGridViewRow();
                    m_layerBatchOperationDlg.Layer2RowRuLayer(layer, ref row);
                    m_layerBatchOperationDlg.bt_dataGridView.Rows.Add(row);
                }
                return;
            }
           
            foreach (LayerInfo info in m_LayerInfos)
            {
                // Only the part after the last | is matched; e.g. "SITE|WALL" is checked as
                // "WALL", so typing "WAL" lists it but "SITE" does not. A name without | is
                // checked whole, since LastIndexOf gives -1 and the start becomes 0.
                string curLayerName = info.strLayerName.Substring(info.strLayerName.LastIndexOf("|") + 1); ;
                // IndexOf with a string is case-sensitive, so "wall" does not match "WALL".
                if (curLayerName.IndexOf(content) == -1)
                {
                    continue;
                }
                DataGridViewRow row = new DataGridViewRow();
                m_layerBatchOperationDlg.Layer2RowRuLayer(info, ref row);
                m_layerBatchOperationDlg.bt_dataGridView.Rows.Add(row);
            }

        }

        public void LayerGridView_CellMouseDown(Object sender, DataGridViewCellMouseEventArgs e)
        {
            try
            {
                // Continues only for a button other than the right one on a data row; right clicks
                // and header-row clicks (RowIndex -1) return.
                if(!(e.Button != MouseButtons.Right && e.RowIndex != -1))
                    return ;
                // The row-header column and columns 0, 7 and 9 do nothing on click; column 7 is
                // written only as a side effect of picking a colour.
                if (e.ColumnIndex == -1 || e.ColumnIndex==0 || e.ColumnIndex==7 || e.ColumnIndex == 9)
                {
                    return;
                }

                // The row as displayed is converted to a LayerInfo so the toggle cases can read
                // the current flag before flipping it.
                LayerInfo layerInfo=m_layerBatchOperationDlg.Row2Layer(m_layerBatchOperationDlg.bt_dataGridView.Rows[e.RowIndex]);
                int colIndex = e.ColumnIndex;
            
                switch (colIndex)  
                {       
                    // Cases 1, 2, 3 and 8 each flip one flag: the image shows the new state and
                    // the cell Tag holds the flipped value; e.g. a layer that is off gets image 2
                    // and Tag false.
                    case 1:
                        if (layerInfo.IsOff)                    
                            m_layerBatchOperationDlg.bt_dataGridView[colIndex, e.RowIndex].Value = m_layerBatchOperationDlg.Images.Images[2];                    
                        else                        
                            m_layerBatchOperationDlg.bt_dataGridView[colIndex, e.RowIndex].Value = m_layerBatchOperationDlg.Images.Images[3];

                        m_layerBatchOperationDlg.bt_dataGridView[colIndex, e.RowIndex].Tag = !layerInfo.IsOff;
                        break;
                    case 2:
                        if (layerInfo.IsFrozen)
                            m_layerBatchOperationDlg.bt_dataGridView[colIndex, e.RowIndex].Value = m_layerBatchOperationDlg.Images.Images[4];
                        else
                            m_layerBatchOperationDlg.bt_dataGridView[colIndex, e.RowIndex].Value = m_layerBatchOperationDlg.Images.Images[5];
                        m_layerBatchOperationDlg.bt_dataGridView[colIndex, e.RowIndex].Tag = !layerInfo.IsFrozen;
                        break;
                    case 3:
                        // Images 6 and 7 are chosen the same way for the lock state.
                        if (layerInfo.IsLocked)
                            m_layerBatchOperationDlg.bt_dataGridView[colIndex, e.RowIndex].Value = m_layerBatchOperationDlg.Images.Images[6];
                        else
                            m_layerBatchOperationDlg.bt_dataGridView[colIndex, e.RowIndex].Value = m_layerBatchOperationDlg.Images.Images[7];

                        m_layerBatchOperationDlg.bt_dataGridView[colIndex, e.RowIndex].Tag = !layerInfo.IsLocked;

                        break;
                    case 4:
                        ZwSoft.ZwCAD.Windows.ColorDialog colorDialog = new ZwSoft.ZwCAD.Windows.ColorDialog();
                        // Nothing changes if the colour dialog is cancelled.
                        if (colorDialog.ShowDialog() == DialogResult.OK)
                        {
                            ZwSoft.ZwCAD.Colors.Color color = colorDialog.Color;
                            // The cell shows a 100 by 20 swatch filled with the picked colour, its
                            // Tag keeps the ARGB value as a decimal string, and column 7 gets
                            // Color_ followed by the colour index.
                            System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(100, 20);
                            System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bmp);
                            System.Drawing.SolidBrush solidBrush = new System.Drawing.SolidBrush(color.ColorValue);
                            g.FillRectangle(solidBrush, new System.Drawing.Rectangle(0, 0, 100, 20));
                            m_layerBatchOperationDlg.bt_dataGridView[e.ColumnIndex, e.RowIndex].Value = bmp;
                            m_layerBatchOperationDlg.bt_dataGridView[e.ColumnIndex, e.RowIndex].Tag = color.ColorValue.ToArgb().ToString();
                            m_layerBatchOperationDlg.bt_dataGridView[7, e.RowIndex].Value = "Color_" + color.ColorIndex.ToString();
                        }
                        break;
                    case 5:
                        Document doc = Application.DocumentManager.MdiActiveDocument;
                        // The linetype picker opens only when there is an active document; the
                        // cell then gets the name looked up for the chosen linetype.
                        if (doc != null)
                        {
                            LinetypeDialog dialog = new LinetypeDialog();
                            if (dialog.ShowDialog() == DialogResult.OK)
                            {
                                m_layerBatchOperationDlg.bt_dataGridView[e.ColumnIndex, e.RowIndex].Value = ToolFun.GetLineTypeName(dialog.Linetype, null);
                            }
                        }

                        break;
                    case 6:
                        LineWeightDialog lineWeightDialog = new LineWeightDialog();
                        if (lineWeightDialog.ShowDialog() == DialogResult.OK)
                        {
                            int currentLineWeight = (int)lineWeightDialog.LineWeight;
                            // The ByLayer, ByBlock and default lineweights get fixed text labels;
                            // any other value is in hundredths of a millimetre, e.g. 25 shows as
                            // 0.25 mm.
                            switch (currentLineWeight)
                            {
                                case (int)LineWeight.ByLayer://-2:
                                    m_layerBatchOperationDlg.bt_dataGridView[e.ColumnIndex, e.RowIndex].Value = "随层";
                                    break;
                                case (int)(LineWeight.ByBlock)://-1:
                                    m_layerBatchOperationDlg.bt_dataGridView[e.ColumnIndex, e.RowIndex].Value = "随块";
                                    break;
                                case (int)(LineWeight.ByLineWeightDefault)://-3:
                                    m_layerBatchOperationDlg.bt_dataGridView[e.ColumnIndex, e.RowIndex].Value = "默认";
                                    break;
                                default:
                                    double dis = currentLineWeight / 100.0;
                                    m_layerBatchOperationDlg.bt_dataGridView[e.ColumnIndex, e.RowIndex].Value = dis.ToString() + " mm";
                                    break;
                            }
                        }
                        break;
					
					case 8:                      
                        // The plot toggle shows image 9 for a plottable layer and image 8
                        // otherwise.
                        if (layerInfo.IsPlottable)
                        {
                            m_layerBatchOperationDlg.bt_dataGridView[colIndex, e.RowIndex].Value = m_layerBatchOperationDlg.Images.Images[9];
                        }
                        else
                        {
                            m_layerBatchOperationDlg.bt_dataGridView[colIndex, e.RowIndex].Value = m_layerBatchOperationDlg.Images.Images[8];
                        }
                        m_layerBatchOperationDlg.bt_dataGridView[colIndex, e.RowIndex].Tag = !layerInfo.IsPlottable;       
                        break;
					
                    default:
                        break;
                }

            }
            catch (System.Exception ex)
            {
                // Errors from any case are shown in the CAD alert box instead of leaving the grid
                // event.
                Application.ShowAlertDialog(ex.Message);
            }
        }
        /// <summary>
        /// Read after ShowDialog returns to decide on the regeneration.
        /// </summary>
        public Boolean NeedUpdate()
        {
            return m_IsUpdate;
        }
    }
}
