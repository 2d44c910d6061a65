/*
 * Moves part of a drawing into its own DWG, simplifies title blocks in such a file, and loads,
 * fetches and exports review comment markups for the active drawing. SpiltLayoutNew selects a
 * region, tags the chosen entities with XData, and copies the whole database with Wblock. It then
 * erases every untagged entity in the copy's current layout, saves the copy, and finally erases
 * the tagged entities from the open drawing. GetAuditMark looks the drawing up by path and returns
 * comment DTOs, creating the GW_Audit_MARK layer and GW_HXPZ text style when there are comments.
 * LoadAuidtMark takes such a list, creates each missing markup and moves all markups onto
 * GW_Audit_MARK. SpiltAuditMark clones the entities on the current user's GW_Audit_MARK layers,
 * together with the GW_HXPZ style, into a new DWG.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Windows;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.Runtime;
using Application = ZwSoft.ZwCAD.ApplicationServices.Application;
using Exception = System.Exception;

namespace MelleRia.Cad.PlugIn
{
    public partial class FunctionLogic
    {
        /// <summary>
        /// 图纸拆分
        /// </summary>
        /// <param name="spiltFilePath">拆分后文件路径</param>
        /// <param name="minPt">minPt基点的世界坐标</param>
        /// <param name="maxPt">maxPt相对于minPt的世界坐标</param>
        /// <param name="selTol">选择误差</param>
        /// <returns></returns>
        public static bool SpiltLayoutNew(string spiltFilePath, Point3d minPt, Point3d maxPt, double selTol = 0.5)
        {
            // Without an active document the method returns false before zooming, selecting or
            // writing anything, because every later step works on this document's database and
            // editor.
            Document doc = Application.DocumentManager.MdiActiveDocument;
            if(doc == null)
            {
                return false;
            }
            //放大拆分区域
            ToolFun.Zoom(minPt, maxPt, 1.2);
            // The window is enlarged by selTol on each side, so objects lying on the border are
            // still caught. For example, min (0,0) and max (100,50) with the default 0.5 become
            // (-0.5,-0.5) and (100.5,50.5).
            Point3d tmpMinPt = new Point3d(minPt.X - selTol, minPt.Y - selTol, minPt.Z);
            Point3d tmpMaxPt = new Point3d(maxPt.X + selTol, maxPt.Y + selTol, maxPt.Z);
            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;//交互启动选择
            // A crossing window picks up entities that lie inside the rectangle and also entities
            // that only touch or overlap it. Window selection works on what is shown on screen,
            // which is why the region is zoomed to first.
            PromptSelectionResult psr = ed.SelectCrossingWindow(tmpMinPt, tmpMaxPt);//框选拆分区域内所有对象
            // A failed or cancelled selection and an empty one are treated alike: nothing is
            // tagged, no file is written and false is returned.
            if (psr.Status != PromptStatus.OK || psr.Value.Count == 0)
            {
                return false;//没有选中图元
            }
            // lst starts with every selected entity, not only title blocks. After filtering, it is
            // the set that gets tagged, kept in the saved copy and erased from the open drawing at
            // the end.
            List<ObjectId> lst = new List<ObjectId>(psr.Value.GetObjectIds());//选中的图框id集合
            //根据世界坐标查询图框，将缩放区域单相交图框剔除
            using (Transaction trans = doc.Database.TransactionManager.StartTransaction())
            {
                for (int i = 0; i < lst.Count; i++)
                {
                    // Only ids that IsTemplateEntity accepts are tested against the window. Every
                    // other entity stays in lst wherever it lies.
                    if (!ToolFun.IsTemplateEntity(lst[i]))
                    {
                        continue;//非图框图元继续类型判断
                    }
                    // The cast result is used without a null check, so every id that
                    // IsTemplateEntity accepts is expected to open as a BlockReference.
                    var br = lst[i].GetObject(OpenMode.ForRead) as BlockReference;
                    // A title block counts as inside when the centre of its extents lies in the
                    // enlarged window. A block that the crossing window only grazes at its edge is
                    // dropped from the cut.
                    Point2d _pt = CADBase.ToPoint2d(CADBase.GetMidPt(br.GeometricExtents.MinPoint, br.GeometricExtents.MaxPoint));
                    // The test is done in 2D with a tolerance of 0.0001, and only an Outside
                    // result removes the block. For example, block extents (90,0)-(130,40) give a
                    // centre of (110,20); against the window (-0.5,-0.5)-(100.5,50.5) the centre's
                    // X of 110 exceeds 100.5, so the block is dropped.
                    if (CADBase.PtInRect(_pt, CADBase.ToPoint2d(tmpMinPt), CADBase.ToPoint2d(tmpMaxPt), 0.0001) == CADBase.RelativePosition.Outside)
                    {
                        // The list is changed while it is walked, so i is stepped back after each
                        // removal to avoid skipping the next id.
                        lst.RemoveAt(i);//排除正好贴在拆分区域范围的图框，如果中心点在范围外就合理排除
                        i--;
                    }
                }
            }
            //无关联图元添加扩展字典
            using (Transaction trans = doc.Database.TransactionManager.StartTransaction())
            {
                // The table is opened for write even when the app name already exists, because it
                // may need a new record.
                RegAppTable regApps = trans.GetObject(doc.Database.RegAppTableId, OpenMode.ForWrite) as RegAppTable;
                // A second record with the same name cannot be added to the table, so the name is
                // registered only when it is missing.
                if (!regApps.Has("GW_Spilt"))
                {
                    RegAppTableRecord regApp = new RegAppTableRecord();
                    regApp.Name = "GW_Spilt";
                    regApps.Add(regApp);
                    // Handing the new record to the transaction ties it to the commit at the end
                    // of this block.
                    trans.AddNewlyCreatedDBObject(regApp, true);
                }
                foreach (ObjectId item in lst)
                {
                    // A failure on any one entity is swallowed and the loop goes on; that entity
                    // is then left without the marker.
                    try
                    {
                        // ObjectId.GetObject works inside the transaction started above, because
                        // it is the top transaction.
                        var ent = item.GetObject(OpenMode.ForWrite) as Entity;
                        ResultBuffer resbuf = new ResultBuffer();
                        // Group 1001 names the registered app and 1000 holds the marker string.
                        // The app name must exist in the RegAppTable before XData can refer to it,
                        // which is why it is added above.
                        resbuf.Add(new TypedValue(1001, "GW_Spilt"));
                        resbuf.Add(new TypedValue(1000, "GW_Spilt_Mark"));
                        // Setting XData replaces only the GW_Spilt group, so earlier app data on
                        // the entity survives.
                        ent.XData = resbuf;//有扩展数据添加字段，无则创建
                    }
                    catch (Exception)
                    { 
                    
                    }
                    
                }
                // Committing here writes the markers into the database before Wblock copies it, so
                // the copy carries them.
                trans.Commit();
            }
            //获取图纸布局名称
            string layoutName = string.Empty;
            using (Transaction trans = doc.Database.TransactionManager.StartTransaction())
            {
                // CurrentLayout gives the tab name, and GetLayoutId turns that name into the
                // Layout object's id.
                string curLayoutFromTab = LayoutManager.Current.CurrentLayout;
                // The layout's block record name is read here because it is the key used to find
                // the same layout in the Wblock copy.
                Layout layout = trans.GetObject(LayoutManager.Current.GetLayoutId(curLayoutFromTab), OpenMode.ForRead) as Layout;
                BlockTableRecord layoutBtr = layout.BlockTableRecordId.GetObject(OpenMode.ForRead) as BlockTableRecord;
                // This is the name of the layout's block table record, for example *Model_Space or
                // *Paper_Space, not the tab name that the user sees.
                layoutName = layoutBtr.Name;
            }
            //另存文件
            using (Database db = doc.Database.Wblock())
            {
                // Wblock() copies the whole database into a new in-memory Database that the using
                // block disposes. The erasing below happens only in that copy, never in the open
                // drawing.
                using (Transaction trans = db.TransactionManager.StartTransaction())
                {
                    BlockTable btb = trans.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                    // The indexer looks up the record by the name read earlier, so the same layout
                    // is found in the copy.
                    BlockTableRecord btrLayout = trans.GetObject(btb[layoutName], OpenMode.ForRead) as BlockTableRecord;
                    List<ObjectId> ents = new List<ObjectId>();
                    //升级页面布局可写，将不需要的实体删除
                    foreach (ObjectId item in btrLayout)
                    {                   
                        // Only entities owned by this one layout record are examined. Other
                        // layouts and spaces in the copy keep all their contents.
                        var ent = trans.GetObject(item, OpenMode.ForRead) as Entity;
                        // Viewports are never erased, so the layout keeps its views in the cut
                        // file.
                        if(ent is Viewport)
                        {
                            continue;
                        }
                        
                        bool isReady = false;
                        // XData returns the data of every registered app on the entity, not only
                        // the GW_Spilt group, which is why the loop below scans all values.
                        ResultBuffer readyResbuf = ent.XData;
                        if (readyResbuf != null)
                        {
                            foreach (TypedValue tv in readyResbuf)
                            {
                                // An entity is kept when any of its 1000 strings equals the
                                // marker, whatever app group that string belongs to.
                                if (tv.TypeCode == 1000)
                                {
                                    string str = tv.Value as string;
                                    if (str.Equals("GW_Spilt_Mark"))
                                    {
                                        isReady = true;//已被扩展字典标记的不需要删除
                                    }
                                }
                            }
                        }
                        if (!isReady)
                        {
                            // The ids are collected first and erased afterwards, so the record is
                            // not changed while it is being enumerated.
                            ents.Add(item);//先收集后面再删除
                        }
                    }
                    // The layout record is upgraded to write only when there is something to
                    // erase.
                    if (ents.Count > 0)
                    {
                        btrLayout.UpgradeOpen();//打开可写权限
                        foreach (ObjectId item in ents)
                        {
                            try
                            {
                                // An entity that cannot be opened for write or erased is skipped
                                // silently, so it stays in the saved copy.
                                Entity ent = item.GetObject(OpenMode.ForWrite) as Entity;
                                ent.Erase();
                            }
                            catch (Exception)
                            {

                            }
                        }
                    }
                    // The erasures must be committed before SaveAs, or the saved file would still
                    // contain them.
                    trans.Commit();
                }
                // Passing true as the second argument keeps any existing file at the path as a
                // backup before the new one is written.
                db.SaveAs(spiltFilePath, true, DwgVersion.Current, db.SecurityParameters);
            }
            //用原图纸库删除之前标记为拆分图元
            using (Transaction trans = doc.Database.TransactionManager.StartTransaction())
            {
                // The same lst is erased from the open drawing only after the copy is saved, so
                // the cut region is moved out and not duplicated. The erasure is not saved to disk
                // by this method.
                foreach (ObjectId item in lst)
                {
                    try
                    {
                        var ent = item.GetObject(OpenMode.ForWrite) as Entity;
                        ent.Erase();
                    }
                    catch (Exception)
                    {

                    }
                }
                trans.Commit();
            }
            // true means a file was written, even if some entities failed to tag or erase along
            // the way.
            return true;
        }
        /// <summary>
        /// 图纸拆分数据处理，暂时将拆分的图框和内容进行整合为单一实体
        /// </summary>
        /// <param name="spiltFilePath"></param>
        /// <returns></returns>
        public static bool FetchSpiltDealWith(string spiltFilePath)
        {
            // Any exception is rethrown as a plain Exception that keeps only the message, prefixed
            // with the method name.
            try
            {
                // new Database(false, true) makes an empty database with no default drawing and no
                // document, the form that ReadDwgFile expects.
                using (Database db = new Database(false, true))
                {
                    db.ReadDwgFile(spiltFilePath, global::System.IO.FileShare.ReadWrite, true, "");
                    // CloseInput(true) reads every object into memory and lets go of the file, so
                    // SaveAs can later write back to the same path.
                    db.CloseInput(true);
                    using (Transaction trans = db.TransactionManager.StartTransaction())
                    {
                        // CurrentSpaceId is the space that was current when the file was saved, so
                        // only title blocks in that space are replaced.
                        BlockTableRecord modelSpace=trans.GetObject(db.CurrentSpaceId, OpenMode.ForRead) as BlockTableRecord;
                        foreach(ObjectId item in modelSpace)
                        {
                            // The database is passed explicitly because this file is not open as a
                            // document.
                            if(!CADBase.IsTemplateEntity(item,db))
                            {
                                continue;
                            }
                            var br = trans.GetObject(item, OpenMode.ForRead) as BlockReference;
                            if (br == null)
                            {
                                continue;
                            }
                            DBObjectCollection dbObjectCollection = new DBObjectCollection();
                            // Explode returns new objects that are not added to the database. They
                            // are used here only to measure extents.
                            br.Explode(dbObjectCollection);
                            // A default Extents3d is all zeros, so the first part's extents are
                            // assigned rather than added. Otherwise the box would always stretch
                            // to the origin: parts spanning (100,100)-(520,397) would give
                            // (0,0)-(520,397).
                            Extents3d extents3d = new Extents3d();
                            bool hasExtents = false;
                            for (int i = 0; i < dbObjectCollection.Count; i++)
                            {
                                Entity ent = dbObjectCollection[i] as Entity;
                                if (ent != null)
                                {
                                    // Parts that have no geometric extents throw and are skipped,
                                    // so they do not contribute to the outline.
                                    try
                                    {
                                        if (hasExtents)
                                        {
                                            extents3d.AddExtents(ent.GeometricExtents);
                                        }
                                        else
                                        {
                                            extents3d = ent.GeometricExtents;
                                            hasExtents = true;
                                        }
                                    }
                                    catch (Exception)
                                    {

                                    }
                                }
                            }
                            // When no exploded part gives extents, hasExtents stays false and all
                            // four vertices sit at the corners of the untouched extents3d.
                            Polyline p = new Polyline();
                            // The corners go min/min, min/max, max/max, max/min, so the closed
                            // polyline traces the box without crossing itself.
                            p.AddVertexAt(0, new Point2d(extents3d.MinPoint.X, extents3d.MinPoint.Y), 0, 0, 0);
                            p.AddVertexAt(1, new Point2d(extents3d.MinPoint.X, extents3d.MaxPoint.Y), 0, 0, 0);
                            p.AddVertexAt(2, new Point2d(extents3d.MaxPoint.X, extents3d.MaxPoint.Y), 0, 0, 0);
                            p.AddVertexAt(3, new Point2d(extents3d.MaxPoint.X, extents3d.MinPoint.Y), 0, 0, 0);
                            p.Closed = true;
                            // ConstantWidth is in drawing units, so the outline is one unit wide
                            // whatever the drawing's scale.
                            p.ConstantWidth = 1;
                            // The outline is added to db's current space, the same space the block
                            // reference came from.
                            CADBase.AddToCurrentSpace(p, db);
                            // The reference was opened for read while iterating, so it is upgraded
                            // before it is erased.
                            br.UpgradeOpen();
                            br.Erase();
                        }
                        trans.Commit();
                    }
                    // The result overwrites the file it was read from; true again keeps the
                    // previous file as a backup.
                    db.SaveAs(spiltFilePath, true, DwgVersion.Current, db.SecurityParameters);
                }
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception("FetchSpiltDealWith 异常:" + ex.Message);
            }
        }
        /// <summary>
        /// 批量批注加载/仅加载不存在的批注id
        /// </summary>
        /// <returns></returns>
        public static bool LoadAuidtMark(List<MelleRia.Common.Base.DTO.AuditMarkInfoDTO> auditMarkInfoDTOs)
        {
            try
            {
                // Returns false when no document is active, before any list is changed or any
                // message is shown.
                Document doc = Application.DocumentManager.MdiActiveDocument;
                if (doc == null)
                {
                    return false;
                }
                // curLayoutName is the fallback layout for comments whose JSON names none.
                string curLayoutName = CADBase.GetCurLayoutName(doc);
                List<MelleRia.Common.Base.DTO.AuditMarkInfoDTO> haveno = new List<MelleRia.Common.Base.DTO.AuditMarkInfoDTO>();
                List<string> allLayoutName = CADBase.GetAllLayoutName(doc);
                // This first pass only checks layouts. Comments whose layout is missing are moved
                // from the caller's list into haveno, so the caller sees a shorter list
                // afterwards.
                for(int i=0;i< auditMarkInfoDTOs.Count;i++)
                {
                    // A comment whose JSON gives null is left in the list here; the second pass
                    // skips it.
                    MelleRia.Common.Base.DTO.AuditMarkEntDTO entDTO = MelleRia.Cad.DataInteraction.DTOInfoMethod.GetAuditMarkEntDTOJsonObject(auditMarkInfoDTOs[i].EntityInfoJosn);
                    if (entDTO != null)
                    {
                        // A comment with no layout name is placed on the current layout.
                        if (string.IsNullOrEmpty(entDTO.LayoutName))
                        {
                            entDTO.LayoutName = curLayoutName;
                        }
                        // The check is an exact, case-sensitive match against the names returned
                        // by GetAllLayoutName.
                        if (!allLayoutName.Contains(entDTO.LayoutName))
                        {
                            haveno.Add(auditMarkInfoDTOs[i]);
                            // The caller's list is shortened in place, and i is stepped back so
                            // the next item is not skipped.
                            auditMarkInfoDTOs.RemoveAt(i);
                            i--;
                        }
                    }
                }
                // A single message box lists the content of every dropped comment, one per line.
                // It is shown before any markup is created.
                if(haveno.Count!=0)
                {
                    string messageTxt = "以下批注未找到对应的布局：\r\n";
                    foreach (MelleRia.Common.Base.DTO.AuditMarkInfoDTO item in haveno)
                    {
                        messageTxt += item.AuditContent + "\r\n";
                    }
                    messageTxt += "以上批注不会加载！";
                    MessageBox.Show(messageTxt, "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                //整合数据
                TypedValue[] tv = new TypedValue[1] { new TypedValue((int)DxfCode.Start, "GWAUDITMARK") };//根据实体类型过滤
                SelectionFilter filter = new SelectionFilter(tv);
                // SelectAll searches the whole drawing, all layouts included, so markups on any
                // layout count as existing.
                PromptSelectionResult psr = doc.Editor.SelectAll(filter); //查找文档中所有批注实体
                using (Transaction trans = doc.Database.TransactionManager.StartTransaction())
                {
                    List<string> haveGuids = new List<string>();//已存在的库中不需要添加并且更新信息
                    if (psr.Status == PromptStatus.OK)
                    {
                        foreach (ObjectId entId in psr.Value.GetObjectIds())//Value	If Status is PromptStatus.OK then the selection set containing the user-selected entities, otherwise null
                        {
                            // Each found markup is wrapped to read its Guid, and that Guid is
                            // matched against the DTO ID below.
                            MelleRiaExtent.CEMAuditMark bt = new MelleRiaExtent.CEMAuditMark(entId);//加载内存数据/仅有一个块参照
                            haveGuids.Add(bt.Guid);
                        }
                    }
                    foreach (MelleRia.Common.Base.DTO.AuditMarkInfoDTO item in auditMarkInfoDTOs)
                    {
                        // Markups already in the drawing are found by their stored Guid. Loading
                        // the same comments twice therefore creates no duplicates.
                        if (haveGuids.Contains(item.ID))
                        {
                            continue;
                        }
                        // Comments with no entity JSON cannot be placed and are skipped without
                        // any message.
                        if (string.IsNullOrEmpty(item.EntityInfoJosn))
                        {
                            continue;
                        }
                        MelleRia.Common.Base.DTO.AuditMarkEntDTO entDTO = MelleRia.Cad.DataInteraction.DTOInfoMethod.GetAuditMarkEntDTOJsonObject(item.EntityInfoJosn);
                        if (entDTO == null)
                        {
                            continue;
                        }
                        
                        // The type strings are matched exactly. A type that matches none of the
                        // three branches is skipped without an error.
                        if(entDTO.Type.Equals("标准批注"))
                        {
                            try
                            {
                                // QuestionTime goes through Convert.ToDateTime and is shown as a
                                // short date in the current culture. A string that cannot be
                                // parsed throws and turns into the creation-failed exception.
                                MelleRiaExtent.MelleRiaExtentAPI.AddMark(item.MarkType, new Point3d(entDTO.RectMinPtX, entDTO.RectMinPtY, 0), new Point3d(entDTO.RectMaxPtX, entDTO.RectMaxPtY, 0), entDTO.Scale, item.AuditMistakeType, item.AuditContent, item.ReviseUserName, Convert.ToDateTime(item.QuestionTime).ToShortDateString(), item.Index, item.OpinionState, item.ID, entDTO.LayoutName);
                            }
                            catch
                            {
                                // A single failed markup throws, which stops the loading of every
                                // comment after it.
                                throw new Exception("<" + item.AuditContent + ">批注创建失败！");
                            }
                        }

                        // The three type checks are separate ifs, not else-ifs, but exact matches
                        // on different strings mean at most one of them runs. A null Type throws
                        // and reaches the outer catch.
                        if (entDTO.Type.Equals("引线批注"))
                        {
                            try
                            {
                                // A leader markup uses only the leader start and end points; the
                                // rectangle fields are not passed.
                                MelleRiaExtent.MelleRiaExtentAPI.AddLeaderMark(item.MarkType, new Point3d(entDTO.LeadLineStartPtX, entDTO.LeadLineStartPtY, 0), new Point3d(entDTO.LeadLineEndPtX, entDTO.LeadLineEndPtY, 0), entDTO.Scale, item.AuditMistakeType, item.AuditContent, item.ReviseUserName, Convert.ToDateTime(item.QuestionTime).ToShortDateString(), item.Index, item.OpinionState, item.ID, entDTO.LayoutName);
                            }
                            catch
                            {
                                throw new Exception("<" + item.AuditContent + ">批注创建失败！");
                            }
                            
                        }
                        if (entDTO.Type.Equals("框选引线批注"))
                        {
                            try
                            {
                                // A framed leader markup needs both the rectangle corners and the
                                // leader points.
                                MelleRiaExtent.MelleRiaExtentAPI.AddRectLeaderMark(item.MarkType, new Point3d(entDTO.RectMinPtX, entDTO.RectMinPtY, 0), new Point3d(entDTO.RectMaxPtX, entDTO.RectMaxPtY, 0), new Point3d(entDTO.LeadLineStartPtX, entDTO.LeadLineStartPtY, 0), new Point3d(entDTO.LeadLineEndPtX, entDTO.LeadLineEndPtY, 0), entDTO.Scale, item.AuditMistakeType, item.AuditContent, item.ReviseUserName, Convert.ToDateTime(item.QuestionTime).ToShortDateString(), item.Index, item.OpinionState, item.ID, entDTO.LayoutName);
                            }
                            catch
                            {
                                throw new Exception("<" + item.AuditContent + ">批注创建失败！");
                            }
                           

                        }  
                    }
                    // Commit happens only when every comment was created; a thrown creation error
                    // leaves the transaction uncommitted.
                    trans.Commit();
                }
                //处理加载批注指定修改图元图层位置
                psr = doc.Editor.SelectAll(filter); //查找文档中所有批注实体
                if (psr.Status == PromptStatus.OK)
                {
                    using (Transaction trans = doc.Database.TransactionManager.StartTransaction())
                    {
                        foreach (ObjectId entId in psr.Value.GetObjectIds())//Value	If Status is PromptStatus.OK then the selection set containing the user-selected entities, otherwise null
                        {
                            try
                            {
                                Entity ent = entId.GetObject(OpenMode.ForWrite) as Entity;
                                // Setting Layer fails if the layer does not exist in the drawing;
                                // that failure is swallowed for each entity, and the markup keeps
                                // its layer.
                                ent.Layer = "GW_Audit_MARK";
                            }
                            catch (Exception)
                            {

                            }
                            
                        }
                        trans.Commit();
                    }
                }
                
            }
            catch (Exception ex)
            {
                // Every failure, including the per-comment creation errors, reaches the caller
                // wrapped again with this prefix and the inner message.
                throw new Exception("LoadAuidtMark失败！原因:" + ex.Message);
            }
            return true;
        }
        /// <summary>
        /// 获取当前图纸意见
        /// </summary>
        /// <param name="curDoc"></param>
        /// <returns></returns>
        public static List<MelleRia.Common.Base.DTO.AuditMarkInfoDTO> GetAuditMark(Document curDoc)
        {
            try
            {
                //目前条件路径信息区分设计区和校审区，后期需加入当前上下文归属
                //第一步当前文件路径查找库中记录
                var result = MelleRia.Common.Base.Tools.CacheTool.AuditResultGetByFilePath(curDoc.Name);
                var draw = MelleRia.Common.Base.Tools.CacheTool.DrawingGetByFilePath(curDoc.Name);
                if(result==null && draw == null)
                {
                    // A drawing that is found in neither area cannot load comments, so this
                    // exception is thrown.
                    throw new Exception("当前图纸不支持加载批注！仅设计区和校审区待办中的图纸支持加载批注！");
                }
                // This fallback only runs when draw was found, because a null result and a null
                // draw together have already thrown.
                if(result==null)
                {
                    result = MelleRia.Common.Base.Tools.CacheTool.ResultGetByFilePath(curDoc.Name);
                }
                List<MelleRia.Common.Base.DTO.AuditMarkInfoDTO> markInfo = null;
                // When draw and result are both found, both branches run and the result branch
                // assigns markInfo last, replacing the design-area list.
                if (draw != null)
                {
                    // The area name is appended to the log entry's function name and not assigned,
                    // so any text already there is kept.
                    LoggerManager.CurLoggerMessage.FuntionName += "设计区加载";
                    LoggerManager.CurLoggerMessage.PrjID = draw.PrjID;
                    LoggerManager.CurLoggerMessage.DrawingID = draw.ID;
                    LoggerManager.CurLoggerMessage.FileID = draw.FileID;
                    LoggerManager.CurLoggerMessage.FileLocalPath = draw.FilePath;
                    //筛选图纸编号
                    string drawCodes = draw.Code + ",";
                    using (Transaction trans = curDoc.Database.TransactionManager.StartTransaction())
                    {
                        // The Insert filter selects every block reference in every space, frames
                        // or not. Blocks without the matching tag simply add nothing.
                        TypedValue[] tv = new TypedValue[1] { new TypedValue((int)DxfCode.Start, "Insert") };//根据实体类型过滤
                        SelectionFilter filter = new SelectionFilter(tv);
                        PromptSelectionResult psr = curDoc.Editor.SelectAll(filter); //查找文档中所有块参照
                        if (psr.Status == PromptStatus.OK)
                        {
                            foreach (ObjectId entId in psr.Value.GetObjectIds())//Value	If Status is PromptStatus.OK then the selection set containing the user-selected entities, otherwise null
                            {
                                BlockReference blockReference = entId.GetObject(OpenMode.ForRead) as BlockReference;
                                //层、专、序、图号[图纸内部编号],图纸名称   块左下角为拆分依据点去掉不属于图框中的批注
                                string strCode = string.Empty;
                                foreach (ObjectId attId in blockReference.AttributeCollection)
                                {
                                    AttributeReference attRe = attId.GetObject(OpenMode.ForRead) as AttributeReference;
                                    // The tag is compared with the configured DrawingCode label
                                    // using String.CompareTo, which is culture-sensitive; only an
                                    // exact match counts.
                                    if (attRe.Tag.CompareTo(MelleRia.Cad.Common.GlobalData.FrameDefaultAttMge.GetStandardLabel("DrawingCode")) == 0)
                                    {
                                        // If a block has more than one matching attribute, their
                                        // texts are joined with no separator into a single code.
                                        strCode += attRe.TextString;
                                    }
                                }
                                if (!string.IsNullOrEmpty(strCode))
                                {
                                    drawCodes += strCode + ",";
                                }
                            }
                        }
                    }
                    // Trimming removes only trailing commas, so when no frame codes are found the
                    // string is just the drawing code.
                    drawCodes = drawCodes.TrimEnd(',');
                    //第三步 获取图纸批注数据
                    markInfo = MelleRia.Cad.DataInteraction.ServerProjectData.GetDrawingRevises(draw.MajorID, drawCodes);
                    if (markInfo != null && markInfo.Count != 0)
                    {
                        // The layer and text style that the markups use are created only when
                        // there are comments to load. The document is locked because this code
                        // writes to its tables.
                        using (curDoc.LockDocument())
                        {
                            string LayerName = "GW_Audit_MARK";//图层名称、颜色设置
                            ObjectId layerId =CADBase.AddLayer(curDoc.Database, LayerName, "");
                            // Colour index 1 in the ACI palette is red, so loaded markups show in
                            // red on this layer.
                            CADBase.SetLayerColorIndex(curDoc.Database, layerId, 1);
                            string textStyleName = "GW_HXPZ";//文字样式名称、字体名称
                            // txt.shx is the main font and gbcbig.shx the big font used for Asian
                            // characters in the markup text.
                            CADBase.AddTextStyle(curDoc.Database, textStyleName, "txt.shx", "gbcbig.shx");
                        }
                    }
                }
                if (result != null)
                {
                    LoggerManager.CurLoggerMessage.FuntionName += "校审区加载";
                    LoggerManager.CurLoggerMessage.PrjID = result.PrjID;
                    LoggerManager.CurLoggerMessage.DrawingID = result.ID;
                    LoggerManager.CurLoggerMessage.FileID = result.MainFileID;
                    LoggerManager.CurLoggerMessage.FileLocalPath = result.FilePath;
                    //第三步 获取图纸批注数据
                    markInfo = MelleRia.Cad.DataInteraction.ServerProjectData.GetResultRevises(result.ID);
                }
                 // null is returned when the area has no comments loaded from the server call, or
                 // when the server returns null.
                 return markInfo;
            }
            catch (Exception ex)
            {
                // Rethrows with this prefix and only the inner message, including the
                // unsupported-drawing message thrown above.
                throw new Exception("获取当前文件批注意见失败！原因：" + ex.Message);
            }
            
        }

        /// <summary>
        /// 拆分批注
        /// </summary>
        /// <param name="spiltFilePath">原始文件路径</param>
        /// <returns></returns>
        public static bool SpiltAuditMark(string spiltFilePath)
        {
            try
            {
                Document doc = Application.DocumentManager.MdiActiveDocument;
                if (doc == null)
                {
                    return false;
                }
                //获取图层名称
                string layers = string.Empty;
                using (Transaction trans = doc.Database.TransactionManager.StartTransaction())
                {
                    LayerTable layerTable = trans.GetObject(doc.Database.LayerTableId, OpenMode.ForRead) as LayerTable;
                    foreach (ObjectId layerTableId in layerTable)
                    {
                        // Every layer is opened for write, even ones that do not match, so the
                        // flags below can be changed in the same loop.
                        LayerTableRecord ltr = trans.GetObject(layerTableId, OpenMode.ForWrite) as LayerTableRecord;
                        string layerName = ltr.Name;
                        // Both tests are substring matches: a layer named GW_Audit_MARK_ followed
                        // by the current user's name matches, but the bare GW_Audit_MARK layer
                        // does not unless it also contains the name.
                        if (layerName.IndexOf("GW_Audit_MARK") != -1 && layerName.IndexOf(MelleRia.Cad.Common.GlobalData.CurUserDTO.UserName) != -1)
                         {
                            // The matching layers are turned on, unlocked and thawed before their
                            // entities are selected and copied.
                            if (ltr.IsOff) ltr.IsOff = false;
                            if (ltr.IsLocked) ltr.IsLocked = false;
                            if (ltr.IsFrozen) ltr.IsFrozen = false;
                            // Matching names are joined with commas, for example
                            // GW_Audit_MARK_a,GW_Audit_MARK_b, and then the trailing comma is
                            // trimmed.
                            layers += layerName + ",";
                        }
                    }
                    // The commit must come before selecting, since entities on frozen layers are
                    // not selected.
                    trans.Commit();
                }
                layers = layers.TrimEnd(',');
                // Returns false with no file written when the current user has no matching layer.
                if (string.IsNullOrEmpty(layers))
                {
                    return false;
                }

                //获取当前文件拆分图层批注图元
                int count = 0;
                ObjectIdCollection objectIds = new ObjectIdCollection();
                // The layer names are passed as one comma-separated string. The layer filter reads
                // the commas as a list of alternative names.
                TypedValue[] tv = new TypedValue[1] { new TypedValue((int)DxfCode.LayerName, layers) };//根据图层名称过滤
                SelectionFilter filter = new SelectionFilter(tv);
                // SelectAll covers every layout, so markups on all layers in the list are
                // gathered.
                PromptSelectionResult psr = doc.Editor.SelectAll(filter); //查找文档中这些图层上的所有实体
                if (psr.Status == PromptStatus.OK)
                {
                    foreach (ObjectId entId in psr.Value.GetObjectIds())//Value	If Status is PromptStatus.OK then the selection set containing the user-selected entities, otherwise null
                    {
                        objectIds.Add(entId);
                        count++;
                    }
                }
                // count equals objectIds.Count; zero matched entities means no file is written.
                if (count == 0)
                {
                    return false;
                }

                //添加文字样式到库
                ObjectIdCollection styleIds = new ObjectIdCollection();
                using (Transaction trans = doc.Database.TransactionManager.StartTransaction())
                {
                    //添加文字样式|图纸中样式绑定库中，不然会出现字样丢失
                    TextStyleTable textStyletable = trans.GetObject(doc.Database.TextStyleTableId, OpenMode.ForRead) as TextStyleTable;
                    // The GW_HXPZ text style is cloned into the text style table so the copied
                    // text keeps its style. If the style does not exist, the lookup throws and the
                    // exception is rethrown below.
                    TextStyleTableRecord jsgr = trans.GetObject(textStyletable["GW_HXPZ"], OpenMode.ForRead) as TextStyleTableRecord;
                    // Only the style's id is collected; the cloning happens in the new database's
                    // transaction below.
                    styleIds.Add(jsgr.Id);
                }
                // new Database() with no arguments builds a default drawing, so its tables already
                // hold standard records.
                Database db = new Database();
                //根据图层名称进行筛选
                using (Transaction trans = db.TransactionManager.StartTransaction())
                {
                    IdMapping styleMapping = new IdMapping();
                    // The style is cloned before the entities, so text that refers to GW_HXPZ maps
                    // onto the copied style and not onto a default one.
                    doc.Database.WblockCloneObjects(styleIds, db.TextStyleTableId, styleMapping, DuplicateRecordCloning.Ignore, false);
                    IdMapping mapping = new IdMapping();
                    // DuplicateRecordCloning.Ignore keeps any table record that the new database
                    // already has under the same name.
                    doc.Database.WblockCloneObjects(objectIds, db.CurrentSpaceId, mapping, DuplicateRecordCloning.Ignore, false);//指定的ObjectId克隆到另一个Database中
                    trans.Commit();
                }
                // false here means no backup is kept, so any existing file at spiltFilePath is
                // overwritten.
                db.SaveAs(spiltFilePath, false, DwgVersion.Current, db.SecurityParameters);
            }
            catch (Exception ex)
            {
                throw new Exception("SpiltAuditMark异常：" + ex.Message);
            }
            // true is returned only after the file has been saved; any failure before that is
            // rethrown with the SpiltAuditMark prefix.
            return true;
        }
    }
}
