/*
 * Lets the user pick drawing entities, looks up each entity's layer in the layer configuration
 * held by LayerTableXmlManager to find its major and rule, and shows the results in
 * DrawingLayerTransDlg. When the dialog is confirmed, each row's chosen major, rule and layer name
 * are resolved to a configured LayerInfo. That layer is created in the active drawing, and then
 * either the picked entity or every entity on its original layer is moved onto it.
 * GetMajorAndRuleInfo and CreateLayer share a string encoding of layer properties. Color is stored
 * as a decimal ARGB integer, and line weight as millimetres or as -1, -2 or -3 for by-layer,
 * by-block and default.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ZwSoft.ZwCAD.Runtime;
using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.Colors;
using MelleRia.Cad.Common;
using Application = ZwSoft.ZwCAD.ApplicationServices.Application;

namespace MelleRia.Cad.PlugIn
{
    /// <summary>
    /// Has no fields; all state lives in the active drawing, the layer configuration manager and
    /// the dialog.
    /// </summary>
    public class DrawingLayerTrans
    {
        /// <summary>
        /// 图层转换命令处理
        /// </summary>
        public void DrawingLayerTransProcss()
        {
            #region 1. 初始化

            // 1. 用户选择实体
            DBObjectCollection objCollection = UserSelEntity();
            // A cancelled or failed selection gives null and ends the command before any dialog
            // opens.
            if (objCollection == null)
            {
                return;
            }

            // 2. 得到框选实体信息列表
            List<SelObjInfo> selObjInfoList = new List<SelObjInfo>();
            foreach (Entity entity in objCollection)
            {
                SelObjInfo selObjInfo = new SelObjInfo();
                selObjInfo.isLayerBy = true;
                // Only Line, Arc, Circle, Polyline and BlockReference use their class name as the
                // type label, and any other entity is labelled Other. The short name is the text
                // after the last dot of the full type name, e.g.
                // ZwSoft.ZwCAD.DatabaseServices.Line gives Line.
                if (entity is Line)
                {
                    Line line = entity as Line;
                    selObjInfo.strType = line.GetType().ToString();
                    selObjInfo.strType = selObjInfo.strType.Substring(selObjInfo.strType.LastIndexOf(".") + 1);
                }
                else if (entity is Arc)
                {
                    Arc arc = entity as Arc;
                    selObjInfo.strType = arc.GetType().ToString();
                    selObjInfo.strType = selObjInfo.strType.Substring(selObjInfo.strType.LastIndexOf(".") + 1);
                }
                else if (entity is Circle)
                {
                    Circle circle = entity as Circle;
                    selObjInfo.strType = circle.GetType().ToString();
                    selObjInfo.strType = selObjInfo.strType.Substring(selObjInfo.strType.LastIndexOf(".") + 1);
                }
                else if (entity is Polyline)
                {
                    Polyline polyline = entity as Polyline;
                    selObjInfo.strType = polyline.GetType().ToString();
                    selObjInfo.strType = selObjInfo.strType.Substring(selObjInfo.strType.LastIndexOf(".") + 1);
                }
                else if (entity is BlockReference)
                {
                    BlockReference blockReference = entity as BlockReference;
                    selObjInfo.strType = blockReference.GetType().ToString();
                    selObjInfo.strType = selObjInfo.strType.Substring(selObjInfo.strType.LastIndexOf(".") + 1);
                }
                else
                {
                    selObjInfo.strType = "Other";
                }
                selObjInfo.Id = entity.Id;
                selObjInfo.strLayer = entity.Layer;
                string strMajor = string.Empty;
                string strRuleName = string.Empty;
                // A layer matched in the configuration yields its major and rule; otherwise both
                // stay empty and the row is labelled 非标 below.
                GetMajorAndRuleInfo(ref strMajor, ref strRuleName, entity.Layer, Application.DocumentManager.MdiActiveDocument.Database);
                if (!string.IsNullOrEmpty(strMajor))
                    selObjInfo.strMajor = strMajor;
                else
                    selObjInfo.strMajor = "非标";

                if (!string.IsNullOrEmpty(strRuleName))
                    selObjInfo.strRule = strRuleName;
                else
                    selObjInfo.strRule = "非标";

                // New major, rule and layer start as the placeholder 空. Any row whose chosen
                // triple names no configured layer is skipped when the changes are applied.
                selObjInfo.strNewMajor = "空";
                selObjInfo.strNewRule = "空";
                selObjInfo.strNewLayer = "空";
                selObjInfoList.Add(selObjInfo);
            }

            // 3. 弹出图层转换对话框
            DrawingLayerTransDlg dlg = new DrawingLayerTransDlg();
            // The list is handed to the dialog, and the values that are applied are read back from
            // its m_SelObjInfoList after OK.
            dlg.m_SelObjInfoList = selObjInfoList;

            //获取dlg的按键事件
            DialogResult key = dlg.ShowDialog();

            //如果按键是确认
            if (key == DialogResult.OK)
            {
                //图层修改完成之后是否批量修改该图层下所有实体图层为选择框中的图层
                bool isChangeAllEntityLayer = dlg.ck_IsBatch.Checked;
                List<SelObjInfo> selinfoList = dlg.m_SelObjInfoList;

                Document doc = Application.DocumentManager.MdiActiveDocument;
                // Creating layers and moving entities both write to the drawing, so they run
                // inside the document lock taken here.
                using (doc.LockDocument())
                {
                    //遍历框选实体，
                    for (int i = 0; i < selinfoList.Count; i++)
                    {
                        string strMajor = selinfoList[i].strNewMajor;
                        string strRuleName = selinfoList[i].strNewRule;
                        string strLayerName = selObjInfoList[i].strNewLayer;
                        // Null means no configured layer matches the chosen major, rule and name,
                        // so that row changes nothing.
                        LayerInfo layerInfo = GetLayerInfo(strMajor, strRuleName, strLayerName);
                        if (layerInfo == null)
                        {
                            continue;
                        }

                        //创建对应的图层
                        CreateLayer(layerInfo);
                        //如果修改图层之后批量修改所有的实体图层
                        if (isChangeAllEntityLayer)
                        {
                            // With the batch box checked, every entity CADBase finds on the row's
                            // original layer is moved, not just the selected one.
                            List<ObjectId> listObjId = CADBase.GetLayerEnt(selinfoList[i].strLayer);
                            foreach (ObjectId objId in listObjId)
                            {
                                CADBase.SetEntLayer(objId, layerInfo.strLayerName);
                            }
                        }
                        else //选择实体修改图层
                        {
                            CADBase.SetEntLayer(selinfoList[i].Id, layerInfo.strLayerName);
                        }
                    }
                }
            }

            #endregion

        }

        /// <summary>
        /// 根据图层名取专业和规则名信息
        /// </summary>
        /// <param name="mayjor">专业名</param>
        /// <param name="ruleName">规则名</param>
        /// <param name="layerName">图层名</param>
        /// <param name="db"></param>
        public void GetMajorAndRuleInfo(ref string mayjor, ref string ruleName, string layerName, Database db = null)
        {
            // Callers that pass no database fall back to the working database; the command itself
            // passes the active document's database.
            if (db == null)
            {
                db = HostApplicationServices.WorkingDatabase;
            }

            LayerInfo layerInfo = new LayerInfo();
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                LayerTable lt = db.LayerTableId.GetObject(OpenMode.ForRead) as LayerTable;
                // The layer is looked up by name, and its properties are copied into a LayerInfo
                // in the same string form the configuration uses, so the two can be compared.
                LayerTableRecord ltr = lt[layerName].GetObject(OpenMode.ForRead) as LayerTableRecord;
                layerInfo.strLayerName = ltr.Name;
                layerInfo.IsOff = ltr.IsOff;
                layerInfo.IsFrozen = ltr.IsFrozen;
                layerInfo.IsLocked = ltr.IsLocked;
                // Color is stored as the decimal string of its ARGB integer, and CreateLayer
                // parses it back with int.Parse.
                layerInfo.color = ltr.Color.ColorValue.ToArgb().ToString();
                layerInfo.strLinetypeName = (tr.GetObject(ltr.LinetypeObjectId, OpenMode.ForRead) as LinetypeTableRecord).Name;
                LineWeight lineWeight = ltr.LineWeight;
                // By-layer, by-block and default line weights are written as -1, -2 and -3, the
                // codes CreateLayer reads back.
                if (lineWeight == LineWeight.ByLayer)
                    layerInfo.strLineWeight = "-1";
                else if (lineWeight == LineWeight.ByBlock)
                    layerInfo.strLineWeight = "-2";
                else if (lineWeight == LineWeight.ByLineWeightDefault)
                    layerInfo.strLineWeight = "-3";
                else
                {
                    // Numeric weights are held in hundredths of a millimetre, so dividing by 100
                    // gives millimetres, e.g. LineWeight030 (value 30) becomes 0.3.
                    double lw = (int)lineWeight / 100.0;
                    layerInfo.strLineWeight = (lw).ToString();
                }
                layerInfo.strPlotStyleName = ltr.PlotStyleName;
                layerInfo.IsPlottable = ltr.IsPlottable;
                layerInfo.strDescription = ltr.Description;
            }

            // The configuration is searched major by major and rule by rule. The first LayerInfo
            // that Equals the snapshot supplies both names, and this flag breaks out of all three
            // loops. With no match, the ref arguments keep the values the caller passed in.
            bool isFindMajor = false;
            LayerTableXmlManager.GetInstance().Refresh();
            //取专业
            foreach (LayerMajorInfo layerMajorInfo in LayerTableXmlManager.GetInstance().m_LayerMajorInfo)
            {
                foreach (LayerRuleInfo layerRuleInfo in layerMajorInfo.listLayerRuleInfo)
                {
                    foreach (LayerInfo itemLayerInfo in layerRuleInfo.listLayerInfo)
                    {
                        if (itemLayerInfo.Equals(layerInfo))
                        {
                            mayjor = layerMajorInfo.Major;
                            ruleName = layerRuleInfo.RuleName;
                            isFindMajor = true;
                            break;
                        }
                    }
                    if (isFindMajor)
                    {
                        break;
                    }
                }
                if (isFindMajor)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// 创建对应的图层
        /// </summary>
        /// <param name="layerInfo">图层信息</param>
        public bool CreateLayer(LayerInfo layerInfo)
        {
            // Returns false only when there is no active document; other failures surface as
            // exceptions from the parsing and database calls below.
            Document doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null)
            {
                return false;
            }

            //导入线型
            List<LayerInfo> listLayerInfo = new List<LayerInfo>();
            listLayerInfo.Add(layerInfo);
            // The linetype is imported before the record is built so that GetLineType below can
            // find it by name in this database.
            ArxLayer.ImportLineType(listLayerInfo, doc.Database);

            LayerTableRecord newLayerTableRecord = new LayerTableRecord();
            newLayerTableRecord.Name = layerInfo.strLayerName;
            newLayerTableRecord.IsOff = layerInfo.IsOff;
            newLayerTableRecord.IsFrozen = layerInfo.IsFrozen;
            newLayerTableRecord.IsLocked = layerInfo.IsLocked;
            // The stored ARGB value is turned into a CAD color and only its color index is kept,
            // so the new layer's color is set by index.
            Color color1 = Color.FromColor(System.Drawing.Color.FromArgb(int.Parse(layerInfo.color)));
            newLayerTableRecord.Color = Color.FromColorIndex(ColorMethod.ByAci, color1.ColorIndex);
            int lineWeight = -3;
            if (string.Compare(layerInfo.strLineWeight, "-3") == 0)
            {
                lineWeight = (int)LineWeight.ByLineWeightDefault;
            }
            else if (string.Compare(layerInfo.strLineWeight, "-2") == 0)
            {
                lineWeight = (int)LineWeight.ByBlock;
            }
            else if (string.Compare(layerInfo.strLineWeight, "-1") == 0)
            {
                lineWeight = (int)LineWeight.ByLayer;
            }
            else
            {
                lineWeight = checked((int)(Convert.ToDouble(layerInfo.strLineWeight) * 100.0d));
            }
            newLayerTableRecord.LineWeight = (LineWeight)lineWeight;
            ObjectId objId = CADBase.GetLineType(layerInfo.strLinetypeName, doc.Database);
            // If the linetype cannot be found, the record keeps its default linetype.
            if (objId.IsValid)
            {
                newLayerTableRecord.LinetypeObjectId = objId;
            }
            newLayerTableRecord.IsPlottable = layerInfo.IsPlottable;
            newLayerTableRecord.Description = layerInfo.strDescription;
            CADBase.AddLayer(newLayerTableRecord, doc.Database);
            return true;

        }

        /// <summary>
        /// 选择实体
        /// </summary>
        /// <returns>用户选择的实体</returns>
        public DBObjectCollection UserSelSubEntity()
        {
            List<ObjectId> ids = new List<ObjectId>();
            while (true)
            {
                ObjectId id = ObjectId.Null;
                if (id.IsValid)
                {
                    ids.Add(id);
                }
                else
                {
                    break;
                }
            }
            Document doc = Application.DocumentManager.MdiActiveDocument;
            DBObjectCollection collection = new DBObjectCollection();
            // Each id is opened for write with erased objects allowed, and objects that are not
            // entities are dropped.
            using (Transaction trans = doc.Database.TransactionManager.StartTransaction())
            {
                foreach (ObjectId objId in ids)
                {
                    Entity objEntity = trans.GetObject(objId, OpenMode.ForWrite, true) as Entity;
                    if (objEntity != null)
                        collection.Add(objEntity);
                }
                trans.Commit();
            }
            return collection;
        }

        // 选择实体
        public DBObjectCollection UserSelEntity()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            // Any result other than OK, such as the user cancelling, returns null, which the
            // command treats as nothing to do.
            PromptSelectionResult psr = ed.GetSelection();
            if (psr.Status != PromptStatus.OK)
                return null;

            DBObjectCollection reCollection = new DBObjectCollection();
            using (Transaction trans = doc.Database.TransactionManager.StartTransaction())
            {
                SelectionSet ss = psr.Value;
                foreach (ObjectId objId in ss.GetObjectIds())
                {
                    // Opened for write with erased objects allowed, and objects that are not
                    // entities are left out of the result.
                    Entity objEntity = trans.GetObject(objId, OpenMode.ForWrite, true) as Entity;
                    if (objEntity != null)
                        reCollection.Add(objEntity);
                }
                trans.Commit();
            }
            return reCollection;
        }

        /// <summary>
        /// 根据专业、规则名、图层名得到图层信息
        /// </summary>
        /// <param name="strMajor">专业</param>
        /// <param name="strRule">规则名</param>
        /// <param name="layerName">图层名</param>
        /// <returns></returns> 
        public static LayerInfo GetLayerInfo(string strMajor, string strRule, string layerName)
        {
            LayerInfo reLayerInfo = null;
            // This search has no break, so if the same major, rule and layer name appear more than
            // once, the last match is returned. Null is returned when nothing matches.
            LayerTableXmlManager.GetInstance().Refresh();
            foreach (LayerMajorInfo layerMajorInfo in LayerTableXmlManager.GetInstance().m_LayerMajorInfo)
            {
                if (layerMajorInfo.Major != strMajor)
                {
                    continue;
                }
                foreach (LayerRuleInfo layerRuleInfo in layerMajorInfo.listLayerRuleInfo)
                {
                    if (layerRuleInfo.RuleName != strRule)
                    {
                        continue;
                    }
                    foreach (LayerInfo itemLayerInfo in layerRuleInfo.listLayerInfo)
                    {
                        if (itemLayerInfo.strLayerName == layerName)
                        {
                            reLayerInfo = itemLayerInfo;
                        }
                    }
                }
            }
            return reLayerInfo;
        }
    }
}
