/*
 * Stamps signers' signatures, signature dates and co-signature details into a drawing frame, and
 * records where the signature slots fall on the plotted PDF page. The methods share the partial
 * class's state. The frame localisation entries give slot points and role labels, the current
 * border configuration supplies sizes, offsets, text heights and angles, and m_FrameScale,
 * m_FrameAngle and m_CurCoordinateSystemAngle map these into the drawing. AddSign and AddCoSign
 * match each signer record against every localisation entry by role label; for a match they add a
 * raster image or an inserted DWG block for a signature, or a text entity for a date or major,
 * rotate it about the slot point and record its id in m_PlotAddObjIds. CalculationPDFSignPosition
 * converts every slot point into page coordinates and stores them under the frame handle. Each
 * method rethrows failures as a new exception whose message starts with the method name.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Collections.Generic;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;
using MelleRia.Cad.ResourceDialog;
using System.Windows.Forms;
using ZwSoft.ZwCAD.EditorInput;
using System.Linq;
using MelleRia.Cad.Common;
using ZwSoft.ZwCAD.GraphicsInterface;
using ZwSoft.ZwCAD.Runtime;
using MelleRia.Common.Base.DTO;
using MelleRia.Common.Base.模型.施工图协同;

using ApplicationServices = ZwSoft.ZwCAD.ApplicationServices;

namespace MelleRia.Cad.PlugIn
{
    public partial class DrawingPlot
    {
        #region 添加签名

        /// <summary>
        /// 添加签名图片
        /// </summary>
        private bool AddSign(Database curDb, Handle idHandle)
        {
            try
            {
                // Resolves the frame handle without creating anything; a handle not found in this
                // database gives a null or invalid id, which returns false before anything is
                // added.
                ObjectId tmpcoid = curDb.GetObjectId(false, idHandle, 0);

                if (tmpcoid.IsNull || !tmpcoid.IsValid) return false;

                // The cast gives null when the handle belongs to another entity type; the next
                // line then throws, and the catch below logs and rethrows it.
                BlockReference tmpBr = tmpcoid.GetObject(OpenMode.ForRead) as BlockReference;

                // The frame type is the fourth underscore-separated part of the block name, e.g. a
                // name A_B_C_D_E gives D; a name with fewer than four parts throws
                // IndexOutOfRangeException.
                string tmpstrFileType = tmpBr.Name.Split('_')[3];      // 识别图框类型

                // One rotation is shared by every signature and date this call places: the
                // configured sign angle converted by TransAngle, plus the frame angle and the
                // current coordinate system angle; frame types listed as vertical get an extra
                // quarter turn (π/2).
                double tmpRotationAngle = TransAngle(m_CurBorderConfig.m_SignConfigInfo.Angle) + m_FrameAngle + m_CurCoordinateSystemAngle;
                if (GlobalData.AuditVerticalSignFrameTypes.Contains(tmpstrFileType))    // 增加竖图框旋转90
                {
                    tmpRotationAngle += System.Math.PI / 2;
                }

                // Every signer record is compared with every localisation entry, so one record can
                // be placed at several slots if several labels match.
                foreach (var item in m_Signinfos)
                {
                    foreach (var sign in m_FrameLocalizationInfos)
                    {

                        // A slot whose label is the role name followed by the signature suffix
                        // gets the signature graphic; the date slot uses a longer suffix and is
                        // handled below.
                        if (item.RoleName + "签名" == sign.RoleName)      // 签名
                        {
                            double ormi_width = m_CurBorderConfig.m_SignConfigInfo.Width;
                            double ormi_height = m_CurBorderConfig.m_SignConfigInfo.Height;

                            // The configured size is in frame units and is scaled to drawing
                            // units; tmpPt is then the lower-left corner that centres the graphic
                            // on the slot point, shifted by the scaled correction offset. E.g.
                            // width 20, height 10, scale 100 and slot (5000, 3000) give a
                            // 2000×1000 box with corner (4000, 2500) before the offset.
                            double tmpWidth = ormi_width * m_FrameScale;
                            double tmpHeight = ormi_height * m_FrameScale;

                            Point3d tmpPt = new Point3d(sign.oriPt.X - tmpWidth / 2, sign.oriPt.Y - tmpHeight / 2, 0) +
                                            new Vector3d(m_CurBorderConfig.m_SignConfigInfo.CorrectPosX * m_FrameScale, m_CurBorderConfig.m_SignConfigInfo.CorrectPosY * m_FrameScale, 0);
                            // Each slot gets its own transaction, so a failure at one slot leaves
                            // entities from earlier slots already committed.
                            using (Transaction trans = curDb.TransactionManager.StartTransaction())
                            {
                                // Picture signatures reuse one image definition per UserID in the
                                // drawing's image dictionary, so a user's file is loaded only the
                                // first time that user appears.
                                if (item.Type == SignType.ePicture)
                                {
                                    ObjectId imgDictID = RasterImageDef.GetImageDictionary(curDb);
                                    // A drawing with no raster images may lack the image
                                    // dictionary, so it is created on demand.
                                    if (imgDictID.IsNull)
                                    {
                                        imgDictID = RasterImageDef.CreateImageDictionary(curDb);
                                    }
                                    DBDictionary imgDict = trans.GetObject(imgDictID, OpenMode.ForRead) as DBDictionary;
                                    ObjectId imgDefId = ObjectId.Null;


                                    if (imgDict.Contains(item.UserID))
                                    {
                                        imgDefId = imgDict.GetAt(item.UserID);
                                    }
                                    else
                                    {

                                        // The path is recorded on the logger before loading, so if
                                        // Load fails the file involved is already in the log state
                                        // the catch adds to.
                                        LoggerManager.CurLoggerMessage.PicLocalPath = item.LocalPath;

                                        RasterImageDef picDef = new RasterImageDef();
                                        // The dictionary was opened for read and must be upgraded
                                        // before SetAt can add the new definition;
                                        // AddNewlyCreatedDBObject then hands the new object to
                                        // this transaction.
                                        imgDict.UpgradeOpen();
                                        imgDefId = imgDict.SetAt(item.UserID, picDef);

                                        picDef.SourceFileName = item.LocalPath;
                                        picDef.Load();

                                        trans.AddNewlyCreatedDBObject(picDef, true);
                                    }

                                    // An invalid definition id skips this slot; continue leaves
                                    // the using block without Commit, so the transaction is
                                    // disposed and nothing from it is kept.
                                    if (!imgDefId.IsValid)
                                    {
                                        continue;
                                    }

                                    RasterImage pic = new RasterImage();
                                    pic.ImageDefId = imgDefId;
                                    pic.ShowImage = true;
                                    pic.ImageTransparency = true;
                                    // Orientation places the image by its lower-left corner with
                                    // unrotated axes whose lengths are the scaled width and
                                    // height, so the picture fills exactly the computed box.
                                    pic.Orientation = new CoordinateSystem3d(tmpPt, new Vector3d(tmpWidth, 0, 0), new Vector3d(0, tmpHeight, 0));
                                    ObjectId objId = CADBase.AddToCurrentSpace(pic, curDb);
                                    if (objId.IsValid)
                                        m_PlotAddObjIds.Add(objId);

                                    if (m_GWLyerID.IsValid)
                                        pic.SetLayerId(m_GWLyerID, true);

                                    // Rotation is applied last and about the slot point rather
                                    // than the corner, so the centred box and its correction
                                    // offset turn together with the frame.
                                    Matrix3d transMat2 = Matrix3d.Rotation(tmpRotationAngle, Vector3d.ZAxis, sign.oriPt);
                                    pic.TransformBy(transMat2);
                                }
                                // DWG signatures are read into a side database built without
                                // default objects and copied into this drawing as a block
                                // definition named after UserID.
                                if (item.Type == SignType.eDwg)
                                {

                                    ObjectId blockId = ObjectId.Null;


                                    using (Database db = new Database(false, true))
                                    {

                                        // 打开源DWG文件
                                        db.ReadDwgFile(item.LocalPath, FileShare.Read, true, "");
                                        // CloseInput(true) reads the whole file into memory so the
                                        // file is released before the side database is disposed at
                                        // the end of the using block.
                                        db.CloseInput(true);

                                        // Insert copies the side database's model space into a
                                        // block definition in curDb and returns its id, leaving
                                        // the source database intact.
                                        blockId = curDb.Insert(item.UserID, db, true);

                                    }
                                    if (blockId.IsValid)
                                    {
                                        // The block goes at the same lower-left corner as a
                                        // picture would, scaled by the frame scale in X and Y
                                        // while Z stays 1, and is then rotated about the slot
                                        // point.
                                        BlockReference picDef = new BlockReference(tmpPt, blockId);
                                        picDef.ScaleFactors = new Scale3d(m_FrameScale, m_FrameScale, 1);
                                        picDef.SetLayerId(m_GWLyerID, true);
                                        ObjectId objId = CADBase.AddToCurrentSpace(picDef);
                                        if (objId.IsValid)
                                            m_PlotAddObjIds.Add(objId);
                                        Matrix3d transMat2 = Matrix3d.Rotation(tmpRotationAngle, Vector3d.ZAxis, sign.oriPt);
                                        picDef.TransformBy(transMat2);
                                    }
                                }
                                // Commit keeps the image definition, entity and layer changes made
                                // for this slot.
                                trans.Commit();
                            }
                        }

                        // The date slot gets text; no half-size shift is applied because the text
                        // is centred on the point through its justification.
                        if (item.RoleName + "签名日期" == sign.RoleName)      // 签名日期
                        {
                            using (Transaction trans = curDb.TransactionManager.StartTransaction())
                            {
                                // Only the correction offset is added, e.g. slot (5000, 3000),
                                // offset (1, -2) and scale 100 give (5100, 2800).
                                Point3d tmpPt = new Point3d(sign.oriPt.X, sign.oriPt.Y, 0) +
                                                new Vector3d(m_CurBorderConfig.m_SignConfigInfo.CorrectPosX * m_FrameScale, m_CurBorderConfig.m_SignConfigInfo.CorrectPosY * m_FrameScale, 0);
                                DBText texTxet = new DBText();
                                texTxet.SetDatabaseDefaults();
                                texTxet.TextString = item.Date;
                                // Text height is the configured height times the frame scale, and
                                // the width factor narrows glyphs to three quarters.
                                texTxet.Height = m_CurBorderConfig.m_SignConfigInfo.TextHeight * m_FrameScale;
                                texTxet.WidthFactor = 0.75;
                                // With centre and middle justification the AlignmentPoint governs
                                // placement, so Position and AlignmentPoint are both set to the
                                // same point.
                                texTxet.HorizontalMode = TextHorizontalMode.TextCenter;
                                texTxet.VerticalMode = TextVerticalMode.TextVerticalMid;
                                texTxet.Position = tmpPt;
                                texTxet.AlignmentPoint = tmpPt;
                                texTxet.TextStyleId = m_SignTxtStyleID;

                                texTxet.SetLayerId(m_GWLyerID, true);
                                ObjectId objId = CADBase.AddToCurrentSpace(texTxet);
                                if (objId.IsValid)
                                    m_PlotAddObjIds.Add(objId);

                                Matrix3d transMat2 = Matrix3d.Rotation(tmpRotationAngle, Vector3d.ZAxis, sign.oriPt);
                                texTxet.TransformBy(transMat2);
                                trans.Commit();
                            }
                        }


                    }
                }
                // Returns true even when no record matched any slot.
                return true;
            }
            catch (System.Exception ex)
            {
                // The reason is appended to the running log message, then a new exception carrying
                // the method name and the original message text is thrown to the caller.
                LoggerManager.CurLoggerMessage.Message += "添加签名图片失败！原因:" + ex.Message;
                throw new System.Exception("AddSign 异常" + ex.Message);
            }
        }

        #endregion

        #region 计算PDF签字坐标

        /// <summary>
        /// 记录图框中签字坐标转换为PDF中坐标
        /// </summary>
        /// <returns></returns>
        private bool CalculationPDFSignPosition(Handle idHandle)
        {
            try
            {


                // One DTO per frame holds three parallel lists; index i in each list describes the
                // same slot.
                PDFSignPositionDTO pDFSignPositionDTO = new PDFSignPositionDTO();
                pDFSignPositionDTO.AuditRoles = new List<string>();
                pDFSignPositionDTO.PositionXs = new List<double>();
                pDFSignPositionDTO.PositionYs = new List<double>();

                foreach (var sign in m_FrameLocalizationInfos)
                {

                    // Slot points are taken relative to m_FrameBTPt, divided by the frame scale to
                    // return to frame units, then shifted by the page margins. E.g. slot X 15000,
                    // reference X 10000, scale 100 and margin 10 give PosX 10 + 5000/100 = 60.
                    var point = sign.oriPt - m_FrameBTPt;  // 相对坐标

                    double PosX = (m_PageMarginsX + point.X / m_FrameScale);
                    double PosY = (m_PageMarginsY + point.Y / m_FrameScale);

                    // Every localisation entry is recorded, date and major slots included, not
                    // only signature slots.
                    string roleName = sign.RoleName;
                    pDFSignPositionDTO.AuditRoles.Add(roleName);
                    pDFSignPositionDTO.PositionXs.Add(PosX);
                    pDFSignPositionDTO.PositionYs.Add(PosY);
                }

                // The finished lists are stored under the frame handle passed in, one entry per
                // call.
                m_PDFSignPositionInfo.Add(idHandle, pDFSignPositionDTO);
                return true;

            }
            catch (System.Exception ex)
            {
                throw new System.Exception("CalculationPDFSignPosition 异常" + ex.Message);
            }
        }

        #endregion

        #region 添加会签

        /// <summary>
        /// Places co-signers' signature graphics, dates and majors at matching slots of the current
        /// frame, filtered by drawing code; returns true once the loops finish and rethrows any
        /// failure with the method name prefixed.
        /// </summary>
        private bool AddCoSign(Database curDb)
        {
            try
            {
                foreach (var coinfo in m_CoSignInfos)
                {
                    foreach (var item in m_FrameLocalizationInfos)
                    {
                        // Only slots whose ResultCode is contained in the record's DrawingCode are
                        // considered; others are skipped before any role test.
                        if (!coinfo.DrawingCode.Contains(item.ResultCode))
                        {
                            continue;
                        }

                        // A slot matches by either the record's role name or its major followed by
                        // the signature suffix, so one record can fill slots labelled either way.
                        if (coinfo.RoleName + "签名" == item.RoleName || coinfo.Major + "签名" == item.RoleName)     // 签名
                        {

                            // Size, offset, text height and angle come from the co-sign
                            // configuration instead of the sign configuration, but the centring
                            // arithmetic is the same as in AddSign.
                            double ormi_width = m_CurBorderConfig.m_CoSignConfigInfo.Width;
                            double ormi_height = m_CurBorderConfig.m_CoSignConfigInfo.Height;

                            double tmpWidth = ormi_width * m_FrameScale;
                            double tmpHeight = ormi_height * m_FrameScale;

                            Point3d tmpPt = new Point3d(item.oriPt.X - tmpWidth / 2, item.oriPt.Y - tmpHeight / 2, 0) +
                                            new Vector3d(m_CurBorderConfig.m_CoSignConfigInfo.CorrectPosX * m_FrameScale, m_CurBorderConfig.m_CoSignConfigInfo.CorrectPosY * m_FrameScale, 0);
                            using (Transaction trans = curDb.TransactionManager.StartTransaction())
                            {
                                if (coinfo.Type == SignType.ePicture)
                                {
                                    ObjectId imgDictID = RasterImageDef.GetImageDictionary(curDb);
                                    if (imgDictID.IsNull)
                                    {
                                        imgDictID = RasterImageDef.CreateImageDictionary(curDb);
                                    }
                                    DBDictionary imgDict = trans.GetObject(imgDictID, OpenMode.ForRead) as DBDictionary;
                                    ObjectId imgDefId = ObjectId.Null;
                                    if (imgDict.Contains(coinfo.UserID))
                                    {
                                        imgDefId = imgDict.GetAt(coinfo.UserID);
                                    }
                                    else
                                    {
                                        RasterImageDef picDef = new RasterImageDef();
                                        imgDict.UpgradeOpen();
                                        imgDefId = imgDict.SetAt(coinfo.UserID, picDef);

                                        picDef.SourceFileName = coinfo.LocalPath;
                                        picDef.Load();

                                        // Newly created co-sign definitions are also flagged as
                                        // modified and given millimetre resolution units; reused
                                        // definitions keep their existing settings.
                                        picDef.ImageModified = true;

                                        picDef.ResolutionUnits = Unit.Millimeter;

                                        trans.AddNewlyCreatedDBObject(picDef, true);
                                    }

                                    if (!imgDefId.IsValid)
                                    {
                                        continue;
                                    }

                                    RasterImage pic = new RasterImage();
                                    pic.ImageDefId = imgDefId;
                                    pic.ShowImage = true;
                                    pic.ImageTransparency = true;
                                    pic.Orientation = new CoordinateSystem3d(tmpPt, new Vector3d(tmpWidth, 0, 0), new Vector3d(0, tmpHeight, 0));

                                    ObjectId objId = CADBase.AddToCurrentSpace(pic, curDb);
                                    if (objId.IsValid)
                                        m_PlotAddObjIds.Add(objId);

                                    if (m_GWLyerID.IsValid)
                                        pic.SetLayerId(m_GWLyerID, true);

                                    // Unlike AddSign, the rotation is computed at each use, and no
                                    // quarter turn is added for vertical frame types.
                                    Matrix3d transMat1 = Matrix3d.Rotation(TransAngle(m_CurBorderConfig.m_CoSignConfigInfo.Angle) + m_FrameAngle + m_CurCoordinateSystemAngle, Vector3d.ZAxis, item.oriPt);
                                    pic.TransformBy(transMat1);
                                }
                                if (coinfo.Type == SignType.eDwg)
                                {
                                    ObjectId blockId = ObjectId.Null;


                                    using (Database db = new Database(false, true))
                                    {

                                        // 打开源DWG文件
                                        db.ReadDwgFile(coinfo.LocalPath, FileShare.Read, true, "");
                                        db.CloseInput(true);

                                        blockId = curDb.Insert(coinfo.UserID, db, true);
                                    }
                                    if (blockId.IsValid)
                                    {
                                        BlockReference picDef = new BlockReference(tmpPt, blockId);
                                        picDef.ScaleFactors = new Scale3d(m_FrameScale, m_FrameScale, 1);
                                        picDef.SetLayerId(m_GWLyerID, true);


                                        ObjectId objId = CADBase.AddToCurrentSpace(picDef);
                                        if (objId.IsValid)
                                            m_PlotAddObjIds.Add(objId);


                                        Matrix3d transMat1 = Matrix3d.Rotation(TransAngle(m_CurBorderConfig.m_CoSignConfigInfo.Angle) + m_FrameAngle + m_CurCoordinateSystemAngle, Vector3d.ZAxis, item.oriPt);
                                        picDef.TransformBy(transMat1);


                                    }

                                }

                                trans.Commit();
                            }
                        }

                        // Date slots also match by role name or major, and the text shown is the
                        // record's Date.
                        if (coinfo.RoleName + "签名日期" == item.RoleName || coinfo.Major + "签名日期" == item.RoleName)      // 签名日期
                        {
                            using (Transaction trans = curDb.TransactionManager.StartTransaction())
                            {
                                Point3d tmpPt = new Point3d(item.oriPt.X, item.oriPt.Y, 0) +
                                                new Vector3d(m_CurBorderConfig.m_CoSignConfigInfo.CorrectPosX * m_FrameScale, m_CurBorderConfig.m_CoSignConfigInfo.CorrectPosY * m_FrameScale, 0);
                                DBText texTxet = new DBText();
                                texTxet.SetDatabaseDefaults();
                                texTxet.TextString = coinfo.Date;
                                texTxet.Height = m_FrameScale * m_CurBorderConfig.m_CoSignConfigInfo.TextHeight;
                                texTxet.WidthFactor = 0.75;
                                texTxet.HorizontalMode = TextHorizontalMode.TextCenter;
                                texTxet.VerticalMode = TextVerticalMode.TextVerticalMid;
                                texTxet.Position = tmpPt;
                                texTxet.AlignmentPoint = tmpPt;
                                texTxet.TextStyleId = m_SignTxtStyleID;

                                texTxet.SetLayerId(m_GWLyerID, true);
                                ObjectId objId = CADBase.AddToCurrentSpace(texTxet);
                                if (objId.IsValid)
                                    m_PlotAddObjIds.Add(objId);


                                Matrix3d transMat1 = Matrix3d.Rotation(m_FrameAngle + m_CurCoordinateSystemAngle + TransAngle(m_CurBorderConfig.m_CoSignConfigInfo.Angle), Vector3d.ZAxis, item.oriPt);
                                texTxet.TransformBy(transMat1);
                                trans.Commit();
                            }
                        }

                        // The major slot matches only by role name, and its text is the record's
                        // Major.
                        if (coinfo.RoleName + "签名专业" == item.RoleName)      // 签名专业
                        {
                            using (Transaction trans = curDb.TransactionManager.StartTransaction())
                            {
                                Point3d tmpPt = new Point3d(item.oriPt.X, item.oriPt.Y, 0) +
                                                new Vector3d(m_CurBorderConfig.m_CoSignConfigInfo.CorrectPosX * m_FrameScale, m_CurBorderConfig.m_CoSignConfigInfo.CorrectPosY * m_FrameScale, 0);
                                DBText texTxet = new DBText();
                                texTxet.SetDatabaseDefaults();
                                texTxet.TextString = coinfo.Major;
                                texTxet.Height = m_FrameScale * m_CurBorderConfig.m_CoSignConfigInfo.TextHeight;
                                texTxet.WidthFactor = 0.75;
                                texTxet.HorizontalMode = TextHorizontalMode.TextCenter;
                                texTxet.VerticalMode = TextVerticalMode.TextVerticalMid;
                                texTxet.Position = tmpPt;
                                texTxet.AlignmentPoint = tmpPt;
                                texTxet.TextStyleId = m_SignTxtStyleID;

                                texTxet.SetLayerId(m_GWLyerID, true);
                                ObjectId objId = CADBase.AddToCurrentSpace(texTxet);
                                if (objId.IsValid)
                                    m_PlotAddObjIds.Add(objId);


                                Matrix3d transMat1 = Matrix3d.Rotation(m_FrameAngle + m_CurCoordinateSystemAngle + TransAngle(m_CurBorderConfig.m_CoSignConfigInfo.Angle), Vector3d.ZAxis, item.oriPt);
                                texTxet.TransformBy(transMat1);
                                trans.Commit();
                            }
                        }

                    }
                }
                return true;
            }
            catch (System.Exception ex)
            {
                // When the failure message is exactly eFileAccessErr, the user is shown a prompt
                // suggesting a CAD restart; the exception is rethrown in every case.
                if (ex.Message == "eFileAccessErr")
                {
                    MessageBox.Show("签名读取失败！请尝试重启CAD！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }

                throw new System.Exception("AddCoSign 异常" + ex.Message);
            }
        }

        #endregion


    }
}
