/*
 * Copies layer settings between drawing databases and LayerInfo records, in both directions. The
 * readers open the layer table in a transaction and filter records by whether the name contains
 * "|", the separator in xref-dependent layer names. They store colour as ARGB integer text and
 * line weight as millimetre text. The writers first load any linetype the records name that the
 * linetype table lacks, taken from acadiso.lin under ToolFun.UserSupportPath, so that the later
 * linetype lookup can find it. They then update the matching layers. The text the readers write is
 * the format the writers parse back, so the two sides must change together.
 */
using System;
using MelleRia.Cad.Common;
using ZwSoft.ZwCAD.Colors;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Runtime;
using System.IO;
using System.Windows;
using System.Collections.Generic;
using ZwSoft.ZwCAD.ApplicationServices;
using Application = ZwSoft.ZwCAD.ApplicationServices.Application;
namespace MelleRia.Cad.PlugIn
{
    class ArxLayer
    {
        public enum LayerType
        {
            ALL_LAYER = 0,
            OWN_LAYER = 1,
            XREF_LAYER = 2
        }  
        /// <summary>
        /// 获取dwgXref的图层信息
        /// </summary>
        /// <param name="layerArr"></param>
        /// <returns></returns>
        public static Boolean GetXrefLayerInfo(ref List<LayerInfo> layerArr)
        {
            // Results are appended to the caller's list, which is not cleared first, so calling
            // twice with the same list duplicates entries.
            return GetLayerInfoByType(ref layerArr, LayerType.XREF_LAYER);
        }
        /// <summary>
        /// 获取dwg的图层信息
        /// </summary>
        /// <param name="layerArr"></param>
        /// <returns></returns>
        public static Boolean GetLayerInfo(ref List<LayerInfo> layerArr)
        {
            // Collects every layer, both the drawing's own layers and xref-dependent ones,
            // appended to layerArr.
            return GetLayerInfoByType(ref layerArr, LayerType.ALL_LAYER);
        }
        /// <summary>
        /// 获取图层信息--可指定数据库
        /// </summary>
        /// <param name="layerArr"></param>
        /// <returns></returns>
        public static Boolean GetLayerInfoByType(ref List<LayerInfo> layerArr,LayerType type,Database db=null)
        {
            // With no database given, the host's working database is read. Records are appended to
            // layerArr, and the method returns true on every path that does not throw.
            if (db == null)
            {
                db = HostApplicationServices.WorkingDatabase;
            }
          
            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                // Everything is opened for read only; the commit just ends the transaction.
                LayerTable tbl = trans.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable;
                foreach (ObjectId id in tbl)
                {
                    LayerTableRecord layer = trans.GetObject(id, OpenMode.ForRead) as LayerTableRecord;
                    if (type == LayerType.XREF_LAYER)
                    {
                        // For XREF_LAYER, names without "|" are skipped, leaving only
                        // xref-dependent layers.
                        if (layer.Name.IndexOf("|") == -1) continue;
                    }
                    LayerInfo layer_info = new LayerInfo();
                    layer_info.strLayerName = layer.Name;
                    layer_info.IsOff = layer.IsOff;
                    layer_info.IsFrozen = layer.IsFrozen;
                    layer_info.IsLocked = layer.IsLocked;
                    // Colour is kept as the decimal text of the signed ARGB integer. For example,
                    // opaque red 0xFFFF0000 becomes "-65536", and the setters read it back with
                    // int.Parse.
                    layer_info.color = layer.Color.ColorValue.ToArgb().ToString();
                    //线型
                    LinetypeTableRecord line_type_record = trans.GetObject(layer.LinetypeObjectId, OpenMode.ForRead) as LinetypeTableRecord;
                    layer_info.strLinetypeName = line_type_record.Name;
                    //线宽
                    LineWeight weight = layer.LineWeight;
                    if (weight == LineWeight.ByBlock || weight == LineWeight.ByLayer || weight == LineWeight.ByLayerDefault) layer_info.strLineWeight = "-3";
                    else layer_info.strLineWeight = (((int)weight) / 100.0).ToString();
                    // Plot style name is read here, but none of the setters write it back to a
                    // layer.
                    layer_info.strPlotStyleName = layer.PlotStyleName;
                    layer_info.IsPlottable = layer.IsPlottable;
                    layer_info.strDescription = layer.Description;
                    layerArr.Add(layer_info);
                }
                trans.Commit();
            }
            return true;
        }
        /// <summary>
        /// 设置图层--原始的
        /// </summary>
        /// <param name="layerInfos"></param>
        public static void SetXrefLayerInfoToDwg(List<LayerInfo> layerInfos)
        {
            // Updates existing xref-dependent layers of the active document from the records;
            // records that match no layer change nothing and no layer is created.
            Document doc = Application.DocumentManager.MdiActiveDocument;
            // Loading is skipped when the support path is unset or acadiso.lin is absent. Layers
            // are still updated, but a linetype the table lacks leaves that layer's linetype
            // unchanged.
            if (ToolFun.UserSupportPath != null)
            {
                string strFileLin = ToolFun.UserSupportPath + "Support\\acadiso.lin";
                if (System.IO.File.Exists(strFileLin))
                {
                    List<string> strTypeNames = new List<string>();
                    foreach (LayerInfo layerInfo in layerInfos)
                    {
                        // Collects each linetype name once, so the file is not asked to load the
                        // same name twice.
                        if (strTypeNames.IndexOf(layerInfo.strLinetypeName) == -1)
                        {
                            strTypeNames.Add(layerInfo.strLinetypeName);
                        }
                    }
                    //线型表中已存在的线型移出list
                    using (Transaction trans = doc.Database.TransactionManager.StartTransaction())
                    {
                        // The names are checked in a separate read transaction that is disposed
                        // without committing, which is harmless because nothing is changed in it.
                        LinetypeTable lType = trans.GetObject(doc.Database.LinetypeTableId,
                            OpenMode.ForRead) as LinetypeTable;
                        for (int i = 0; i < strTypeNames.Count; ++i)
                        {
                            if (lType.Has(strTypeNames[i]))
                            {
                                // RemoveAt shifts the rest left, so --i makes the loop test the
                                // element that moved into slot i. For [A, B] with A already
                                // present, B is tested next at index 0 instead of being skipped.
                                strTypeNames.RemoveAt(i);
                                --i;
                            }
                        }
                    }
                    // Loading writes to the database, so the document is locked around it.
                    using (DocumentLock acLckDocCur = doc.LockDocument())
                    {
                        for (int i = 0; i < strTypeNames.Count; ++i)
                        {
                            try
                            {
                                Application.DocumentManager.MdiActiveDocument.Database.LoadLineTypeFile(strTypeNames[i], strFileLin);
                            }
                            catch (System.Exception ex)
                            {
                                // A name the file cannot supply shows an alert, and the loop goes
                                // on with the next name instead of stopping.
                                Application.ShowAlertDialog(ex.Message);
                            }
                        }
                    }
                }
            }
            // The lock is taken before the transaction and released after it, so every layer edit
            // happens while the document is locked.
            using (doc.LockDocument())
            {
                using (Transaction trans = doc.Database.TransactionManager.StartTransaction())
                {
                    LayerTable tbl = trans.GetObject(doc.Database.LayerTableId, OpenMode.ForRead) as LayerTable;
                    foreach (LayerInfo layerInfo in layerInfos)
                    {
                        // The whole layer table is rescanned for each record, so the work grows
                        // with records times layers.
                        foreach (ObjectId id in tbl)
                        {
                            LayerTableRecord layer = trans.GetObject(id, OpenMode.ForRead) as LayerTableRecord;
                            if (layer.Name.IndexOf('|') == -1) continue;
                            // An entry named "X|WALL" matches that full name; one named "WALL" matches
                            // the text after the last "|", so "A|WALL" and "B|WALL" both match it,
                            // but only the first layer found is changed because of the break.
                            string layerName = layer.Name.Substring(layer.Name.LastIndexOf("|") + 1);
                            string layerInfoName = layerInfo.strLayerName;
                            if (layerInfoName.IndexOf('|') != -1) layerName = layer.Name;
                            if (string.Compare(layerName, layerInfoName, true) != 0) continue;
                            // Layers are opened for read while scanning and upgraded to write only
                            // when they match.
                            layer.UpgradeOpen();
                            layer.IsOff = layerInfo.IsOff;
                            layer.IsFrozen = layerInfo.IsFrozen;
                            layer.IsLocked = layerInfo.IsLocked;
                            // The ARGB text becomes a colour, and only its ACI index is kept. The
                            // layer therefore gets an index colour rather than a true colour, even
                            // when the source layer had one.
                            Color color = Color.FromColor(System.Drawing.Color.FromArgb(int.Parse(layerInfo.color)));
                            layer.Color = Color.FromColorIndex(ColorMethod.ByAci, color.ColorIndex);
                            LinetypeTable line_type_tbl = trans.GetObject(doc.Database.LinetypeTableId, OpenMode.ForRead) as LinetypeTable;
                            // Checked against the linetype table after the loading step, so a name
                            // neither present nor loadable is silently left as it was.
                            if (line_type_tbl.Has(layerInfo.strLinetypeName))
                            {
                                layer.LinetypeObjectId = line_type_tbl[layerInfo.strLinetypeName];
                            }
                            //width
                            int width;
                            if (string.Compare(layerInfo.strLineWeight, "-3") == 0)
                            {
                                width = -3;
                            }
                            else if (string.Compare(layerInfo.strLineWeight, "-2") == 0)
                            {
                                width = -2;
                            }
                            else if (string.Compare(layerInfo.strLineWeight, "-1") == 0)
                            {
                                width = -1;
                            }
                            else width = (int)(System.Convert.ToDouble(layerInfo.strLineWeight) * 100);
                            layer.LineWeight = (LineWeight)width;
                            layer.IsPlottable = layerInfo.IsPlottable;
                            layer.Description = layerInfo.strDescription;
                            // Stops the scan, so each record updates at most one layer.
                            break;
                        }
                    }
                    trans.Commit();
                }
            }
        }
        /// <summary>
        /// 设置图层
        /// </summary>
        /// <param name="layerInfos"></param>
        public static void SetXrefLayerInfoToDwg(List<LayerInfo> layerInfos,Database curDb)
        {
            // Does the same as the other overload, but on curDb, which need not be the active
            // document. It takes no document lock itself, and both linetype loading and layer
            // edits go to curDb.
            if (ToolFun.UserSupportPath != null)
            {
                string strFileLin = ToolFun.UserSupportPath + "Support\\acadiso.lin";
                if (System.IO.File.Exists(strFileLin))
                {
                    List<string> strTypeNames = new List<string>();
                    foreach (LayerInfo layerInfo in layerInfos)
                    {
                        if (strTypeNames.IndexOf(layerInfo.strLinetypeName) == -1)
                        {
                            strTypeNames.Add(layerInfo.strLinetypeName);
                        }
                    }
                    //线型表中已存在的线型移出list
                    using (Transaction trans = curDb.TransactionManager.StartTransaction())
                    {
                        LinetypeTable lType = trans.GetObject(curDb.LinetypeTableId,
                            OpenMode.ForRead) as LinetypeTable;
                        for (int i = 0; i < strTypeNames.Count; ++i)
                        {
                            if (lType.Has(strTypeNames[i]))
                            {
                                strTypeNames.RemoveAt(i);
                                --i;
                            }
                        }
                    }
                    // Each load runs alone, and a failing name only raises an alert, so names
                    // after it are still tried.
                    for (int i = 0; i < strTypeNames.Count; ++i)
                    {
                        try
                        {
                            curDb.LoadLineTypeFile(strTypeNames[i], strFileLin);
                        }
                        catch(System.Exception ex)
                        {
                            Application.ShowAlertDialog(ex.Message);
                        }
                    }
                }
            }
            using (Transaction trans = curDb.TransactionManager.StartTransaction())
            {
                // The same records-times-layers scan as the other overload, again limited to names
                // containing "|".
                LayerTable tbl = trans.GetObject(curDb.LayerTableId, OpenMode.ForRead) as LayerTable;
                foreach (LayerInfo layerInfo in layerInfos)
                {
                    foreach (ObjectId id in tbl)
                    {
                        LayerTableRecord layer = trans.GetObject(id, OpenMode.ForRead) as LayerTableRecord;
                        if (layer.Name.IndexOf('|') == -1) continue;
                        string layerName = layer.Name.Substring(layer.Name.LastIndexOf("|") + 1);
                        string layerInfoName = layerInfo.strLayerName;
                        // Unlike the other overload, a "|" in the record's name is stripped too.
                        // The record "X|WALL" therefore matches whichever of "A|WALL" or "B|WALL"
                        // is found first, whatever its prefix.
                        if (layerInfoName.IndexOf('|') != -1) layerInfoName = layerInfoName.Substring(layerInfoName.LastIndexOf("|") + 1);
                        if (string.Compare(layerName, layerInfoName, true) != 0) continue;
                        layer.UpgradeOpen();
                        layer.IsOff = layerInfo.IsOff;
                        layer.IsFrozen = layerInfo.IsFrozen;
                        layer.IsLocked = layerInfo.IsLocked;
                        // Same colour round trip: the ARGB text is reduced to an ACI index.
                        Color color = Color.FromColor(System.Drawing.Color.FromArgb(int.Parse(layerInfo.color)));
                        layer.Color = Color.FromColorIndex(ColorMethod.ByAci, color.ColorIndex);
                        LinetypeTable line_type_tbl = trans.GetObject(curDb.LinetypeTableId, OpenMode.ForRead) as LinetypeTable;
                        if (line_type_tbl.Has(layerInfo.strLinetypeName))
                        {
                            layer.LinetypeObjectId = line_type_tbl[layerInfo.strLinetypeName];
                        }
                        //width
                        int width;
                        // Same parsing as the other overload: the three negative strings are kept
                        // as they are, and any other value is millimetres times 100.
                        if (string.Compare(layerInfo.strLineWeight, "-3") == 0)
                        {
                            width = -3;
                        }
                        else if (string.Compare(layerInfo.strLineWeight, "-2") == 0)
                        {
                            width = -2;
                        }
                        else if (string.Compare(layerInfo.strLineWeight, "-1") == 0)
                        {
                            width = -1;
                        }
                        else width = (int)(System.Convert.ToDouble(layerInfo.strLineWeight) * 100);

                        layer.LineWeight = (LineWeight)width;
                        layer.IsPlottable = layerInfo.IsPlottable;
                        layer.Description = layerInfo.strDescription;
                        // The first matching layer ends the scan for this record.
                        break;
                    }
                }
                trans.Commit();
            }
        }
        /// <summary>
        /// 导入线型
        /// </summary>
        /// <param name="list"></param>
        /// <param name="db"></param>
        public static bool ImportLineType(List<LayerInfo> list,Database db)
        {
            // Returns false only when acadiso.lin is not found; otherwise it ends true.
            bool is_ok = false;
            // Unlike the setters, this does not test UserSupportPath for null. A null path joins
            // as empty, leaving a path relative to the working directory.
            string strFileLin = ToolFun.UserSupportPath + "Support\\acadiso.lin";
            if (System.IO.File.Exists(strFileLin))
            {
                List<string> strTypeNames = new List<string>();
                foreach (LayerInfo layerInfo in list)
                {
                    // Deduplicates the names exactly as the setters do.
                    if (strTypeNames.IndexOf(layerInfo.strLinetypeName) == -1)
                    {
                        strTypeNames.Add(layerInfo.strLinetypeName);
                    }
                }
                //线型表中已存在的线型移出list
                using (Transaction trans = db.TransactionManager.StartTransaction())
                {
                    LinetypeTable lType = trans.GetObject(db.LinetypeTableId,
                        OpenMode.ForRead) as LinetypeTable;
                    for (int i = 0; i < strTypeNames.Count; ++i)
                    {
                        // Names the table already has are dropped, so only missing ones reach the
                        // loader.
                        if (lType.Has(strTypeNames[i]))
                        {
                            strTypeNames.RemoveAt(i);
                            --i;
                        }
                    }
                }
                Document doc = Application.DocumentManager.MdiActiveDocument;
                using (doc.LockDocument())
                {
                    for (int i = 0; i < strTypeNames.Count; ++i)
                    {
                        try
                        {
                            // Each failure raises an alert and the loop continues with the next
                            // name.
                            Application.DocumentManager.MdiActiveDocument.Database.LoadLineTypeFile(strTypeNames[i], strFileLin);
                        }
                        catch (System.Exception ex)
                        {
                            Application.ShowAlertDialog(ex.Message);
                            is_ok = false;
                        }
                    }
                }
                is_ok = true;
            }
            return is_ok;
        }
        /// <summary>
        /// 设置dwg的图层
        /// </summary>
        /// <param name="list"></param>
        public static void SetLayerInfoToDwg(List<LayerInfo> list,bool isMessage=true)
        {
            // Adds or overwrites layers of the working database by name, unlike the xref setters,
            // which only update layers that already exist. Linetypes are imported first so the
            // linetype lookup below can find them.
            Database db = HostApplicationServices.WorkingDatabase;
            if (db == null) return;
            ImportLineType(list, db);
            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                // Opened for write because records with new names are added to the table.
                LayerTable tbl = trans.GetObject(db.LayerTableId, OpenMode.ForWrite) as LayerTable;
                foreach (LayerInfo layerInfo in list)
                {
                    LayerTableRecord layer = null;
                    if (tbl.Has(layerInfo.strLayerName))
                    {
                        // With isMessage set, each existing name asks for confirmation, and Cancel
                        // skips that record. With it cleared, existing layers are overwritten
                        // without asking.
                        if (isMessage)
                        {
                            if (System.Windows.Forms.MessageBox.Show("在当前图纸中已含有图层名为\"" + layerInfo.strLayerName + "\"的图层定义\r\n点击[确定]按钮将覆盖，点击[取消]按钮将忽略！"
                                , "提示", System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Asterisk) != System.Windows.Forms.DialogResult.OK)
                            {
                                continue;
                            }
                        }
                        // The existing record is found by a case-insensitive scan, and each
                        // scanned layer is opened for write.
                        foreach (ObjectId id in tbl)
                        {
                            LayerTableRecord l = trans.GetObject(id, OpenMode.ForWrite) as LayerTableRecord;
                            if (string.Compare(l.Name, layerInfo.strLayerName,true) != 0) continue;
                            layer = l;
                            break;
                        }
                    }
                    else
                    {
                        // A new record is added to the table and registered with the transaction
                        // before its properties are set. The properties LayerInfo does not carry
                        // keep the new record's defaults.
                        layer = new LayerTableRecord();
                        layer.Name = layerInfo.strLayerName;
                        tbl.Add(layer);
                        trans.AddNewlyCreatedDBObject(layer, true);
                    }
                    layer.IsOff = layerInfo.IsOff;
                    layer.IsFrozen = layerInfo.IsFrozen;
                    layer.IsLocked = layerInfo.IsLocked;
                    Color color = Color.FromColor(System.Drawing.Color.FromArgb(int.Parse(layerInfo.color)));
                    // As in the xref setters, only the ACI index of the stored ARGB colour is
                    // applied.
                    layer.Color = Color.FromColorIndex(ColorMethod.ByAci, color.ColorIndex);
                    LinetypeTable line_type_tbl = trans.GetObject(db.LinetypeTableId, OpenMode.ForRead) as LinetypeTable;
                    if (line_type_tbl.Has(layerInfo.strLinetypeName))
                    {
                        layer.LinetypeObjectId = line_type_tbl[layerInfo.strLinetypeName];
                    }
                    //width
                    int width;
                    // The three negative strings pass straight through, and any other value is
                    // millimetres, so "0.5" gives 50.
                    if (string.Compare(layerInfo.strLineWeight, "-3") == 0)
                    {
                        width = -3;
                    }
                    else if (string.Compare(layerInfo.strLineWeight, "-2") == 0)
                    {
                        width = -2;
                    }
                    else if (string.Compare(layerInfo.strLineWeight, "-1") == 0)
                    {
                        width = -1;
                    }
                    else width =(int)(System.Convert.ToDouble(layerInfo.strLineWeight)*100);
                    layer.LineWeight = (LineWeight)width;
                    layer.IsPlottable = layerInfo.IsPlottable;
                    layer.Description = layerInfo.strDescription;
                }
                // One commit writes all added and changed layers together; an exception before it
                // discards them all.
                trans.Commit();
            }
        }
        /// <summary>
        /// 获取dwg的图层
        /// </summary>
        /// <param name="IsNeedZero"></param>
        /// <returns></returns>
        public static List<LayerInfo> GetLayerInfoFromDwg(bool IsNeedZero)
        {
            // Returns the drawing's own layers. Names with "|" are skipped, and layer "0" is
            // skipped unless IsNeedZero is set.
            List<LayerInfo> list = new List<LayerInfo>();
            Database db = HostApplicationServices.WorkingDatabase;
            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                LayerTable tbl = trans.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable;
                foreach (ObjectId id in tbl)
                {
                    LayerTableRecord layer = trans.GetObject(id, OpenMode.ForRead) as LayerTableRecord;
                    if (layer.Name == "0" && !IsNeedZero) continue;
                    if (layer.Name.IndexOf('|') != -1) continue;
                    LayerInfo layer_info = new LayerInfo();
                    layer_info.strLayerName = layer.Name;
                    layer_info.IsOff = layer.IsOff;
                    layer_info.IsFrozen = layer.IsFrozen;
                    layer_info.IsLocked = layer.IsLocked;
                    layer_info.color = layer.Color.ColorValue.ToArgb().ToString();
                    //线型
                    LinetypeTableRecord line_type_record = trans.GetObject(layer.LinetypeObjectId, OpenMode.ForRead) as LinetypeTableRecord;
                    layer_info.strLinetypeName = line_type_record.Name;
                    //线宽
                    LineWeight weight = layer.LineWeight;
                    // Keeps the three negative settings as separate strings, so SetLayerInfoToDwg
                    // restores each one as it was.
                    if ((int)weight == -1) layer_info.strLineWeight = "-1";
                    else if ((int)weight == -2) layer_info.strLineWeight = "-2";
                    else if ((int)weight == -3) layer_info.strLineWeight = "-3";
                    else 
                    {
                        // A positive weight is shown in millimetres, for example 50 becomes "0.5".
                        double wide = (((int)weight) / 100.0);
                        layer_info.strLineWeight = wide.ToString();
                    }
                    layer_info.strPlotStyleName = layer.PlotStyleName;
                    layer_info.IsPlottable = layer.IsPlottable;
                    layer_info.strDescription = layer.Description;
                    list.Add(layer_info);
                }
                trans.Commit();
            }
            return list;
        }
        /// <summary>
        /// 获取cad图纸中的图层（包含外部参照）
        /// </summary>
        /// <param name="IsNeedZero"></param>
        /// <returns></returns>
        public static List<LayerInfo> GetXrefLayerInfoFromDwg(bool IsNeedZero)
        {
            // Returns only layers whose names contain "|"; the drawing's own layers are left out.
            List<LayerInfo> list = new List<LayerInfo>();
            Database db = HostApplicationServices.WorkingDatabase;
            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                LayerTable tbl = trans.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable;
                foreach (ObjectId id in tbl)
                {
                    LayerTableRecord layer = trans.GetObject(id, OpenMode.ForRead) as LayerTableRecord;
                    if (layer.Name == "0" && !IsNeedZero) continue;
                    if (layer.Name.IndexOf('|') == -1) continue;
                    LayerInfo layer_info = new LayerInfo();
                    layer_info.strLayerName = layer.Name;
                    layer_info.IsOff = layer.IsOff;
                    layer_info.IsFrozen = layer.IsFrozen;
                    layer_info.IsLocked = layer.IsLocked;
                    layer_info.color = layer.Color.ColorValue.ToArgb().ToString();
                    //线型
                    LinetypeTableRecord line_type_record = trans.GetObject(layer.LinetypeObjectId, OpenMode.ForRead) as LinetypeTableRecord;
                    layer_info.strLinetypeName = line_type_record.Name;
                    //线宽
                    LineWeight weight = layer.LineWeight;
                    // Same line weight text as GetLayerInfoFromDwg, so these records can be passed
                    // to the setters unchanged.
                    if ((int)weight == -1) layer_info.strLineWeight = "-1";
                    else if ((int)weight == -2) layer_info.strLineWeight = "-2";
                    else if ((int)weight == -3) layer_info.strLineWeight = "-3";
                    else
                    {
                        double wide = (((int)weight) / 100.0);
                        layer_info.strLineWeight = wide.ToString();
                    }
                    layer_info.strPlotStyleName = layer.PlotStyleName;
                    layer_info.IsPlottable = layer.IsPlottable;
                    layer_info.strDescription = layer.Description;
                    list.Add(layer_info);
                }
                trans.Commit();
            }
            return list;
        }
    }
}
