/*
 * Compares the layers of the active drawing with a standard layer set kept by an XML-backed
 * manager, shows the result in a modal grid dialog, and lets the user add, adjust, delete or merge
 * layers to bring the drawing in line. Control starts at the static entry point, which builds one
 * instance and its dialog; handlers wired in InitDlg then drive everything. Choosing a major fills
 * the rule list, and choosing a rule runs RefreshData, which looks up the standard with
 * GetStandardLayer and sorts layers with GetCompareResult. Grid clicks and the match button send
 * rows to LayerDowith, which dispatches to the add, adjust or delete routine, while another column
 * opens a merge dialog that ends in MergeLayer. Each drawing edit runs in its own transaction on
 * the active document and commits only if it reaches its end, and handlers report exceptions in an
 * alert.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.Runtime;
using ZwSoft.ZwCAD.Colors;
using ZSColor = ZwSoft.ZwCAD.Colors.Color;
using Application = ZwSoft.ZwCAD.ApplicationServices.Application;
using Exception = System.Exception;

using System.Windows.Forms;
using MelleRia.Cad.Common;
using DColor = System.Drawing.Color;
using MelleRia.Cad.ResourceDialog;

namespace MelleRia.Cad.PlugIn
{
    // 标准图层匹配工具类
    public class LayerMatch
    {
        /// <summary>
        /// Shared standard data from the manager's GetInstance: m_LayerMajorInfo holds majors, each
        /// major holds listLayerRuleInfo, and each rule holds the listLayerInfo used as the
        /// standard layer set.
        /// </summary>
        private LayerTableXmlManager xmlLayerMatch = LayerTableXmlManager.GetInstance();

        /// <summary>
        /// Private, so instances come only from GwLayerMatchComd.
        /// </summary>
        private LayerMatch()
        {
        }

         // 图层匹配入口
        public static void GwLayerMatchComd()
        {
            // A fresh instance and dialog are built on each command run, so no grid or combo state
            // survives between runs.
            LayerMatch obj = new LayerMatch();
            obj.InitDlg();
        }

        /// <summary>
        /// 弹出图层匹配窗口
        /// </summary>
        private void InitDlg()
        {
            // The dialog is local; every handler below closes over it, and all state lives in its
            // controls until it is closed.
            LayerMatchDlg m_layerMatchdlg = new LayerMatchDlg();
            // Combo handlers are attached inside Load, after the majors are filled.
            m_layerMatchdlg.Load += (sender, e) => {

                // The SelectedIndex = 0 set here fires before the cbMajor handler below exists, so
                // loading does not fill the rule list; the rule combo stays empty until the user
                // picks a major.
                UpDataMajorCombox(m_layerMatchdlg);
                // A new major rebuilds the rule list. That rebuild selects the blank first entry,
                // which fires the cbRule handler below.
                m_layerMatchdlg.cbMajor.SelectedIndexChanged += (sender1, e1) =>
                {
                    UpDataRuleCombox(m_layerMatchdlg);
                };

                // The rule combo picks the view: a blank rule shows plain drawing layers, any
                // other rule shows the comparison.
                m_layerMatchdlg.cbRule.SelectedIndexChanged += (sender2, e2) =>
                {
                    // 规则置空后不再刷新当前图层，便于识别删除
                    if (string.IsNullOrEmpty(m_layerMatchdlg.cbRule.Text))
                    {
                        // With no rule, only the drawing's own layers are passed and the three
                        // comparison arguments stay null.
                        m_layerMatchdlg.UpdateGridView(
                                  ArxLayer.GetLayerInfoFromDwg(false),
                                  null
                                , null
                                , null
                                );
                    }
                    else
                    {
                        // RefreshData returns without touching the grid if the rule has no
                        // standard layers, so the previous rows stay visible.
                        RefreshData(m_layerMatchdlg);
                    }
                };
            };

            // 添加GridView鼠标左键双击事件
            m_layerMatchdlg.listLayerGridView.CellMouseDoubleClick += (sender, e) =>
           {
           // 屏蔽鼠标右键双击及双击表格表头事件
           if (e.Button == MouseButtons.Right || e.RowIndex < 0)
                   return;

               // Each row carries its data on tags. Cells[0].Tag holds the LayerInfoCategory,
               // row.Tag holds the drawing-side LayerInfo, and HeaderCell.Tag holds the standard
               // LayerInfo that LayerCompare and LayerDowith read for conflicts.
               DataGridViewRow row = m_layerMatchdlg.listLayerGridView.Rows[e.RowIndex];
               // 如果当前点击为冲突一行，弹出图层属性比较窗口
               if(LayerInfoCategory.Conflict == (LayerInfoCategory)row.Cells[0].Tag)
               {
                   // Both sides are fetched with as, so a tag of another type arrives as null.
                   LayerInfo curLayerInfo = row.Tag as LayerInfo;
                   LayerInfo standLayerInfo = row.HeaderCell.Tag as LayerInfo;
                   // The comparison dialog is view-only here; its result is not used and nothing
                   // is refreshed afterwards.
                   LayerCompare dlg = new LayerCompare(curLayerInfo, standLayerInfo);
                   DialogResult dr = Application.ShowModalDialog(Application.MainWindow.Handle, dlg);
               }
           };

            // 添加GridView鼠标左键单击事件
            m_layerMatchdlg.listLayerGridView.CellMouseClick += (sender, e) =>
            {
                // 屏蔽鼠标左键点击表格表头事件
                if (e.Button != MouseButtons.Left
                  || !(e.ColumnIndex == 12 || e.ColumnIndex == 11)
                  || e.ColumnIndex == -1)
                    return;

                // A click on the header row gives RowIndex -1 and is ignored. Only columns 11
                // (merge) and 12 (fix) reach the code below.
                if (e.RowIndex == -1)
                    return;

                // Exceptions from reading cell values, such as a null Value, are caught here and
                // shown as an alert.
                try
                {
                    // Column 11 starts a merge and column 12 applies the standard. One click hits
                    // one column, so at most one branch runs.
                    DataGridViewRow row = m_layerMatchdlg.listLayerGridView.Rows[e.RowIndex];
                    // A cell reading "--" means the row offers no merge. Otherwise the layer name
                    // in Cells[1] becomes the merge source.
                    if (e.ColumnIndex == 11)
                    {
                        // 获取当前冲突图层与标准图层比较的结果
                        if (row.Cells[11].Value.ToString() == "--")
                            return;

                        // The grid is not refreshed after a merge; the source layer still exists,
                        // only its entities move.
                        PelDowith(row.Cells[1].Value.ToString());
                    }

                    // A cell reading "一致" means the row already matches, so there is nothing to
                    // fix.
                    if (e.ColumnIndex == 12)
                    {
                        // 获取当前冲突图层与标准图层比较的结果
                        if (row.Cells[12].Value.ToString() == "一致")
                            return;

                        // The grid is rebuilt right after the fix so the row's category and status
                        // reflect the changed drawing.
                        LayerDowith(row);

                        // 刷新当前界面图层信息
                        RefreshData(m_layerMatchdlg);
                    }
                }
                catch (Exception ex)
                {
                    // The alert shows only the message text, with no method prefix, unlike the
                    // other handlers.
                    Application.ShowAlertDialog(ex.Message);
                }


            };

            // 带入工具匹配界面按钮
            m_layerMatchdlg.btMatch.Click += (sender, e) =>
            {
                // Fixes every row not marked "一致" one by one. Each Extra row can raise its own
                // delete confirmation, and each call uses its own transaction, so earlier fixes
                // stay even if a later one fails.
                foreach(DataGridViewRow row in m_layerMatchdlg.listLayerGridView.Rows)
                {
                    // 获取当前冲突图层与标准图层比较的结果
                    if (row.Cells[12].Value.ToString() == "一致")
                        continue;

                    // Rows keep their tags from the last refresh while the loop runs, because the
                    // grid is rebuilt only once, after all rows.
                    LayerDowith(row);
                }

                // 刷新当前界面图层信息
                RefreshData(m_layerMatchdlg);
            };

            // First fill before the dialog opens: with no major or rule chosen, the grid lists the
            // drawing's layers alone.
            m_layerMatchdlg.UpdateGridView(
                      ArxLayer.GetLayerInfoFromDwg(false),
                      null
                    , null
                    , null
                    );

            // Blocks until the dialog closes; all further work happens inside the handlers wired
            // above.
            DialogResult dlgRes = Application.ShowModalDialog(Application.MainWindow.Handle, m_layerMatchdlg);
        }


        /// <summary>
        /// 刷新当前窗口中的图层信息
        /// </summary>
        private void RefreshData(LayerMatchDlg layerDlg)
        {
            // Any exception while comparing or filling the grid is reported once with the method
            // name as a prefix.
            try
            {
                // 获取当前标准层信息
                LayerRuleInfo ruleData = GetStandardLayer(layerDlg);
                // The empty LayerRuleInfo from GetStandardLayer and a rule name that Find cannot
                // match both end here, as does a rule with no layers.
                if (ruleData == null ||
                    ruleData.listLayerInfo == null ||
                    ruleData.listLayerInfo.Count == 0)
                    return;

                // 获取当前标准数据与图面比较结果
                List<LayerInfo> listNormalLayer = new List<LayerInfo>();
                // Each list is filled by GetCompareResult through ref. A layer lands in exactly
                // one of normal, extra or the dictionary's keys, while absent holds standard
                // layers.
                List<LayerInfo> listExtraLayer = new List<LayerInfo>();
                List<LayerInfo> listAbsentLayer = new List<LayerInfo>();
                // Keys are drawing layers and values are their same-named standard layers;
                // UpdateGridView gets both so conflict rows can carry the standard on the header
                // cell.
                Dictionary<LayerInfo, LayerInfo> dicDifLayer = new Dictionary<LayerInfo, LayerInfo>();
                // Compares by name ignoring case. Example: standard {A, B} against drawing {a, C}
                // gives B absent, C extra, and a normal or in conflict with A depending on
                // LayerInfo.Equals.
                GetCompareResult(ruleData.listLayerInfo, ref listNormalLayer, ref listExtraLayer, ref listAbsentLayer, ref dicDifLayer);

                // 更新当前窗口信息
                layerDlg.UpdateGridView(
                          listNormalLayer
                        , listExtraLayer
                        , listAbsentLayer
                        , dicDifLayer
                        );
            }
            catch (Exception ex)
            {
                Application.ShowAlertDialog("RefreshData 异常：" + ex.Message);
            }
        }

        /// <summary>
        /// 获取当前标准层信息
        /// </summary>
        /// <param name="layerDlg">图层匹配窗口</param>
        /// <returns></returns>
        private LayerRuleInfo GetStandardLayer(LayerMatchDlg layerDlg)
        {
            // The combo Text is used rather than the selected item, so the lookup matches the
            // displayed string exactly.
            string strMajorName = layerDlg.cbMajor.Text;
            string strRuleName = layerDlg.cbRule.Text;
            // 如果专业或者规则选项为为空，按目前设计规则，立即返回，不再进行查询
            if (string.IsNullOrEmpty(strMajorName) 
                || string.IsNullOrEmpty(strRuleName))
                return new LayerRuleInfo();

            // The major and rule names are matched with case-sensitive Equals, unlike the
            // case-insensitive layer-name matching.
            LayerMajorInfo majorData = xmlLayerMatch.m_LayerMajorInfo.Find(c => c.Major.Equals(strMajorName));
            return majorData.listLayerRuleInfo.Find(c => c.RuleName.Equals(strRuleName));
        }

        /// <summary>
        /// 获取图层对比结果
        /// </summary>
        /// <param name="listStandardLayer"></param>
        /// <param name="listNormalLayer"></param>
        /// <param name="listExtraLayer"></param>
        /// <param name="listAbsentLayer"></param>
        /// <param name="dicDifLayer"></param>
        private void GetCompareResult(     List<LayerInfo> listStandardLayer
                                  , ref List<LayerInfo> listNormalLayer
                                  ,ref  List<LayerInfo> listExtraLayer
                                  , ref List<LayerInfo> listAbsentLayer
                                  , ref Dictionary<LayerInfo, LayerInfo> dicDifLayer
            )
        {
            // On an exception the alert is shown, and the caller still gets whatever the lists had
            // collected by then.
            try
            {
                // The drawing's layer list is fetched fresh on each compare, so edits made since
                // the last refresh are seen.
                List<LayerInfo> listCurLayer = ArxLayer.GetLayerInfoFromDwg(false);

                // 图面层为空，返回当前标准图层为缺失图层
                if (listCurLayer.Count == 0)
                {
                    // This points listAbsentLayer at the caller's standard list itself instead of
                    // copying items into the list the caller passed.
                    listAbsentLayer = listStandardLayer;
                    return;
                }

                // 获取当前图面缺失图层（参照标准图层）
                foreach (LayerInfo s_info in listStandardLayer)
                {
                    // Pass one walks the standard list: any standard name missing from the
                    // drawing, compared ignoring case, is absent.
                    LayerInfo m_layer = listCurLayer.Find(c => string.Compare(c.strLayerName, s_info.strLayerName, true) == 0);
                    if (m_layer == null)
                        listAbsentLayer.Add(s_info);
                }

                // 获取额外项和冲突项
                foreach (LayerInfo c_info in listCurLayer)
                {
                    // Pass two walks the drawing list: a name with no standard is extra, and
                    // otherwise LayerInfo.Equals splits conflict from match.
                    LayerInfo s_info = listStandardLayer.Find(c => string.Compare(c.strLayerName, c_info.strLayerName, true) == 0);

                    // 与标准图层名字不同的为额外图层
                    if (s_info == null)
                        listExtraLayer.Add(c_info);
                    else
                    {
                        // 除相同图层名，其他信息不同则为冲突图层
                        if (!c_info.Equals(s_info))
                            dicDifLayer.Add(c_info, s_info);
                        // 其余为匹配图层
                        else
                            listNormalLayer.Add(c_info);
                    }
                }

            }
            catch (Exception ex)
            {
                Application.ShowAlertDialog("GetCompareResult 异常：" + ex.Message);
            }
        }


        /// <summary>
        /// 更新当前界面的专业规则
        /// </summary>
        /// <param name="layerDlg"></param>
        private void UpDataMajorCombox(LayerMatchDlg layerDlg)
        {
            try 
            { 
                // The list is rebuilt from scratch each time, with a blank first entry so no major
                // can be chosen.
                layerDlg.cbMajor.Items.Clear();
                layerDlg.cbMajor.Update();
                layerDlg.cbMajor.Items.Add("");

                foreach (LayerMajorInfo majorData in xmlLayerMatch.m_LayerMajorInfo)
                {
                    layerDlg.cbMajor.Items.Add(majorData.Major);
                }
                // Selecting the blank entry keeps the rule list empty until a real major is
                // picked.
                layerDlg.cbMajor.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                Application.ShowAlertDialog("UpDataMajorCombox 异常：" + ex.Message);
            }
        }

        /// <summary>
        /// 更新当前界面的专业规则细则
        /// </summary>
        /// <param name="layerDlg"></param>
        private void UpDataRuleCombox(LayerMatchDlg layerDlg)
        {
            try 
            { 
                // The rules are rebuilt on every major change, so an old rule selection never
                // survives into a new major.
                layerDlg.cbRule.Items.Clear();
                layerDlg.cbRule.Update();
                layerDlg.cbRule.Items.Add("");

                string strMajorName = layerDlg.cbMajor.Text;
                // A blank major, or one missing from the manager, leaves only the blank rule entry
                // and sets no selection.
                LayerMajorInfo layerRuleData = xmlLayerMatch.m_LayerMajorInfo.Find(c => c.Major.Equals(strMajorName));
                if (layerRuleData == null)
                    return;

                // For a major with no rules, the selection is cleared instead of selecting the
                // blank entry.
                if (layerRuleData.listLayerRuleInfo.Count == 0)
                {
                    layerDlg.cbRule.SelectedIndex = -1;
                    return;
                }

                foreach (LayerRuleInfo ruleData in layerRuleData.listLayerRuleInfo)
                {
                    layerDlg.cbRule.Items.Add(ruleData.RuleName);
                }

                // Index 0 is the blank entry, so a new major starts with no rule and the cbRule
                // handler shows the plain layer list.
                layerDlg.cbRule.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                Application.ShowAlertDialog("UpDataRuleCombox 异常：" + ex.Message);
            }
        }

        /// <summary>
        /// 根据标准图层信息，在当前图纸中自动增加图层
        /// 当前图面缺失
        /// </summary>
        /// <param name="info"></param>
        private void AddLayerToCurDwg(LayerInfo info)
        {
            // Any exception, including a color value int.Parse cannot read, is reported here and
            // nothing is committed.
            try
            {
                // 获取当前数据库实例
                Document doc = Application.DocumentManager.MdiActiveDocument;
                // With no active document there is nothing to write into, so the method returns
                // quietly.
                if (doc == null) return;

                // 获取当前图纸数据
                Database curDb = doc.Database;

                // Returning inside this using block disposes the transaction without Commit, so
                // nothing is written to the drawing.
                using (Transaction trans = curDb.TransactionManager.StartTransaction())
                {
                    // 打开当前图纸图层表格
                    LayerTable layerTable = trans.GetObject(curDb.LayerTableId, OpenMode.ForWrite) as LayerTable;

                    // 当前同名图层存在则不作处理
                    if (layerTable.Has(info.strLayerName))
                    {
                        // An existing layer with the name is left unchanged; property mismatches
                        // are handled by AdjustLayerToStandardizing.
                        return;
                    }

                    // 初始化图层记录
                    LayerTableRecord layerData = new LayerTableRecord();
                    // Copies the standard's visibility, freeze and lock flags straight onto the
                    // new record.
                    layerData.Name = info.strLayerName;
                    layerData.IsOff = info.IsOff;
                    layerData.IsFrozen = info.IsFrozen;
                    layerData.IsLocked = info.IsLocked;
                    // The stored color is an integer parsed as ARGB. It goes through a
                    // System.Drawing color to a CAD color, and only its ColorIndex is kept as an
                    // ACI color, so any true-color detail is dropped.
                    ZSColor strColor = ZSColor.FromColor(DColor.FromArgb(int.Parse(info.color)));
                    layerData.Color = ZSColor.FromColorIndex(ColorMethod.ByAci, strColor.ColorIndex);
                    // Lineweight is matched by its text in the standard ("0.3" mm, "-3" default);
                    // if none matches, the new layer keeps its default lineweight.
                    foreach (LineWeight lwData in Enum.GetValues(typeof(LineWeight)))
                    {
                        // Negative enum values are compared as whole numbers and others as
                        // hundredths. Example: LineWeight211 is 211, so 211 / 100.0 gives 2.11 and
                        // matches a standard text of "2.11".
                        if(string.Compare(((int)lwData < 0 ? (int)lwData : (int)lwData / 100.0).ToString(), info.strLineWeight, true) == 0)
                        {
                            layerData.LineWeight = lwData;
                            break;
                        }
                    }

                    // 线型
                    LinetypeTable linetypeTab = trans.GetObject(curDb.LinetypeTableId, OpenMode.ForRead) as LinetypeTable;
                    // If the linetype is not loaded in the drawing, it is not loaded here; the new
                    // layer keeps the default linetype.
                    if (linetypeTab.Has(info.strLinetypeName))
                    {
                        // The table is scanned for the matching record to get its ObjectId,
                        // comparing names ignoring case.
                        foreach (ObjectId id in linetypeTab)
                        {
                            LinetypeTableRecord record = trans.GetObject(id, OpenMode.ForRead) as LinetypeTableRecord;
                            if (string.Compare(record.Name, info.strLinetypeName, true) != 0)
                                continue;

                            layerData.LinetypeObjectId = id;
                            break;
                        }
                    }

                    // Plot and description settings are copied last, before the record joins the
                    // table.
                    layerData.IsPlottable = info.IsPlottable;
                    layerData.Description = info.strDescription;

                    // 插入图层数据
                    layerTable.Add(layerData);
                    // The record must be added to the table and registered with the transaction
                    // before Commit, or it would not be kept in the database.
                    trans.AddNewlyCreatedDBObject(layerData, true);

                    trans.Commit();
                }

            }
            catch (Exception ex)
            {
                Application.ShowAlertDialog("AddLayerToCurDwg 异常：" + ex.Message);
            }

        }

        /// <summary>
        /// 根据标准图层信息，在当前图纸中修改图层的冲突属性
        /// 当前图面属性与标准图层不一致
        /// </summary>
        /// <param name="info"></param>
        private void AdjustLayerToStandardizing(LayerInfo info)
        {
            // Same error reporting as in the add routine; a failed parse of the color leaves the
            // layer untouched.
            try
            {
                // 获取当前数据库实例
                Document doc = Application.DocumentManager.MdiActiveDocument;
                if (doc == null)
                    return;

                // 获取当前图纸数据
                Database curDb = doc.Database;

                // Every property below is taken from the standard LayerInfo that LayerDowith
                // passes for conflict rows.
                using (Transaction trans = curDb.TransactionManager.StartTransaction())
                {
                    // 打开当前图纸图层表格
                    LayerTable layerTable = trans.GetObject(curDb.LayerTableId, OpenMode.ForRead) as LayerTable;

                    // 当前图层名存在则处理
                    if (!layerTable.Has(info.strLayerName))
                    {
                        // If no layer with the standard's name exists, the method does nothing;
                        // the transaction is disposed uncommitted.
                        return;
                    }

                    // 获取相同图层记录
                    LayerTableRecord layerData = null;
                    // Each record is opened for write while scanning. The name is matched ignoring
                    // case, so the drawing's own spelling of the name is kept.
                    foreach(ObjectId id in layerTable)
                    {
                        LayerTableRecord colData = trans.GetObject(id, OpenMode.ForWrite) as LayerTableRecord;
                        if(string.Compare(colData.Name, info.strLayerName, true) == 0)
                        {
                            layerData = colData;
                            break;
                        }
                    }

                    // The same color, lineweight and linetype mapping as AddLayerToCurDwg, applied
                    // to an existing record; an unmatched lineweight or linetype leaves the
                    // current value.
                    layerData.IsOff = info.IsOff;
                    layerData.IsFrozen = info.IsFrozen;
                    layerData.IsLocked = info.IsLocked;
                    ZSColor strColor = ZSColor.FromColor(DColor.FromArgb(int.Parse(info.color)));
                    layerData.Color = ZSColor.FromColorIndex(ColorMethod.ByAci, strColor.ColorIndex);
                    foreach (LineWeight lwData in Enum.GetValues(typeof(LineWeight)))
                    {
                        if (string.Compare(((int)lwData < 0 ? (int)lwData : (int)lwData / 100.0).ToString(), info.strLineWeight, true) == 0)
                        {
                            layerData.LineWeight = lwData;
                            break;
                        }
                    }

                    // 线型
                    LinetypeTable linetypeTab = trans.GetObject(curDb.LinetypeTableId, OpenMode.ForRead) as LinetypeTable;
                    if (linetypeTab.Has(info.strLinetypeName))
                    {
                        foreach (ObjectId id in linetypeTab)
                        {
                            LinetypeTableRecord record = trans.GetObject(id, OpenMode.ForRead) as LinetypeTableRecord;
                            if (string.Compare(record.Name, info.strLinetypeName, true) != 0)
                                continue;

                            layerData.LinetypeObjectId = id;
                            break;
                        }
                    }

                    layerData.IsPlottable = info.IsPlottable;
                    layerData.Description = info.strDescription;

                    // One commit applies all the property changes together.
                    trans.Commit();
                }
            }
            catch(Exception ex)
            {
                Application.ShowAlertDialog("AdjustLayerToStandardizing 异常：" + ex.Message);
            }
        }

        /// <summary>
        /// 根据标准图层信息，在当前图纸中删除非标准图层
        /// 当前图面图层无对应标准层
        /// </summary>
        /// <param name="info"></param>
        private void DeleteLayerFromCurDwg(LayerInfo info)
        {
            try
            {
                // 获取当前数据库实例
                Document doc = Application.DocumentManager.MdiActiveDocument;
                if (doc == null) return;

                // 获取当前图纸数据
                Database curDb = doc.Database;

                // The drawing-side LayerInfo from an Extra row supplies the name of the layer to
                // remove.
                using (Transaction trans = curDb.TransactionManager.StartTransaction())
                {
                    // 打开当前图纸图层表格
                    LayerTable layerTable = trans.GetObject(curDb.LayerTableId, OpenMode.ForWrite) as LayerTable;

                    //重置当前图层
                    curDb.Clayer = curDb.LayerZero;

                    // 当前同名图层不存在则不作处理
                    if (!layerTable.Has(info.strLayerName))
                    {
                        // A name that is not found returns before Commit, so the transaction is
                        // disposed without writing.
                        return;
                    }

                    LayerTableRecord layerData = null;

                    // 获取相同图层记录
                    foreach (ObjectId id in layerTable)
                    {
                        // Records are opened for write so the one that matches can be erased
                        // without reopening it.
                        LayerTableRecord colData = trans.GetObject(id, OpenMode.ForWrite) as LayerTableRecord;
                        if (string.Compare(colData.Name, info.strLayerName, true) == 0)
                        {
                            layerData = colData;
                            break;
                        }
                    }

                    Editor edit = doc.Editor;

                    // Filter for all entities whose layer group code (8) equals this layer. The
                    // <or / or> pair wraps that single condition.
                    TypedValue[] sTvs = new TypedValue[3];
                    sTvs[0] = new TypedValue((int)DxfCode.Operator, "<or");
                    sTvs[2] = new TypedValue((int)DxfCode.Operator, "or>");
                    sTvs[1] = new TypedValue((int)DxfCode.LayerName, layerData.Name.ToString());
                    SelectionFilter sf = new SelectionFilter(sTvs);

                    // SelectAll searches the whole drawing without prompting the user to pick.
                    PromptSelectionResult pr = edit.SelectAll(sf);
                    if (pr.Status == PromptStatus.OK)
                    {
                        if (pr.Value.Count > 0)
                        {
                            // The confirmation appears only when the layer holds entities; an
                            // empty layer is erased without asking.
                            var vResult = MessageBox.Show("你要删除的图层中含有图元,是否继续删除？", "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                            if (vResult != DialogResult.OK)
                            {
                                // On cancel, the transaction is disposed before Commit, so none of
                                // the changes made in it are written.
                                trans.Dispose();
                                return;    //取消进行下一步程序
                            }
                            // The entities on the layer are erased first, then the layer record
                            // itself.
                            foreach (ObjectId objtId in pr.Value.GetObjectIds())
                            {
                                Entity obj = trans.GetObject(objtId, OpenMode.ForWrite) as Entity;
                                obj.Erase();
                            }

                        }
                    }

                    layerData.Erase();

                    // A single commit writes the entity erasures and the layer erasure together.
                    trans.Commit();
                }

            }
            catch (Exception ex)
            {
                Application.ShowAlertDialog("DeleteLayerFromCurDwg 异常：" + ex.Message);
            }

        }

        /// <summary>
        /// 判断当前行的图层信息类型，进行对应处理
        /// </summary>
        /// <param name="row"></param>
        private void LayerDowith(DataGridViewRow row)
        {
            // Dispatch is driven by the category tag in Cells[0]; the add, adjust and delete
            // routines catch their own errors, so this catch sees mainly tag and cast failures.
            try
            {
                // 获取当前图层数据类型
                LayerInfoCategory category = (LayerInfoCategory)row.Cells[0].Tag;
                // For Extra and Lack rows, the LayerInfo on row.Tag is what gets deleted or added.
                LayerInfo curLayerInfo = row.Tag as LayerInfo;
                switch (category)
                {
                    case LayerInfoCategory.Extra: // 当前数据为额外图层
                        DeleteLayerFromCurDwg(curLayerInfo);
                        break;
                    case LayerInfoCategory.Lack: // 当前数据为缺漏图层
                        AddLayerToCurDwg(curLayerInfo);
                        break;
                    // Conflicts are fixed from the standard side on the header cell, not the
                    // drawing-side row.Tag.
                    case LayerInfoCategory.Conflict: // 当前数据为冲突图层
                        LayerInfo stdLayerInfo = row.HeaderCell.Tag as LayerInfo;
                        AdjustLayerToStandardizing(stdLayerInfo);
                        // Any other category, such as an already matching row, falls through
                        // without a case and changes nothing.
                        break;
                }
            }
            catch (Exception ex)
            {
                Application.ShowAlertDialog("LayerDowith 异常：" + ex.Message);
            }
        }

        /// <summary>
        /// 合并图层
        /// </summary>
        private void MergeLayer(string strResourceLayerName, string strDestLayerName)
        {
            // 源图层名和目标图层名判空
            if (string.IsNullOrEmpty(strResourceLayerName) || string.IsNullOrEmpty(strDestLayerName))
                return;

            // Blank source or destination names were rejected above, before any document access.
            try
            { 
                // 获取当前dwg图层表
                Document doc = Application.DocumentManager.MdiActiveDocument;
                // 当前图面层为空
                if (doc == null) return;

                Database db = doc.Database;
                Editor ed = doc.Editor;

                // Opened read-only: only entities change, and the layer records are left as they
                // are.
                using (Transaction trans = db.TransactionManager.StartTransaction())
                {
                    // 打开当前图纸图层表格
                    LayerTable layerTable = trans.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable;

                    // 当前同名图层不存在则不作处理
                    if (!layerTable.Has(strResourceLayerName) || !layerTable.Has(strDestLayerName))
                        return;

                    // 选择源图层的所有图元
                    TypedValue[] sTvs = new TypedValue[3];
                    sTvs[0] = new TypedValue((int)DxfCode.Operator, "<or");
                    sTvs[2] = new TypedValue((int)DxfCode.Operator, "or>");
                    sTvs[1] = new TypedValue((int)DxfCode.LayerName, strResourceLayerName);
                    SelectionFilter sf = new SelectionFilter(sTvs);
                    // Selects every entity on the source layer with the same single-layer filter
                    // used when deleting.
                    PromptSelectionResult pr = ed.SelectAll(sf); 

                    // 选择完毕
                    if (pr.Status != PromptStatus.OK)
                    {
                        // A failed selection returns without Commit, leaving every entity where it
                        // was.
                        return;
                    }

                    // 没有选择集直接跳出
                    if(pr.Value.Count == 0)
                    {
                        return;
                    }

                    // 逐一修改图层到目标图层
                    foreach (ObjectId objtId in pr.Value.GetObjectIds())
                    {
                        // Each entity is reassigned by name to the destination layer. The source
                        // layer stays in the drawing, now without those entities.
                        Entity obj = trans.GetObject(objtId, OpenMode.ForWrite) as Entity;
                        obj.Layer = strDestLayerName;
                    }

                    // All reassignments are written together in one commit.
                    trans.Commit();
                }
            }
            catch (Exception ex)
            {
                Application.ShowAlertDialog("MergeLayer 异常：" + ex.Message);
            }
        }

        /// <summary>
        /// 合并图层确认窗体
        /// </summary>
        private void PelDowith(string strResourceLayerName)
        {
            try 
            {
                // Shared by both the OK and double-click handlers below; each sets it right before
                // calling MergeLayer.
                string strDestLayerName = "";
                // 获取对比窗体数据
                List<LayerInfo> m_listCurLayer = ArxLayer.GetLayerInfoFromDwg(true);
                // The list is passed by ref with the source name to
                // LayerTableXmlManager.DeleteLayerInfo before the destination dialog is built from
                // it.
                LayerTableXmlManager.DeleteLayerInfo(strResourceLayerName, ref m_listCurLayer);

                // 获取目标平移图层界面
                PelDestLayer destlayerdlg = new PelDestLayer(m_listCurLayer);

                // 确认按钮方法
                destlayerdlg.BtnOK.Click += (sender1, e1) =>
                {
                    try
                    {
                        // An OK click with no selected row throws, the catch below shows the
                        // message, and the dialog stays open.
                        if (destlayerdlg.DestLayerGridView.SelectedRows.Count == 0)
                        {
                            throw new Exception("未选中目标图层！");
                        }

                        // The destination name is read from the first cell of the first selected
                        // row.
                        strDestLayerName = destlayerdlg.DestLayerGridView.SelectedRows[0].Cells[0].Value.ToString();
                        MergeLayer(strResourceLayerName, strDestLayerName);

                        // The dialog closes only after MergeLayer returns; MergeLayer reports its
                        // own errors.
                        destlayerdlg.Close();
                    }
                    catch (Exception ex)
                    {
                        System.Windows.Forms.MessageBox.Show(ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                };

                // 取消按钮方法
                destlayerdlg.BtnCancel.Click += (sender2, e2) =>
                {
                    destlayerdlg.Close();
                };

                // A double-click merges at once, skipping the OK path and its selection check.
                destlayerdlg.DestLayerGridView.CellMouseDoubleClick += (sender3, e3) =>
                {
                    // A double-click on the header row gives RowIndex below zero and is ignored.
                    if (e3.RowIndex < 0)
                        return;
                    strDestLayerName = destlayerdlg.DestLayerGridView.Rows[e3.RowIndex].Cells[0].Value.ToString();
                    MergeLayer(strResourceLayerName, strDestLayerName);

                    destlayerdlg.Close();
                };

                // Blocks until the dialog is closed by OK, Cancel, a double-click or the window
                // itself; the result is not used.
                DialogResult dlgRes = Application.ShowModalDialog(Application.MainWindow.Handle, destlayerdlg);
            }
            catch (Exception ex)
            {
                // Catches failures while building or showing the dialog. Merge failures are caught
                // inside the handlers instead.
                Application.ShowAlertDialog("PelDowith 异常：" + ex.Message);
            }
        }
    }
}
