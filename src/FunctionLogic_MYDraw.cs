/*
 * Toggles a named layer's frozen state and cuts a rectangular region of a drawing out into a new
 * DWG file. The file-based SpiltModel and SpiltLayout read a drawing into a side database and
 * drive a StateProgressBar through fixed percentages. SpiltModel keeps model-space entities by
 * bounding-box corners and Wblocks them into a new file. SpiltLayout erases the rejected
 * paper-space entities and saves the whole database. The active-document overloads start from a
 * crossing-window selection: SpiltModel Wblocks that selection, and SpiltLayout copies the drawing
 * file and erases, by handle, what was not selected. Outputs are saved as AC1021.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.EditorInput;
using System.Windows.Forms;
using ZwSoft.ZwCAD.Geometry;
using MelleRia.Common.Base.DTO;
using MelleRia.Cad.ResourceDialog;
using MelleRia.Cad.PlugIn;
using Application = ZwSoft.ZwCAD.ApplicationServices.Application;

namespace MelleRia.Cad.PlugIn
{
    public partial class FunctionLogic
    {
        /// <summary>
        /// Returns true without changing anything when the name is empty or the layer does not
        /// exist. Any exception gives false. Freezing sets only IsFrozen and leaves the on/off
        /// state as it was, while unfreezing also turns the layer on.
        /// </summary>
        public static bool AppointLayerControl(string strLayerName, bool isFrozen)
        {
            //图层控制
            if (string.IsNullOrEmpty(strLayerName))
                return true;

            Database db = HostApplicationServices.WorkingDatabase;
            try
            {
                using (Transaction trans = db.TransactionManager.StartTransaction())
                {
                    LayerTable layTable = trans.GetObject(db.LayerTableId, OpenMode.ForWrite, false) as LayerTable;
                    ObjectId layoutId = ObjectId.Null;
                    bool isHas = layTable.Has(strLayerName);
                    // Returning here disposes the transaction uncommitted, which is harmless
                    // because nothing was modified yet.
                    if (!isHas)
                        return true;
                    LayerTableRecord layRcd = trans.GetObject(layTable[strLayerName], OpenMode.ForWrite, false) as
                        LayerTableRecord;
                    // When isFrozen is true only the frozen flag changes, so a layer that was off
                    // stays off.
                    if (isFrozen)
                        layRcd.IsFrozen = isFrozen;
                    else
                    {
                        layRcd.IsOff = false;
                        layRcd.IsFrozen = false;
                    }
                    // Without the commit, disposing the transaction rolls back the layer changes.
                    trans.Commit();
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Neither parameter is read, and any call returns true.
        /// </summary>
        public static bool EnumPostilControl(bool isForzen, PackageStateTypes type)
        {
            return true;
        }



        /// <summary>
        /// 切分模型空间
        /// </summary>
        /// <returns></returns>
        public static bool SpiltModel(string spiltMianFileName, string spiltFilePath, Point3d minPt, Point3d maxPt)
        {
            // The database is created without a default drawing and is not tied to an open
            // document, so the source file is read without opening it in the editor.
            using (Database original = new Database(false, true))
            {
                original.ReadDwgFile(spiltMianFileName, FileShare.ReadWrite, true, "");
                // CloseInput(true) loads the whole file into memory and releases the file handle.
                original.CloseInput(true);
                StateProgressBar bar = new StateProgressBar(BarState.GetEntitySpace);
                bar.Show();
                bar.ShowProcess(BarState.GetEntitySpace, 10, "图元判定中", null);
                // A first pass only counts entities, so the second pass can report progress at one
                // third and two thirds.
                int entCount = 0;
                using (Transaction tran = original.TransactionManager.StartTransaction())
                {
                    // Model space is read, whatever space was current when the file was saved.
                    BlockTableRecord bltr = tran.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(original), OpenMode.ForRead) as BlockTableRecord;
                    foreach (var entId in bltr)
                    {
                        entCount++;
                    }
                }
                int iCount = 0;
                ObjectIdCollection idColl = new ObjectIdCollection();
                using (Transaction tran = original.TransactionManager.StartTransaction())
                {
                    BlockTableRecord bltr = tran.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(original), OpenMode.ForRead) as BlockTableRecord;
                    foreach (var entId in bltr)
                    {

                        iCount++;
                        // Integer division sets the milestones; with 10 entities they fall at 3
                        // and 6 (10/3=3, 3*2=6). With fewer than 3 entities both milestones are 0,
                        // and iCount never reaches 0.
                        if (iCount == entCount / 3)
                        {
                            bar.ShowProcess(BarState.GetEntitySpace, 36, "图元判定中", null);
                        }
                        if (iCount == entCount / 3 * 2)
                        {
                            bar.ShowProcess(BarState.GetEntitySpace, 62, "图元判定中", null);
                        }
                        // Objects that are not entities are skipped and never collected.
                        Entity ent = tran.GetObject(entId, OpenMode.ForRead) as Entity;
                        if (ent == null)
                            continue;
                        // Reading GeometricExtents throws for entities without bounds, and those
                        // entities are kept unconditionally.
                        try
                        {
                            Extents3d tmpEntExt = ent.GeometricExtents;
                        }
                        catch (Exception)
                        {
                            //无边界
                            idColl.Add(entId);
                            continue;
                        }

                        // The four corners of the entity's 2D bounding box are tested. The entity
                        // is kept if CADBase.PtInRect reports Inside for at least one of them with
                        // tolerance 0.0001, so a box that covers the rectangle while every corner
                        // is outside is not picked.
                        List<Point2d> pts = new List<Point2d>();
                        pts.Add(new Point2d(ent.GeometricExtents.MinPoint.X, ent.GeometricExtents.MinPoint.Y));
                        pts.Add(new Point2d(ent.GeometricExtents.MinPoint.X, ent.GeometricExtents.MaxPoint.Y));
                        pts.Add(new Point2d(ent.GeometricExtents.MaxPoint.X, ent.GeometricExtents.MaxPoint.Y));
                        pts.Add(new Point2d(ent.GeometricExtents.MaxPoint.X, ent.GeometricExtents.MinPoint.Y));
                        bool isInRect = false;
                        foreach (Point2d pt in pts)
                        {
                            if (CADBase.PtInRect(pt, CADBase.ToPoint2d(minPt), CADBase.ToPoint2d(maxPt), 0.0001) == CADBase.RelativePosition.Inside)
                            {
                                isInRect = true;
                                break;
                            }
                        }
                        if (isInRect)
                        {
                            idColl.Add(entId);
                        }
                    }
                }
                bar.ShowProcess(BarState.GetEntitySpace, 90, "开始保存", null);
                Database newDb = null;
                try
                {

                    // Wblock copies the collected ids, with their referenced tables and
                    // definitions, into a new database with the origin as base point.
                    newDb = original.Wblock(idColl, Point3d.Origin);
                    newDb.SaveAs(spiltFilePath, true, DwgVersion.AC1021, newDb.SecurityParameters);
                }
                catch (System.Exception ex)
                {
                    // The bar is driven to 100 before the exception propagates, so it does not
                    // stay stuck on the save step.
                    bar.ShowProcess(BarState.GetEntitySpace, 100, "完毕", null);
                    throw ex;
                }
                bar.ShowProcess(BarState.GetEntitySpace, 100, "完毕", null);
                return true;
            }
        }

        /// <summary>
        /// 切分模型空间
        /// </summary>
        /// <returns></returns>
        public static bool SpiltModel(string spiltFilePath, Point3d minPt, Point3d maxPt, double selTol = 0.5)
        {
            // Every exception, including the one thrown for an empty selection, is turned into a
            // false result.
            try
            {
                DocumentCollection docColl = Application.DocumentManager;
                Document doc = docColl.MdiActiveDocument;
                if (doc == null) { return false; }

                // The view is zoomed to the rectangle with a 1.2 margin because crossing-window
                // selection works against what is visible on screen.
                ToolFun.Zoom(minPt, maxPt, 1.2);
                //选择的时候加入容差存在
                Point3d selMinPt = new Point3d(minPt.X - selTol, minPt.Y - selTol, minPt.Z);
                Point3d selMaxPt = new Point3d(maxPt.X + selTol, maxPt.Y + selTol, maxPt.Z); ;

                Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;

                // A crossing window picks entities that lie inside the window or cross its border.
                PromptSelectionResult selRes = ed.SelectCrossingWindow(selMinPt, selMaxPt);
                if (selRes.Status != PromptStatus.OK || selRes.Value.Count == 0)
                {

                    throw new Exception("选择物体失败！");
                }
                //不在检查模板图元  模板图元全部切分
                ObjectIdCollection idColl = new ObjectIdCollection();
                foreach (var id in selRes.Value.GetObjectIds())
                {
                    idColl.Add(id);
                }
                // The selection is written as-is into a new database and saved, with no further
                // filtering.
                Database newDb = doc.Database.Wblock(idColl, Point3d.Origin);
                newDb.SaveAs(spiltFilePath, true, DwgVersion.AC1021, newDb.SecurityParameters);

                return true;
            }
            catch (Exception)
            {

                return false;
            }

        }

        /// <summary>
        /// 切分布局图
        /// </summary>
        /// <returns></returns>
        public static bool SpiltLayout(string spiltMianFileName /*母图的文件路径*/, string spiltFilePath, Point3d minPt, Point3d maxPt)
        {
            // The source file is altered only in memory. The result is written to spiltFilePath,
            // so the source file on disk is not overwritten unless both paths are the same.
            using (Database database = new Database(false, true))
            {
                database.ReadDwgFile(spiltMianFileName, FileShare.ReadWrite, true, "");
                database.CloseInput(true);
                StateProgressBar bar = new StateProgressBar(BarState.GetEntitySpace);
                bar.Show();
                bar.ShowProcess(BarState.GetEntitySpace, 10, "图元判定中", null);
                int entCount = 0;
                using (Transaction tran = database.TransactionManager.StartTransaction())
                {
                    // The paper space is read, whatever space was current when the file was
                    // saved.
                    BlockTableRecord bltr = tran.GetObject(SymbolUtilityServices.GetBlockPaperSpaceId(database), OpenMode.ForRead) as BlockTableRecord;
                    foreach (var entId in bltr)
                    {
                        entCount++;
                    }
                }
                int iCount = 0;
                List<ObjectId> idList = new List<ObjectId>();
                using (Transaction tran = database.TransactionManager.StartTransaction())
                {
                    // ObjectId.GetObject uses the transaction opened just above, so the record is
                    // read inside it.
                    BlockTableRecord bltr = SymbolUtilityServices.GetBlockPaperSpaceId(database).GetObject(OpenMode.ForRead) as BlockTableRecord;

                    foreach (var entId in bltr)
                    {

                        iCount++;
                        // The milestones are computed as in SpiltModel, but they report 26 and 42
                        // percent.
                        if (iCount == entCount / 3)
                        {
                            bar.ShowProcess(BarState.GetEntitySpace, 26, "图元判定中", null);

                        }
                        if (iCount == entCount / 3 * 2)
                        {
                            bar.ShowProcess(BarState.GetEntitySpace, 42, "图元判定中", null);
                        }
                        Entity ent = tran.GetObject(entId, OpenMode.ForRead) as Entity;

                        if (ent == null)
                            continue;
                        // Viewports are kept wherever they lie, so the layout's views of model
                        // space survive the cut.
                        if (ent is Viewport)
                        {
                            idList.Add(entId);
                            continue;
                        }
                        try
                        {
                            Extents3d tmpEntExt = ent.GeometricExtents;
                        }
                        catch (Exception)
                        {
                            //无边界
                            idList.Add(entId);
                            continue;
                        }

                        List<Point2d> pts = new List<Point2d>();
                        pts.Add(new Point2d(ent.GeometricExtents.MinPoint.X, ent.GeometricExtents.MinPoint.Y));
                        pts.Add(new Point2d(ent.GeometricExtents.MinPoint.X, ent.GeometricExtents.MaxPoint.Y));
                        pts.Add(new Point2d(ent.GeometricExtents.MaxPoint.X, ent.GeometricExtents.MaxPoint.Y));
                        pts.Add(new Point2d(ent.GeometricExtents.MaxPoint.X, ent.GeometricExtents.MinPoint.Y));
                        bool isInRect = false;
                        foreach (Point2d pt in pts)
                        {
                            if (CADBase.PtInRect(pt, CADBase.ToPoint2d(minPt), CADBase.ToPoint2d(maxPt), 0.0001) == CADBase.RelativePosition.Inside)
                            {
                                isInRect = true;
                                break;
                            }
                        }
                        if (isInRect)
                        {
                            idList.Add(entId);
                        }
                    }
                    bar.ShowProcess(BarState.GetEntitySpace, 60, "图元获取完成", null);
                    // A second pass hands every id not in idList to CADBase.DelEnt, including
                    // non-entity objects skipped above. idList.Exists is a linear scan, so this
                    // pass grows with the product of the two counts.
                    foreach (var entId in bltr)
                    {
                        if (idList.Exists(a => { return a == entId; }))
                            continue;
                        CADBase.DelEnt(entId, database);
                    }
                    // The deletions become permanent only on commit. Without it, the saved file
                    // would contain the full paper space.
                    tran.Commit();
                    bar.ShowProcess(BarState.GetEntitySpace, 90, "图元筛选完成", null);
                }
                // The whole file is saved back, so everything not erased above (other spaces,
                // other layouts, tables) is kept in the output; only the paper space is
                // filtered.
                database.SaveAs(spiltFilePath, true, DwgVersion.AC1021, database.SecurityParameters);
                bar.ShowProcess(BarState.GetEntitySpace, 100, "另存完成", null);

                return true;
            }
        }

        /// <summary>
        /// 切分布局图
        /// </summary>
        /// <returns></returns>
        public static bool SpiltLayout(string spiltFilePath, Point3d minPt, Point3d maxPt, double selTol = 0.5)
        {

            // Returns false without throwing when there is no active document, the selection is
            // empty, or copying or reading the file fails.
            DocumentCollection docColl = Application.DocumentManager;
            Document doc = docColl.MdiActiveDocument;
            if (doc == null) { return false; }

            ToolFun.Zoom(minPt, maxPt, 1.2);
            //选择的时候加入容差存在
            Point3d selMinPt = new Point3d(minPt.X - selTol, minPt.Y - selTol, minPt.Z);
            Point3d selMaxPt = new Point3d(maxPt.X + selTol, maxPt.Y + selTol, maxPt.Z); ;

            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
            PromptSelectionResult selRes = ed.SelectCrossingWindow(selMinPt, selMaxPt);
            // Only the selection value is checked. A cancelled or failed selection with no value
            // also returns false.
            if (selRes.Value == null || selRes.Value.Count == 0)
            {
                return false;
            }
            List<ObjectId> idList = new List<ObjectId>(selRes.Value.GetObjectIds());
            //删除没有在图框内的图元
            for (int i = 0; i < idList.Count; i++)
            {
                using (Transaction tran = doc.Database.TransactionManager.StartTransaction())
                {
                    if (!ToolFun.IsTemplateEntity(idList[i]))
                    {
                        continue;
                    }
                    //去除不在图框内的图元
                    BlockReference ent = idList[i].GetObject(OpenMode.ForRead) as BlockReference;
                    Point2d pt = CADBase.ToPoint2d(CADBase.GetMidPt(ent.GeometricExtents.MinPoint, ent.GeometricExtents.MaxPoint));
                    if (CADBase.PtInRect(pt, CADBase.ToPoint2d(selMinPt), CADBase.ToPoint2d(selMaxPt), 0.0001) == CADBase.RelativePosition.Outside)
                    {
                        // Stepping i back after RemoveAt keeps the element that shifted into slot
                        // i from being skipped. For [a,b,c], removing b at i=1 sets i to 0, and
                        // the loop then checks c at 1.
                        idList.RemoveAt(i);
                        i--;
                    }
                }

            }
            // Handles are recorded because ObjectIds differ between the open document and the copy
            // reopened from disk, while handles are stored in the file. A failure to open an id,
            // or a duplicate handle, is ignored.
            Dictionary<Handle, ObjectId> existDic = new Dictionary<Handle, ObjectId>();
            using (Transaction tran = doc.Database.TransactionManager.StartTransaction())
            {
                foreach (var entId in idList)
                {

                    try
                    {
                        Entity ent = entId.GetObject(OpenMode.ForRead) as Entity;
                        Handle entHandle = ent.Handle;
                        existDic.Add(entHandle, entId);
                    }
                    catch (Exception)
                    {

                    }
                }
            }
            // The current layout's block record name is captured here so the same layout block can
            // be looked up in the copied file.
            string layoutName = string.Empty;
            using (Transaction tran = doc.Database.TransactionManager.StartTransaction())
            {
                string layout = LayoutManager.Current.CurrentLayout;
                Layout lt = tran.GetObject(LayoutManager.Current.GetLayoutId(layout), OpenMode.ForRead) as Layout;
                BlockTableRecord bltr = lt.BlockTableRecordId.GetObject(OpenMode.ForRead) as BlockTableRecord;
                layoutName = bltr.Name;
            }

            try
            {
                // The copy is the drawing as last saved to disk, not edits made in the open
                // document since then.
                File.Copy(doc.Name, spiltFilePath, true);
            }
            catch (Exception ex)
            {
                Application.ShowAlertDialog("复制文件失败：" + ex.Message);
                return false;
            }
            using (Database database = new Database(false, true))
            {
                try
                {
                    database.ReadDwgFile(spiltFilePath, FileShare.ReadWrite, true, "");
                    database.CloseInput(true);
                }
                catch (Exception ex)
                {
                    Application.ShowAlertDialog("读取复制图异常：" + ex.Message);
                    return false;
                }
                using (Transaction tran = database.TransactionManager.StartTransaction())
                {
                    BlockTable blt = tran.GetObject(database.BlockTableId, OpenMode.ForRead) as BlockTable;
                    // The layout block is found by name in the copy, so that name must also exist
                    // in the saved file.
                    BlockTableRecord bltr = tran.GetObject(blt[layoutName], OpenMode.ForRead) as BlockTableRecord;
                    List<ObjectId> delIdCol = new List<ObjectId>();
                    Dictionary<Handle, ObjectId> allExistDic = new Dictionary<Handle, ObjectId>();
                    // Viewports are left out of allExistDic, so they are never erased.
                    foreach (var entId in bltr)
                    {
                        Entity ent = tran.GetObject(entId, OpenMode.ForRead) as Entity;
                        if (ent is Viewport)
                        {
                            continue;
                        }
                        allExistDic.Add(ent.Handle, entId);
                    }
                    // Any entity in the layout block whose handle was not in the kept selection is
                    // queued for erasing.
                    foreach (var de in allExistDic)
                    {
                        if (!existDic.ContainsKey(de.Key))
                        {
                            delIdCol.Add(de.Value);
                        }
                    }
                    if (delIdCol.Count > 0)
                    {
                        // The block record is opened for write only when something is to be
                        // erased.
                        bltr.UpgradeOpen();
                        foreach (var entId in delIdCol)
                        {
                            try
                            {
                                Entity ent = entId.GetObject(OpenMode.ForWrite) as Entity;
                                // Erase failures are ignored, and the remaining entities are still
                                // processed.
                                ent.Erase(true);
                            }
                            catch (Exception)
                            {

                            }
                        }
                    }
                    tran.Commit();
                }
                // The whole copy, with other layouts and model space untouched, is written back
                // over itself as AC1021.
                database.SaveAs(spiltFilePath, true, DwgVersion.AC1021, database.SecurityParameters);
            }
            return true;

        }
    }
}
