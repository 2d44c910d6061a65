/*
 * Plots each frame returned by GetAllFrameHandles in the active drawing to the configured file
 * types. When a user DTO is present, it also uploads each file and registers a plot record with
 * the server. DrawingPlotProcess makes three locked passes over the same handle list. The first
 * adds temporary texts with signer names and role descriptions, copied from the frame's
 * attributes. The second gathers each frame's attributes, sign positions and border config and
 * then calls PlotPretreatment; the third builds file names, plots each file type, records the
 * output paths and fills one result DTO per frame. Per-frame fields such as m_FrameScale,
 * m_FrameAngle, m_FrameSize and m_FrameLocalizationInfos are overwritten for each frame before the
 * per-frame calls, and the temporary texts are erased in the finally block when m_IsDel is set.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;

using ZwSoft.ZwCAD.ApplicationServices;
using MelleRia.Common.Base.DTO;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.PlottingServices;
using MelleRia.Cad.Common;
using MelleRia.Common.Base;
using MelleRia.Common.Base.Tools;
using MelleRia.Cad.DataInteraction;
using MelleRia.Cad.ResourceDialog;

namespace MelleRia.Cad.PlugIn
{
    public partial class DrawingPlot
    {
        #region 签名、会签、条形码、二维码打印标记信息
        /// <summary>
        /// Returns true when all three passes finish, and false after any exception, whose message
        /// is shown in an alert. The remarks string is copied unchanged into every plot record sent
        /// to the server. Each pass opens its own transaction, so each one looks the frames up
        /// again by handle rather than reusing objects opened in an earlier pass.
        /// </summary>
        public Boolean DrawingPlotProcess(string remarks)
        {
            // Declared outside the try so the finally block can test it. If the file-type check
            // throws first, it stays null and no erase is attempted.
            Document _Document = null;
            try
            {
                // Checked before anything is added to the drawing, so an empty list fails without
                // leaving temporary texts behind.
                if (GlobalData.PlotFileTypes.Count == 0)
                {
                    throw new Exception("未配置打印文件类型");
                }

                _Document = Application.DocumentManager.MdiActiveDocument;
                // GetDirectoryName drops the file name, and the trailing backslash lets later code
                // append a bare file name, so every output file is written next to the drawing.
                string path = Path.GetDirectoryName(_Document.Name) + "\\";           
                // The same handle list drives all three passes, so frames are handled in the same
                // order each time.
                List<Handle> frameHandles = GetAllFrameHandles(_Document);  //获取所有图框的句柄
                // The work is split into three document locks and transactions. The first commits
                // the signer and role texts before any frame is plotted, so the plots below
                // include them.
                // Renewed for each run, so the erase step at the end only touches objects
                // recorded during this run.
                m_PlotAddObjIds = new List<ObjectId>();
                using (_Document.LockDocument())
                {
                    //进入事务，添加签名及签名角色文字
                    using (Transaction tran = _Document.Database.TransactionManager.StartTransaction())
                    {
                        foreach (Handle hd in frameHandles)
                        {
                            // GetObjectId(false, hd, 0) resolves the handle to an id without
                            // creating one. If the handle is not a block reference the cast gives
                            // null, the next AttributeCollection access throws, and the run ends
                            // through the catch.
                            BlockReference blockRef = tran.GetObject(_Document.Database.GetObjectId(false, hd, 0), OpenMode.ForRead) as BlockReference;
                            //签名和会签的处理 
                            if (m_IsSignAtt && (m_SignAttInfos != null))
                            {
                                List<DBText> dbTxtList = new List<DBText>();
                                foreach (SignAttInfo attInfo in m_SignAttInfos)
                                {
                                    foreach (ObjectId id in blockRef.AttributeCollection)
                                    {
                                        AttributeReference attRef = id.GetObject(OpenMode.ForRead) as AttributeReference;
                                        // A tag matches when the role name contains it and their
                                        // lengths differ by at most one. For a role name "ABCDE",
                                        // the tags "ABCDE", "ABCD" and "BCDE" match but "BCD" does
                                        // not. One role can match several tags, and each match
                                        // adds its own text.
                                        if ((attInfo.RoleName.Contains(attRef.Tag)) && (Math.Abs(attRef.Tag.Length - attInfo.RoleName.Length) <= 1))
                                        {
                                            // The copied properties place the text over the
                                            // attribute with the same size, style, layer and
                                            // angle, showing the user name instead of the
                                            // attribute value. Both AlignmentPoint and Position
                                            // are copied so placement holds for every
                                            // justification.
                                            DBText dbText = new DBText();
                                            dbText.HorizontalMode = attRef.HorizontalMode;
                                            dbText.VerticalMode = attRef.VerticalMode;
                                            dbText.AlignmentPoint = attRef.AlignmentPoint;
                                            dbText.Position = attRef.Position;
                                            dbText.TextString = attInfo.UserName;
                                            dbText.Height = attRef.Height;   
                                            dbText.WidthFactor = attRef.WidthFactor;
                                            dbText.TextStyleId = attRef.TextStyleId;
                                            dbText.Layer = attRef.Layer;
                                            dbText.Rotation = attRef.Rotation;
                                            dbTxtList.Add(dbText);
                                        }
                                    }
                                }
                                foreach (DBText txt in dbTxtList)
                                {
                                    // A DBText has no valid ObjectId until it is in the database,
                                    // so the id is read only after AddToCurrentSpace. It is
                                    // recorded so the finally block can erase the text again.
                                    CADBase.AddToCurrentSpace(txt);
                                    m_PlotAddObjIds.Add(txt.ObjectId);
                                }
                            }

                            //签名角色的处理
                            List<DBText> dText = new List<DBText>();
                            // Unlike the signer block above, this runs for every frame whatever
                            // m_IsSignAtt is. A role text is written only where a tag equals the
                            // role name followed by the literal suffix exactly.
                            foreach (SignInfo signInfo in m_Signinfos)
                            {
                                foreach (ObjectId id in blockRef.AttributeCollection)
                                {
                                    AttributeReference attRef = id.GetObject(OpenMode.ForRead) as AttributeReference;
                                    if ((signInfo.RoleName + "签名角色") == attRef.Tag)
                                    {
                                        DBText dbText = new DBText();
                                        dbText.HorizontalMode = attRef.HorizontalMode;
                                        dbText.VerticalMode = attRef.VerticalMode;
                                        dbText.AlignmentPoint = attRef.AlignmentPoint;
                                        dbText.Position = attRef.Position;
                                        dbText.TextString = signInfo.RoleDes;
                                        dbText.Height = attRef.Height;
                                        dbText.WidthFactor = attRef.WidthFactor;
                                        dbText.TextStyleId = attRef.TextStyleId;
                                        dbText.Layer = attRef.Layer;
                                        dbText.Rotation = attRef.Rotation;
                                        dText.Add(dbText);
                                    }
                                }
                            }
                            foreach (DBText txt in dText)
                            {
                                CADBase.AddToCurrentSpace(txt);
                                m_PlotAddObjIds.Add(txt.ObjectId);
                            }
                        }
                        // Committing here makes the new texts part of the drawing before the later
                        // passes open their own transactions.
                        tran.Commit();
                    }
                   
                }

                using (_Document.LockDocument())
                {
                    //添加目标图层
                    m_GWLyerID = CADBase.AddLayer(_Document.Database, m_GWLyer, string.Empty);
                    //添加文字样式
                    m_BarcodeTxtStyleID = CADBase.AddTextStyle(_Document.Database, "GW_Barcode", "C39HrP36DlTt.ttf", string.Empty);
                    m_SignTxtStyleID = CADBase.AddTextStyle(_Document.Database, "GW_HT", "黑体.ttf", string.Empty);
                    //获取平台绝对坐标系到图框坐标系之间的角度值
                    Vector3d toWCSAngle = Vector3d.XAxis;
                    // The UCS X axis is found by translating the WCS X axis into the current UCS;
                    // its angle to the WCS X axis is computed once and shared by every frame.
                    Vector3d toUCSAngle = CppImport.TranslateCoordinates(Vector3d.XAxis, CppImport.CoordinateSystem.WCS, CppImport.CoordinateSystem.UCS);
                    m_CurCoordinateSystemAngle = toWCSAngle.GetAngleTo(toUCSAngle);
                    //进入事务，打印处理
                    using (Transaction tran = _Document.Database.TransactionManager.StartTransaction())
                    {
                        foreach (Handle hd in frameHandles)
                        {
                            // Cleared per frame so the list holds only the current frame's sign
                            // entries when PlotPretreatment runs.
                            m_FrameLocalizationInfos.Clear();
                            BlockReference blockRef = tran.GetObject(_Document.Database.GetObjectId(false, hd, 0), OpenMode.ForRead) as BlockReference;

                            string resultCode = string.Empty;
                            // ResultCodePart holds '@'-separated keys. Each key is mapped to a tag
                            // label, and the texts of matching attributes are joined in key order
                            // with no separator. For example, keys "A@B" whose attributes hold
                            // "X1" and "02" give "X102". A key with no matching attribute adds
                            // nothing.
                            string[] arrsGlobalDataCode = GlobalData.ResultCodePart.Split('@');
                            foreach (string i in arrsGlobalDataCode)
                            {
                                foreach (ObjectId id in blockRef.AttributeCollection)
                                {
                                    AttributeReference attRef = id.GetObject(OpenMode.ForRead) as AttributeReference;
                                    if (attRef.Tag.CompareTo(GlobalData.FrameDefaultAttMge.GetStandardLabel(i))==0)
                                    {
                                        resultCode += attRef.TextString;
                                    }
                                }
                            }
                            // 解决图框单击更换后，共享中的属性为更换前的问题
                            Dictionary<string, string> dicFrameAllAttInfo = new Dictionary<string, string>();
                            foreach (ObjectId id in blockRef.AttributeCollection)
                            {
                                AttributeReference attRef = id.GetObject(OpenMode.ForRead) as AttributeReference;
                                if (!dicFrameAllAttInfo.ContainsKey(attRef.Tag))
                                {
                                    dicFrameAllAttInfo.Add(attRef.Tag, attRef.TextString);
                                }
                            }
                            // Keyed by handle so the third pass can fetch this frame's snapshot
                            // with m_FrameAllAttInfo[hd].
                            m_FrameAllAttInfo.Add(hd, dicFrameAllAttInfo);

                            //收集图框的属性信息
                            m_FrameBTPt = blockRef.GeometricExtents.MinPoint;
                            m_FrameScale = blockRef.ScaleFactors.X;
                            foreach (ObjectId id in blockRef.AttributeCollection)
                            {
                                AttributeReference attRef = id.GetObject(OpenMode.ForRead) as AttributeReference;
                                // These are substring tests, so any tag containing one of the
                                // words becomes a placement entry. Each entry carries the frame's
                                // result code, the tag as role name and the attribute text.
                                if (attRef.Tag.Contains("签名") || attRef.Tag.Contains("会签") || attRef.Tag.Contains("条码") || attRef.Tag.Contains("二维码") || attRef.Tag.Contains("章"))
                                {
                                    SignLocalizationInfo signLoca = new SignLocalizationInfo();
                                    signLoca.ResultCode = resultCode;
                                    signLoca.RoleName = attRef.Tag;
                                    signLoca.RoleDef = attRef.TextString;
                                    // For left/baseline text the entity places itself by Position
                                    // and does not use AlignmentPoint. For every other
                                    // justification, AlignmentPoint is the anchor.
                                    if (attRef.HorizontalMode == TextHorizontalMode.TextLeft && attRef.VerticalMode == TextVerticalMode.TextBase)
                                    {
                                        signLoca.oriPt = attRef.Position;
                                    }
                                    else
                                    {
                                        signLoca.oriPt = attRef.AlignmentPoint;
                                    }
                                    m_FrameLocalizationInfos.Add(signLoca);
                                }
                            }
                            m_FrameScale = blockRef.ScaleFactors.X;
                            m_FrameAngle = blockRef.Rotation;

                            //获取当前处理图框的尺寸
                            string[] arrsFrameName = blockRef.Name.Split('_');
                            // The block name is split on underscores into group, type and size at
                            // indexes 0, 1 and 2. For example, "G_T_A1" gives group G, type T and
                            // size A1. A name with fewer than two underscores makes index 2 throw,
                            // which ends the run through the catch with false.
                            m_FrameSize = arrsFrameName[2];

                            //获取当前处理图框的图框配置
                            BorderConfigManager configMag = new BorderConfigManager(arrsFrameName[0]);
                            configMag.Run();
                            m_CurBorderConfig = configMag.GetBorderConfig(arrsFrameName[1],arrsFrameName[2]);

                            //进入具体的打印预处理操作中
                            PlotPretreatment(_Document.Database, hd);

                            //收集打印信息
                            if (m_IsCalculationPDFSignPosition)
                            {
                                // The frame's position entry is tagged with the three name parts,
                                // so the JSON built in the third pass identifies the frame's
                                // config.
                                m_PDFSignPositionInfo[hd].FrameGroup = arrsFrameName[0];
                                m_PDFSignPositionInfo[hd].FrameType = arrsFrameName[1];
                                m_PDFSignPositionInfo[hd].FrameSize = arrsFrameName[2];
                            }
                        }
                        tran.Commit();
                    }
                }

                //进入事务处理
                using (_Document.LockDocument())
                {
                    // The comparison ignores case, matching Windows file names. The set is created
                    // once per pass, so clashes are detected across all frames and file types.
                    HashSet<string> usedPaths = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                    using (Transaction tran = _Document.Database.TransactionManager.StartTransaction())
                    {
                        foreach (Handle hd in frameHandles)
                        {
                            string code = string.Empty;
                            string size = string.Empty;
                            string path1 = string.Empty;
                            string path2 = string.Empty;
                            string path3 = string.Empty;
                            string path4 = string.Empty;
                            string code2 = string.Empty;
                            string code3 = string.Empty;
                            // One DTO per frame collects the code, name, sheet count, attribute
                            // JSON and PDF positions. It is added to m_SpiltResDTOs only after
                            // every file type has been tried.
                            ResultDrawingDTO resultDrawingDTO = new ResultDrawingDTO();
                      
                            // Serialized from the snapshot taken in the second pass rather than
                            // read again, so it shows the attributes as they were then.
                            string _attValue= DTOInfoMethod.GetJsonString(m_FrameAllAttInfo[hd]);
                            resultDrawingDTO.FrameAllAttInfo = _attValue;

                            m_FrameExtentPts.Clear();

                            BlockReference frameBlockRef = tran.GetObject(_Document.Database.GetObjectId(false, hd, 0), OpenMode.ForRead) as BlockReference;
                            //收集并获取图框范围的点的集合
                            m_FrameExtentPts = GetFrameExtPts(frameBlockRef);


                            //收集图框的缩放比例、旋转角度
                            m_FrameScale = frameBlockRef.ScaleFactors.X;
                            m_FrameAngle = frameBlockRef.Rotation;

                            //获取当前处理图框的尺寸
                            string[] arrsFrameName = frameBlockRef.Name.Split('_');
                            m_FrameSize = arrsFrameName[2];

                            size = m_FrameSize;
                            resultDrawingDTO.ToA1 = CADBase.GetA1Count(m_FrameSize);

                            // This code is built by FunctionLogic from ResultCodeParts, apart from
                            // the resultCode joined in the second pass. If it is empty, QR
                            // matching and uploading are both skipped for this frame.
                            resultDrawingDTO.Code = FunctionLogic.GetDrawingAttValueByConfig(frameBlockRef, GlobalData.ResultCodeParts);
                            code = resultDrawingDTO.Code;

                            if (m_IsQRCode)
                            {
                                if (m_QRCodeInfos != null)
                                {
                                    foreach (QRCodeInfo qrCode in m_QRCodeInfos)
                                    {
                                        // The first QR entry whose code contains the drawing code
                                        // supplies the ID, and later matches are ignored. An empty
                                        // drawing code matches no entry.
                                        if (!string.IsNullOrEmpty(resultDrawingDTO.Code) && qrCode.Code.Contains(resultDrawingDTO.Code))
                                        {
                                            resultDrawingDTO.ID = qrCode.ChildResultId;
                                            break;
                                        }
                                    }
                                }                     
                            }

                            resultDrawingDTO.Name = FunctionLogic.GetDrawingAttValueByConfig(frameBlockRef, GlobalData.ResultNameParts);
                            code2 = resultDrawingDTO.Name;

                            //执行打印操作
                            foreach (string _PlotType in GlobalData.PlotFileTypes)
                            {
                                // Reset before the switch, so any type name the switch does not
                                // list falls back to PDF. "Device" sets its own type but gets no
                                // extension below and is added to none of the path lists.
                                m_PoltType = PlotType.eToPdf;
                                //转换文件类型，确定打印格式
                                switch (_PlotType)
                                {
                                    case "PDF": m_PoltType = PlotType.eToPdf;
                                        break;
                                    case "PLT": m_PoltType = PlotType.eToPlt;
                                        break;
                                    case "DWF": m_PoltType = PlotType.eToDwf;
                                        break;
                                    case "TIF": m_PoltType = PlotType.eToTif;
                                        break;
                                    case "Device": m_PoltType = PlotType.eToDevice;
                                        break;
                                }

                                // Built after m_PoltType is set, so each file type gets its own
                                // settings object.
                                PlotSettings pSettings = PlotDWGPlotSeting(_Document.Database);
                                // The default name is the configured name part, an underscore and
                                // the frame size. For example, part "P01" with size "A1" gives
                                // P01_A1.
                                string filePath = path + FunctionLogic.GetDrawingAttValueByConfig(frameBlockRef, GlobalData.PDFNamePart) + "_" + m_FrameSize;
                                //获取当前打印DWG载体CAD的真实路径，考虑从3dmax传给过来的可能性。
                                ResultDrawingDTO _ResDto= CacheTool.ResultGetByFilePath(_Document.Name);
                                if (_ResDto != null)
                                {
                                    //2中 父对象为空： 为原始CAD图纸， 父对象部位为空则为不同来源的成果集
                                    if (string.IsNullOrEmpty(_ResDto.ParentID))
                                    {
                                        filePath = path + FunctionLogic.GetDrawingAttValueByConfig(frameBlockRef, GlobalData.PDFNamePart) + "_" + m_FrameSize + "(" + _ResDto.Code + ")";
                                    }
                                    else
                                    {
                                        filePath = path + _ResDto.Code + "_" + m_FrameSize;
                                    }
                                }

                                if (m_PoltType == PlotType.eToPdf) filePath += ".pdf";
                                if (m_PoltType == PlotType.eToPlt) filePath += ".plt";
                                if (m_PoltType == PlotType.eToDwf) filePath += ".dwf";
                                if (m_PoltType == PlotType.eToTif) filePath += ".tif";
                                // A second frame of the same size gets its handle added to the
                                // name so each frame keeps its own file.
                                if (_ResDto != null && !string.IsNullOrEmpty(_ResDto.ParentID) && !usedPaths.Add(filePath))
                                    filePath = path + _ResDto.Code + "_" + m_FrameSize + "_" + hd.ToString() + Path.GetExtension(filePath);
                                // code3 holds the final path, and the PDF upload below reads it.
                                code3 = filePath;
                                // Only a Normal status leads to recording and uploading. Any other
                                // status skips this file type for this frame without an exception.
                                if (PlotDWG(filePath, pSettings) == PreviewEndPlotStatus.Normal)
                                {
                                    //收集打印生成的所有路径
                                    if (m_PoltType == PlotType.eToPdf)
                                    {
                                        m_PlotPDFPaths.Add(filePath);
                                        if (m_IsCalculationPDFSignPosition)
                                        {
                                            // The paper size of the settings used for this PDF is
                                            // added to the frame's position entry before
                                            // serializing. An empty JSON string throws and ends
                                            // the whole run through the catch.
                                            PDFSignPositionDTO _PDFSignPositionDTO = m_PDFSignPositionInfo[hd];
                                            _PDFSignPositionDTO.PaperWidth = pSettings.PlotPaperSize.X;
                                            _PDFSignPositionDTO.PaperHeight = pSettings.PlotPaperSize.Y;
                                            string positionInfo = DTOInfoMethod.GetJsonString(_PDFSignPositionDTO);
                                            if (string.IsNullOrEmpty(positionInfo))
                                            {
                                                throw new Exception("收集位置信息失败！");
                                            }
                                            resultDrawingDTO.PDFSignPositionInfo = positionInfo;
                                        }
                                        
                                    }
                                    if (m_PoltType == PlotType.eToPlt)
                                    {
                                        m_PlotPLTPaths.Add(filePath);
                                    }
                                    if (m_PoltType == PlotType.eToDwf)
                                    {
                                        m_PlotDWFPaths.Add(filePath);
                                    }
                                    if (m_PoltType == PlotType.eToTif)
                                    {
                                        m_PlotTIFPaths.Add(filePath);
                                    }

                                    // Uploading needs a current user DTO, but the output paths
                                    // above are recorded either way.
                                    if (GlobalData.CurUserDTO != null)
                                    {
                                        // continue moves on to the next file type, skipping the
                                        // upload for this one only. The result DTO is still added
                                        // after the loop.
                                        if (string.IsNullOrEmpty(code) || string.IsNullOrEmpty(code2))
                                        {
                                            continue;
                                        }
                                        //调用Client上传打印文件
                                        PlotInfoDTO _PlotInfoDTO = new PlotInfoDTO();
                                        // The project code is looked up from the drawing's file
                                        // name, not from the frame attributes.
                                        _PlotInfoDTO.ProjectCode = CacheTool.GetPrjCode(_Document.Name);
                                        _PlotInfoDTO.Code = code;
                                        _PlotInfoDTO.Name = code2;
                                        _PlotInfoDTO.Size = size;
                                        _PlotInfoDTO.PlotType = "成品图";
                                        _PlotInfoDTO.Source = "成品区";
                                        _PlotInfoDTO.Remarks = remarks;
                                        if (m_PoltType == PlotType.eToPdf)
                                        {
                                            path1 = DTOInfoMethod.UploadFileToFileStore(code3);
                                            _PlotInfoDTO.FileID = path1;
                                            _PlotInfoDTO.PlotFlieType = "PDF";
                                        }
                                        if (m_PoltType == PlotType.eToPlt)
                                        {
                                            path2 = DTOInfoMethod.UploadFileToFileStore(filePath);
                                            _PlotInfoDTO.FileID = path2;
                                            _PlotInfoDTO.PlotFlieType = "PLT";
                                        }
                                        if (m_PoltType == PlotType.eToDwf)
                                        {
                                            path3 = DTOInfoMethod.UploadFileToFileStore(filePath);
                                            _PlotInfoDTO.FileID = path3;
                                            _PlotInfoDTO.PlotFlieType = "DWF";
                                        }
                                        if (m_PoltType == PlotType.eToTif)
                                        {
                                            path4 = DTOInfoMethod.UploadFileToFileStore(filePath);
                                            _PlotInfoDTO.FileID = path4;
                                            _PlotInfoDTO.PlotFlieType = "TIF";
                                        }
                                        // Sends one plot record per successfully plotted file type
                                        // per frame.
                                        ServerProjectData.AddPlotInfo(_PlotInfoDTO);
                                    }
                                }
                            }
                            // Added even when every plot for this frame failed, so each frame
                            // reached in this pass adds one DTO.
                            m_SpiltResDTOs.Add(resultDrawingDTO);
                        }
                        tran.Commit();
                    }
                }

                // The finally block still runs before this value is returned, so temporary texts
                // are erased on success as well.
                return true;
            }
            catch (Exception ex)
            {
                // Any failure shows the message and returns false. Transactions committed earlier
                // are not rolled back, so files already plotted remain; the texts added are
                // still erased below.
                Application.ShowAlertDialog("DrawingPlotProcess异常：" + ex.Message);
                return false;
            }
            finally
            {
                //进入事务，删除插入的打印信息（若进行了删除）
                if (m_IsDel && _Document != null && m_PlotAddObjIds != null)
                {
                    using (_Document.LockDocument())
                    {
                        using (Transaction tran = _Document.Database.TransactionManager.StartTransaction())
                        {
                            foreach (ObjectId id in m_PlotAddObjIds)
                            {
                                // ForWrite is required for Erase.
                                Entity ent = tran.GetObject(id, OpenMode.ForWrite) as Entity;
                                ent.Erase();
                            }
                            tran.Commit();
                        }
                    }
                    // Clearing after the erase keeps the same ids from being erased again if the
                    // list is used before the next run replaces it.
                    m_PlotAddObjIds.Clear();
                }
            }
        }
        #endregion
    }
}
