/*
 * Reads and writes the attributes of title-frame block references, and can shrink attribute width
 * factors so that text fits between the geometry around it. An instance binds to a document (the
 * active one by default) and to that document's database. Reads copy each attribute's tag, text,
 * visibility and width into a FrameAttributGroup. Writes match attributes by tag and set their
 * text. Setting values by numeric id records which tags got non-blank text; after that transaction
 * commits, and when GlobalData.AutoWidthFactor equals "是", it calls AutoWidthFactor under a
 * document lock. AutoWidthFactor measures each tag in one transaction and applies the scale
 * factors in a second. LineInfo and DrawListInfo are plain field holders for drawing-list rows and
 * header data.
 */
using MelleRia.Cad.Common;
using MelleRia.Cad.ResourceDialog;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.EditorInput;
namespace MelleRia.Cad.PlugIn
{
    /// <summary>
    /// 图框属性
    /// </summary>
    public class FrameAttributTraverse
    {
        /// <summary>
        /// Supplies the database, editor and document lock used by most methods; the overloads that
        /// take a Database parameter open their transaction on that database instead.
        /// </summary>
        private ZwSoft.ZwCAD.ApplicationServices.Document m_CurDoc;
        /// <summary>
        /// Set once from the same document as m_CurDoc, so it is the same database as
        /// m_CurDoc.Database; only AutoWidthFactor reads it.
        /// </summary>
        private ZwSoft.ZwCAD.DatabaseServices.Database CurrentDb { get; set; }
        public FrameAttributTraverse()
        {
            // If there is no active document, MdiActiveDocument is null and the next line throws
            // NullReferenceException.
            m_CurDoc = ZwSoft.ZwCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            CurrentDb = m_CurDoc.Database;
        }



        /// <summary>
        /// A null curDoc throws NullReferenceException when Database is read.
        /// </summary>
        public FrameAttributTraverse(ZwSoft.ZwCAD.ApplicationServices.Document curDoc)
        {
            m_CurDoc = curDoc;
            CurrentDb = m_CurDoc.Database;
        }

        /// <summary>
        /// 根据图框id读取属性组
        /// </summary>
        /// <param name="referenceId"></param>
        /// <returns></returns>
        public FrameAttributGroup GetAttributesGroup(long referenceId)
        {
            var attGroup = new FrameAttributGroup();
            // Kept so that SetAttributeValue(FrameAttributGroup) can reopen the same reference
            // later.
            attGroup.blockId = referenceId;

            using (Transaction trans = m_CurDoc.Database.TransactionManager.StartTransaction())
            {
                // The long is used as the raw native pointer of an ObjectId, so it only identifies
                // an object within the session in which it was taken. If the object is not a
                // BlockReference, the cast gives null and an empty group is returned.
                BlockReference br = trans.GetObject(new ObjectId(new IntPtr(referenceId)), OpenMode.ForRead) as BlockReference;
                if (br != null)
                {
                    // arId.GetObject opens through the transaction just started, so each attribute
                    // reference has to be read before that transaction ends.
                    foreach (ObjectId arId in br.AttributeCollection)
                    {
                        var fa = new FrameAttribute();
                        AttributeReference ar = arId.GetObject(OpenMode.ForRead) as AttributeReference;
                        fa.isHide = ar.Invisible;
                        fa.attTag = ar.Tag;
                        fa.attValue = ar.TextString;
                        fa.widthFactor = ar.WidthFactor;
                        attGroup.frameAttlst.Add(fa);
                    }
                }
                trans.Commit();
            }
            return attGroup;
        }

        /// <summary>
        /// 根据图框id读取属性组
        /// </summary>
        /// <param name="referenceId"></param>
        /// <returns></returns>
        public FrameAttributGroup GetAttributesGroup(ObjectId referenceId, Database db)
        {
            // Unlike the long overload, this one does not set blockId, and it leaves size unset
            // when the object is not a block reference.
            var attGroup = new FrameAttributGroup();
            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                BlockReference br = trans.GetObject(referenceId, OpenMode.ForRead) as BlockReference;
                if (br != null)
                {
                    // The block name is split on underscores and the third part becomes size; for
                    // example "X_Y_Z" gives "Z". A name with fewer than three parts throws
                    // IndexOutOfRangeException.
                    string[] blkRefName = br.Name.Split('_');
                    attGroup.size = blkRefName[2];
                    foreach (ObjectId arId in br.AttributeCollection)
                    {
                        var fa = new FrameAttribute();
                        AttributeReference ar = arId.GetObject(OpenMode.ForRead) as AttributeReference;
                        fa.isHide = ar.Invisible;
                        fa.attTag = ar.Tag;
                        fa.attValue = ar.TextString;
                        fa.textStyle = ar.TextStyleName;
                        // Height is rounded to a whole number, for example 3.4 gives 3. Width
                        // factor is rounded to one decimal, for example 0.76 gives 0.8. The long
                        // overload copies width factor unrounded and does not fill textStyle or
                        // height.
                        fa.height = Math.Round(ar.Height);
                        fa.widthFactor = Math.Round(ar.WidthFactor, 1);
                        attGroup.frameAttlst.Add(fa);
                    }
                }
                trans.Commit();
            }
            return attGroup;
        }

        /// <summary>
        /// 添加/修改属性值
        /// </summary>
        /// <param name="Attarr"></param>
        public void SetAttributeValue(FrameAttributGroup Attarr)
        {
            // Maps the block reference to the tags whose new text is non-blank; it holds at most
            // one entry because only one reference is handled.
            Dictionary<ObjectId, List<string>> modifyAtttagList = new Dictionary<ObjectId, List<string>>();
            using (Transaction trans = m_CurDoc.Database.TransactionManager.StartTransaction())
            {
                BlockReference br = trans.GetObject(new ObjectId(new IntPtr(Attarr.blockId)), OpenMode.ForRead) as BlockReference;
                // Returning inside the using disposes the transaction without committing, so
                // nothing is written and no width fitting runs.
                if (br == null)
                    return;
                List<string> needModifyWidthFactorAttTag = new List<string>();
                foreach (ObjectId arId in br.AttributeCollection)
                {
                    AttributeReference ar = arId.GetObject(OpenMode.ForRead) as AttributeReference;
                    // Takes the first group entry with an equal tag because of the break;
                    // attributes with no entry keep their text, and entries whose tag is absent
                    // are ignored.
                    foreach (FrameAttribute arr in Attarr.frameAttlst)
                    {
                        if (arr.attTag == ar.Tag)
                        {
                            // The attribute was opened ForRead, so it must be upgraded before
                            // TextString can be assigned.
                            ar.UpgradeOpen();
                            ar.TextString = arr.attValue;
                            // Text that is empty or only whitespace is still written but is left
                            // out of width fitting.
                            if (!string.IsNullOrEmpty(ar.TextString.Trim()))
                            {
                                needModifyWidthFactorAttTag.Add(ar.Tag);
                            }
                            break;
                        }
                    }
                }
                if (needModifyWidthFactorAttTag.Count > 0)
                {
                    modifyAtttagList.Add(br.Id, needModifyWidthFactorAttTag);
                }
                trans.Commit();
            }
            // Runs only after the commit, so AutoWidthFactor measures the new text. The setting
            // must equal exactly "是".
            if (GlobalData.AutoWidthFactor == "是")
            {
                // AutoWidthFactor writes width factors and zooms the view, so the document is
                // locked for the whole loop.
                using (var lk = m_CurDoc.LockDocument())
                {
                    foreach (var needModifyWidthFactorAttdic in modifyAtttagList)
                    {
                        AutoWidthFactor(needModifyWidthFactorAttdic.Key, needModifyWidthFactorAttdic.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Takes a block reference and the tags to fit. In one transaction it zooms to the block
        /// and, for each listed attribute, probes its text box for crossing block geometry to
        /// derive a width multiplier. A second transaction multiplies each attribute's WidthFactor
        /// by its value. Exceptions are rethrown as a new Exception that carries only the message.
        /// </summary>
        public void AutoWidthFactor(ObjectId blkRefId, List<string> tagList)
        {
            try
            {
                // Tag to width multiplier; filled in the first transaction and applied in the
                // second.
                Dictionary<string, double> forZoomTagLst = new Dictionary<string, double>();
                using (Transaction trans = CurrentDb.TransactionManager.StartTransaction())
                {
                    BlockReference br = trans.GetObject(blkRefId, OpenMode.ForRead) as BlockReference;
                    if (br == null)
                        return;
                    Point3d pt1;
                    Point3d pt2;
                    try
                    {
                        // Reading GeometricExtents throws when the extents are invalid. The
                        // message "eInvalidExtents" shows a warning and returns with no changes.
                        // Any other exception is swallowed here, and GeometricExtents is read
                        // again just after.
                        var test = br.GeometricExtents;   //校验外部图块是否缺少字体
                    }
                    catch (Exception exmesg)
                    {
                        if (exmesg.Message.Equals("eInvalidExtents"))
                        {
                            MessageBox.Show("检测到当前图纸缺少字体，请在稍后补全字体！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return;
                        }
                    }
                    pt1 = br.GeometricExtents.MinPoint;
                    pt2 = br.GeometricExtents.MaxPoint;
                    // Zooms to the block extents with a margin factor of 1.1. Editor window
                    // selection only finds what is on screen, so the attribute areas must be in
                    // view before SelectCrossingWindow is called.
                    CADBase.Zoom(pt1, pt2, 1.1);

                    foreach (ObjectId arId in br.AttributeCollection)
                    {
                        AttributeReference ar = arId.GetObject(OpenMode.ForRead) as AttributeReference;
                        // Find returns null when the tag is not in tagList, so that attribute is
                        // skipped.
                        string attTag = tagList.Find(a => a == ar.Tag);
                        if (string.IsNullOrEmpty(attTag))
                            continue;
                        Extents3d arExt = ar.GeometricExtents;
                        // Z is dropped; the rectangle covers the attribute's XY extents.
                        Extents2d pExt = new Extents2d(new Point2d(arExt.MinPoint.X, arExt.MinPoint.Y), new Point2d(arExt.MaxPoint.X, arExt.MaxPoint.Y));
                        // The polyline is never added to the database; it is only an in-memory
                        // probe for intersections.
                        Polyline pl = new Polyline();
                        pl.AddVertexAt(0, pExt.MinPoint, 0, 0, 0);
                        pl.AddVertexAt(1, new Point2d(pExt.MinPoint.X, pExt.MaxPoint.Y), 0, 0, 0);
                        pl.AddVertexAt(2, pExt.MaxPoint, 0, 0, 0);
                        pl.AddVertexAt(3, new Point2d(pExt.MaxPoint.X, pExt.MinPoint.Y), 0, 0, 0);
                        pl.ColorIndex = 1;
                        pl.ConstantWidth = 0.0;
                        pl.Closed = true;
                        // The selection window is given in UCS, so the WCS extent corners are
                        // transformed by the inverse of the current UCS matrix.
                        PromptSelectionResult ss = m_CurDoc.Editor.SelectCrossingWindow(arExt.MinPoint.TransformBy(m_CurDoc.Editor.CurrentUserCoordinateSystem.Inverse()), arExt.MaxPoint.TransformBy(m_CurDoc.Editor.CurrentUserCoordinateSystem.Inverse()));
                        if (ss.Status != PromptStatus.OK || ss.Value.Count == 0)
                        {
                            continue;
                        }
                        Point3dCollection result = new Point3dCollection();
                        // Only block references in the selection are probed. The frame block
                        // itself crosses its own attribute box, so it is exploded too.
                        var list = new List<ObjectId>(ss.Value.GetObjectIds());
                        foreach (ObjectId id in list)
                        {
                            BlockReference tmpBlkRef = id.GetObject(OpenMode.ForRead) as BlockReference;
                            if (tmpBlkRef == null)
                            {
                                continue;
                            }
                            // Explodes a clone so that the drawing's reference is not changed; the
                            // exploded pieces are only held in memory.
                            var tempBlkRef = tmpBlkRef.Clone() as BlockReference;
                            DBObjectCollection originObjColl = new DBObjectCollection();
                            tempBlkRef.Explode(originObjColl);
                            foreach (DBObject dbObj in originObjColl)
                            {
                                try
                                {
                                    // Appends every intersection of the probe rectangle with each
                                    // piece to result. Pieces that are not entities, or that the
                                    // intersection call cannot handle, throw and are ignored.
                                    pl.IntersectWith(dbObj as Entity, Intersect.OnBothOperands, result, (IntPtr)0, (IntPtr)0);
                                }
                                catch (Exception)
                                {
                                }

                            }
                        }
                        // At least two hit points are needed before a ratio is derived; otherwise
                        // the attribute gets no entry and keeps its width.
                        if (result.Count > 1)
                        {
                            // Midpoint and size of the attribute box; the longer side picks the
                            // axis. Example: min (0,0), max (10,2) gives mid (5,1), lenX 10, lenY
                            // 2, so maxLen is 10 and xIsLong is true.
                            Point3d blkMid = (arExt.MinPoint) + ((arExt.MaxPoint - arExt.MinPoint) / 2);
                            double lenX = Math.Abs(arExt.MaxPoint.X - arExt.MinPoint.X);
                            double lenY = Math.Abs(arExt.MaxPoint.Y - arExt.MinPoint.Y);
                            double maxLen = 0;
                            bool xIsLong = true;
                            if (lenX > lenY)
                            {
                                maxLen = lenX;
                            }
                            else
                            {
                                maxLen = lenY;
                                xIsLong = false;
                            }
                            if (xIsLong)
                            {
                                // isRight stays true only if no hit lies to the right of mid, and
                                // isLeft only if none lies to the left. rightPt collects hits with
                                // X below mid.X and leftPt the rest.
                                bool isRight = true;
                                bool isLeft = true;
                                Point3dCollection rightPt = new Point3dCollection();
                                Point3dCollection leftPt = new Point3dCollection();
                                foreach (Point3d point in result)
                                {
                                    if (isRight)
                                    {
                                        if (blkMid.X < point.X)
                                        {
                                            isRight = false;
                                        }
                                    }
                                    if (isLeft)
                                    {
                                        if (blkMid.X > point.X)
                                        {
                                            isLeft = false;
                                        }
                                    }
                                    if (blkMid.X > point.X)
                                    {
                                        rightPt.Add(point);
                                    }
                                    else
                                    {
                                        leftPt.Add(point);
                                    }
                                }
                                // All hits lie at or left of mid. The ratio is twice the distance
                                // from mid to the rightmost hit, divided by maxLen. Example: mid
                                // 5, rightmost hit at 1, maxLen 10 gives (5-1)*2/10 = 0.8. If
                                // every hit lies exactly on mid.X, this branch is taken and the
                                // ratio is 0.
                                if (isRight)
                                {
                                    Extents3d temp = new Extents3d();
                                    foreach (Point3d point in result)
                                    {
                                        temp.AddPoint(point);
                                    }
                                    double rightLen = blkMid.X - temp.MaxPoint.X;
                                    double ratio = rightLen * 2;
                                    // Dictionary.Add throws ArgumentException if two listed
                                    // attributes share a tag. The outer catch turns that into a
                                    // new Exception.
                                    forZoomTagLst.Add(ar.Tag, ratio / maxLen);
                                }
                                else if (isLeft)
                                {
                                    Extents3d temp = new Extents3d();
                                    foreach (Point3d point in result)
                                    {
                                        temp.AddPoint(point);
                                    }
                                    double leftLen = temp.MinPoint.X - blkMid.X;
                                    double ratio = leftLen * 2;
                                    forZoomTagLst.Add(ar.Tag, ratio / maxLen);
                                }
                                else
                                {
                                    // Hits lie on both sides. The ratio is the gap between the
                                    // innermost hit right of mid (lowest X in leftPt) and the
                                    // innermost hit left of it (highest X in rightPt). Example:
                                    // hits at 2 and 8 with maxLen 10 give (8-2)/10 = 0.6.
                                    Extents3d rightE = new Extents3d();
                                    foreach (Point3d point in rightPt)
                                    {
                                        rightE.AddPoint(point);
                                    }
                                    Extents3d leftE = new Extents3d();
                                    foreach (Point3d point in leftPt)
                                    {
                                        leftE.AddPoint(point);
                                    }
                                    double ratio = leftE.MinPoint.X - rightE.MaxPoint.X;
                                    forZoomTagLst.Add(ar.Tag, ratio / maxLen);
                                }
                            }
                            else
                            {
                                // This is the vertical mirror of the horizontal case. isUp stays
                                // true only if no hit lies below mid, and isDown only if none lies
                                // above. downPt holds hits with Y below mid.Y and upPt the rest.
                                // The ratio is still applied to WidthFactor.
                                bool isUp = true;
                                bool isDown = true;
                                Point3dCollection upPt = new Point3dCollection();
                                Point3dCollection downPt = new Point3dCollection();
                                foreach (Point3d point in result)
                                {
                                    if (isUp)
                                    {
                                        if (blkMid.Y > point.Y)
                                        {
                                            isUp = false;
                                        }
                                    }
                                    if (isDown)
                                    {
                                        if (blkMid.Y < point.Y)
                                        {
                                            isDown = false;
                                        }
                                    }
                                    if (blkMid.Y > point.Y)
                                    {
                                        downPt.Add(point);
                                    }
                                    else
                                    {
                                        upPt.Add(point);
                                    }
                                }
                                if (isUp)
                                {
                                    Extents3d temp = new Extents3d();
                                    foreach (Point3d point in result)
                                    {
                                        temp.AddPoint(point);
                                    }
                                    // Example: mid Y 5, lowest hit at Y 8, maxLen 10 gives
                                    // (8-5)*2/10 = 0.6.
                                    double UpLen = temp.MinPoint.Y - blkMid.Y;
                                    double ratio = UpLen * 2;
                                    forZoomTagLst.Add(ar.Tag, ratio / maxLen);
                                }
                                else if (isDown)
                                {
                                    Extents3d temp = new Extents3d();
                                    foreach (Point3d point in result)
                                    {
                                        temp.AddPoint(point);
                                    }
                                    double downLen = blkMid.Y - temp.MaxPoint.Y;
                                    double ratio = downLen * 2;
                                    forZoomTagLst.Add(ar.Tag, ratio / maxLen);
                                }
                                else
                                {
                                    Extents3d upE = new Extents3d();
                                    foreach (Point3d point in upPt)
                                    {
                                        upE.AddPoint(point);
                                    }
                                    Extents3d downE = new Extents3d();
                                    foreach (Point3d point in downPt)
                                    {
                                        downE.AddPoint(point);
                                    }
                                    // Gap between the lowest hit in upPt and the highest hit in
                                    // downPt, divided by maxLen.
                                    double ratio = upE.MinPoint.Y - downE.MaxPoint.Y;
                                    forZoomTagLst.Add(ar.Tag, ratio / maxLen);
                                }
                            }
                        }
                    }
                    // Commits the read-only measuring pass; the zoom done earlier stays in effect.
                    trans.Commit();
                }
                try
                {
                    if (forZoomTagLst.Count > 0)
                    {
                        using (Transaction trans = CurrentDb.TransactionManager.StartTransaction())
                        {
                            // blkRefId.GetObject opens through the transaction just started.
                            BlockReference br = blkRefId.GetObject(OpenMode.ForRead) as BlockReference;
                            if (br == null)
                                return;
                            foreach (ObjectId arId in br.AttributeCollection)
                            {
                                AttributeReference ar = arId.GetObject(OpenMode.ForRead) as AttributeReference;
                                if (forZoomTagLst.ContainsKey(ar.Tag))
                                {
                                    ar.UpgradeOpen();
                                    // The multiplier scales the current factor: 1.0 with 0.8
                                    // becomes 0.8. A multiplier above 1 widens the text.
                                    ar.WidthFactor = ar.WidthFactor * forZoomTagLst[ar.Tag];
                                }
                            }
                            trans.Commit();
                        }
                    }

                }
                catch (Exception ext)
                {
                    // The prefixed message is caught again by the outer handler, which rethrows
                    // with the message only, so the original exception is not attached.
                    throw new Exception("\n设置属性宽度因子失败：" + ext.Message);

                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        /// <summary>
        /// Finds the reference by handle in the document's database and writes the matching tags'
        /// text. Unlike SetAttributeValue, it neither locks the document nor adjusts width factors.
        /// </summary>
        public void SetAttributeValueByHandle(FrameAttributGroup attGroup)
        {
            using (Transaction trans = m_CurDoc.Database.TransactionManager.StartTransaction())
            {
                // The false argument means no object id is created for a handle that is not in the
                // database.
                BlockReference br = trans.GetObject(m_CurDoc.Database.GetObjectId(false, new Handle(attGroup.handleValue), 0), OpenMode.ForRead) as BlockReference;
                if (br == null)
                    return;

                foreach (ObjectId arId in br.AttributeCollection)
                {
                    AttributeReference ar = arId.GetObject(OpenMode.ForRead) as AttributeReference;
                    foreach (FrameAttribute arr in attGroup.frameAttlst)
                    {
                        if (arr.attTag == ar.Tag)
                        {
                            ar.UpgradeOpen();
                            ar.TextString = arr.attValue;
                            break;
                        }
                    }
                }
                trans.Commit();
            }
        }
        /// <summary>
        /// Same matching as the overload above, but on the given database. The reference is held
        /// open for write during the loop, and each attribute is upgraded only while its text is
        /// set.
        /// </summary>
        public void SetAttributeValueByHandle(FrameAttributGroup attGroup, Database db)
        {
            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                BlockReference br = trans.GetObject(db.GetObjectId(false, new Handle(attGroup.handleValue), 0), OpenMode.ForRead) as BlockReference;
                if (br == null)
                    return;
                br.UpgradeOpen();
                foreach (ObjectId arId in br.AttributeCollection)
                {
                    AttributeReference ar = arId.GetObject(OpenMode.ForRead) as AttributeReference;
                    foreach (FrameAttribute arr in attGroup.frameAttlst)
                    {
                        if (arr.attTag == ar.Tag)
                        {
                            ar.UpgradeOpen();
                            ar.TextString = arr.attValue;
                            ar.DowngradeOpen();
                            break;
                        }
                    }
                }
                br.DowngradeOpen();
                trans.Commit();
            }
        }
        /// <summary>
        /// 批量修改属性
        /// </summary>
        /// <param name="needModifyAttrLst"></param>
        public void SetAttributeValue(List<BatchModifyAttInfo> needModifyAttrLst)
        {
            // The frame ids are gathered before the lock and transaction start; objects that are
            // not block references are skipped in the loop.
            List<ObjectId> idlst = CADBase.GetLayoutFrameID(m_CurDoc.Database, true);
            var doclock = m_CurDoc.LockDocument();
            using (doclock)
            {
                using (Transaction trans = m_CurDoc.Database.TransactionManager.StartTransaction())
                {
                    foreach (ObjectId id in idlst)
                    {
                        BlockReference refobj = trans.GetObject(id, OpenMode.ForRead) as BlockReference;
                        if (refobj == null)
                            continue;
                        foreach (ObjectId arId in refobj.AttributeCollection)
                        {
                            AttributeReference ar = arId.GetObject(OpenMode.ForRead) as AttributeReference;
                            foreach (var batchInfo in needModifyAttrLst)
                            {
                                // Each attribute takes the first batch entry whose AttributeTag
                                // contains its tag, then stops checking entries.
                                if (batchInfo.AttributeTag.Contains(ar.Tag))
                                {
                                    ar.UpgradeOpen();
                                    // An entry whose value is exactly "(多个)" leaves the text as it
                                    // is, although the attribute has already been upgraded and the
                                    // loop still stops at that entry.
                                    if (batchInfo.AttributeValue != "(多个)")
                                    {
                                        ar.TextString = batchInfo.AttributeValue;
                                    }
                                    break;
                                }
                            }
                        }
                    }
                    trans.Commit();
                }
            }
        }
    }

    /// <summary>
    /// 目录行信息
    /// </summary>
    public class LineInfo
    {
        /// <summary>
        /// Every field starts as an empty string rather than null.
        /// </summary>
        public string index = "";		//序号
        public string DrawingCode = "";	//图号
        public string FileName = "";	//文件名
        public string Page = "";		//页数
        public string Book = "";		//册号
        public string Version = "";		//版索引
        public string From = "";		//源文件名
    }
    /// <summary>
    /// 图纸目录信息
    /// </summary>
    public class DrawListInfo
    {
        //工程名称
        public string PrjName = "";
        //设计阶段
        public string DesignPhase = "";
        //专业
        public string Major = "";
        //文件夹编码
        public string VolumeCode = "";
        //册编码
        public string BookCode = "";
        //图纸数量
        public string PaperCount = "";
        //文件数量
        public string FileCount = "";
        //文件夹名
        public string VolumeName = "";
        //卷号
        public string VolumeIndex = "";
        //目录所在页码
        public int CatalogPage = 1;
        //目录总页数
        public int CatalogAll = 1;
        //图纸列表信息
        public List<LineInfo> InfoAry = null;
    }
}
