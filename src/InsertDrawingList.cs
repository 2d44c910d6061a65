/*
 * Builds paged tables of CatalogAtt rows in a document's current space. Each Bulid method stores
 * its layout in the catalogConfig field, which CreateHeadText and CreateContentText read, so a
 * Bulid method must run before those helpers are used. Entities are gathered in a
 * DBObjectCollection, one table per RowCount rows. All of them are then scaled by
 * GlobalData.DirectoryTemplateScale about the first table's corner and appended in one
 * transaction. BulidDWGCatalog2 first runs GetFrame to fill frameInfo, then calls InsertFrame once
 * per page, which records the first pick point in XPoint and YPoint. GetDrawListInfo and
 * CreateListFrame read and write frame attributes by tag.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.Colors;
using MelleRia.Cad.Common.Common;
using MelleRia.Cad.Common;
using MelleRia.CAD.PlugIn;
using MelleRia.Common.Base.DTO;

namespace MelleRia.Cad.PlugIn
{
    /// <summary>
    /// Keeps state between calls in its fields: the current layout configuration, the frame
    /// description and the points from the latest frame insertion. Each Bulid call replaces
    /// catalogConfig, and each InsertFrame call replaces the points.
    /// </summary>
    class InsertDrawingList
    {        
        /// <summary>
        /// 目录配置文件对象
        /// </summary>
        private DWGCatalogConfig catalogConfig = null;
        /// <summary>
        /// Filled by GetFrame (type, direction, size, scale and the last name part) and handed to a
        /// new InsertFrameByInfo on every InsertFrame call, so GetFrame must run before the first
        /// frame is inserted.
        /// </summary>
        private CreateFrameInfo frameInfo = new CreateFrameInfo();

        /// <summary>
        /// XPoint and YPoint hold the point picked while the first frame was inserted. InsertFrame
        /// sets them only when called with first true, and BulidDWGCatalog2 derives the table's
        /// corner from them.
        /// </summary>
        double XPoint;
        double YPoint;
        /// <summary>
        /// Replaced after every InsertFrame call by the inserted frame's position, so each later
        /// call in BulidDWGCatalog2 receives the position of the frame inserted just before it.
        /// </summary>
        Point3d FirstPosition;                
        /// <summary>
        /// 插入dwg目录图块
        /// </summary>
        /// <param name="listName"></param>
        public InsertDrawingList(string listName)
        {
            // The active MDI document is the target. When none is open, the user gets an
            // information box and the constructor returns without touching any database.
            Document doc = Application.DocumentManager.MdiActiveDocument;
            if (null == doc)
            {
                System.Windows.Forms.MessageBox.Show("当前没有激活文档!请打开一个文档!","提示",
                    System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Information);
                return;
            }

            //强制锁定了, 否则的属性的修改没法进行下去
            //锁定文档
            using (DocumentLock doclock = doc.LockDocument())
            {
                // The transaction wraps the block insertion so that it is kept only by the commit
                // below. An exception while reading the file happens before the insert, so it
                // leaves the target drawing unchanged.
                using (Transaction trans = doc.Database.TransactionManager.StartTransaction()) 
                {
                    // A side database with no default objects and no document association holds
                    // the file's contents, so the DWG never has to be opened as a document.
                    Database mydb = new Database(false, true);
                    // listName is the full path. The file is opened for shared reading with
                    // code-page conversion allowed. A missing or unreadable file throws here, and
                    // the constructor has no catch for it.
                    mydb.ReadDwgFile(listName, FileShare.Read, true, "");
                    // CloseInput(true) reads everything into memory and releases the file before
                    // its contents are copied.
                    mydb.CloseInput(true);

                    // Insert copies the side database into the active drawing as a block
                    // definition named after the file without its extension; for example, a path
                    // ending in list.dwg gives a block named list. The source is preserved, so
                    // mydb stays valid until it is disposed on the next line.
                    ObjectId frameId = doc.Database.Insert(Path.GetFileNameWithoutExtension(listName), mydb, true);
                    mydb.Dispose();

                    // Only the block definition is committed; no reference to it is placed in
                    // model or paper space here.
                    trans.Commit();
                }     
            }

            
        }
        /// <summary>
        /// 不插入目录，留着备用
        /// </summary>
        public InsertDrawingList()
        {
        }

        /// <summary>
        /// 创建材料表
        /// </summary>
        /// <param name="selFrameInfo"></param>
        /// <param name="curDoc"></param>
        /// <returns></returns>
        public bool BulidMaterialList(List<List<CatalogAtt>> selFrameInfo, Document curDoc)
        {
            // Every exception inside ends in the catch, including the missing-config check and a
            // failed Convert. The catch throws a new Exception carrying the fixed prefix plus the
            // original message only, so the original type and stack are not attached.
            try
            {
                //强制锁定了, 否则的属性的修改没法进行下去
                //锁定文档
                using (DocumentLock doclock = curDoc.LockDocument())
                {
                    //读取材料表配置文件
                    MaterialListConfigManager materialListConfigMge = new MaterialListConfigManager();
                    // MaterialListConfigManager supplies the layout. Storing it in the field is
                    // what lets CreateHeadText and CreateContentText read heights, fonts, width
                    // factors and the layer name later in this call.
                    this.catalogConfig = materialListConfigMge.MaterialListConfig;
                    if (null == catalogConfig)
                    {
                        throw new Exception("获取材料表配置文件失败！");
                    }

                    //检查图层是否存在，如果不存在就创建
                    ObjectId headTextStyleId = CADBase.AddTextStyle(curDoc.Database, this.catalogConfig.HeadTextStyleName,
                                                                    this.catalogConfig.HeadTextFontName, this.catalogConfig.HeadTextBigFontName);
                    // Header and content texts use separate style ids, each built from the
                    // configured style name, font and big font. The ids are passed into every
                    // CreateHeadText and CreateContentText call.
                    ObjectId contentTextStyleId = CADBase.AddTextStyle(curDoc.Database, this.catalogConfig.ContentTextStyleName,
                                                                    this.catalogConfig.ContentTextFontName, this.catalogConfig.ContentTextBigFontName);

                    //添加图层
                    LayerTableRecord myLayer = new LayerTableRecord();
                    // Every entity built below is assigned to this configured layer by name, with
                    // colour index 3, so the layer must exist before the entities are appended.
                    myLayer.Name = catalogConfig.LayerName;
                    myLayer.Color = Color.FromColorIndex(ColorMethod.ByColor,3);//绿色3
                    CADBase.AddLayer(myLayer, curDoc.Database);

                    // Entities are only gathered here until the final loop appends them. Returning
                    // on cancel or throwing midway therefore leaves no table in the drawing, since
                    // the transaction is never committed.
                    DBObjectCollection dbObjColl = new DBObjectCollection();
                    using (Transaction trans = curDoc.Database.TransactionManager.StartTransaction())
                    {
                        //选择插入点
                        PromptPointOptions promptPtOptions = new PromptPointOptions("\n 请选择目录插入点:");
                        promptPtOptions.AllowNone = false;
                        // Because AllowNone is false, an empty Enter is not accepted as a point.
                        // Any other status, such as a cancel, returns false before anything is
                        // built.
                        PromptPointResult promptPtRes = curDoc.Editor.GetPoint(promptPtOptions);
                        if (promptPtRes.Status != PromptStatus.OK) return false;

                        #region 获取一页的行数，表头列数，列宽，一页的总长，最小2页+结束语+实际页数 

                        // The first row is the column template for every page: its item widths set
                        // the table width, and its items give the header titles. The list must
                        // hold at least one row; an empty list throws here, and the catch rewraps
                        // the exception.
                        List<CatalogAtt> firstLstAtt = selFrameInfo[0];
                        int rowCount = catalogConfig.RowCount;
                        double width = 0;
                        // Only top-level item widths are summed; for example, widths 15, 60 and 25
                        // give a width of 100. A grouped item counts with its own Width, not its
                        // children's.
                        foreach (CatalogAtt attItem in firstLstAtt)
                        {
                            width = width + attItem.Width;
                        }

                        // The table height is the header plus all configured rows, whether or not
                        // they get data. For example, HeadRowHeight 12, RowHeight 8 and RowCount
                        // 25 give 12 + 25 × 8 = 212.
                        double height = catalogConfig.HeadRowHeight;
                        for (int i = 0; i < catalogConfig.RowCount; i++)
                        {
                            height = height + catalogConfig.RowHeight;
                        }

                        #endregion

                        #region 实际页数 

                        double ATotal = 0;
                        foreach (List<CatalogAtt> lstAtt in selFrameInfo)
                        {
                            foreach (CatalogAtt attItem in lstAtt)
                            {
                                if (attItem.Tag.Equals(GlobalData.FrameDefaultAttMge.GetOtherLabel("ToA1")))
                                {
                                    ATotal += Convert.ToDouble(attItem.Value);
                                    break;
                                }
                            }
                        }

                        #endregion

                        #region 实际页数

                        double PageTotal = 0;
                        foreach (List<CatalogAtt> lstAtt in selFrameInfo)
                        {
                            foreach (CatalogAtt attItem in lstAtt)
                            {
                                if (attItem.Tag.Equals(GlobalData.FrameDefaultAttMge.GetOtherLabel("ActualPage")))
                                {
                                    PageTotal += Convert.ToDouble(attItem.Value);
                                    break;
                                }
                            }
                        }

                        #endregion

                        #region  生成目录结构
                        // pt is the bottom-left corner of the table being drawn and moves for each
                        // new page. refPt keeps the first corner, which the final scaling holds
                        // fixed. Z is set to 0, so every entity lies in the XY plane.
                        Point3d pt = new Point3d(promptPtRes.Value.X, promptPtRes.Value.Y, 0);
                        Point3d refPt = pt;
                        int number = 0;//序号
                        Point3d numberPt = Point3d.Origin;
                        Point3d pagePt = Point3d.Origin;
                        Point3d nextpagePt = Point3d.Origin;


                        //每循环一次生成一个表格
                        while (true)
                        {
                            //创建表格
                            Polyline curPolyline = new Polyline();
                            // Each vertex is inserted at index 0, so the stored order ends
                            // reversed: bottom-right, top-right, top-left, bottom-left. Closing
                            // the polyline still gives the width-by-height outline.
                            curPolyline.AddVertexAt(0, new Point2d(pt.X, pt.Y), 0, 0, 0);
                            curPolyline.AddVertexAt(0, new Point2d(pt.X, pt.Y) + new Vector2d(0, height), 0, 0, 0);
                            curPolyline.AddVertexAt(0, new Point2d(pt.X, pt.Y) + new Vector2d(width, height), 0, 0, 0);
                            curPolyline.AddVertexAt(0, new Point2d(pt.X, pt.Y) + new Vector2d(width, 0), 0, 0, 0);
                            curPolyline.Closed = true;
                            curPolyline.Layer = catalogConfig.LayerName;
                            dbObjColl.Add(curPolyline);

                            //创建表头文字

                            Point3d headReftext = pt;
                            Point3d headReftext1 = pt;

                            Line headLine = new Line(headReftext, headReftext1);

                            // Vertical grid lines walk right from the left edge. A plain column
                            // gets one full-height line at its right edge. A grouped column gets
                            // one line per child, each stopping HeadRowHeight/2 below the top so
                            // the group title keeps one undivided cell; the last child's line runs
                            // full height as the group's right border. The grid lines up only when
                            // a group's Width equals the sum of its children's widths, because the
                            // title loop below advances by Width.
                            foreach (CatalogAtt attItem in firstLstAtt)
                            {
                                string tagFirstLine = string.Empty;
                                Point3d txtInsertPt = Point3d.Origin;
                                DBText txtItem = new DBText();
                                if (attItem.IsHasChild)
                                {
                                    foreach (CatalogAtt subAtt in attItem.subCatalogAttLst)
                                    {
                                        int subAttIndex = attItem.subCatalogAttLst.IndexOf(subAtt);

                                        //劈开线
                                        headReftext = headReftext + new Vector3d(subAtt.Width, 0, 0);
                                        headReftext1 = headReftext + new Vector3d(0, height - (catalogConfig.HeadRowHeight) / 2, 0);

                                        if (subAttIndex == attItem.subCatalogAttLst.Count - 1)
                                        {
                                            headReftext1 = headReftext + new Vector3d(0, height, 0);
                                        }

                                        headLine = new Line(headReftext, headReftext1);
                                        headLine.Layer = catalogConfig.LayerName;
                                        dbObjColl.Add(headLine);
                                    }
                                }
                                else
                                {
                                    headReftext = headReftext + new Vector3d(attItem.Width, 0, 0);
                                    headReftext1 = headReftext + new Vector3d(0, height, 0);
                                    headLine = new Line(headReftext, headReftext1);
                                    headLine.Layer = catalogConfig.LayerName;
                                    dbObjColl.Add(headLine);
                                }
                            }

                            //创建表头返回值
                            Point3d insertPoint;
                            Point3d insertPoint1;

                            // insertPoint starts at the top-left corner and moves one column width
                            // per title, so each title is centred on its own column.
                            insertPoint = pt + new Vector3d(0, height, 0);
                            insertPoint1 = pt + new Vector3d(0, height, 0);
                            //每循环一次对一个属性赋值
                            foreach (CatalogAtt attItem in firstLstAtt)
                            {
                                var firsatAttTag = attItem.Tag;
                                string tagLastLine = string.Empty;
                                Point3d txtInsertPt = Point3d.Origin;
                                DBText txtItem = new DBText();
                                if (attItem.IsHasChild)
                                {
                                    // A group title sits HeadRowHeight/4 below the top, the middle
                                    // of the header's upper half, because the lower half holds the
                                    // children's titles. With HeadRowHeight 12 that is 3 below the
                                    // top.
                                    txtInsertPt = insertPoint + new Vector3d(attItem.Width / 2, -(catalogConfig.HeadRowHeight) / 4, 0);
                                    insertPoint = insertPoint + new Vector3d(attItem.Width, 0, 0);
                                    DBObjectCollection reObj = CreateHeadText(attItem, txtInsertPt, headTextStyleId);
                                    foreach (DBObject obj in reObj)
                                    {
                                        dbObjColl.Add(obj);
                                    }
                                    //绘子结构单元的第2行表头
                                    Point3d child2Pt = insertPoint - new Vector3d(attItem.Width, 0, 0);
                                    // child2Pt starts back at the group's left edge and walks over
                                    // each child. A short line at half header depth closes the
                                    // group title cell above that child. The child's title sits
                                    // 3/4 of the header height down, the middle of the lower half,
                                    // which is 9 below the top for HeadRowHeight 12.
                                    foreach (CatalogAtt subAtt in attItem.subCatalogAttLst)
                                    {
                                        Point3d lastLinePt = child2Pt + new Vector3d(0, -(catalogConfig.HeadRowHeight) / 2, 0);
                                        Line headLast = new Line(lastLinePt, lastLinePt + new Vector3d(subAtt.Width, 0, 0));
                                        headLast.Layer = catalogConfig.LayerName;
                                        dbObjColl.Add(headLast);

                                        txtInsertPt = child2Pt + new Vector3d(subAtt.Width / 2, -(catalogConfig.HeadRowHeight) * 3 / 4, 0);
                                        child2Pt = child2Pt + new Vector3d(subAtt.Width, 0, 0);

                                        DBObjectCollection reObj1 = CreateHeadText(subAtt, txtInsertPt, headTextStyleId);
                                        foreach (DBObject obj in reObj1)
                                        {
                                            dbObjColl.Add(obj);
                                        }
                                    }
                                }
                                else
                                {
                                    // A plain column's title is centred in the full header height,
                                    // HeadRowHeight/2 below the top.
                                    txtInsertPt = insertPoint + new Vector3d(attItem.Width / 2, -(catalogConfig.HeadRowHeight) / 2, 0);
                                    insertPoint = insertPoint + new Vector3d(attItem.Width, 0, 0);
                                    DBObjectCollection reObj = CreateHeadText(attItem, txtInsertPt, headTextStyleId);
                                    foreach (DBObject obj in reObj)
                                    {
                                        dbObjColl.Add(obj);
                                    }
                                }
                            }
                            //绘制表体
                            List<List<CatalogAtt>> hasInsertCatalogAtt = new List<List<CatalogAtt>>();
                            //从表头下方开始绘制表体
                            insertPoint1 = pt + new Vector3d(0, height, 0) - new Vector3d(0, catalogConfig.HeadRowHeight, 0);
                            Point3d nextPtf = insertPoint1 + new Vector3d(width, 0, 0);//表体和表头之间的分割线
                            Line firstline = new Line(insertPoint1, nextPtf);
                            firstline.Layer = catalogConfig.LayerName;
                            dbObjColl.Add(firstline);
                            //每循环一次绘制表体行数据
                            List<ResultDrawingDTO> reArr = new List<ResultDrawingDTO>();

                            // There is one pass per configured row, filled or not. insertPoint1
                            // drops RowHeight each pass to the bottom of row j, where that row's
                            // full-width line is drawn. The last line is skipped because the
                            // outline's bottom edge already lies there, so RowCount 25 adds 24
                            // lines.
                            for (int j = 0; j < catalogConfig.RowCount; j++)
                            {
                                //绘制行分割线
                                insertPoint1 = insertPoint1 + new Vector3d(0, -catalogConfig.RowHeight, 0);
                                nextPtf = insertPoint1 + new Vector3d(width, 0, 0);
                                firstline = new Line(insertPoint1, nextPtf);
                                firstline.Layer = catalogConfig.LayerName;
                                if (j != catalogConfig.RowCount - 1)
                                {
                                    dbObjColl.Add(firstline);
                                }

                                // Rows come from the front of selFrameInfo because the rows of
                                // every earlier full page were removed. A page shows at most
                                // RowCount rows and leaves the rest of its grid empty.
                                if (j < selFrameInfo.Count)
                                {
                                    // insertPoint is reset to the left end of the row's bottom
                                    // line. CreateContentText lifts each text by RowHeight/2 to
                                    // centre it in the row.
                                    insertPoint = new Point3d(insertPoint1.X, insertPoint1.Y, 0);
                                    // Rows placed on this page are kept by reference so that
                                    // RemoveAll can drop exactly these lists later. List.Contains
                                    // uses reference equality for these lists, so an equal-looking
                                    // row elsewhere in the list is not removed.
                                    hasInsertCatalogAtt.Add(selFrameInfo[j]);
                                    // Texts are laid left to right: each CreateContentText call
                                    // moves insertPoint by the item's width. A grouped item yields
                                    // one text per child, moved by the children's widths.
                                    for (int i = 0; i < selFrameInfo[j].Count; i++)
                                    {
                                        CatalogAtt catalogAtt = selFrameInfo[j][i];
                                        if (catalogAtt.IsHasChild)
                                        {
                                            foreach (CatalogAtt subAtt in catalogAtt.subCatalogAttLst)
                                            {
                                                //绘制内容文字
                                                DBText txtElve = CreateContentText(subAtt, ref insertPoint, contentTextStyleId);
                                                dbObjColl.Add(txtElve);
                                            }
                                        }
                                        else
                                        {
                                            //绘制内容文字
                                            DBText txtElve = CreateContentText(catalogAtt, ref insertPoint, contentTextStyleId);
                                            dbObjColl.Add(txtElve);
                                            if (catalogAtt.Tag.Equals(GlobalData.FrameDefaultAttMge.GetStandardLabel("Index")))
                                            {
                                                numberPt = insertPoint + new Vector3d(-catalogAtt.Width / 2, -catalogConfig.RowHeight / 2, 0);
                                                number = Convert.ToInt32(catalogAtt.Value)+1;
                                            }
                                            else if (catalogAtt.Tag.Equals(GlobalData.FrameDefaultAttMge.GetOtherLabel("ToA1")))
                                            {
                                                pagePt = insertPoint + new Vector3d(-catalogAtt.Width / 2, -catalogConfig.RowHeight / 2, 0);
                                            }
                                            else if (catalogAtt.Tag.Equals(GlobalData.FrameDefaultAttMge.GetOtherLabel("ActualPage")))
                                            {
                                                nextpagePt = insertPoint + new Vector3d(-catalogAtt.Width / 2, -catalogConfig.RowHeight / 2, 0);
                                            }
                                        }


                                    }
                                }
                                else if (selFrameInfo.Count == 0)
                                {
                                    Point3d columnPt = insertPoint - new Vector3d(width, catalogConfig.HeadRowHeight, 0);
                                    foreach (CatalogAtt col in firstLstAtt)
                                    {

                                        columnPt = columnPt + new Vector3d(col.Width, 0, 0);
                                        if (col.Tag.Equals(GlobalData.FrameDefaultAttMge.GetStandardLabel("Index")))
                                        {
                                            numberPt = columnPt + new Vector3d(-col.Width / 2, -catalogConfig.RowHeight / 2, 0);
                                        }
                                        else if (col.Tag.Equals(GlobalData.FrameDefaultAttMge.GetOtherLabel("ToA1")))
                                        {
                                            pagePt = columnPt + new Vector3d(-col.Width / 2, -catalogConfig.RowHeight / 2, 0);
                                        }
                                        else if (col.Tag.Equals(GlobalData.FrameDefaultAttMge.GetOtherLabel("ActualPage")))
                                        {
                                            nextpagePt = columnPt + new Vector3d(-col.Width / 2, -catalogConfig.RowHeight / 2, 0);
                                        }
                                    }
                                }
                            }

                            //如果是最后一次循环
                            if (rowCount <= selFrameInfo.Count)
                            {
                                // This branch is reached when at least RowCount rows were left,
                                // meaning this page was full; the next table then starts width +
                                // 10 to the right, in template units before scaling. Otherwise the
                                // loop ends. So 60 rows at RowCount 25 give pages of 25, 25 and
                                // 10, while exactly 50 give 25, 25 and an empty third table.
                                pt = pt + new Vector3d(width + 10, 0, 0);

                                // selFrameInfo is the caller's list and is changed in place. When
                                // the method returns, it holds only the rows drawn on the last
                                // page, which is none if that page was empty.
                                selFrameInfo.RemoveAll(catalogAtt => hasInsertCatalogAtt.Contains(catalogAtt));
                            }
                            else
                            {
                                break;
                            }
                        }

                        #endregion

                        // Entities were drawn in template units. Scaling each one about refPt
                        // keeps the picked corner fixed and stretches everything else. For
                        // example, with scale 100 the top edge 212 above refPt ends 21200 above,
                        // and the width + 10 page gap grows a hundredfold.
                        foreach (DBObject obj in dbObjColl)
                        {
                            Entity ent=obj as Entity;
                            Matrix3d mt = Matrix3d.Scaling(GlobalData.DirectoryTemplateScale,refPt);
                            ent.TransformBy(mt);
                            // The active space is opened for write on every pass.
                            // AddNewlyCreatedDBObject ties each entity to the transaction, so the
                            // commit keeps it.
                            BlockTableRecord curBlkTblRec = (BlockTableRecord)trans.GetObject(curDoc.Database.CurrentSpaceId,
                                                                                                OpenMode.ForWrite);
                            curBlkTblRec.AppendEntity(ent);
                            trans.AddNewlyCreatedDBObject(ent, true);
                        }
                        dbObjColl.Clear();
                        // The tables become part of the drawing only at this commit.
                        trans.Commit();
                    }
                }
                // true means the tables were appended; the false return above only means the point
                // pick did not end with OK.
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception("创建目录失败！：" + ex.Message);
            }
        }
        //生成电气专业
        public bool BulidDWGCatalog2(List<List<CatalogAtt>> selFrameInfo, string catalogType, Document curDoc, System.Windows.Forms.TreeNode curNode = null)
        {

            // Unlike the other Bulid methods, this one has no point prompt of its own: the table's
            // position comes from the first frame insertion. curNode must be a tree node whose Tag
            // carries the project folder data.
            try
            {
                //强制锁定了, 否则的属性的修改没法进行下去
                //锁定文档
                using (DocumentLock doclock = curDoc.LockDocument())
                {
                    //待插入的目标文件夹id
                    ProjectFolderDTO prjNode = curNode.Tag as ProjectFolderDTO;
                    // The project id and a first discipline id come from the given node's
                    // ProjectFolderDTO tag. The project id is kept, while the walk below may
                    // replace the discipline id.
                    string designID = prjNode.PrjID;//项目id
                    string disciplineID = prjNode.ID;//专业id

                    CoFolderDTO folderDTO = curNode.Tag as CoFolderDTO;
                    // When the same Tag is also a CoFolderDTO, the walk climbs parent nodes,
                    // reading each parent's ProjectFolderDTO, until it finds one whose Name equals
                    // the folder's Major; that node's ID becomes the discipline id. A Tag that is
                    // not a CoFolderDTO skips the walk.
                    while (folderDTO != null)
                    {

                        if (prjNode.Name != folderDTO.Major)
                        {
                            System.Windows.Forms.TreeNode treeNode = curNode = curNode.Parent;
                            //记录为工程数据且需要迭代次数，层级关系。
                            prjNode = treeNode.Tag as ProjectFolderDTO;
                        }
                        else
                        {
                            disciplineID = prjNode.ID;//专业id
                            break;
                        }
                    }

                    //读取目录配置文件
                    catalogConfig = CatalogConfigMananger.GetInstance().GetConfigByType(catalogType);
                    // The layout is chosen by catalogType. A null config throws before anything is
                    // drawn, and the catch turns it into the prefixed message.
                    if (null == catalogConfig)
                    {
                        throw new Exception("获取图纸目录配置文件失败！");
                    }

                    //检查图层是否存在，如果不存在就创建
                    ObjectId headTextStyleId = CADBase.AddTextStyle(curDoc.Database, this.catalogConfig.HeadTextStyleName,
                                                                    this.catalogConfig.HeadTextFontName, this.catalogConfig.HeadTextBigFontName);
                    ObjectId contentTextStyleId = CADBase.AddTextStyle(curDoc.Database, this.catalogConfig.ContentTextStyleName,
                                                                    this.catalogConfig.ContentTextFontName, this.catalogConfig.ContentTextBigFontName);

                    //添加图层
                    LayerTableRecord myLayer = new LayerTableRecord();
                    myLayer.Name = catalogConfig.LayerName;
                    myLayer.Color = Color.FromColorIndex(ColorMethod.ByColor, 3);//绿色3
                    CADBase.AddLayer(myLayer, curDoc.Database);

                    DBObjectCollection dbObjColl = new DBObjectCollection();

                    using (Transaction trans = curDoc.Database.TransactionManager.StartTransaction())
                    {

                        // The selected frame comes from BatchCreateCatalogManage's static fields.
                        // The scaled values feed frame insertion and the table's corner, while
                        // getW and getXSpac stay in template units for stepping table pages, which
                        // are scaled only at the end.
                        double scaleFactor = GlobalData.DirectoryTemplateScale;
                        CommonFrameInfo commonFrame = BatchCreateCatalogManage.m_SelectCommonFrame;
                        string frame = BatchCreateCatalogManage.m_SelectFrame;
                        // The selected frame name is split on '_', and its first part is the frame
                        // type that GetFrame looks up in the template folders.
                        string[] strFrame = frame.Split('_');
                        double frameWidth = commonFrame.Width * scaleFactor;
                        double frameSpac = commonFrame.XSpac * scaleFactor;
                        double frameXIndex = commonFrame.XIndex * scaleFactor;
                        double frameYIndex = commonFrame.YIndex * scaleFactor;
                        double getW = commonFrame.Width;
                        double getXSpac = commonFrame.XSpac;
                        double getXIndex = commonFrame.XIndex;
                        double getYIndex = commonFrame.YIndex;
                        //插入图框之前查询图框尺寸
                        bool isFirst = false;
                        // GetFrame throws if the type or the block file is not found, and
                        // otherwise fills frameInfo. It has to run before the InsertFrame calls
                        // below, which all read frameInfo.
                        GetFrame(strFrame[0], frame);
                        // One frame per table drawn below: the rows and the summary row after
                        // them, a page each, rounded up. For example, 30 rows at 25 per page give
                        // Math.Ceiling(1.24) = 2 frames, and 25 rows give 2 too, the second
                        // holding the summary row's table.
                        int ALLFrame = Convert.ToInt32(Math.Ceiling(Convert.ToDouble(selFrameInfo.Count + 1) / catalogConfig.RowCount));
                        // The first frame is inserted with first set, which also stores the picked
                        // point in XPoint and YPoint. Each later frame gets an x offset of
                        // -(frameSpac + frameWidth), both scaled, and the position of the frame
                        // inserted just before it, taken from FirstPosition.
                        for (int i = 0; i < ALLFrame; i++)
                        {
                            if (i == 0)
                            {
                                isFirst = InsertFrame(0, new Point3d(), true, designID, disciplineID);
                            }
                            else
                            {
                                isFirst = InsertFrame(-frameSpac - frameWidth, FirstPosition, false, designID, disciplineID);

                            }

                        }


                        // InsertFrame either returns true or throws, and the ceiling above gives
                        // at least one frame for any positive RowCount. So this block runs
                        // whenever the frames were inserted.
                        if(isFirst)
                        {
                            #region 获取一页的行数，表头列数，列宽，一页的总长，最小2页+结束语+实际页数 

                            // As in the other Bulid methods, row 0 is the column template and must
                            // exist.
                            List<CatalogAtt> firstLstAtt = selFrameInfo[0];
                            int rowCount = catalogConfig.RowCount;
                            double width = 0;
                            // realwidth and xspac are the frame's width and spacing in template
                            // units. Stepping a table left by their sum becomes frameWidth +
                            // frameSpac after the final scaling, the same step passed to
                            // InsertFrame. For example, Width 841, XSpac 50 and scale 100 give 891
                            // before scaling and 89100 after.
                            double realwidth = getW;
                            double xspac = getXSpac;
                            foreach (CatalogAtt attItem in firstLstAtt)
                            {
                                width = width + attItem.Width;
                            }

                            double height = catalogConfig.HeadRowHeight;
                            for (int i = 0; i < catalogConfig.RowCount; i++)
                            {
                                height = height + catalogConfig.RowHeight;
                            }

                            #endregion

                            #region 实际幅面 

                            double ATotal = 0;
                            foreach (List<CatalogAtt> lstAtt in selFrameInfo)
                            {
                                foreach (CatalogAtt attItem in lstAtt)
                                {
                                    if (attItem.Tag.Equals(GlobalData.FrameDefaultAttMge.GetOtherLabel("ToA1")))
                                    {
                                        ATotal += Convert.ToDouble(attItem.Value);
                                        break;
                                    }
                                }
                            }

                            #endregion

                            #region 实际页数

                            double PageTotal = 0;
                            foreach (List<CatalogAtt> lstAtt in selFrameInfo)
                            {
                                foreach (CatalogAtt attItem in lstAtt)
                                {
                                    if (attItem.Tag.Equals(GlobalData.FrameDefaultAttMge.GetOtherLabel("ActualPage")))
                                    {
                                        PageTotal += Convert.ToDouble(attItem.Value);
                                        break;
                                    }
                                }
                            }

                            #endregion

                            #region  生成目录结构
                            // The table's corner is the first frame's pick point moved left by the
                            // scaled XIndex and up by the scaled YIndex. For example, pick (1000,
                            // 500), XIndex 20, YIndex 10 and scale 100 give (-1000, 1500). The
                            // final scaling is about this same point, so the corner itself does
                            // not move when the table is scaled.
                            Point3d pt = new Point3d(XPoint -frameXIndex, YPoint+frameYIndex, 0);
                            Point3d refPt = pt;
                            Point3d refPt2 = refPt;
                            int number = 0;//序号
                            Point3d numberPt = Point3d.Origin;
                            Point3d pagePt = Point3d.Origin;
                            Point3d nextpagePt = Point3d.Origin;
                            Point3d actualPagePt = Point3d.Origin;
                            // This flag is set when a row, or the first row of an empty final
                            // page, has a DrawingCode column. It adds the fixed label in that
                            // column's cell of the summary row.
                            bool isFirstInsert = false;
                            //每循环一次生成一个表格
                            while (true)
                            {
                                //创建表格
                                Polyline curPolyline = new Polyline();
                                // The outline, header grid and titles follow the same layout as in
                                // BulidMaterialList, measured from pt.
                                curPolyline.AddVertexAt(0, new Point2d(pt.X, pt.Y), 0, 0, 0);
                                curPolyline.AddVertexAt(0, new Point2d(pt.X, pt.Y) + new Vector2d(0, height), 0, 0, 0);
                                curPolyline.AddVertexAt(0, new Point2d(pt.X, pt.Y) + new Vector2d(width, height), 0, 0, 0);
                                curPolyline.AddVertexAt(0, new Point2d(pt.X, pt.Y) + new Vector2d(width, 0), 0, 0, 0);
                                curPolyline.Closed = true;
                                curPolyline.Layer = catalogConfig.LayerName;
                                dbObjColl.Add(curPolyline);

                                //创建表头文字

                                Point3d headReftext = pt;
                                Point3d headReftext1 = pt;

                                Line headLine = new Line(headReftext, headReftext1);

                                foreach (CatalogAtt attItem in firstLstAtt)
                                {
                                    string tagFirstLine = string.Empty;
                                    Point3d txtInsertPt = Point3d.Origin;
                                    DBText txtItem = new DBText();
                                    if (attItem.IsHasChild)
                                    {
                                        foreach (CatalogAtt subAtt in attItem.subCatalogAttLst)
                                        {
                                            int subAttIndex = attItem.subCatalogAttLst.IndexOf(subAtt);

                                            //劈开线
                                            headReftext = headReftext + new Vector3d(subAtt.Width, 0, 0);
                                            headReftext1 = headReftext + new Vector3d(0, height - (catalogConfig.HeadRowHeight) / 2, 0);

                                            if (subAttIndex == attItem.subCatalogAttLst.Count - 1)
                                            {
                                                headReftext1 = headReftext + new Vector3d(0, height, 0);
                                            }

                                            headLine = new Line(headReftext, headReftext1);
                                            headLine.Layer = catalogConfig.LayerName;
                                            dbObjColl.Add(headLine);
                                        }
                                    }
                                    else
                                    {
                                        headReftext = headReftext + new Vector3d(attItem.Width, 0, 0);
                                        headReftext1 = headReftext + new Vector3d(0, height, 0);
                                        headLine = new Line(headReftext, headReftext1);
                                        headLine.Layer = catalogConfig.LayerName;
                                        dbObjColl.Add(headLine);
                                    }
                                }

                                //创建表头返回值
                                Point3d insertPoint;
                                Point3d insertPoint1;

                                insertPoint = pt + new Vector3d(0, height, 0);
                                insertPoint1 = pt + new Vector3d(0, height, 0);
                                //每循环一次对一个属性赋值
                                foreach (CatalogAtt attItem in firstLstAtt)
                                {
                                    var firsatAttTag = attItem.Tag;
                                    string tagLastLine = string.Empty;
                                    Point3d txtInsertPt = Point3d.Origin;
                                    DBText txtItem = new DBText();
                                    if (attItem.IsHasChild)
                                    {
                                        txtInsertPt = insertPoint + new Vector3d(attItem.Width / 2, -(catalogConfig.HeadRowHeight) / 4, 0);
                                        insertPoint = insertPoint + new Vector3d(attItem.Width, 0, 0);
                                        DBObjectCollection reObj = CreateHeadText(attItem, txtInsertPt, headTextStyleId);
                                        foreach (DBObject obj in reObj)
                                        {
                                            dbObjColl.Add(obj);
                                        }
                                        //绘子结构单元的第2行表头
                                        Point3d child2Pt = insertPoint - new Vector3d(attItem.Width, 0, 0);
                                        foreach (CatalogAtt subAtt in attItem.subCatalogAttLst)
                                        {
                                            Point3d lastLinePt = child2Pt + new Vector3d(0, -(catalogConfig.HeadRowHeight) / 2, 0);
                                            Line headLast = new Line(lastLinePt, lastLinePt + new Vector3d(subAtt.Width, 0, 0));
                                            headLast.Layer = catalogConfig.LayerName;
                                            dbObjColl.Add(headLast);

                                            txtInsertPt = child2Pt + new Vector3d(subAtt.Width / 2, -(catalogConfig.HeadRowHeight) * 3 / 4, 0);
                                            child2Pt = child2Pt + new Vector3d(subAtt.Width, 0, 0);

                                            DBObjectCollection reObj1 = CreateHeadText(subAtt, txtInsertPt, headTextStyleId);
                                            foreach (DBObject obj in reObj1)
                                            {
                                                dbObjColl.Add(obj);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        txtInsertPt = insertPoint + new Vector3d(attItem.Width / 2, -(catalogConfig.HeadRowHeight) / 2, 0);
                                        insertPoint = insertPoint + new Vector3d(attItem.Width, 0, 0);
                                        DBObjectCollection reObj = CreateHeadText(attItem, txtInsertPt, headTextStyleId);
                                        foreach (DBObject obj in reObj)
                                        {
                                            dbObjColl.Add(obj);
                                        }
                                    }
                                }
                                //绘制表体
                                List<List<CatalogAtt>> hasInsertCatalogAtt = new List<List<CatalogAtt>>();
                                //从表头下方开始绘制表体
                                insertPoint1 = pt + new Vector3d(0, height, 0) - new Vector3d(0, catalogConfig.HeadRowHeight, 0);
                                Point3d nextPtf = insertPoint1 + new Vector3d(width, 0, 0);//表体和表头之间的分割线
                                Line firstline = new Line(insertPoint1, nextPtf);
                                firstline.Layer = catalogConfig.LayerName;
                                dbObjColl.Add(firstline);
                                //每循环一次绘制表体行数据
                                List<ResultDrawingDTO> reArr = new List<ResultDrawingDTO>();

                                // Row lines and texts are drawn as in BulidMaterialList. In
                                // addition, this loop tracks where the summary row's cells lie.
                                for (int j = 0; j < catalogConfig.RowCount; j++)
                                {
                                    //绘制行分割线
                                    insertPoint1 = insertPoint1 + new Vector3d(0, -catalogConfig.RowHeight, 0);
                                    nextPtf = insertPoint1 + new Vector3d(width, 0, 0);
                                    firstline = new Line(insertPoint1, nextPtf);
                                    firstline.Layer = catalogConfig.LayerName;
                                    if (j != catalogConfig.RowCount - 1)
                                    {
                                        dbObjColl.Add(firstline);
                                    }

                                    if (j < selFrameInfo.Count)
                                    {
                                        insertPoint = new Point3d(insertPoint1.X, insertPoint1.Y, 0);
                                        hasInsertCatalogAtt.Add(selFrameInfo[j]);
                                        for (int i = 0; i < selFrameInfo[j].Count; i++)
                                        {
                                            CatalogAtt catalogAtt = selFrameInfo[j][i];
                                            if (catalogAtt.IsHasChild)
                                            {
                                                foreach (CatalogAtt subAtt in catalogAtt.subCatalogAttLst)
                                                {
                                                    //绘制内容文字
                                                    DBText txtElve = CreateContentText(subAtt, ref insertPoint, contentTextStyleId);
                                                    dbObjColl.Add(txtElve);
                                                }
                                            }
                                            else
                                            {
                                                //绘制内容文字
                                                DBText txtElve = CreateContentText(catalogAtt, ref insertPoint, contentTextStyleId);
                                                dbObjColl.Add(txtElve);
                                                // After the call, insertPoint sits at this column's
                                                // right edge, so (-Width/2, -RowHeight/2) is the
                                                // centre of the same column one row lower, right
                                                // under the row just written. These points are
                                                // overwritten row by row and end under the last row
                                                // placed. A last row at the bottom of a full page is
                                                // always followed by an empty page, and the branch
                                                // below moves the points to that page's first row.
                                                if (catalogAtt.Tag.Equals(GlobalData.FrameDefaultAttMge.GetStandardLabel("Index")))
                                                {
                                                    numberPt = insertPoint + new Vector3d(-catalogAtt.Width / 2, -catalogConfig.RowHeight / 2, 0);
                                                    // number is the Index value plus one; for example, a
                                                    // last Index of 30 writes 31 in the summary row. A
                                                    // non-integer Index makes Convert.ToInt32 throw.
                                                    number = Convert.ToInt32(catalogAtt.Value) + 1;
                                                }
                                                else if (catalogAtt.Tag.Equals(GlobalData.FrameDefaultAttMge.GetOtherLabel("ToA1")))
                                                {
                                                    pagePt = insertPoint + new Vector3d(-catalogAtt.Width / 2, -catalogConfig.RowHeight / 2, 0);
                                                }
                                                else if (catalogAtt.Tag.Equals(GlobalData.FrameDefaultAttMge.GetOtherLabel("ActualPage")))
                                                {
                                                    nextpagePt = insertPoint + new Vector3d(-catalogAtt.Width / 2, -catalogConfig.RowHeight / 2, 0);
                                                }
                                                else if (catalogAtt.Tag.Equals(GlobalData.FrameDefaultAttMge.GetStandardLabel("DrawingCode")))
                                                {
                                                    //记录图号，用来判断是否累计
                                                    actualPagePt = insertPoint + new Vector3d(-catalogAtt.Width / 2, -catalogConfig.RowHeight / 2, 0);
                                                    isFirstInsert = true;
                                                }
                                            }


                                        }
                                    }
                                    else if (selFrameInfo.Count == 0)
                                    {
                                        // This branch is reached only on a page drawn after every
                                        // row was removed, which happens when exactly RowCount
                                        // rows were left. insertPoint still sits at the header's
                                        // top-right from the title loop, so subtracting width and
                                        // HeadRowHeight gives the body's top-left. Each column's
                                        // offset then lands in the first body row, and every j
                                        // produces the same points.
                                        Point3d columnPt = insertPoint - new Vector3d(width, catalogConfig.HeadRowHeight, 0);
                                        foreach (CatalogAtt col in firstLstAtt)
                                        {

                                            columnPt = columnPt + new Vector3d(col.Width, 0, 0);
                                            if (col.Tag.Equals(GlobalData.FrameDefaultAttMge.GetStandardLabel("Index")))
                                            {
                                                numberPt = columnPt + new Vector3d(-col.Width / 2, -catalogConfig.RowHeight / 2, 0);
                                            }
                                            else if (col.Tag.Equals(GlobalData.FrameDefaultAttMge.GetOtherLabel("ToA1")))
                                            {
                                                pagePt = columnPt + new Vector3d(-col.Width / 2, -catalogConfig.RowHeight / 2, 0);
                                            }
                                            else if (col.Tag.Equals(GlobalData.FrameDefaultAttMge.GetOtherLabel("ActualPage")))
                                            {
                                                nextpagePt = columnPt + new Vector3d(-col.Width / 2, -catalogConfig.RowHeight / 2, 0);
                                            }
                                            else if (col.Tag.Equals(GlobalData.FrameDefaultAttMge.GetStandardLabel("DrawingCode")))
                                            {
                                                actualPagePt = columnPt + new Vector3d(-col.Width / 2, -catalogConfig.RowHeight / 2, 0);
                                                isFirstInsert = true;
                                            }
                                        }
                                    }
                                }

                                //如果是最后一次循环
                                if (rowCount <= selFrameInfo.Count)
                                {
                                    var nextPt = realwidth + xspac;
                                    pt = pt + new Vector3d(-nextPt, 0, 0);
                                    // The caller's list loses the rows of each full page, as in
                                    // the other Bulid methods.
                                    selFrameInfo.RemoveAll(catalogAtt => hasInsertCatalogAtt.Contains(catalogAtt));
                                }
                                else
                                {
                                    break;
                                }
                            }
                            // The summary row is written only when some ToA1 or ActualPage value
                            // is non-zero. The number text goes at numberPt, centred, using the
                            // content height, width factor and style.
                            if (ATotal != 0 || PageTotal != 0)
                            {
                                DBText numberTxt = new DBText();
                                numberTxt.VerticalMode = TextVerticalMode.TextVerticalMid;
                                numberTxt.HorizontalMode = TextHorizontalMode.TextMid;
                                numberTxt.AlignmentPoint = numberPt;
                                numberTxt.Position = numberPt;
                                numberTxt.TextString = number.ToString();
                                numberTxt.Height = catalogConfig.ContentFontHeight;
                                numberTxt.WidthFactor = catalogConfig.ContentWidthFactor;
                                numberTxt.TextStyleId = contentTextStyleId;
                                numberTxt.Layer = catalogConfig.LayerName;
                                dbObjColl.Add(numberTxt);
                            }
                            // Each total gets its own text only when it is non-zero. For example,
                            // totals 12.5 and 0 write the number and 12.5 but no page total.
                            if (ATotal != 0)
                            {
                                DBText ATxt = new DBText();
                                ATxt.VerticalMode = TextVerticalMode.TextVerticalMid;
                                ATxt.HorizontalMode = TextHorizontalMode.TextMid;
                                ATxt.AlignmentPoint = pagePt;
                                ATxt.Position = pagePt;
                                ATxt.TextString = ATotal.ToString();
                                ATxt.Height = catalogConfig.ContentFontHeight;
                                ATxt.WidthFactor = catalogConfig.ContentWidthFactor;
                                ATxt.TextStyleId = contentTextStyleId;
                                ATxt.Layer = catalogConfig.LayerName;
                                dbObjColl.Add(ATxt);
                            }
                            if (PageTotal != 0)
                            {
                                DBText PageTxt = new DBText();
                                PageTxt.VerticalMode = TextVerticalMode.TextVerticalMid;
                                PageTxt.HorizontalMode = TextHorizontalMode.TextMid;
                                PageTxt.AlignmentPoint = nextpagePt;
                                PageTxt.Position = nextpagePt;
                                PageTxt.TextString = PageTotal.ToString();
                                PageTxt.Height = catalogConfig.ContentFontHeight;
                                PageTxt.WidthFactor = catalogConfig.ContentWidthFactor;
                                PageTxt.TextStyleId = contentTextStyleId;
                                PageTxt.Layer = catalogConfig.LayerName;
                                dbObjColl.Add(PageTxt);
                            }
                            // The fixed label goes in the DrawingCode cell of the summary row
                            // whenever that column exists, even when both totals are zero and no
                            // other summary text is written.
                            if (isFirstInsert)//插入合计
                            {
                                DBText PageTxt = new DBText();
                                PageTxt.VerticalMode = TextVerticalMode.TextVerticalMid;
                                PageTxt.HorizontalMode = TextHorizontalMode.TextMid;
                                PageTxt.AlignmentPoint = actualPagePt;
                                PageTxt.Position = actualPagePt;
                                PageTxt.TextString = "合计";
                                PageTxt.Height = catalogConfig.ContentFontHeight;
                                PageTxt.WidthFactor = catalogConfig.ContentWidthFactor;
                                PageTxt.TextStyleId = contentTextStyleId;
                                PageTxt.Layer = catalogConfig.LayerName;
                                dbObjColl.Add(PageTxt);
                            }

                            #endregion

                            // Tables and summary texts are scaled about refPt2, the first table's
                            // corner, and appended to the active space. The frames were inserted
                            // earlier by InsertFrame and are not part of this collection.
                            foreach (DBObject obj in dbObjColl)
                            {
                                Entity ent = obj as Entity;
                                Matrix3d mt = Matrix3d.Scaling(GlobalData.DirectoryTemplateScale, refPt2);
                                ent.TransformBy(mt);
                                BlockTableRecord curBlkTblRec = (BlockTableRecord)trans.GetObject(curDoc.Database.CurrentSpaceId,
                                                                                                    OpenMode.ForWrite);
                                curBlkTblRec.AppendEntity(ent);
                                trans.AddNewlyCreatedDBObject(ent, true);
                            }
                            dbObjColl.Clear();
                        }
                        trans.Commit();
                    }
                }
               
               
                
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception("创建目录失败！：" + ex.Message);
            }
        }
        //生成结构专业
        public bool BulidDWGCatalog(List<List<CatalogAtt>> selFrameInfo, string catalogType, Document curDoc)
        {
            
            // The flow matches BulidMaterialList, but the layout is chosen by catalogType and the
            // summary row from BulidDWGCatalog2 is added. Failures are rewrapped with the same
            // prefix.
            try
            {
                //强制锁定了, 否则的属性的修改没法进行下去
                //锁定文档
                using (DocumentLock doclock = curDoc.LockDocument())
                {
                    //读取目录配置文件
                    
                    catalogConfig = CatalogConfigMananger.GetInstance().GetConfigByType(catalogType);
                    // A missing layout for catalogType stops the method before any style or layer
                    // is created.
                    if (null == catalogConfig)
                    {
                        throw new Exception("获取图纸目录配置文件失败！");
                    }

                    //检查图层是否存在，如果不存在就创建
                    ObjectId headTextStyleId = CADBase.AddTextStyle(curDoc.Database, this.catalogConfig.HeadTextStyleName,
                                                                    this.catalogConfig.HeadTextFontName, this.catalogConfig.HeadTextBigFontName);
                    ObjectId contentTextStyleId = CADBase.AddTextStyle(curDoc.Database, this.catalogConfig.ContentTextStyleName,
                                                                    this.catalogConfig.ContentTextFontName, this.catalogConfig.ContentTextBigFontName);

                    //添加图层
                    LayerTableRecord myLayer = new LayerTableRecord();
                    myLayer.Name = catalogConfig.LayerName;
                    myLayer.Color = Color.FromColorIndex(ColorMethod.ByColor, 3);//绿色3
                    CADBase.AddLayer(myLayer, curDoc.Database);

                    DBObjectCollection dbObjColl = new DBObjectCollection();
                    using (Transaction trans = curDoc.Database.TransactionManager.StartTransaction())
                    {
                        //选择插入点
                        PromptPointOptions promptPtOptions = new PromptPointOptions("\n 请选择目录插入点:");
                        promptPtOptions.AllowNone = false;
                        PromptPointResult promptPtRes = curDoc.Editor.GetPoint(promptPtOptions);
                        // A cancelled pick returns false before the column template is read, so an
                        // empty selFrameInfo only throws after a point has been picked.
                        if (promptPtRes.Status != PromptStatus.OK) return false;

                        #region 获取一页的行数，表头列数，列宽，一页的总长，最小2页+结束语+实际页数 

                        List<CatalogAtt> firstLstAtt = selFrameInfo[0];
                        int rowCount = catalogConfig.RowCount;
                        double width = 0;
                        foreach (CatalogAtt attItem in firstLstAtt)
                        {
                            width = width + attItem.Width;
                        }

                        // For example, HeadRowHeight 10, RowHeight 7 and RowCount 30 give a table
                        // 220 high.
                        double height = catalogConfig.HeadRowHeight;
                        for (int i = 0; i < catalogConfig.RowCount; i++)
                        {
                            height = height + catalogConfig.RowHeight;
                        }

                        #endregion

                        #region 实际幅面 

                        // The totals cover every row because they are taken before the paging loop
                        // starts removing rows.
                        double ATotal = 0;
                        foreach (List<CatalogAtt> lstAtt in selFrameInfo)
                        {
                            foreach (CatalogAtt attItem in lstAtt)
                            {
                                if (attItem.Tag.Equals(GlobalData.FrameDefaultAttMge.GetOtherLabel("ToA1")))
                                {
                                    ATotal += Convert.ToDouble(attItem.Value);
                                    break;
                                }
                            }
                        }

                        #endregion

                        #region 实际页数

                        double PageTotal = 0;
                        foreach (List<CatalogAtt> lstAtt in selFrameInfo)
                        {
                            foreach (CatalogAtt attItem in lstAtt)
                            {
                                if (attItem.Tag.Equals(GlobalData.FrameDefaultAttMge.GetOtherLabel("ActualPage")))
                                {
                                    PageTotal += Convert.ToDouble(attItem.Value);
                                    break;
                                }
                            }
                        }

                        #endregion

                        #region  生成目录结构
                        // Here the user's pick is the first table's bottom-left corner, and refPt2
                        // keeps it as the scaling centre.
                        Point3d pt = new Point3d(promptPtRes.Value.X, promptPtRes.Value.Y, 0);
                        Point3d refPt = pt;
                        Point3d refPt2 = refPt;
                        int number = 0;//序号
                        Point3d numberPt = Point3d.Origin;
                        Point3d pagePt = Point3d.Origin;
                        Point3d nextpagePt = Point3d.Origin;
                        Point3d actualPagePt = Point3d.Origin;
                        bool isFirstInsert = false;
                        //每循环一次生成一个表格
                        while (true)
                        {
                            //创建表格
                            Polyline curPolyline = new Polyline();
                            curPolyline.AddVertexAt(0, new Point2d(pt.X, pt.Y), 0, 0, 0);
                            curPolyline.AddVertexAt(0, new Point2d(pt.X, pt.Y) + new Vector2d(0, height), 0, 0, 0);
                            curPolyline.AddVertexAt(0, new Point2d(pt.X, pt.Y) + new Vector2d(width, height), 0, 0, 0);
                            curPolyline.AddVertexAt(0, new Point2d(pt.X, pt.Y) + new Vector2d(width, 0), 0, 0, 0);
                            curPolyline.Closed = true;
                            curPolyline.Layer = catalogConfig.LayerName;
                            dbObjColl.Add(curPolyline);

                            //创建表头文字

                            Point3d headReftext = pt;
                            Point3d headReftext1 = pt;

                            Line headLine = new Line(headReftext, headReftext1);

                            // Column lines follow the same rule as in BulidMaterialList: full
                            // height for plain columns and for the last child of a group, and
                            // HeadRowHeight/2 short of the top for the other children.
                            foreach (CatalogAtt attItem in firstLstAtt)
                            {
                                string tagFirstLine = string.Empty;
                                Point3d txtInsertPt = Point3d.Origin;
                                DBText txtItem = new DBText();
                                if (attItem.IsHasChild)
                                {
                                    foreach (CatalogAtt subAtt in attItem.subCatalogAttLst)
                                    {
                                        int subAttIndex = attItem.subCatalogAttLst.IndexOf(subAtt);

                                        //劈开线
                                        headReftext = headReftext + new Vector3d(subAtt.Width, 0, 0);
                                        headReftext1 = headReftext + new Vector3d(0, height - (catalogConfig.HeadRowHeight) / 2, 0);

                                        if (subAttIndex == attItem.subCatalogAttLst.Count - 1)
                                        {
                                            headReftext1 = headReftext + new Vector3d(0, height, 0);
                                        }

                                        headLine = new Line(headReftext, headReftext1);
                                        headLine.Layer = catalogConfig.LayerName;
                                        dbObjColl.Add(headLine);
                                    }
                                }
                                else
                                {
                                    headReftext = headReftext + new Vector3d(attItem.Width, 0, 0);
                                    headReftext1 = headReftext + new Vector3d(0, height, 0);
                                    headLine = new Line(headReftext, headReftext1);
                                    headLine.Layer = catalogConfig.LayerName;
                                    dbObjColl.Add(headLine);
                                }
                            }

                            //创建表头返回值
                            Point3d insertPoint;
                            Point3d insertPoint1;

                            insertPoint = pt + new Vector3d(0, height, 0);
                            insertPoint1 = pt + new Vector3d(0, height, 0);
                            //每循环一次对一个属性赋值
                            foreach (CatalogAtt attItem in firstLstAtt)
                            {
                                var firsatAttTag = attItem.Tag;
                                string tagLastLine = string.Empty;
                                Point3d txtInsertPt = Point3d.Origin;
                                DBText txtItem = new DBText();
                                if (attItem.IsHasChild)
                                {
                                    // For example, a group 60 wide at the top-left corner (0, 220)
                                    // with HeadRowHeight 10 gets its title at (30, 217.5), and
                                    // insertPoint moves to (60, 220).
                                    txtInsertPt = insertPoint + new Vector3d(attItem.Width / 2, -(catalogConfig.HeadRowHeight) / 4, 0);
                                    insertPoint = insertPoint + new Vector3d(attItem.Width, 0, 0);
                                    DBObjectCollection reObj = CreateHeadText(attItem, txtInsertPt, headTextStyleId);
                                    foreach (DBObject obj in reObj)
                                    {
                                        dbObjColl.Add(obj);
                                    }
                                    //绘子结构单元的第2行表头
                                    Point3d child2Pt = insertPoint - new Vector3d(attItem.Width, 0, 0);
                                    foreach (CatalogAtt subAtt in attItem.subCatalogAttLst)
                                    {
                                        Point3d lastLinePt = child2Pt + new Vector3d(0, -(catalogConfig.HeadRowHeight) / 2, 0);
                                        Line headLast = new Line(lastLinePt, lastLinePt + new Vector3d(subAtt.Width, 0, 0));
                                        headLast.Layer = catalogConfig.LayerName;
                                        dbObjColl.Add(headLast);

                                        // In that group, children 20 and 40 wide get titles at
                                        // (10, 212.5) and (40, 212.5), and their short lines at y
                                        // 215.
                                        txtInsertPt = child2Pt + new Vector3d(subAtt.Width / 2, -(catalogConfig.HeadRowHeight) * 3 / 4, 0);
                                        child2Pt = child2Pt + new Vector3d(subAtt.Width, 0, 0);

                                        DBObjectCollection reObj1 = CreateHeadText(subAtt, txtInsertPt, headTextStyleId);
                                        foreach (DBObject obj in reObj1)
                                        {
                                            dbObjColl.Add(obj);
                                        }
                                    }
                                }
                                else
                                {
                                    txtInsertPt = insertPoint + new Vector3d(attItem.Width / 2, -(catalogConfig.HeadRowHeight) / 2, 0);
                                    insertPoint = insertPoint + new Vector3d(attItem.Width, 0, 0);
                                    DBObjectCollection reObj = CreateHeadText(attItem, txtInsertPt, headTextStyleId);
                                    foreach (DBObject obj in reObj)
                                    {
                                        dbObjColl.Add(obj);
                                    }
                                }
                            }
                            //绘制表体
                            List<List<CatalogAtt>> hasInsertCatalogAtt = new List<List<CatalogAtt>>();
                            //从表头下方开始绘制表体
                            insertPoint1 = pt + new Vector3d(0, height, 0) - new Vector3d(0, catalogConfig.HeadRowHeight, 0);
                            Point3d nextPtf = insertPoint1 + new Vector3d(width, 0, 0);//表体和表头之间的分割线
                            Line firstline = new Line(insertPoint1, nextPtf);
                            firstline.Layer = catalogConfig.LayerName;
                            dbObjColl.Add(firstline);
                            //每循环一次绘制表体行数据
                            List<ResultDrawingDTO> reArr = new List<ResultDrawingDTO>();

                            // With RowHeight 7, row j's bottom line lies 220 - 10 - 7 × (j + 1)
                            // above pt. So row 0's line is at 203, and row 29 ends on the
                            // outline's bottom at 0.
                            for (int j = 0; j < catalogConfig.RowCount; j++)
                            {
                                //绘制行分割线
                                insertPoint1 = insertPoint1 + new Vector3d(0, -catalogConfig.RowHeight, 0);
                                nextPtf = insertPoint1 + new Vector3d(width, 0, 0);
                                firstline = new Line(insertPoint1, nextPtf);
                                firstline.Layer = catalogConfig.LayerName;
                                if (j != catalogConfig.RowCount - 1)
                                {
                                    dbObjColl.Add(firstline);
                                }

                                // j indexes the remaining list, so on the second page j = 0 is the
                                // 31st original row when RowCount is 30.
                                if (j < selFrameInfo.Count)
                                {
                                    insertPoint = new Point3d(insertPoint1.X, insertPoint1.Y, 0);
                                    hasInsertCatalogAtt.Add(selFrameInfo[j]);
                                    for (int i = 0; i < selFrameInfo[j].Count; i++)
                                    {
                                        CatalogAtt catalogAtt = selFrameInfo[j][i];
                                        if (catalogAtt.IsHasChild)
                                        {
                                            foreach (CatalogAtt subAtt in catalogAtt.subCatalogAttLst)
                                            {
                                                //绘制内容文字
                                                DBText txtElve = CreateContentText(subAtt, ref insertPoint, contentTextStyleId);
                                                dbObjColl.Add(txtElve);
                                            }
                                        }
                                        else
                                        {
                                            //绘制内容文字
                                            DBText txtElve = CreateContentText(catalogAtt, ref insertPoint, contentTextStyleId);
                                            dbObjColl.Add(txtElve);
                                            // Cell tracking works as in BulidDWGCatalog2: each
                                            // point is the centre of this column one row below the
                                            // current row.
                                            if (catalogAtt.Tag.Equals(GlobalData.FrameDefaultAttMge.GetStandardLabel("Index")))
                                            {
                                                numberPt = insertPoint + new Vector3d(-catalogAtt.Width / 2, -catalogConfig.RowHeight / 2, 0);
                                                number = Convert.ToInt32(catalogAtt.Value) + 1;
                                            }
                                            else if (catalogAtt.Tag.Equals(GlobalData.FrameDefaultAttMge.GetOtherLabel("ToA1")))
                                            {
                                                pagePt = insertPoint + new Vector3d(-catalogAtt.Width / 2, -catalogConfig.RowHeight / 2, 0);
                                            }
                                            else if (catalogAtt.Tag.Equals(GlobalData.FrameDefaultAttMge.GetOtherLabel("ActualPage")))
                                            {
                                                nextpagePt = insertPoint + new Vector3d(-catalogAtt.Width / 2, -catalogConfig.RowHeight / 2, 0);
                                            }
                                            else if (catalogAtt.Tag.Equals(GlobalData.FrameDefaultAttMge.GetStandardLabel("DrawingCode")))
                                            {
                                                //记录图号，用来判断是否累计
                                                actualPagePt = insertPoint + new Vector3d(-catalogAtt.Width / 2, -catalogConfig.RowHeight / 2, 0);
                                                isFirstInsert = true;
                                            }
                                        }


                                    }
                                }
                                else if (selFrameInfo.Count == 0)
                                {
                                    // Only an empty final page reaches this branch, and the
                                    // summary cells are located in its first body row.
                                    Point3d columnPt = insertPoint - new Vector3d(width, catalogConfig.HeadRowHeight, 0);
                                    foreach (CatalogAtt col in firstLstAtt)
                                    {

                                        columnPt = columnPt + new Vector3d(col.Width, 0, 0);
                                        if (col.Tag.Equals(GlobalData.FrameDefaultAttMge.GetStandardLabel("Index")))
                                        {
                                            numberPt = columnPt + new Vector3d(-col.Width / 2, -catalogConfig.RowHeight / 2, 0);
                                        }
                                        else if (col.Tag.Equals(GlobalData.FrameDefaultAttMge.GetOtherLabel("ToA1")))
                                        {
                                            pagePt = columnPt + new Vector3d(-col.Width / 2, -catalogConfig.RowHeight / 2, 0);
                                        }
                                        else if (col.Tag.Equals(GlobalData.FrameDefaultAttMge.GetOtherLabel("ActualPage")))
                                        {
                                            nextpagePt = columnPt + new Vector3d(-col.Width / 2, -catalogConfig.RowHeight / 2, 0);
                                        }
                                        else if (col.Tag.Equals(GlobalData.FrameDefaultAttMge.GetStandardLabel("DrawingCode")))
                                        {
                                            actualPagePt = columnPt + new Vector3d(-col.Width / 2, -catalogConfig.RowHeight / 2, 0);
                                            isFirstInsert = true;
                                        }
                                    }
                                }
                            }

                            //如果是最后一次循环
                            if (rowCount <= selFrameInfo.Count)
                            {
                                // Pages go to the right, width + 10 apart in template units,
                                // whereas BulidDWGCatalog2 steps left by the frame pitch.
                                pt = pt + new Vector3d(width + 10, 0, 0);

                                // Removing the placed rows is what lets j restart at 0 on the next
                                // page.
                                selFrameInfo.RemoveAll(catalogAtt => hasInsertCatalogAtt.Contains(catalogAtt));
                            }
                            else
                            {
                                break;
                            }
                        }
                        // Summary texts are written as in BulidDWGCatalog2, in the cells tracked
                        // above.
                        if (ATotal != 0 || PageTotal != 0)
                        {
                            DBText numberTxt = new DBText();
                            numberTxt.VerticalMode = TextVerticalMode.TextVerticalMid;
                            numberTxt.HorizontalMode = TextHorizontalMode.TextMid;
                            numberTxt.AlignmentPoint = numberPt;
                            numberTxt.Position = numberPt;
                            numberTxt.TextString = number.ToString();
                            numberTxt.Height = catalogConfig.ContentFontHeight;
                            numberTxt.WidthFactor = catalogConfig.ContentWidthFactor;
                            numberTxt.TextStyleId = contentTextStyleId;
                            numberTxt.Layer = catalogConfig.LayerName;
                            dbObjColl.Add(numberTxt);
                        }
                        if (ATotal != 0)
                        {
                            DBText ATxt = new DBText();
                            ATxt.VerticalMode = TextVerticalMode.TextVerticalMid;
                            ATxt.HorizontalMode = TextHorizontalMode.TextMid;
                            ATxt.AlignmentPoint = pagePt;
                            ATxt.Position = pagePt;
                            ATxt.TextString = ATotal.ToString();
                            ATxt.Height = catalogConfig.ContentFontHeight;
                            ATxt.WidthFactor = catalogConfig.ContentWidthFactor;
                            ATxt.TextStyleId = contentTextStyleId;
                            ATxt.Layer = catalogConfig.LayerName;
                            dbObjColl.Add(ATxt);
                        }
                        if (PageTotal != 0)
                        {
                            DBText PageTxt = new DBText();
                            PageTxt.VerticalMode = TextVerticalMode.TextVerticalMid;
                            PageTxt.HorizontalMode = TextHorizontalMode.TextMid;
                            PageTxt.AlignmentPoint = nextpagePt;
                            PageTxt.Position = nextpagePt;
                            PageTxt.TextString = PageTotal.ToString();
                            PageTxt.Height = catalogConfig.ContentFontHeight;
                            PageTxt.WidthFactor = catalogConfig.ContentWidthFactor;
                            PageTxt.TextStyleId = contentTextStyleId;
                            PageTxt.Layer = catalogConfig.LayerName;
                            dbObjColl.Add(PageTxt);
                        }
                        if (isFirstInsert)//插入合计
                        {
                            DBText PageTxt = new DBText();
                            PageTxt.VerticalMode = TextVerticalMode.TextVerticalMid;
                            PageTxt.HorizontalMode = TextHorizontalMode.TextMid;
                            PageTxt.AlignmentPoint = actualPagePt;
                            PageTxt.Position = actualPagePt;
                            PageTxt.TextString = "合计";
                            PageTxt.Height = catalogConfig.ContentFontHeight;
                            PageTxt.WidthFactor = catalogConfig.ContentWidthFactor;
                            PageTxt.TextStyleId = contentTextStyleId;
                            PageTxt.Layer = catalogConfig.LayerName;
                            dbObjColl.Add(PageTxt);
                        }

                        #endregion

                        // Everything is scaled about the picked point and appended here, and the
                        // commit below is the only step that makes the tables part of the drawing.
                        foreach (DBObject obj in dbObjColl)
                        {
                            Entity ent = obj as Entity;
                            Matrix3d mt = Matrix3d.Scaling(GlobalData.DirectoryTemplateScale, refPt2);
                            ent.TransformBy(mt);
                            BlockTableRecord curBlkTblRec = (BlockTableRecord)trans.GetObject(curDoc.Database.CurrentSpaceId,
                                                                                                OpenMode.ForWrite);
                            curBlkTblRec.AppendEntity(ent);
                            trans.AddNewlyCreatedDBObject(ent, true);
                        }
                        dbObjColl.Clear();
                        trans.Commit();
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception("创建目录失败！：" + ex.Message);
            }
        }

        //获取图框信息
        private void GetFrame(string typeName, string blockName)
        {
            // Maps each configured frame type to the sorted .dwg file names in its Block folder
            // under the drawing template path. A type whose folder does not exist gets no entry.
            Dictionary<string, List<string>> typeDic = new Dictionary<string, List<string>>();
            List<string> blockCollection;
            
            //检索资源图框类型
            string[] arrayType = GlobalData.FrameType.Split(',');
            foreach (string type in arrayType)
            {
                // The folder path joins the template path, a fixed sub-folder, the type and Block
                // with forward slashes, so g_strDrawingTemplatePath has to end with a separator.
                string dirPathCad = GlobalData.g_strDrawingTemplatePath + "local/图框目录/" + type + "/Block/";
                List<string> listSingle = new List<string>();
                DirectoryInfo dirInfoCad = new DirectoryInfo(dirPathCad);
                if (dirInfoCad.Exists)
                {
                    FileInfo[] filesCad = dirInfoCad.GetFiles();
                    foreach (FileInfo fileTemp in filesCad)
                    {
                        // The extension is compared in lower case, so .DWG files count too. Names
                        // are stored with their extension.
                        if (fileTemp.Extension.ToLower() != ".dwg")
                        {
                            continue;
                        }

                        listSingle.Add(fileTemp.Name);
                    }
                    listSingle.Sort();
                    typeDic.Add(type, listSingle);
                }
            }
            // The check uses String.Contains on the whole comma-separated FrameType string, not on
            // the split list.
            if (!GlobalData.FrameType.Contains(typeName))
            {
                throw new Exception("获取材料表分类失败:" + typeName);
            }
            typeDic.TryGetValue(typeName, out blockCollection);
            // An existing but empty type folder throws here.
            if (blockCollection.Count == 0)
            {
                throw new Exception("获取材料表图框数量为0，分类为:" + typeName);
            }
            // The block name must match a file name exactly, apart from the .dwg extension
            // appended for the lookup.
            if (!blockCollection.Contains(blockName + ".dwg"))
            {
                throw new Exception("获取材料表失败,块名称：" + blockName );
            }

            // blockName is read as at least four '_'-separated parts, type first; for example,
            // a_b_c_d sets direction b, size c and the last field d. Fewer parts make the indexing
            // throw.
            string[] array = blockName.Split('_');
            frameInfo.frameType = typeName;
            frameInfo.direction = array[1];
            frameInfo.size = array[2];

            frameInfo.scaleFactor = Convert.ToDouble(GlobalData.DirectoryTemplateScale);

            frameInfo.tuqianName = array[3];
        }
        //插入图框
        private bool InsertFrame(double x, Point3d position, Boolean first, String PrjID, String WbsID)
        {
            // A new InsertFrameByInfo is built from frameInfo for each frame, and x, position and
            // first are passed straight through to it.
            InsertFrameByInfo insert = new InsertFrameByInfo(frameInfo);
            insert.InsertFrameFuntion2(x, position, first);
            ObjectId frameId = insert.GetFrameID();
            // A null frame id means the insertion produced no frame entity, and the method throws
            // before any attribute is touched.
            if (frameId.IsNull)
            {
                throw new Exception("修改属性前获取图框实体失败！");
            }
            List<FrameAttributGroup> frameAttriGroups = new List<FrameAttributGroup>();

            FrameAttributTraverse play = new FrameAttributTraverse();
            // The attribute group is read through the frame's raw object pointer taken from
            // OldIdPtr.
            frameAttriGroups.Add(play.GetAttributesGroup(frameId.OldIdPtr.ToInt64())); 
            //编辑属性
            ResourceDialog.EditAttributeDlg tdialog = new ResourceDialog.EditAttributeDlg(PrjID, WbsID, "1:" + Convert.ToString(GlobalData.DirectoryTemplateScale), frameAttriGroups, true);
            // The dialog receives the project and discipline ids and a scale text such as 1:100
            // for scale 100. No ShowDialog call is made here; its read and OK handlers are called
            // directly with null arguments. Its attribute groups are then written back onto the
            // frame through the same traverse object.
            tdialog.button_ReadMis_Click(null, null);
            tdialog.button_OK_Click(null, null);
            foreach (FrameAttributGroup group in tdialog.GetFrameAttributGroups())
            {
                play.SetAttributeValue(group);
            }

            //获取第一个图纸的插入点
            if (first)
            {
                // Only the first frame's prompt result is read. It is cast to PromptPointResult,
                // so that insertion must have ended with a point prompt.
                PromptResult pr = insert.GetResult();
                XPoint = (pr as PromptPointResult).Value.X;
                YPoint = (pr as PromptPointResult).Value.Y;  
            } 
            // This is stored for the next call whatever the value of first.
            FirstPosition = insert.GetPosition();
            // Failures throw, so a returned value is always true.
            return true;

        }
        /// <summary>
        /// 获取符合条件的Cad里面符合条件的数据
        /// </summary>
        /// <returns>{项目名称，设计阶段，专业，卷码，册码}</returns>
        public DrawListInfo GetDrawListInfo(Document curDoc)
        {
            // Returns null when the selection status is not OK. Otherwise the result holds one
            // LineInfo per selected object that ToolFun accepts as a template entity, in the order
            // of the selection's ids.
            DrawListInfo drawInfo = new DrawListInfo();
            drawInfo.InfoAry = new List<LineInfo>();
            int index = 0;
            PromptSelectionResult psRes = ToolFun.GetSelectionResult();
            if (psRes.Status != PromptStatus.OK)
            {
                return null;
            }
            
            foreach (ObjectId ids in psRes.Value.GetObjectIds())
            {
                // Other selected objects are skipped and do not consume an index, so the indexes
                // run 1, 2, 3 over accepted frames only.
                if (!ToolFun.IsTemplateEntity(ids))
                {
                    continue;
                }
                // Each frame gets its own short transaction, because ObjectId.GetObject works
                // through the top transaction. Nothing is written, and the transaction ends
                // without a commit.
                using (Transaction trans = curDoc.Database.TransactionManager.StartTransaction())
                {

                    //将实体进行序列标号赋值
                    index++;
                    LineInfo refLine = new LineInfo();
                    refLine.index = index.ToString();

                    BlockReference testBlkRef = ids.GetObject(OpenMode.ForRead) as BlockReference;


                    //将属性进行赋值
                    foreach (ObjectId attribId in testBlkRef.AttributeCollection)
                    {
                        AttributeReference attrRef = attribId.GetObject(OpenMode.ForRead) as AttributeReference;
                        // Tags are compared exactly with the standard labels. Drawing code,
                        // drawing node and version go to the line, while project name and phase
                        // are document-wide, so the last frame read wins.
                        if (attrRef.Tag.CompareTo(GlobalData.FrameDefaultAttMge.GetStandardLabel("DrawingCode")) == 0)
                        {
                            refLine.DrawingCode = attrRef.TextString;
                        }
                        if (attrRef.Tag.CompareTo(GlobalData.FrameDefaultAttMge.GetStandardLabel("DrawingNode")) == 0)
                        {
                            refLine.FileName = attrRef.TextString;
                        }
                        if (attrRef.Tag.CompareTo(GlobalData.FrameDefaultAttMge.GetStandardLabel("ProjectName")) == 0)
                        {
                            drawInfo.PrjName = attrRef.TextString;
                        }
                        if (attrRef.Tag.CompareTo(GlobalData.FrameDefaultAttMge.GetStandardLabel("ProjectPhase")) == 0)
                        {
                            drawInfo.DesignPhase = attrRef.TextString;
                        }
                        if (attrRef.Tag.CompareTo(GlobalData.FrameDefaultAttMge.GetStandardLabel("Version")) == 0)
                        {
                            refLine.Version = attrRef.TextString;

                        }
                    }
                    //添加实体到材料表
                    refLine.Page = "1";
                    drawInfo.InfoAry.Add(refLine);
                } 
            }

            // CatalogAll starts at one page and grows in the loop below, using a fixed 27 rather
            // than any configured RowCount. Traced through the loop: 24 entries give 1, 25 give 2,
            // 50 give 2 and 51 give 3.
            drawInfo.CatalogAll = 1;
            int rowCount = 27;

            //插入实体或者的数量不满足一页，添加修订记录需要扣除的数量计算
            for (int k = 0; (drawInfo.InfoAry.Count - 23 - rowCount * k) > 0; k++)
            {
                if (drawInfo.InfoAry.Count - 24 < 0.5)
                {
                    break;
                }
                drawInfo.CatalogAll++;
            }
            return drawInfo;
        }
        /// <summary>
        /// 创建目录文字
        /// </summary>
        /// <param name="catalogAtt">属性块中的一个数据项数据</param>
        /// <param name="colRefPt">列参考点，返回时移到下一列</param>
        /// <param name="contentTextStyleId"></param>
        /// <returns></returns>
        public DBText CreateContentText(CatalogAtt catalogAtt, ref Point3d colRefPt, ObjectId contentTextStyleId)
        {
            // Builds one cell text from the item's Value, with colRefPt at the bottom-left of the
            // cell. colRefPt is moved right by the item's Width, so the next call starts at the
            // next cell. The text is not added to any database.
            DBText txtEle = new DBText();
            //文本插入点
            Point3d txtInsertPt = Point3d.Origin;
            string showTxt = catalogAtt.Value;
            
            //对齐方式：左、中
            if (catalogAtt.Align == "0")
            {
                // Align "0" left-aligns the text 1 unit in from the cell's left edge, and any
                // other value centres it horizontally. Both cases sit RowHeight/2 up, the middle
                // of the row.
                txtInsertPt = colRefPt + new Vector3d(1, catalogConfig.RowHeight / 2, 0);
                txtEle.HorizontalMode = TextHorizontalMode.TextLeft;
            }
            else
            {
                txtInsertPt = colRefPt + new Vector3d(catalogAtt.Width / 2, catalogConfig.RowHeight / 2, 0);
                txtEle.HorizontalMode = TextHorizontalMode.TextMid;
            }
            colRefPt = colRefPt + new Vector3d(catalogAtt.Width, 0, 0);
            // With a non-left horizontal mode, AlignmentPoint is the anchor; Position gets the
            // same point.
            txtEle.VerticalMode = TextVerticalMode.TextVerticalMid;
            //文本参考点=对齐点，中对齐
            txtEle.AlignmentPoint = txtInsertPt;
            txtEle.Position = txtInsertPt;
            txtEle.TextString = showTxt;//行内容
            txtEle.Height = catalogConfig.ContentFontHeight;
            txtEle.WidthFactor = catalogConfig.ContentWidthFactor;
            txtEle.TextStyleId = contentTextStyleId;
            txtEle.Layer = catalogConfig.LayerName;


            // Over-wide text is shrunk by 10 % of its width factor per pass until its extents fit
            // the column. For example, a text 60 wide in a 50 column, if its extents shrink in
            // step, needs two passes, 54 then 48.6, ending at 0.81 of the configured factor. Null
            // or empty text skips the loop.
            while (true)
            {
                if (string.IsNullOrEmpty(showTxt))
                {
                    break;
                }

                double colwidth = txtEle.GeometricExtents.MaxPoint.X - txtEle.GeometricExtents.MinPoint.X;

                if (colwidth > catalogAtt.Width)
                {
                    txtEle.WidthFactor *= 0.9;
                }
                else
                {
                    break;
                }
            }

            return txtEle;
        }
        /// <summary>
        /// 创建目录表头文字
        /// </summary>
        /// <param name="catalogAtt"></param>
        /// <param name="txtInsertPt"></param>
        /// <param name="headTextStyleId"></param>
        public DBObjectCollection CreateHeadText(CatalogAtt catalogAtt, Point3d txtInsertPt, ObjectId headTextStyleId)
        {
            // Returns one or two header texts centred on txtInsertPt; when there are two, the
            // second line comes first in the collection.
            DBObjectCollection reDbObjs = new DBObjectCollection();
            DBText txtEle = new DBText();
            string firstLine = catalogAtt.Tag;
            string lastLine = catalogAtt.Tag;

            // A Tag longer than FirstLineCount is split after that many characters; for example, a
            // 7-character tag with FirstLineCount 4 shows 4 characters, then 3. The first line
            // moves up HeadRowHeight/8, and the second sits HeadRowHeight/4 below it, so
            // HeadRowHeight 16 and a point at y 100 give baselines 102 and 98.
            if (catalogAtt.Tag.Length > catalogAtt.FirstLineCount)//将表头分2行显示
            {
                txtInsertPt = txtInsertPt + new Vector3d(0, catalogConfig.HeadRowHeight / 8, 0);
                Point3d txtInsertPt2 = txtInsertPt + new Vector3d(0, -(catalogConfig.HeadRowHeight) / 4, 0);

                firstLine = firstLine.Substring(0, catalogAtt.FirstLineCount);
                lastLine = lastLine.Substring(catalogAtt.FirstLineCount);

                DBText lastLineText = new DBText();
                lastLineText.TextString = lastLine;
                lastLineText.Height = catalogConfig.HeadFontHeight;
                lastLineText.HorizontalMode = TextHorizontalMode.TextMid;
                // TextBase makes the given points baselines, not text centres.
                lastLineText.VerticalMode = TextVerticalMode.TextBase;
                //文本参考点=对齐点，中对齐
                lastLineText.AlignmentPoint = txtInsertPt2;
                lastLineText.Position = txtInsertPt2;
                lastLineText.WidthFactor = catalogConfig.HeadWidthFactor;
                lastLineText.TextStyleId = headTextStyleId;
                lastLineText.Layer = catalogConfig.LayerName;
                reDbObjs.Add(lastLineText);
            }
            txtEle.HorizontalMode = TextHorizontalMode.TextMid;
            txtEle.VerticalMode = TextVerticalMode.TextBase;
            //文本参考点=对齐点，中对齐
            txtEle.AlignmentPoint = txtInsertPt;
            txtEle.Position = txtInsertPt;
            txtEle.TextString = firstLine;
            txtEle.Height = catalogConfig.HeadFontHeight;
            txtEle.WidthFactor = catalogConfig.HeadWidthFactor;
            txtEle.Layer = catalogConfig.LayerName;
            txtEle.TextStyleId = headTextStyleId;
            reDbObjs.Add(txtEle);


            // Only the first line is shrink-fitted to the column, in the same 0.9 steps as
            // CreateContentText; the second line keeps HeadWidthFactor.
            while (true)
            {
                if (string.IsNullOrEmpty(catalogAtt.Tag))
                {
                    break;
                }

                double colwidth = txtEle.GeometricExtents.MaxPoint.X - txtEle.GeometricExtents.MinPoint.X;

                if (colwidth > catalogAtt.Width)
                {
                    txtEle.WidthFactor *= 0.9;
                }
                else
                {
                    break;
                }
            }

            return reDbObjs;
        }
        /// <summary>
        /// 创建目录第一行
        /// </summary>
        /// <param name="pt"></param>
        /// <param name="strText"></param>
        /// <param name="dHeight"></param>
        /// <param name="IsMiddle"></param>
        /// <param name="db"></param>
        /// <returns></returns>

        public DBText CreateText(Point3d pt, String strText, double dHeight, Boolean IsMiddle, Database db)
        {
            // Builds a standalone text that the caller has to add to a database. With IsMiddle it
            // is centred on its baseline at pt; otherwise it is placed through Position alone.
            DBText txtMessage1 = new DBText();
            if (IsMiddle)
            {
                txtMessage1.HorizontalMode = TextHorizontalMode.TextMid;
                txtMessage1.VerticalMode = TextVerticalMode.TextBase;
                txtMessage1.AlignmentPoint = pt;
            }
            txtMessage1.Position = pt;
            txtMessage1.TextString = strText;
            txtMessage1.Height = dHeight;
            txtMessage1.Thickness = 50;
            // Strings longer than 18 characters get a fixed width factor of 0.505, and shorter
            // ones keep the default.
            if (strText.Length > 18)
            {
                txtMessage1.WidthFactor = 0.505;
            }
            return txtMessage1;
        }
        /// <summary>
        /// 创建目录图框并添加属性
        /// </summary>
        /// <param name="blkRec"></param>
        /// <param name="insrtPt"></param>
        /// <param name="drawInfo"></param>
        /// <param name="curDoc"></param>
        /// <param name="trans"></param>
        /// <returns></returns>
        public BlockReference CreateListFrame(BlockTableRecord blkRec, Point3d insrtPt, DrawListInfo drawInfo, Document curDoc, Transaction trans)
        {
            // Creates a reference to blkRec at insrtPt and adds it through CADBase before any
            // attributes are attached. trans must be the caller's active transaction, and it is
            // not committed here.
            BlockReference blkRef = new BlockReference(insrtPt, blkRec.Id);
            CADBase.AddToCurrentSpace(blkRef, curDoc.Database);

            //设置图框的属性
            Vector3d vect = insrtPt.GetAsVector();
            // The displacement from the origin to insrtPt moves each attribute from its place in
            // the block definition to the reference's place. No rotation or scale is applied,
            // which matches the new reference's default rotation 0 and scale 1.
            Matrix3d mtx = Matrix3d.Displacement(vect);
            foreach (ObjectId id in blkRec)
            {
                Entity fElement = trans.GetObject(id, OpenMode.ForRead) as Entity;
                // Only attribute definitions become attribute references; other entities in the
                // block record are read and skipped.
                if (fElement is AttributeDefinition)
                {
                    AttributeDefinition attd = fElement as AttributeDefinition;
                    AttributeReference attr = new AttributeReference();
                    {
                        attr.SetAttributeFromBlock(attd, mtx);
                        // Tags are matched case-sensitively against fixed codes, each taking one
                        // DrawListInfo field. A tag with no match keeps the definition's default
                        // text.
                        if (attr.Tag == "GCM")//项目名称
                        {
                            attr.TextString = drawInfo.PrjName;
                        }
                        if (attr.Tag == "JD")//设计阶段
                        {
                            attr.TextString = drawInfo.DesignPhase;
                        }
                        if (attr.Tag == "ZY")//专业
                        {
                            attr.TextString = drawInfo.Major;
                        }
                        if (attr.Tag == "N1")//图号
                        {
                            attr.TextString = drawInfo.VolumeCode;
                        }
                        if (attr.Tag == "N2")//文件名称
                        {
                            attr.TextString = drawInfo.BookCode;

                        }
                        if (attr.Tag == "N3")//编号
                        {
                            attr.TextString = drawInfo.PaperCount;
                        }
                        if (attr.Tag == "N4")//版本
                        {
                            attr.TextString = drawInfo.FileCount;
                        }
                        if (attr.Tag == "JC") //卷册
                        {
                            attr.TextString = drawInfo.VolumeName;

                        }
                        if (attr.Tag == "JCH")//卷册号
                        {
                            attr.TextString = drawInfo.VolumeIndex;

                        }
                        if (attr.Tag == "N5")//目录页数
                        {
                            attr.TextString = drawInfo.CatalogPage.ToString();
                        }
                        if (attr.Tag == "N6")//目录总页数
                        {
                            attr.TextString = drawInfo.CatalogAll.ToString();
                        }
                        //附加属性
                        blkRef.AttributeCollection.AppendAttribute(attr);
                        // The attribute is appended to the reference and registered with trans, so
                        // it is kept only if the caller commits.
                        trans.AddNewlyCreatedDBObject(attr, true);
                    }
                }
            }

            return blkRef;
        }
    }
}
