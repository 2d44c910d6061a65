/*
 * Places barcode text and QR-code images on each drawing frame block in the current document, then
 * plots every frame to PDF and, when a user is logged in, uploads and registers each PDF.
 * TempDrawingAllSelectPlotProcess makes two passes over the same frame handles. The first pass
 * reads each frame's attributes, border config, scale and rotation into shared m_Frame* fields and
 * calls PlotPretreatment, which dispatches to AddBarcode, AddQRcode and AddQRcodes. The second
 * pass re-reads the frames and plots them. The add methods take their inputs from those shared
 * fields, so the fields must be set for the current frame first. Every entity the add methods
 * create is recorded in m_PlotAddObjIds.
 */
namespace MelleRia.Cad.PlugIn
{
    using MelleRia.Cad.Common;
    using MelleRia.Cad.ResourceDialog;
    using MelleRia.Common.Base.Tools;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using ZwSoft.ZwCAD.ApplicationServices;
    using ZwSoft.ZwCAD.Colors;
    using ZwSoft.ZwCAD.DatabaseServices;
    using ZwSoft.ZwCAD.Geometry;
    using ZwSoft.ZwCAD.PlottingServices;

    /// <summary>
    /// 图纸打印类
    /// </summary>
    public partial class DrawingPlot
    {
        /// <summary>
        /// 临时区提交专用打印方法
        /// </summary>
        public bool TempDrawingAllSelectPlotProcess(string strTargetFolder, Document curDoc)
        {
            // Any exception from either pass, including those rethrown by PlotPretreatment, lands
            // in the catch below, which shows an alert and returns false instead of throwing.
            try
            {
                // Forces PDF output on this path, whatever plot type was chosen before.
                m_PoltType = PlotType.eToPdf;
                
                // Both passes iterate this one handle list, so the frames annotated in the first
                // pass are exactly the frames plotted in the second.
                List<Handle> handles = this.GetAllFrameHandles(curDoc);
                //获取属性
                using (curDoc.LockDocument())
                {
                    //添加图纸管理专业图层
                    m_GWLyerID = CADBase.AddLayer(curDoc.Database, m_GWLyer, "");
                    //添加文字类型
                    m_BarcodeTxtStyleID = CADBase.AddTextStyle(curDoc.Database,
                        "GW_Barcode", "C39HrP36DlTt.ttf", string.Empty);
                    // Both style ids are kept in fields for the add methods; AddBarcode gives its
                    // text m_BarcodeTxtStyleID.
                    m_SignTxtStyleID = CADBase.AddTextStyle(curDoc.Database,
                        "GW_HT", "黑体.ttf", string.Empty);
                    //获取当前坐标系与世界坐标系的夹角，直接获取CurrentUserCoordinateSystem会存在异常，所以需要借助X轴向量
                    Vector3d wcsX = Vector3d.XAxis;
                    // TranslateCoordinates expresses the WCS X axis in UCS terms, and the angle
                    // between the two becomes the UCS term in every added entity's rotation.
                    Vector3d userX = CppImport.TranslateCoordinates(Vector3d.XAxis, CppImport.CoordinateSystem.WCS, CppImport.CoordinateSystem.UCS);

                    // GetAngleTo returns an unsigned angle between 0 and π, so a UCS turned 90°
                    // either way yields π/2.
                    m_CurCoordinateSystemAngle = wcsX.GetAngleTo(userX);

                    // Reset once per call rather than once per frame, so it collects the ids of
                    // the entities added across all frames.
                    m_PlotAddObjIds = new List<ObjectId>();
                    // All frames are annotated inside this one transaction, and it is committed
                    // only after the loop finishes.
                    using (Transaction BlkTran = curDoc.Database.TransactionManager.StartTransaction())
                    {
                        foreach (Handle hdl in handles)
                        {
                            // The add methods read this shared list, so it must be cleared for
                            // each frame, or one frame's anchor points would also be used for the
                            // next frame.
                            m_FrameLocalizationInfos.Clear();
                            // If the handle is not a block reference, the cast gives null, and the
                            // member access a few lines below then throws into the outer catch.
                            BlockReference frame_br =
                                BlkTran.GetObject(curDoc.Database.GetObjectId(false, hdl, 0), OpenMode.ForRead)
                                    as BlockReference;
                            string resultCode = FunctionLogic.GetDrawingAttValueByConfig(frame_br, GlobalData.ResultCodeParts);
                            m_FrameBTPt = frame_br.GeometricExtents.MinPoint;
                            // Only the X scale is kept, and the add methods multiply every
                            // configured size and offset by it. For example, a frame inserted at
                            // scale 2 turns a configured height of 3.5 into 7.
                            m_FrameScale = frame_br.ScaleFactors.X;
                            foreach (ObjectId id in frame_br.AttributeCollection)
                            {
                                AttributeReference att =
                                    id.GetObject(OpenMode.ForRead) as AttributeReference;

                                // Only attributes whose tag contains one of these words become
                                // anchors, and each mark is later centered on the anchor's
                                // AlignmentPoint. The second pass uses the same filter without
                                // "二维码".
                                if (!att.Tag.Contains("签名") && !att.Tag.Contains("会签") && !att.Tag.Contains("条码") && !att.Tag.Contains("二维码")
                                    && !att.Tag.Contains("章"))
                                {
                                    continue;
                                }
                                SignLocalizationInfo signLoca = new SignLocalizationInfo();
                                // The ResultCode is stamped on each anchor so that AddQRcodes can
                                // match QR-code entries to the frame they belong to.
                                signLoca.ResultCode = resultCode;
                                signLoca.RoleName = att.Tag;
                                signLoca.oriPt = att.AlignmentPoint;
                                m_FrameLocalizationInfos.Add(signLoca);
                            }
                            m_FrameScale = frame_br.ScaleFactors.X;
                            // The frame rotation is one term in each added entity's rotation, so
                            // the marks turn with the frame.
                            m_FrameAngle = frame_br.Rotation;
                            // The block name must have at least three '_'-separated parts: group,
                            // type and size. For example, G_T_A1 gives group G, type T and size
                            // A1. A name with fewer parts throws IndexOutOfRangeException, and the
                            // call returns false.
                            string[] block_name = frame_br.Name.Split('_');
                            m_FrameSize = block_name[2];
                            //获取当前签名图框配置文件
                            BorderConfigManager borderConfigMge =
                                new BorderConfigManager(block_name[0]);
                            // Run must come before GetBorderConfig. The config it returns supplies
                            // the sizes, correction offsets and angles that the add methods read
                            // from m_CurBorderConfig.
                            borderConfigMge.Run();
                            m_CurBorderConfig = borderConfigMge.GetBorderConfig(block_name[1], block_name[2]);
                            // Called only after all the per-frame fields above are set, because
                            // the add methods read those fields instead of taking parameters.
                            PlotPretreatment(curDoc.Database, hdl);

                            //返回PDF图签位置信息 
                            m_PDFSignPositionInfo[hdl].FrameGroup = block_name[0];
                            m_PDFSignPositionInfo[hdl].FrameType = block_name[1];
                            m_PDFSignPositionInfo[hdl].FrameSize = block_name[2];
                        }
                        // The commit makes the marks of every frame part of the drawing before the
                        // second pass plots it.
                        BlkTran.Commit();
                    }
                }
                // Second pass: each frame, now carrying its marks, is plotted and then optionally
                // registered.
                using (curDoc.LockDocument())
                {
                    Vector3d wcsX = Vector3d.XAxis;
                    // Recomputed from the editor's UCS matrix, which replaces the value found in
                    // the first pass.
                    Vector3d userX = wcsX.TransformBy(curDoc.Editor.CurrentUserCoordinateSystem);
                    m_CurCoordinateSystemAngle = wcsX.GetAngleTo(userX);

                    Dictionary<string, string> dic = GlobalData.PDFNamePart;
                    // Compared case-insensitively, so two paths that differ only in letter case
                    // count as the same file.
                    HashSet<string> usedPdfPaths = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                    using (Transaction BlkTran = curDoc.Database.TransactionManager.StartTransaction())
                    {

                        foreach (Handle hdl in handles)
                        {
                            m_FrameLocalizationInfos.Clear();
                            // Both shared lists are reset for each frame before being refilled
                            // below.
                            m_FrameExtentPts.Clear();
                            string resultCode = string.Empty;
                            string resultName = string.Empty;
                            string size = string.Empty;
                            string plotid = string.Empty;
                            string imgtype="PDF";

                            BlockReference frame_br =
                                BlkTran.GetObject(curDoc.Database.GetObjectId(false, hdl, 0), OpenMode.ForRead)
                                    as BlockReference;

                            resultCode = FunctionLogic.GetDrawingAttValueByConfig(frame_br, GlobalData.ResultCodeParts);
                            resultName = FunctionLogic.GetDrawingAttValueByConfig(frame_br, GlobalData.ResultNameParts);

                            foreach (ObjectId id in frame_br.AttributeCollection)
                            {
                                AttributeReference att =
                                    id.GetObject(OpenMode.ForRead) as AttributeReference;

                                if (!att.Tag.Contains("签名") && !att.Tag.Contains("会签") && !att.Tag.Contains("条码") && !att.Tag.Contains("章") )
                                {
                                    continue;
                                }
                                SignLocalizationInfo signLoca = new SignLocalizationInfo();
                                signLoca.RoleName = att.Tag;
                                signLoca.oriPt = att.AlignmentPoint;
                                m_FrameLocalizationInfos.Add(signLoca);
                            }
                            m_FrameScale = frame_br.ScaleFactors.X;
                            m_FrameAngle = frame_br.Rotation;
                            m_FrameExtentPts = this.GetFrameExtPts(frame_br);
                            string[] block_name = frame_br.Name.Split('_');
                            m_FrameSize = block_name[2];
                            size = m_FrameSize;
                            PlotSettings plotDwgSet = PlotDWGPlotSeting(curDoc.Database);
                            // The folder is joined by plain concatenation, so strTargetFolder must
                            // end with a path separator. For example, folder out/, name part N and
                            // size A1 give out/N_A1.pdf.
                            string strPDF = strTargetFolder + FunctionLogic.GetDrawingAttValueByConfig(frame_br,
                                               GlobalData.PDFNamePart) + "_" + m_FrameSize + ".pdf";

                            //成品区重置传递的文档的业务编码
                            var result = CacheTool.ResultGetByFilePath(curDoc.Name);
                            // When the cache holds a record for this drawing's file path, the
                            // record's Code replaces the configured name part.
                            if (result != null)
                            {
                                strPDF = strTargetFolder + result.Code + "_" + m_FrameSize + ".pdf";
                                // A second frame of the same size in this drawing gets its handle
                                // added to the name so each frame keeps its own file.
                                if (!usedPdfPaths.Add(strPDF))
                                {
                                    // For example, Code C with two A1 frames gives C_A1.pdf and
                                    // then C_A1_<handle>.pdf. Only this branch checks for
                                    // duplicates; names built from the configured parts are not
                                    // checked.
                                    strPDF = strTargetFolder + result.Code + "_" + m_FrameSize + "_" + hdl.ToString() + ".pdf";
                                }
                            }


                            // Only a Normal plot status records the path and may lead to an
                            // upload; any other status passes over the frame without a message.
                            if (PlotDWG(strPDF, plotDwgSet) == PreviewEndPlotStatus.Normal)
                            {
                                m_PlotPDFPaths.Add(strPDF);

                                #region 添加热成型图纸信息
                                //添加热成型图纸信息
                                if (GlobalData.CurUserDTO == null)
                                {
                                    // Without a logged-in user, the PDF stays on disk but is
                                    // neither uploaded nor registered.
                                    continue;
                                }
                                // Both the code and the name attribute must be non-empty for the
                                // plot to be registered.
                                if (string.IsNullOrEmpty(resultCode) || string.IsNullOrEmpty(resultName)) 
                                {
                                    continue;
                                }
                                MelleRia.Common.Base.DTO.PlotInfoDTO plotDTO = new MelleRia.Common.Base.DTO.PlotInfoDTO();
                                
                                plotDTO.ProjectCode = CacheTool.GetPrjCode(curDoc.Name);
                                plotDTO.Code = resultCode;
                                plotDTO.Name = resultName;
                                plotDTO.Size = size;
                                plotDTO.PlotType = "过程图";
                                plotDTO.Source = "成品区";
                                //上传文件
                                string strGUID = DataInteraction.DTOInfoMethod.UploadFileToFileStore(strPDF);
                                // The id returned by the file-store upload links the plot record
                                // to the uploaded PDF.
                                plotDTO.FileID = strGUID;

                                plotDTO.PlotFlieType = "PDF";

                                // Each frame is registered right after its own PDF is uploaded,
                                // one server call per frame.
                                DataInteraction.ServerProjectData.AddPlotInfo(plotDTO);
                                #endregion
                            }
                        }
                    }
                }
                return true;
            }
            catch (System.Exception ex)
            {
                // Only the message is shown to the user; the caller just receives false.
                Application.ShowAlertDialog("TempDrawingAllSelectPlotProcess异常：" + ex.Message);

                return false;
            }
        }

        /// <summary>
        /// 获取出图文件
        /// </summary>
        /// <param name="plotType">出图类型</param>
        /// <returns></returns>
        public List<string> GetPlotFile(PlotType plotType)
        {
            // The result stays a new, empty list when plotType matches none of the cases below.
            List<string> plotFiles = new List<string>();

            if (plotType == PlotType.eToPdf)
            {
                // Returns the field's own list rather than a copy, so callers see later additions
                // and can modify it.
                plotFiles = m_PlotPDFPaths;
            }
            if (plotType == PlotType.eToPlt)
            {
                plotFiles = m_PlotPLTPaths;
            }
            if (plotType == PlotType.eToDwf)
            {
                plotFiles = m_PlotDWFPaths;
            }
            if (plotType == PlotType.eToTif)
            {
                plotFiles = m_PlotTIFPaths;
            }
            return plotFiles;
        }

        /// <summary>
        /// 获取map结果数组，用于提交热成型图框信息
        /// </summary>

        public List<MelleRia.Common.Base.DTO.ResultDrawingDTO> GetSpiltResult()
        {
            // Returns the stored list itself, not a copy.
            return m_SpiltResDTOs;
        }
        /// <summary>
        /// 图框获取缩放比例位置
        /// </summary>
        /// <param name="curDb"></param>
        /// <param name="idHandle"></param>
        /// <returns></returns>
        private bool PlotPretreatment(Database curDb, Handle idHandle)
        {
            try
            {

                // Each mark is added only when its flag is on and its data is present. The checks
                // are independent, so any combination of marks may be added to one frame.
                if (m_IsBarcode && !string.IsNullOrEmpty(m_BarcodeContent))
                {
                    AddBarcode(curDb);
                }
                if (m_IsSign && m_Signinfos != null)
                {
                    AddSign(curDb, idHandle);
                }
                if (m_IsCoSign && m_CoSignInfos != null)
                {
                    AddCoSign(curDb);
                }
                if (m_IsStamp && m_StampInfos != null)
                {
                    AddStamp(curDb);
                }
                // Single and multiple QR-code data are both honoured, so when both are set, both
                // kinds of image may be placed.
                if (m_IsQRCode)
                {
                    if (m_QRCodeInfo != null) 
                    { 
                        AddQRcode(curDb);
                    }

                    if (m_QRCodeInfos != null) 
                    {
                        AddQRcodes(curDb);
                    }

                }
                // Runs last, after all the marks for the frame have been added.
                if (m_IsCalculationPDFSignPosition)
                {
                    CalculationPDFSignPosition(idHandle);
                }
                return true;
            }
            catch (System.Exception ex)
            {
                // Only the inner message is kept; the original exception and its stack trace are
                // dropped. AddBarcode handles its own errors and returns false, so its failures
                // never reach this catch.
                throw new Exception("PlotPretreatment 异常" + ex.Message);
            }
        }

        /// <summary>
        /// 添加条码
        /// </summary>
        /// <param name="curDb"></param>
        private bool AddBarcode(Database curDb)
        {
            try
            {
                SignLocalizationInfo signLoca = null;
                // The loop has no break, so if several anchors carry the barcode label, the last
                // one wins.
                foreach (var item in m_FrameLocalizationInfos)
                {
                    if (item.RoleName == GlobalData.FrameDefaultAttMge.GetBarcodeLabel("Barcode"))
                    {
                        signLoca = item;
                    }
                }
                if (signLoca == null)
                {
                    // A frame without a barcode anchor fails here, and the catch below turns this
                    // into a logged alert and a false return.
                    throw new Exception("未找到条码插入点！");
                }

                // A RoleDef equal to "不打印" skips the barcode but still counts as success.
                if (signLoca.RoleDef.Equals("不打印"))
                {
                    return true;
                }

                DBText barcodeText = new DBText();
                barcodeText.SetDatabaseDefaults();
                barcodeText.Layer = m_GWLyer;
                barcodeText.TextString = m_BarcodeContent;
                barcodeText.Height = m_CurBorderConfig.m_BarcodeConfigInfo.Height * m_FrameScale;
                barcodeText.WidthFactor = 1;
                //default(TextHorizontalMode)=0   左对齐
                barcodeText.HorizontalMode = TextHorizontalMode.TextCenter;
                barcodeText.VerticalMode = TextVerticalMode.TextVerticalMid;
                // The center is the anchor point shifted by the configured correction, scaled with
                // the frame. For example, an offset of (2, -1) at scale 3 moves the center by (6,
                // -3).
                Point3d ptCenter = signLoca.oriPt
                   + new Vector3d(m_CurBorderConfig.m_BarcodeConfigInfo.CorrectPosX * m_FrameScale, m_CurBorderConfig.m_BarcodeConfigInfo.CorrectPosY * m_FrameScale, 0);
                barcodeText.Position = ptCenter;
                // With center alignment, AlignmentPoint decides where the text is placed, so both
                // points are set to the same value.
                barcodeText.AlignmentPoint = ptCenter;
                barcodeText.TextStyleId = m_BarcodeTxtStyleID;

                // The rotation is the sum of the UCS angle, the frame rotation and the configured
                // angle after conversion by TransAngle.
                barcodeText.Rotation = m_CurCoordinateSystemAngle + m_FrameAngle + TransAngle(
                   m_CurBorderConfig.m_BarcodeConfigInfo.Angle);

                ObjectId barcodeID = CADBase.AddToCurrentSpace(barcodeText, curDb);
                // An id is recorded in m_PlotAddObjIds only when it is valid.
                if (barcodeID.IsValid)
                {
                    m_PlotAddObjIds.Add(barcodeID);
                }
                return true;
            }
            catch (System.Exception ex)
            {

                // The failure is appended to the shared log message and shown as an alert.
                // PlotPretreatment ignores the false return, so the frame still gets its other
                // marks and is plotted.
                LoggerMessage logMessage = LoggerManager.CurLoggerMessage;
                logMessage.Message = logMessage.Message + "添加条码失败！原因:" + ex.Message;
                Application.ShowAlertDialog("AddBarcode 异常" + ex.Message);
                return false;
            }

        }

        /// <summary>
        /// 添加二维码
        /// </summary>
        /// <param name="curDb"></param>
        private bool AddQRcode(Database curDb)
        {
            try
            {
                // Every anchor with the QR label gets an image. Unlike AddBarcode, no error is
                // raised when no anchor matches; nothing is placed.
                foreach (var item in m_FrameLocalizationInfos)
                {

                    if (item.RoleName == GlobalData.FrameDefaultAttMge.GetQRcodeLabel("QRcode"))
                    {

                        double width = m_CurBorderConfig.m_QRCodeConfigInfo.Width * m_FrameScale;
                        double height= m_CurBorderConfig.m_QRCodeConfigInfo.Height * m_FrameScale;

                        // This is the lower-left corner that centers the image on the anchor
                        // before correction. For example, a configured 20 by 20 at scale 2 makes a
                        // 40 by 40 image, and anchor (100, 50) gives corner (80, 30); the scaled
                        // correction offset is then added.
                        Point3d ptInsertQRCode = new Point3d(item.oriPt.X - width/2, item.oriPt.Y - height/2, 0)
                            + new Vector3d(m_CurBorderConfig.m_QRCodeConfigInfo.CorrectPosX * m_FrameScale, m_CurBorderConfig.m_QRCodeConfigInfo.CorrectPosY * m_FrameScale, 0);
                        // Each matching anchor gets its own transaction, which is committed at the
                        // end of this block.
                        using (Transaction tran = curDb.TransactionManager.StartTransaction())
                        {
                            // 获取图像管理器ID
                            ObjectId dicRidId = RasterImageDef.GetImageDictionary(curDb);
                            if (dicRidId.IsNull)
                            {
                                // 创建图像管理器
                                dicRidId = RasterImageDef.CreateImageDictionary(curDb);
                            }

                            // 获取图像管理器
                            DBDictionary dicRootId = tran.GetObject(dicRidId, OpenMode.ForRead) as DBDictionary;

                            // 获取插入图片的名字的ObjectID
                            ObjectId nameId = ObjectId.Null;

                            // Image definitions are keyed by the QR info Name. An existing entry
                            // is reused, and the file at LocalPath is loaded only for a new name,
                            // so a different file under an old name is not loaded.
                            if (dicRootId.Contains(this.m_QRCodeInfo.Name))
                            {
                                // 如果图像管理器中已经存在该路径下的图片，则直接返回该对象的ObjectID
                                nameId = dicRootId.GetAt(this.m_QRCodeInfo.Name);
                            }
                            else
                            {
                                // The path is written to the log message before Load, so it is
                                // already recorded if loading throws.
                                LoggerManager.CurLoggerMessage.PicLocalPath = this.m_QRCodeInfo.LocalPath;
                                // 创建一个定义图像
                                RasterImageDef rasDefImg = new RasterImageDef();
                                rasDefImg.SourceFileName = this.m_QRCodeInfo.LocalPath;

                                // 加载图片
                                rasDefImg.Load();

                                // 将该图像管理器设置为可写状态
                                dicRootId.UpgradeOpen();

                                // 将该图片添加到图像管理器中
                                nameId = dicRootId.SetAt(this.m_QRCodeInfo.Name, rasDefImg);
                                // Registers the new definition with the transaction, so it is
                                // committed or rolled back together with it.
                                tran.AddNewlyCreatedDBObject(rasDefImg, true);
                            }
                            // The continue leaves the using block, so the transaction is disposed
                            // without a commit.
                            if (!nameId.IsValid)
                            {
                                continue;
                            }
                            // 创建一个定义光栅图片
                            RasterImage rasImg = new RasterImage();
                            rasImg.ImageDefId = nameId;
                            rasImg.ShowImage = true;

                            // The orientation's origin is the lower-left corner, and its two
                            // vectors set the drawn width and height, so the image needs no
                            // separate scaling.
                            rasImg.Orientation = new CoordinateSystem3d(ptInsertQRCode, new Vector3d(width, 0, 0), new Vector3d(0, height, 0));
                            ObjectId imgID = CADBase.AddToCurrentSpace(rasImg, curDb);

                            if (imgID.IsValid)
                            {
                                m_PlotAddObjIds.Add(imgID);
                            }

                            if (m_GWLyerID.IsValid)
                            {
                                rasImg.SetLayerId(m_GWLyerID, true);
                            }
                            //旋转
                            var matrix3d = Matrix3d.Rotation(TransAngle(m_CurBorderConfig.m_QRCodeConfigInfo.Angle) + m_FrameAngle + m_CurCoordinateSystemAngle, Vector3d.ZAxis,item.oriPt);
                            // The image pivots on the anchor point, not on its own corner, so it
                            // turns about the attribute point together with the frame. The angle
                            // is the same sum used for the barcode text.
                            rasImg.TransformBy(matrix3d);
                            tran.Commit();
                        }
                    }
                }

                return true;
            }
            catch (System.Exception ex)
            {
                LoggerMessage logMessage = LoggerManager.CurLoggerMessage;
                logMessage.Message = logMessage.Message + "添加二维码失败！原因:" + ex.Message;
                // The failure is logged and rethrown, unlike in AddBarcode, so PlotPretreatment
                // and then TempDrawingAllSelectPlotProcess abort.
                throw new Exception("AddStamp 异常：" + ex.Message);
            }

        }

        /// <summary>
        /// Places one QR image for each pairing of a QR info entry with a matching anchor. It
        /// follows the same steps as AddQRcode but uses each entry's own Name and LocalPath.
        /// </summary>
        private bool AddQRcodes(Database curDb )
        {
            try
            {
                foreach (var qrInfoItem in m_QRCodeInfos)
                {
                    foreach (var siginfoItem in m_FrameLocalizationInfos)
                    {
                        // The match is by substring: an anchor applies when its ResultCode occurs
                        // inside the entry's Code. For example, Code P100-02 matches ResultCode
                        // P100. Anchors carry a ResultCode only when collected in the first pass
                        // of TempDrawingAllSelectPlotProcess.
                        if (!qrInfoItem.Code.Contains(siginfoItem.ResultCode))
                        {
                            continue;
                        }

                        if (siginfoItem.RoleName == GlobalData.FrameDefaultAttMge.GetQRcodeLabel("QRcode"))
                        {
                            double width = m_CurBorderConfig.m_QRCodeConfigInfo.Width * m_FrameScale;
                            double height = m_CurBorderConfig.m_QRCodeConfigInfo.Height * m_FrameScale;

                            Point3d ptInsertQRCode = new Point3d(siginfoItem.oriPt.X - width / 2, siginfoItem.oriPt.Y - height / 2, 0)
                                + new Vector3d(m_CurBorderConfig.m_QRCodeConfigInfo.CorrectPosX * m_FrameScale, m_CurBorderConfig.m_QRCodeConfigInfo.CorrectPosY * m_FrameScale, 0);
                            using (Transaction tran = curDb.TransactionManager.StartTransaction())
                            {
                                // 获取图像管理器ID
                                ObjectId dicRidId = RasterImageDef.GetImageDictionary(curDb);
                                if (dicRidId.IsNull)
                                {
                                    // 创建图像管理器
                                    dicRidId = RasterImageDef.CreateImageDictionary(curDb);
                                }

                                // 获取图像管理器
                                DBDictionary dicRootId = tran.GetObject(dicRidId, OpenMode.ForRead) as DBDictionary;

                                // 获取插入图片的名字的ObjectID
                                ObjectId nameId = ObjectId.Null;

                                // Entries that share a Name share one image definition, and the
                                // file loaded first is reused for all of them.
                                if (dicRootId.Contains(qrInfoItem.Name))
                                {
                                    // 如果图像管理器中已经存在该路径下的图片，则直接返回该对象的ObjectID
                                    nameId = dicRootId.GetAt(qrInfoItem.Name);
                                }
                                else
                                {
                                    LoggerManager.CurLoggerMessage.PicLocalPath = qrInfoItem.LocalPath;
                                    // 创建一个定义图像
                                    RasterImageDef rasDefImg = new RasterImageDef();
                                    rasDefImg.SourceFileName = qrInfoItem.LocalPath;

                                    // 加载图片
                                    rasDefImg.Load();

                                    // 将该图像管理器设置为可写状态
                                    dicRootId.UpgradeOpen();

                                    // 将该图片添加到图像管理器中
                                    nameId = dicRootId.SetAt(qrInfoItem.Name, rasDefImg);
                                    tran.AddNewlyCreatedDBObject(rasDefImg, true);
                                }
                                if (!nameId.IsValid)
                                {
                                    // Leaving the using block here disposes this pairing's
                                    // transaction without a commit and moves on to the next
                                    // anchor.
                                    continue;
                                }
                                // 创建一个定义光栅图片
                                RasterImage rasImg = new RasterImage();
                                rasImg.ImageDefId = nameId;
                                rasImg.ShowImage = true;

                                rasImg.Orientation = new CoordinateSystem3d(ptInsertQRCode, new Vector3d(width, 0, 0), new Vector3d(0, height, 0));
                                ObjectId imgID = CADBase.AddToCurrentSpace(rasImg, curDb);


                                if (imgID.IsValid)
                                {
                                    m_PlotAddObjIds.Add(imgID);
                                }

                                if (m_GWLyerID.IsValid)
                                {
                                    rasImg.SetLayerId(m_GWLyerID, true);
                                }
                                //旋转
                                var matrix3d = Matrix3d.Rotation(TransAngle(m_CurBorderConfig.m_QRCodeConfigInfo.Angle) + m_FrameAngle + m_CurCoordinateSystemAngle, 
                                    Vector3d.ZAxis, siginfoItem.oriPt);
                                // The image turns about this anchor's point by the same angle sum
                                // used in AddQRcode.
                                rasImg.TransformBy(matrix3d);
                                tran.Commit();
                            }
                        }
                    }
                }


               
                return true;
            }
            catch (System.Exception ex)
            {
                LoggerMessage logMessage = LoggerManager.CurLoggerMessage;
                logMessage.Message = logMessage.Message + "添加二维码失败！原因:" + ex.Message;
                // The failure is logged and rethrown with a prefixed message, which
                // PlotPretreatment then wraps again.
                throw new Exception("AddStamp 异常：" + ex.Message);
            }
        }
    }
}
