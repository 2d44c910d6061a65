/*
 * Exports title-block frames of the open drawing to PDF, PLT, DWF, TIF or a device, either one
 * frame by handle or a list of frames, and records each successful export on the server. Both
 * forms run two passes under a document lock. The first pass runs only when the cache holds a
 * result record for the drawing. It ensures the layer and text styles exist, collects sign
 * positions, loads the border configuration named by the block and calls PlotPretreatment. The
 * second pass plots each requested format, lists the path and uploads the file. The m_ instance
 * fields are set before PlotPretreatment, PlotDWGPlotSeting and PlotDWG are called.
 */
using MelleRia.Cad.Common;
using MelleRia.Cad.LocalData;
using MelleRia.Cad.ResourceDialog;
using MelleRia.Common.Base;
using MelleRia.Common.Base.Constant;
using MelleRia.Common.Base.DTO;
using MelleRia.Common.Base.Tools;
using MelleRia.Cad.DataInteraction;
using MelleRiaExtent.UI;
using System.Collections.Generic;
using System;
using System.IO;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.PlottingServices;
using ZwSoft.ZwCAD.ApplicationServices;

namespace MelleRia.Cad.PlugIn
{
    public partial class DrawingPlot
    {
        #region 图纸集出图动作
        /// <summary>
        /// 批量导出PDF图纸
        /// </summary>
        public string TempDrawingSelectPlotProcess(string strTargetFolder, List<string> PlotFileTypes, Document curDoc, Handle idHandle, string notes, ImportFileInfo fileInfo)
        {
            // Exports one title-block frame in each requested format and returns the path of the
            // PDF output, or an empty string when no PDF was requested or an exception was caught
            // and shown to the user.
            try
            {
                // A cached result record for the drawing's file path is what turns on the
                // preparation pass. With no record, the method goes straight to plotting.
                ResultDrawingDTO dto = CacheTool.ResultGetByFilePath(curDoc.Name);

                if (dto != null)
                {
                    // The document is locked because the preparation pass writes to the layer and
                    // text style tables.
                    using (curDoc.LockDocument())
                    {
                        // Both adders return the existing id when the name is already present, so
                        // repeated exports reuse the same layer and styles.
                        m_GWLyerID = CADBase.AddLayer(curDoc.Database, m_GWLyer);
                        m_BarcodeTxtStyleID = CADBase.AddTextStyle(curDoc.Database, "GW_Barcode", "C39HrP36DlTt.ttf");
                        m_SignTxtStyleID = CADBase.AddTextStyle(curDoc.Database, "GW_HT", "黑体.ttf");

                        Vector3d xworld = Vector3d.XAxis;
                        // The angle between world X and the UCS X axis gives the UCS rotation; for
                        // example, a UCS turned 90 degrees gives about π/2. GetAngleTo returns an
                        // unsigned angle from 0 to π, so the direction of the turn is not kept.
                        Vector3d xlocal = CppImport.TranslateCoordinates(Vector3d.XAxis, CppImport.CoordinateSystem.WCS, CppImport.CoordinateSystem.UCS);
                        m_CurCoordinateSystemAngle = xworld.GetAngleTo(xlocal);

                        // Replaced with a new empty list on every call, so ids from an earlier
                        // call are not carried over.
                        m_PlotAddObjIds = new List<ObjectId>();

                        // The preparation pass runs only for drawings that have a cached result
                        // record. It adds the layer and text styles and records sign positions
                        // inside one transaction that is committed.
                        using (var SignObjTrans = curDoc.Database.TransactionManager.StartTransaction())
                        {
                            // Cleared first, so positions from a previous call do not mix with
                            // this frame's.
                            m_FrameLocalizationInfos.Clear();
                            // The frame is found by its handle; the handle must belong to a block
                            // reference in this drawing, otherwise bkRef is null and the next
                            // access throws into the catch below.
                            BlockReference bkRef = SignObjTrans.GetObject(curDoc.Database.GetObjectId(false, idHandle, 0), 
                                OpenMode.ForRead) as BlockReference;
                            // The result code is read through the configured parts and copied into
                            // every sign position collected below.
                            string ResultCode = bkRef.GetDrawingAttValueByConfig(GlobalData.ResultCodeParts);

                            // The lower-left corner of the frame's extents in world coordinates,
                            // kept together with the X scale.
                            m_FrameBTPt = bkRef.GeometricExtents.MinPoint;
                            m_FrameScale = bkRef.ScaleFactors.X;

                            
                            foreach (ObjectId objId in bkRef.AttributeCollection)
                            {
                                // Each attribute id is opened for read and cast. An id that is not
                                // an attribute reference makes attRef null, and the tag access
                                // throws into the catch.
                                AttributeReference attRef = objId.GetObject(OpenMode.ForRead) as AttributeReference;
                                // Collects signature, countersign, barcode, QR code and stamp
                                // positions. By De Morgan the test reads "tag contains any of the
                                // four words, or contains the stamp word".
                                if (!(!attRef.Tag.Contains("签名") && !attRef.Tag.Contains("会签") && !attRef.Tag.Contains("条码") && !attRef.Tag.Contains("二维码")) || attRef.Tag.Contains("章"))
                                {
                                    // Each entry keeps the tag as the role, the attribute text as
                                    // the role definition and the alignment point as its original
                                    // position.
                                    SignLocalizationInfo info = new SignLocalizationInfo();
                                    info.ResultCode = ResultCode;
                                    info.RoleName = attRef.Tag;
                                    info.RoleDef = attRef.TextString;
                                    info.oriPt = attRef.AlignmentPoint;
                                    m_FrameLocalizationInfos.Add(info);
                                }
                            }



                            // Only the X scale factor is taken as the frame scale, so a frame
                            // scaled unevenly is measured by X alone.
                            m_FrameScale = bkRef.ScaleFactors.X;
                            m_FrameAngle = bkRef.Rotation;
                            // The block name must have at least three underscore-separated parts:
                            // group, type and size, e.g. "G_T_A1" gives group "G", type "T" and
                            // size "A1". A shorter name throws an index error.
                            string[] frameParts = bkRef.Name.Split('_');
                            m_FrameSize = frameParts[2];
                            // The configuration is built for the block's group, and Run is called
                            // on it before GetBorderConfig picks the entry for the type and size
                            // parts.
                            BorderConfigManager borderConfigManager = new BorderConfigManager(frameParts[0]);
                            borderConfigManager.Run();
                            m_CurBorderConfig = borderConfigManager.GetBorderConfig(frameParts[1], frameParts[2]);

                            // PlotPretreatment must run before the writes below, since they read
                            // the m_PDFSignPositionInfo entry for this handle and throw if it is
                            // missing.
                            PlotPretreatment(curDoc.Database, idHandle);

                            // The group, type and size are stored on this frame's sign position
                            // entry, keyed by its handle.
                            m_PDFSignPositionInfo[idHandle].FrameGroup = frameParts[0];
                            m_PDFSignPositionInfo[idHandle].FrameType = frameParts[1];
                            m_PDFSignPositionInfo[idHandle].FrameSize = frameParts[2];
                            // Committing keeps the changes made in this transaction. An exception
                            // before this line leaves the transaction uncommitted when the using
                            // block disposes it.
                            SignObjTrans.Commit();
                        }
                    }
                }

                // Stays empty unless a PDF is produced, so callers can tell from an empty result
                // that no PDF path exists.
                string PDFFileName = string.Empty;
                // The second pass plots the frame. It always runs, whether or not the preparation
                // pass ran.
                using (curDoc.LockDocument())
                {
                    Vector3d xworld = Vector3d.XAxis;
                    // The UCS angle is measured again from the editor matrix, because the
                    // preparation pass may have been skipped.
                    Matrix3d ucs = curDoc.Editor.CurrentUserCoordinateSystem;
                    Vector3d xlocal = xworld.TransformBy(ucs);
                    m_CurCoordinateSystemAngle = xworld.GetAngleTo(xlocal);

                    // Rebuilt for each format inside the loop, so only the last value survives it.
                    string PDFFilePath = string.Empty;
                    using (var SignObjTrans = curDoc.Database.TransactionManager.StartTransaction())
                    {
                        // Both lists are cleared, so the positions and extents belong only to this
                        // frame.
                        m_FrameLocalizationInfos.Clear();
                        m_FrameExtentPts.Clear();
                        string resultCode = string.Empty;
                        string resultName = string.Empty;
                        string Size = string.Empty;
                        string PDFFile = string.Empty;
                        string PLTFile = string.Empty;
                        string DWFFile = string.Empty;
                        string TIFFile = string.Empty;
                        BlockReference bkRef = SignObjTrans.GetObject(curDoc.Database.GetObjectId(false, idHandle, 0), 
                            OpenMode.ForRead) as BlockReference;
                        // Code and name come from the configured attribute parts. Either one being
                        // empty blocks the upload but not the plot.
                        resultCode = bkRef.GetDrawingAttValueByConfig(GlobalData.ResultCodeParts);
                        resultName = bkRef.GetDrawingAttValueByConfig(GlobalData.ResultNameParts);
                        foreach (ObjectId objId in bkRef.AttributeCollection)
                        {
                            AttributeReference attRef = objId.GetObject(OpenMode.ForRead) as AttributeReference;
                            // This test leaves out QR code tags, unlike the preparation pass, so
                            // only signature, countersign, barcode and stamp positions are kept
                            // here.
                            if (!(!attRef.Tag.Contains("签名") && !attRef.Tag.Contains("会签") && !attRef.Tag.Contains("条码")) || attRef.Tag.Contains("章"))
                            {
                                SignLocalizationInfo info = new SignLocalizationInfo();
                                info.RoleName = attRef.Tag;
                                info.oriPt = attRef.AlignmentPoint;
                                m_FrameLocalizationInfos.Add(info);
                            }
                        }
                        m_FrameScale = bkRef.ScaleFactors.X;
                        m_FrameAngle = bkRef.Rotation;
                        // The extent points from GetFrameExtPts replace the list that was cleared
                        // above.
                        m_FrameExtentPts = GetFrameExtPts(bkRef);
                        string[] frameParts = bkRef.Name.Split('_');
                        m_FrameSize = frameParts[2];
                        // Size keeps the frame size for the upload record.
                        Size = m_FrameSize;
                        // The switch sets m_PoltType as shared state. An unknown type name leaves
                        // the previous value unchanged, so that format is plotted again under the
                        // same name.
                        foreach (var pfType in PlotFileTypes)
                        {
                            // The frame is plotted once for each entry of PlotFileTypes, in list
                            // order. An empty list plots nothing, and the method returns an empty
                            // string.
                            switch (pfType)
                            {
                                case "PDF":
                                    m_PoltType = PlotType.eToPdf;
                                    break;
                                case "PLT":
                                    m_PoltType = PlotType.eToPlt;
                                    break;
                                case "DWF":
                                    m_PoltType = PlotType.eToDwf;
                                    break;
                                case "TIF":
                                    m_PoltType = PlotType.eToTif;
                                    break;
                                case "Device":
                                    m_PoltType = PlotType.eToDevice;
                                    break;
                                default:
                                    break;
                            }
                            //PDF图纸名称信息
                            PDFFilePath = strTargetFolder + bkRef.GetDrawingAttValueByConfig(GlobalData.PDFNamePart) +
                                "_" + m_FrameSize + "(" + Path.GetFileNameWithoutExtension(curDoc.Name) + ")";
                            // The path is chosen as follows, for example with name part "N", size
                            // "A1" and drawing file "plan". With no cache entry it is
                            // "N_A1(plan)". A result with no parent and code "R1" gives
                            // "N_A1(R1)", and a result with a parent gives "R1_A1". With no result
                            // but a drawing entry of code "D1", it is "N_A1(D1)". strTargetFolder
                            // is joined directly, so it must end with a separator.
                            ResultDrawingDTO resultDto = CacheTool.ResultGetByFilePath(curDoc.Name);
                            DrawingInfoDTO DrawingInfoDto = CacheTool.DrawingGetByFilePath(curDoc.Name);
                            if (resultDto != null)
                            {
                                if (string.IsNullOrEmpty(resultDto.ParentID))
                                {
                                    PDFFilePath = strTargetFolder + bkRef.GetDrawingAttValueByConfig(GlobalData.PDFNamePart) +
                                        "_" + m_FrameSize + "(" + resultDto.Code + ")";
                                }
                                else
                                {
                                    PDFFilePath = strTargetFolder + resultDto.Code + "_" + m_FrameSize;
                                }
                            }
                            else if (DrawingInfoDto != null)
                            {
                                PDFFilePath = strTargetFolder + bkRef.GetDrawingAttValueByConfig(GlobalData.PDFNamePart) +
                                    "_" + m_FrameSize + "(" + DrawingInfoDto.Code + ")";
                            }

                            // Plot settings are built after m_PoltType is set, so they follow the
                            // current output format.
                            PlotSettings ps = PlotDWGPlotSeting(curDoc.Database);
                            // The extension follows the format, and a Device plot gets no
                            // extension.
                            if (m_PoltType == PlotType.eToPdf)
                            {
                                PDFFilePath += ".pdf";
                            }
                            if (m_PoltType == PlotType.eToPlt)
                            {
                                PDFFilePath += ".plt";
                            }
                            if (m_PoltType == PlotType.eToDwf)
                            {
                                PDFFilePath += ".dwf";
                            }
                            if (m_PoltType == PlotType.eToTif)
                            {
                                PDFFilePath += ".tif";
                            }
                            // The PDF path is remembered even if plotting then fails.
                            if (Path.GetExtension(PDFFilePath) == ".pdf")
                            {
                                PDFFileName = PDFFilePath;
                            }
                            // Paths are listed only when the plot finishes normally. The upload
                            // below also runs only then.
                            PreviewEndPlotStatus plotStatus = PlotDWG(PDFFilePath, ps);
                            if (plotStatus == PreviewEndPlotStatus.Normal)
                            {
                                if (m_PoltType == PlotType.eToPdf)
                                {
                                    // The per-format path lists belong to the instance and are not
                                    // cleared in this method, so they grow across calls.
                                    m_PlotPDFPaths.Add(PDFFilePath);
                                }
                                if (m_PoltType == PlotType.eToPlt)
                                {
                                    m_PlotPLTPaths.Add(PDFFilePath);
                                }
                                if (m_PoltType == PlotType.eToDwf)
                                {
                                    m_PlotDWFPaths.Add(PDFFilePath);
                                }
                                if (m_PoltType == PlotType.eToTif)
                                {
                                    m_PlotTIFPaths.Add(PDFFilePath);
                                }
                            }

                            //文件上传 结果图信息；
                            if (GlobalData.CurUserDTO != null && plotStatus == PreviewEndPlotStatus.Normal)
                            {
                                // Frames without a code or name are still plotted but never
                                // uploaded; continue moves on to the next format.
                                if (string.IsNullOrEmpty(resultCode) || string.IsNullOrEmpty(resultName))
                                {
                                    continue;
                                }
                                PlotInfoDTO model = new PlotInfoDTO();
                                // The project code comes from the cache for the drawing's file
                                // path. The notes replace it below when it is empty.
                                model.ProjectCode = CacheTool.GetPrjCode(curDoc.Name);
                                model.Code = resultCode;
                                model.Name = resultName;
                                model.Size = Size;
                                model.PlotType = "过程图";
                                // fileInfo is read only here, so a null fileInfo fails only once
                                // an upload is reached.
                                model.Source = fileInfo.fileType;
                                // Exactly one branch matches for file formats. For "Device", none
                                // matches, so the record is sent with no file.
                                if (m_PoltType == PlotType.eToPdf)
                                {
                                    // The plotted file is uploaded, and the returned value becomes
                                    // the record's file id.
                                    PDFFile = DTOInfoMethod.UploadFileToFileStore(PDFFilePath);
                                    model.FileID = PDFFile;
                                    model.PlotFlieType = "PDF";
                                }
                                if (m_PoltType == PlotType.eToPlt)
                                {
                                    PLTFile = DTOInfoMethod.UploadFileToFileStore(PDFFilePath);
                                    model.FileID = PLTFile;
                                    model.PlotFlieType = "PLT";
                                }
                                if (m_PoltType == PlotType.eToDwf)
                                {
                                    DWFFile = DTOInfoMethod.UploadFileToFileStore(PDFFilePath);
                                    model.FileID = DWFFile;
                                    model.PlotFlieType = "DWF";
                                }
                                if (m_PoltType == PlotType.eToTif)
                                {
                                    TIFFile = DTOInfoMethod.UploadFileToFileStore(PDFFilePath);
                                    model.FileID = TIFFile;
                                    model.PlotFlieType = "TIF";
                                }

                                // When the drawing has no project code, the caller's notes take
                                // its place.
                                if (string.IsNullOrEmpty(model.ProjectCode))
                                {
                                    model.ProjectCode = notes;
                                }

                                // One server record is sent for each format that was plotted
                                // normally and has a code and name.
                                ServerProjectData.AddPlotInfo(model);
                            }
                        }
                    }
                }
                // The last PDF path built, or empty when PDF was not among the formats.
                return PDFFileName;

            }
            catch (Exception ex)
            {
                // Every error ends up here, so a failure part way through leaves earlier outputs
                // on disk and any uploads already sent.
                Application.ShowAlertDialog("TempDrawingSelectPlotProcess异常：" + ex.Message);
                return string.Empty;
            }
        }
        /// <summary>
        /// Batch form of the single-frame export. It returns true when every frame has been
        /// processed, and false after the first exception, which stops the frames that remain.
        /// </summary>
        public bool TempDrawingSelectPlotProcess(string strTargetFolder, List<string> PlotFileTypes, Document curDoc, List<Handle> frameHandles, string notes, ImportFileInfo fileInfo)
        {
            try
            {
                // The same cached record check as in the single form, made once for the whole
                // list.
                ResultDrawingDTO dto = CacheTool.ResultGetByFilePath(curDoc.Name);

                if (dto != null)
                {
                    using (curDoc.LockDocument())
                    {
                        m_GWLyerID = CADBase.AddLayer(curDoc.Database, m_GWLyer);
                        m_BarcodeTxtStyleID = CADBase.AddTextStyle(curDoc.Database, "GW_Barcode", "C39HrP36DlTt.ttf");
                        m_SignTxtStyleID = CADBase.AddTextStyle(curDoc.Database, "GW_HT", "黑体.ttf");

                        Vector3d xworld = Vector3d.XAxis;
                        Vector3d xlocal = CppImport.TranslateCoordinates(Vector3d.XAxis, CppImport.CoordinateSystem.WCS, CppImport.CoordinateSystem.UCS);
                        m_CurCoordinateSystemAngle = xworld.GetAngleTo(xlocal);

                        m_PlotAddObjIds = new List<ObjectId>();

                        // All frames are prepared in one transaction, so nothing is committed if
                        // any frame fails.
                        using (var SignObjTrans = curDoc.Database.TransactionManager.StartTransaction())
                        {
                            // Frames are handled in list order, and a repeated handle is prepared
                            // twice.
                            foreach (Handle idHandle in frameHandles)
                            {
                                // Positions are cleared for each frame, so each PlotPretreatment
                                // call sees only its own frame.
                                m_FrameLocalizationInfos.Clear();
                                BlockReference bkRef = SignObjTrans.GetObject(curDoc.Database.GetObjectId(false, idHandle, 0), 
                                    OpenMode.ForRead) as BlockReference;
                                // Unlike the single form, the code is assembled here from the
                                // '@'-separated parts rather than by GetDrawingAttValueByConfig.
                                string ResultCode = string.Empty;
                                // The result code is built by joining attribute texts in the order
                                // of the '@'-separated parts, e.g. parts "A@B" with texts "X" and
                                // "01" give "X01".
                                string[] resultsParts = GlobalData.ResultCodePart.Split('@');
                                foreach (string resultPart in resultsParts)
                                {
                                    foreach (ObjectId objId in bkRef.AttributeCollection)
                                    {
                                        AttributeReference attRef = objId.GetObject(OpenMode.ForRead) as AttributeReference;
                                        // The tag must equal the standard label for the part.
                                        // String.CompareTo compares under the current culture, and
                                        // zero counts as equal. Several matching attributes are
                                        // all appended.
                                        if (attRef.Tag.CompareTo(GlobalData.FrameDefaultAttMge.GetStandardLabel(resultPart)) == 0)
                                        {
                                            ResultCode += attRef.TextString;
                                        }
                                    }
                                }

                                // As in the single form, the base point and scale are recorded
                                // before the positions are collected.
                                m_FrameBTPt = bkRef.GeometricExtents.MinPoint;
                                m_FrameScale = bkRef.ScaleFactors.X;

                                foreach (ObjectId objId in bkRef.AttributeCollection)
                                {
                                    AttributeReference attRef = objId.GetObject(OpenMode.ForRead) as AttributeReference;
                                    if (!(!attRef.Tag.Contains("签名") && !attRef.Tag.Contains("会签") && !attRef.Tag.Contains("条码") && !attRef.Tag.Contains("二维码")) || attRef.Tag.Contains("章"))
                                    {
                                        SignLocalizationInfo info = new SignLocalizationInfo();
                                        // Entries here carry the assembled code but not the
                                        // attribute text, unlike the single form's preparation
                                        // pass.
                                        info.ResultCode = ResultCode;
                                        info.RoleName = attRef.Tag;
                                        info.oriPt = attRef.AlignmentPoint;
                                        m_FrameLocalizationInfos.Add(info);
                                    }
                                }



                                m_FrameScale = bkRef.ScaleFactors.X;
                                m_FrameAngle = bkRef.Rotation;
                                string[] frameParts = bkRef.Name.Split('_');
                                m_FrameSize = frameParts[2];
                                BorderConfigManager borderConfigManager = new BorderConfigManager(frameParts[0]);
                                borderConfigManager.Run();
                                m_CurBorderConfig = borderConfigManager.GetBorderConfig(frameParts[1], frameParts[2]);

                                // PlotPretreatment runs once per frame, while this frame's m_
                                // fields are current. Its m_PDFSignPositionInfo entry must exist
                                // before the writes that follow.
                                PlotPretreatment(curDoc.Database, idHandle);

                                m_PDFSignPositionInfo[idHandle].FrameGroup = frameParts[0];
                                m_PDFSignPositionInfo[idHandle].FrameType = frameParts[1];
                                m_PDFSignPositionInfo[idHandle].FrameSize = frameParts[2];
                            }
                            SignObjTrans.Commit();
                        }
                    }
                }
                // Each frame's attributes are read again in this pass, because the preparation
                // state above is shared and was overwritten by later frames.
                using (curDoc.LockDocument())
                {
                    Vector3d xworld = Vector3d.XAxis;
                    Matrix3d ucs = curDoc.Editor.CurrentUserCoordinateSystem;
                    Vector3d xlocal = xworld.TransformBy(ucs);
                    m_CurCoordinateSystemAngle = xworld.GetAngleTo(xlocal);

                    string PDFFilePath = string.Empty;
                    // Each map entry pairs a label key with the separator text that follows that
                    // label's value in the file name.
                    Dictionary<string, string> pdfNameParts = GlobalData.PDFNamePart;
                    using (var SignObjTrans = curDoc.Database.TransactionManager.StartTransaction())
                    {
                        foreach (Handle idHandle in frameHandles)
                        {
                            // Cleared for each frame, so a frame's positions and extents never
                            // include those of the frame before it.
                            m_FrameLocalizationInfos.Clear(); 
                            m_FrameExtentPts.Clear();

                            string resultCode = string.Empty;
                            string resultName = string.Empty;
                            string pdfName = string.Empty;
                            string Size = string.Empty;
                            string PDFFile = string.Empty;
                            string PLTFile = string.Empty;
                            string DWFFile = string.Empty;
                            string TIFFile = string.Empty;
                            BlockReference bkRef = SignObjTrans.GetObject(curDoc.Database.GetObjectId(false, idHandle, 0), 
                                OpenMode.ForRead) as BlockReference;
                            string pdfNameHeader = string.Empty;
                            foreach (ObjectId objId in bkRef.AttributeCollection)
                            {
                                AttributeReference attRef = objId.GetObject(OpenMode.ForRead) as AttributeReference;
                                // An exact tag match sets the drawing code, and a later match
                                // overwrites an earlier one. Name tags are matched by substring
                                // and their texts are joined together.
                                if (attRef.Tag.CompareTo(GlobalData.FrameDefaultAttMge.GetStandardLabel("DrawingCode")) == 0)
                                {
                                    resultCode = attRef.TextString;
                                }
                                // Contains is used rather than equality, so any tag that holds the
                                // label counts. Several name tags are joined with no separator.
                                if (attRef.Tag.Contains(GlobalData.FrameDefaultAttMge.GetStandardLabel("DrawingName")))
                                {
                                    resultName += attRef.TextString;
                                }
                                // The file name header joins each non-empty matching text with its
                                // separator value, in attribute order. Empty texts add neither the
                                // text nor the separator.
                                foreach (KeyValuePair<string, string> kv in pdfNameParts)
                                {
                                    if (attRef.Tag.Contains(GlobalData.FrameDefaultAttMge.GetStandardLabel(kv.Key)))
                                    {
                                        if (!string.IsNullOrEmpty(attRef.TextString))
                                        {
                                            pdfNameHeader += attRef.TextString + kv.Value;
                                        }
                                    }
                                }
                            }

                            foreach (ObjectId objId in bkRef.AttributeCollection)
                            {
                                AttributeReference attRef = objId.GetObject(OpenMode.ForRead) as AttributeReference;
                                // The same test as the single form's plotting pass, so QR code
                                // tags are left out here too.
                                if (!(!attRef.Tag.Contains("签名") && !attRef.Tag.Contains("会签") && !attRef.Tag.Contains("条码")) || attRef.Tag.Contains("章"))
                                {
                                    SignLocalizationInfo info = new SignLocalizationInfo();
                                    info.RoleName = attRef.Tag;
                                    info.oriPt = attRef.AlignmentPoint;
                                    m_FrameLocalizationInfos.Add(info);
                                }
                            }
                            m_FrameScale = bkRef.ScaleFactors.X;
                            m_FrameAngle = bkRef.Rotation;
                            m_FrameExtentPts = GetFrameExtPts(bkRef);
                            string[] frameParts = bkRef.Name.Split('_');
                            m_FrameSize = frameParts[2];
                            Size = m_FrameSize;

                            // As in the single form, an unknown type name keeps m_PoltType from
                            // the previous entry or frame.
                            foreach (var pfType in PlotFileTypes)
                            {
                                switch (pfType)
                                {
                                    case "PDF":
                                        m_PoltType = PlotType.eToPdf;
                                        break;
                                    case "PLT":
                                        m_PoltType = PlotType.eToPlt;
                                        break;
                                    case "DWF":
                                        m_PoltType = PlotType.eToDwf;
                                        break;
                                    case "TIF":
                                        m_PoltType = PlotType.eToTif;
                                        break;
                                    case "Device":
                                        m_PoltType = PlotType.eToDevice;
                                        break;
                                    default:
                                        break;
                                }
                                // Built after the type is set, so the settings follow the current
                                // format.
                                PlotSettings ps = PlotDWGPlotSeting(curDoc.Database);
                                //PDF图纸名称信息
                                string customResultName = strTargetFolder + pdfNameHeader + m_FrameSize;

                                if (m_PoltType == PlotType.eToPdf)
                                {
                                    customResultName += ".pdf";
                                }
                                if (m_PoltType == PlotType.eToPlt)
                                {
                                    customResultName += ".plt";
                                }
                                if (m_PoltType == PlotType.eToDwf)
                                {
                                    customResultName += ".dwf";
                                }
                                if (m_PoltType == PlotType.eToTif)
                                {
                                    customResultName += ".tif";
                                }
                                // pdfName holds the last path built, of any format.
                                pdfName = customResultName;

                                // A plot that does not end normally is neither listed nor
                                // uploaded, and the loop moves on to the next format.
                                PreviewEndPlotStatus plotStatus = PlotDWG(customResultName, ps);
                                if (plotStatus == PreviewEndPlotStatus.Normal)
                                {
                                    if (m_PoltType == PlotType.eToPdf)
                                    {
                                        m_PlotPDFPaths.Add(customResultName);
                                    }
                                    if (m_PoltType == PlotType.eToPlt)
                                    {
                                        m_PlotPLTPaths.Add(customResultName);
                                    }
                                    if (m_PoltType == PlotType.eToDwf)
                                    {
                                        m_PlotDWFPaths.Add(customResultName);
                                    }
                                    if (m_PoltType == PlotType.eToTif)
                                    {
                                        m_PlotTIFPaths.Add(customResultName);
                                    }
                                }

                                //文件上传 结果图信息；
                                if (GlobalData.CurUserDTO != null && plotStatus == PreviewEndPlotStatus.Normal)
                                {
                                    // As in the single-frame form, frames without a code or name
                                    // are plotted but not recorded on the server.
                                    if (string.IsNullOrEmpty(resultCode) || string.IsNullOrEmpty(resultName))
                                    {
                                        // continue skips only the current format; the same frame's
                                        // remaining formats are still plotted.
                                        continue;
                                    }
                                    PlotInfoDTO model = new PlotInfoDTO();
                                    // The project code and the fallback to notes work as in the
                                    // single form.
                                    model.ProjectCode = CacheTool.GetPrjCode(curDoc.Name);
                                    
                                    model.Code = resultCode;
                                    model.Name = resultName;
                                    model.Size = Size;
                                    model.PlotType = "过程图";
                                    model.Source = fileInfo.fileType;
                                    if (m_PoltType == PlotType.eToPdf)
                                    {
                                        PDFFile = DTOInfoMethod.UploadFileToFileStore(customResultName);
                                        model.FileID = PDFFile;
                                        model.PlotFlieType = "PDF";
                                    }
                                    if (m_PoltType == PlotType.eToPlt)
                                    {
                                        PLTFile = DTOInfoMethod.UploadFileToFileStore(customResultName);
                                        model.FileID = PLTFile;
                                        model.PlotFlieType = "PLT";
                                    }
                                    if (m_PoltType == PlotType.eToDwf)
                                    {
                                        DWFFile = DTOInfoMethod.UploadFileToFileStore(customResultName);
                                        model.FileID = DWFFile;
                                        model.PlotFlieType = "DWF";
                                    }
                                    if (m_PoltType == PlotType.eToTif)
                                    {
                                        TIFFile = DTOInfoMethod.UploadFileToFileStore(customResultName);
                                        model.FileID = TIFFile;
                                        model.PlotFlieType = "TIF";
                                    }
                                        
                                    if (string.IsNullOrEmpty(model.ProjectCode))
                                    {
                                        model.ProjectCode = notes;
                                    }
                                    
                                    ServerProjectData.AddPlotInfo(model);
                                }
                            }
                        }
                    }
                }
                // True once every frame and format has been processed, even when some plots did
                // not end normally.
                return true;
            }
            catch (Exception ex)
            {
                Application.ShowAlertDialog("TempDrawingSelectPlotProcess异常：" + ex.Message);
                // Files already plotted and records already sent before the failure stay as they
                // are.
                return false;
            }
        }
        #endregion
    }

}
