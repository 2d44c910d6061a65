/*
 * Plots every title-block frame found in the active drawing's layouts to the configured output
 * file types. Before plotting it writes sign-off text into the frames, and it removes that text
 * afterwards when configured. The constructor reads feature switches and the active plot
 * configuration from global settings, and the setters supply per-run sign and QR data that the
 * processing method reads later. For each layout, DrawingPlotProcessAllLayout runs three locked
 * passes: it adds role and user-name texts beside matching block attributes, then gathers each
 * frame's attributes, geometry and border configuration and calls PlotPretreatment, then plots
 * each frame per file type, records and uploads the written files and builds one result record per
 * frame. Per-frame fields such as scale, angle and size are shared between these passes and are
 * overwritten for every frame, so they only hold the values of the frame being handled at that
 * moment.
 */
using System;
using System.Collections.Generic;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.PlottingServices;
using ZwSoft.ZwCAD.Colors;
using AppShell = ZwSoft.ZwCAD.ApplicationServices.Application;
using Document = ZwSoft.ZwCAD.ApplicationServices.Document;
using DocumentLock = ZwSoft.ZwCAD.ApplicationServices.DocumentLock;
using ZTransaction = ZwSoft.ZwCAD.DatabaseServices.Transaction;
using MelleRia.Cad.Common;
using MelleRia.Common.Base.DTO;
using System.Linq;
using System.IO;
using MelleRia.Cad.ResourceDialog;
using MelleRia.Cad.DataInteraction;
using MelleRia.Common.Base.Tools;

namespace MelleRia.Cad.PlugIn
{
    public partial class DrawingPlot
    {
        /// <summary>
        /// Plot target for the file type being written; reassigned for every file type of every
        /// frame in the third pass.
        /// </summary>
        private PlotType m_PoltType;
        /// <summary>
        /// Feature switch read from GlobalData in the constructor; SetBarcode can also force it on.
        /// </summary>
        private bool m_IsBarcode;
        private string m_BarcodeContent;
        private bool m_IsSignAtt;
        /// <summary>
        /// Role-to-user-name pairs; when set and m_IsSignAtt is on, each pair writes its user name
        /// beside matching frame attributes.
        /// </summary>
        private List<SignAttInfo> m_SignAttInfos;
        private bool m_IsSign;
        /// <summary>
        /// Sign records; a record's RoleDes is written only where an attribute tag equals its
        /// RoleName followed by "签名角色".
        /// </summary>
        private List<SignInfo> m_Signinfos;
        private bool m_IsCoSign;
        private List<CoSignInfo> m_CoSignInfos;
        private bool m_IsStamp;
        private List<StampInfo> m_StampInfos;
        private bool m_IsQRCode;
        private QRCodeInfo m_QRCodeInfo;
        /// <summary>
        /// QR records searched by result code to give each frame's result ID in the third pass.
        /// </summary>
        private List<QRCodeInfo> m_QRCodeInfos;
        private int m_PageMarginsX = 15;
        private int m_PageMarginsY = 15;
        //是否计算PDF的签章位置
        private bool m_IsCalculationPDFSignPosition;
        //是否删除自动添加的对象
        private bool m_IsDel;
        /// <summary>
        /// ObjectIds of every text added during a call; created fresh per call and erased in the
        /// finally block when m_IsDel is on.
        /// </summary>
        private List<ObjectId> m_PlotAddObjIds;
        /// <summary>
        /// Paths of successfully plotted files, one list per type; created once in the constructor
        /// and not cleared by the processing method, so they accumulate over repeated calls on the
        /// same instance.
        /// </summary>
        private List<String> m_PlotPDFPaths;
        private List<String> m_PlotPLTPaths;
        private List<String> m_PlotDWFPaths;
        private List<String> m_PlotTIFPaths;
        /// <summary>
        /// Attribute tag/value pairs of each processed frame, keyed by the frame's handle; filled
        /// in the second pass and serialized into the result record in the third. Entries are added
        /// with Add, so processing the same frame handle twice on one instance throws.
        /// </summary>
        private Dictionary<Handle, Dictionary<string, string>> m_FrameAllAttInfo = new Dictionary<Handle, Dictionary<string, string>>();
        /// <summary>
        /// Ids of the mark layer and the two text styles, obtained again for every layout in the
        /// second pass.
        /// </summary>
        private ObjectId m_GWLyerID = ObjectId.Null;
        private ObjectId m_BarcodeTxtStyleID = ObjectId.Null;
        private ObjectId m_SignTxtStyleID = ObjectId.Null;
        /// <summary>
        /// Name of the mark layer passed to CADBase.AddLayer.
        /// </summary>
        private const string m_GWLyer = "GW_MARK";

        /// <summary>
        /// State of the frame currently being processed: absolute X scale, rotation, lower-left
        /// point of its extents and the size part of its block name.
        /// </summary>
        private double m_FrameScale;
        private double m_FrameAngle;
        private Point3d m_FrameBTPt;
        private string m_FrameSize;
        //图框四角点
        private List<Point3d> m_FrameExtentPts;
        //界图坐标\内容信息
        private List<SignLocalizationInfo> m_FrameLocalizationInfos;
        //方案组、图框类型
        private BorderConfig m_CurBorderConfig;
        /// <summary>
        /// 当前坐标系角度
        /// </summary>
        private double m_CurCoordinateSystemAngle;
        /// <summary>
        /// Plot configuration whose active flag is "是"; when several are active the last one in the
        /// list wins, and it stays null when none is.
        /// </summary>
        private MelleRia.Cad.Common.PlotConfig m_ActivePlotConfig = null;
        //图框关键信息
        private Dictionary<Handle, PDFSignPositionDTO> m_PDFSignPositionInfo = new Dictionary<Handle, PDFSignPositionDTO>();

        /// <summary>
        /// One result record per processed frame, appended in the third pass and accumulated over
        /// calls.
        /// </summary>
        private List<ResultDrawingDTO> m_SpiltResDTOs = null;
        public DrawingPlot()
        {
            // Each switch is true only when the global setting equals exactly "是"; any other value
            // leaves the feature off.
            m_IsBarcode = GlobalData.IsBarcode == "是" ? true : false;
            m_IsQRCode = GlobalData.IsQRcode == "是" ? true : false;
            m_IsSignAtt = GlobalData.IsSignAtt == "是" ? true : false;
            m_IsSign = GlobalData.IsSign == "是" ? true : false;
            m_IsCoSign = GlobalData.IsCountersign == "是" ? true : false;
            m_IsStamp = GlobalData.IsStamp == "是" ? true : false;
            m_IsCalculationPDFSignPosition = GlobalData.IsCalculationPDFSignPosition == "是" ? true : false;
            m_IsDel = GlobalData.IsDeleteSignObject == "是" ? true : false;
            m_PlotPDFPaths = new List<string>();
            m_PlotPLTPaths = new List<string>();
            m_PlotDWFPaths = new List<string>();
            m_PlotTIFPaths = new List<string>();
            // The scale starts at 1 until a frame's own X scale is read.
            m_FrameScale = 1;
            m_FrameExtentPts = new List<Point3d>();
            m_FrameLocalizationInfos = new List<SignLocalizationInfo>();
            List<MelleRia.Cad.Common.PlotConfig> plotConfigs = Configs.GetPlotConfig();
            foreach (var item in plotConfigs)
            {
                if (item.active == "是")
                {
                    m_ActivePlotConfig = item;
                }
            }
            m_SpiltResDTOs = new List<ResultDrawingDTO>();
        }

        /// <summary>
        /// 设置条码内容
        /// </summary>
        public void SetBarcode(string barcode)
        {
            // Setting a barcode turns the barcode switch on, whatever the global setting said.
            this.m_IsBarcode = true;
            this.m_BarcodeContent = barcode;
        }

        public void SetSignAttInfo(List<SignAttInfo> signAttInfos)
        {
            // Only the list reference is stored; a null list makes the processing method skip the
            // sign-attribute step even when the switch is on.
            this.m_SignAttInfos = signAttInfos;
        }

        public void SetSignInfo(List<SignInfo> signinfos)
        {
            // A null list makes the processing method skip the role-description step.
            this.m_Signinfos = signinfos;
        }

        public void SetCoSignInfo(List<CoSignInfo> coSignInfos)
        {
            this.m_CoSignInfos = coSignInfos;
        }

        public void SetStampInfo(List<StampInfo> stampInfos)
        {
            this.m_StampInfos = stampInfos;
        }

        public void SetQRCodeInfo(QRCodeInfo qrCodeInfo)
        {
            this.m_QRCodeInfo = qrCodeInfo;
        }

        public void SetQRCodeInfo(List<QRCodeInfo> qrCodeInfos)
        {
            // This list overload is the one the processing method searches when m_IsQRCode is on.
            this.m_QRCodeInfos = qrCodeInfos;
        }

        /// <summary>
        /// 打印布局中的图框
        /// </summary>
        public bool DrawingPlotProcessAllLayout(string remarks)
        {
            // Declared outside the try so that the finally block can skip cleanup when no active
            // document was obtained.
            Document DocActve = null;
            try
            {
                // Checked first so that a run without file types fails before any layout is
                // switched or any text is added; the catch shows the message and the method
                // returns false.
                if (GlobalData.PlotFileTypes.Count == 0)
                {
                    throw new Exception("未配置打印文件类型");
                }

                DocActve = AppShell.DocumentManager.MdiActiveDocument;
                // Output files go beside the drawing: the directory of the document path with a
                // trailing backslash, to which each file name is appended.
                string outDir = Path.GetDirectoryName(DocActve.Name) + "\\";
                // 获取所有布局名称及布局的图框
                Dictionary<string, List<Handle>> layouFrameHandles = GetAllLayoutFrameHandles(DocActve);
                // The list of added object ids is created once per call and kept across layouts, so
                // the objects added in every layout processed are erased at the end.
                m_PlotAddObjIds = new List<ObjectId>();
                // Each entry pairs a layout name with the handles of its frames; layouts are
                // handled one at a time through the three locked passes below.
                foreach (var item in layouFrameHandles)
                {
                    // 切换布局界面
                    LayoutManager layoutMgr = LayoutManager.Current;
                    // CTAB is changed only when the current layout name differs, and under a
                    // document lock, since setting the system variable changes the document.
                    if (layoutMgr.CurrentLayout.CompareTo(item.Key) != 0)
                    {
                        using (DocumentLock docLck = DocActve.LockDocument())
                        {
                            AppShell.SetSystemVariable("CTAB", item.Key);
                        }
                    }
                    //添加签章
                    List<Handle> layoutHandles = item.Value;
                    // First pass: writes the sign texts for every frame and commits them before
                    // the later passes read the frames and plot, so the texts are in the drawing
                    // when plotting starts.
                    using (DocumentLock docLck = DocActve.LockDocument())
                    {
                        using (ZTransaction acTrans = DocActve.Database.TransactionManager.StartTransaction())
                        {
                            //遍历布局中的图框
                            foreach (var layouHandle in layoutHandles)
                            {
                                // The handle is resolved without creating a new id; the frame is
                                // only opened for read, because only its attributes are read and
                                // the new texts are separate entities.
                                BlockReference acBlkRef = acTrans.GetObject(DocActve.Database.GetObjectId(false, layouHandle, 0), OpenMode.ForRead) as BlockReference;
                                //添加签名角色
                                if (m_IsSignAtt && m_SignAttInfos != null)
                                {
                                    List<DBText> newTextAtts = new List<DBText>();
                                    foreach (SignAttInfo item1 in m_SignAttInfos)
                                    {
                                        foreach (ObjectId id in acBlkRef.AttributeCollection)
                                        {
                                            AttributeReference attext = id.GetObject(OpenMode.ForRead) as AttributeReference;
                                            // An attribute matches when the role name contains its
                                            // tag and the two lengths differ by at most one
                                            // character. For example, tag "设计" matches role "设计人"
                                            // (difference 1) but tag "设" does not (difference 2).
                                            // One role can match several attributes, and each gets
                                            // its own text.
                                            if (!item1.RoleName.Contains(attext.Tag) || Math.Abs(attext.Tag.Length - item1.RoleName.Length) > 1)
                                            {
                                                continue;
                                            }
                                            // The new text copies the attribute's justification,
                                            // points, height, width factor, style, layer and
                                            // rotation, so the written name sits exactly where the
                                            // attribute text sits.
                                            DBText newTextAtt = new DBText();
                                            newTextAtt.HorizontalMode = attext.HorizontalMode;
                                            newTextAtt.VerticalMode = attext.VerticalMode;
                                            newTextAtt.AlignmentPoint = attext.AlignmentPoint;
                                            newTextAtt.Position = attext.Position;
                                            newTextAtt.TextString = item1.UserName;
                                            newTextAtt.Height = attext.Height;
                                            newTextAtt.WidthFactor = attext.WidthFactor;
                                            newTextAtt.TextStyleId = attext.TextStyleId;
                                            newTextAtt.Layer = attext.Layer;
                                            newTextAtt.Rotation = attext.Rotation;
                                            newTextAtts.Add(newTextAtt);
                                        }
                                    }
                                    // 添加到图形
                                    foreach (var textAtt in newTextAtts)
                                    {
                                        // Texts are added only after all roles are scanned; each
                                        // new id is recorded so that the finally block can erase
                                        // it when m_IsDel is on.
                                        CADBase.AddToCurrentSpace(textAtt);
                                        m_PlotAddObjIds.Add(textAtt.ObjectId);
                                    }
                                }
                                //添加签名角色
                                if (m_IsSign && m_Signinfos != null)
                                {
                                    List<DBText> newTextAtts = new List<DBText>();
                                    foreach (SignInfo item1 in m_Signinfos)
                                    {
                                        foreach (ObjectId id in acBlkRef.AttributeCollection)
                                        {
                                            AttributeReference attext = id.GetObject(OpenMode.ForRead) as AttributeReference;
                                            // This match is exact, unlike the step above: the tag
                                            // must equal the role name followed by "签名角色", and the
                                            // text written is the role description rather than a
                                            // user name.
                                            if (attext.Tag != (item1.RoleName + "签名角色"))
                                            {
                                                continue;
                                            }
                                            DBText newTextAtt = new DBText();
                                            newTextAtt.HorizontalMode = attext.HorizontalMode;
                                            newTextAtt.VerticalMode = attext.VerticalMode;
                                            newTextAtt.AlignmentPoint = attext.AlignmentPoint;
                                            newTextAtt.Position = attext.Position;
                                            newTextAtt.TextString = item1.RoleDes;
                                            newTextAtt.Height = attext.Height;
                                            newTextAtt.WidthFactor = attext.WidthFactor;
                                            newTextAtt.TextStyleId = attext.TextStyleId;
                                            newTextAtt.Layer = attext.Layer;
                                            newTextAtt.Rotation = attext.Rotation;
                                            newTextAtts.Add(newTextAtt);
                                        }
                                    }
                                    // 添加到图形
                                    foreach (var textAtt in newTextAtts)
                                    {
                                        CADBase.AddToCurrentSpace(textAtt);
                                        m_PlotAddObjIds.Add(textAtt.ObjectId);
                                    }
                                }


                            }
                            // Committing here makes the added texts part of the drawing before the
                            // next lock and transaction begin.
                            acTrans.Commit();
                        }
                    }

                    //添加标记图层
                    using (DocumentLock docLck = DocActve.LockDocument())
                    {
                        //添加标记图层
                        m_GWLyerID = CADBase.AddLayer(DocActve.Database, m_GWLyer, "");

                        //文字样式
                        m_BarcodeTxtStyleID = CADBase.AddTextStyle(DocActve.Database, "GW_Barcode", "C39HrP36DlTt.ttf", string.Empty);
                        // The mark layer and both text styles are requested for every layout,
                        // before any of its frames is read, and their ids are kept in fields.
                        m_SignTxtStyleID = CADBase.AddTextStyle(DocActve.Database, "GW_HT", "黑体.ttf", string.Empty);

                        //当前坐标系角度
                        Vector3d v1 = Vector3d.XAxis;
                        // Angle between the world X axis and that axis expressed in the current
                        // UCS. GetAngleTo is unsigned, so the value lies between 0 and π; a UCS
                        // turned by +90° or by −90° both give π/2.
                        Vector3d v2 = CppImport.TranslateCoordinates(Vector3d.XAxis, CppImport.CoordinateSystem.WCS, CppImport.CoordinateSystem.UCS);
                        m_CurCoordinateSystemAngle = v1.GetAngleTo(v2);
                        using (ZTransaction acTrans = DocActve.Database.TransactionManager.StartTransaction())
                        {
                            //遍历布局中的图框
                            foreach (var layouHandle in layoutHandles)
                            {
                                // Localization entries belong to one frame, so the list is emptied
                                // before each frame's signature attributes are collected.
                                this.m_FrameLocalizationInfos.Clear();
                                BlockReference acBlkRef = acTrans.GetObject(DocActve.Database.GetObjectId(false, layouHandle,0), OpenMode.ForRead) as BlockReference;
                                string resultDrawingCode = FunctionLogic.GetDrawingAttValueByConfig(acBlkRef, GlobalData.ResultCodeParts);
                                Dictionary<string, string> frameAttInfo = new Dictionary<string, string>();
                                foreach (ObjectId id in acBlkRef.AttributeCollection)
                                {
                                    AttributeReference attext = id.GetObject(OpenMode.ForRead) as AttributeReference;
                                    // Non-attribute entries are skipped; when tags repeat, the
                                    // first value read is kept and later duplicates are ignored.
                                    if (attext == null)
                                    {
                                        continue;
                                    }

                                    if (!frameAttInfo.ContainsKey(attext.Tag))
                                    {
                                        frameAttInfo.Add(attext.Tag, attext.TextString);
                                    }
                                        
                                } 
                                m_FrameAllAttInfo.Add(layouHandle, frameAttInfo);
                                try
                                {
                                    // GeometricExtents can throw for some references, and the
                                    // best-fit extents are used in that case; only the minimum
                                    // point is kept as the frame's base point.
                                    m_FrameBTPt = acBlkRef.GeometricExtents.MinPoint;
                                }
                                catch
                                {
                                    m_FrameBTPt = acBlkRef.GeometryExtentsBestFit().MinPoint;
                                }
                                
                                // The absolute value keeps a mirrored frame, whose X scale is
                                // negative, at a positive scale; an X scale of −2 gives 2.
                                m_FrameScale = Math.Abs(acBlkRef.ScaleFactors.X);
                                //添加签名属性
                                foreach (ObjectId id in acBlkRef.AttributeCollection)
                                {
                                    AttributeReference attext = id.GetObject(OpenMode.ForRead) as AttributeReference;
                                    // Tags containing any of these five markers become
                                    // localization entries; a value of "不可用" marks the slot as
                                    // excluded, and no entry is made for it.
                                    if (attext.Tag.Contains("签名")|| attext.Tag.Contains("会签") || attext.Tag.Contains("条码") || attext.Tag.Contains("二维码") || attext.Tag.Contains("章"))
                                    {
                                        if (attext.TextString == "不可用")
                                        {
                                            continue;
                                        }
                                        SignLocalizationInfo localizationInfo = new SignLocalizationInfo();
                                        localizationInfo.ResultCode = resultDrawingCode;
                                        localizationInfo.RoleName = attext.Tag;
                                        localizationInfo.RoleDef = attext.TextString;
                                        // For left/base justified text the alignment point is not
                                        // used by the text, so its insertion position is taken;
                                        // every other justification uses the alignment point.
                                        if (attext.HorizontalMode == TextHorizontalMode.TextLeft && attext.VerticalMode == TextVerticalMode.TextBase)
                                        {
                                            localizationInfo.oriPt = attext.Position;
                                        }
                                        else
                                        {
                                            localizationInfo.oriPt = attext.AlignmentPoint;
                                        }

                                        m_FrameLocalizationInfos.Add(localizationInfo);
                                    }
                                }

                                //计算图框缩放比
                                m_FrameScale = Math.Abs(acBlkRef.ScaleFactors.X);
                                //计算图框角度
                                m_FrameAngle = acBlkRef.Rotation;
                                //方案组、图框类型
                                string[] strTemps = acBlkRef.Name.Split('_');
                                m_FrameSize = strTemps[2];
                                // The border configuration for the group is loaded with Run before
                                // the type and size lookup.
                                BorderConfigManager borderConfigManager = new BorderConfigManager(strTemps[0]);
                                borderConfigManager.Run();
                                m_CurBorderConfig = borderConfigManager.GetBorderConfig(strTemps[1], strTemps[2]);

                                // Called only after all the frame fields above hold this frame's
                                // values, inside the same transaction.
                                PlotPretreatment(DocActve.Database, layouHandle);

                                if (m_IsCalculationPDFSignPosition)
                                {
                                    // The dictionary indexer throws when no entry exists for this
                                    // handle; nothing in this method adds one, so an entry must
                                    // exist by this point.
                                    m_PDFSignPositionInfo[layouHandle].FrameGroup = strTemps[0];
                                    m_PDFSignPositionInfo[layouHandle].FrameType = strTemps[1];
                                    m_PDFSignPositionInfo[layouHandle].FrameSize = strTemps[2];
                                }
                            }
                            acTrans.Commit();
                        }
                    }

                    //Code是在生成PDF的时候获取的，由于前面的PDF生成动作涉及锁，不能写在        App.AcadDocument.LockDocument();中
                    using (DocumentLock docLck = DocActve.LockDocument())
                    {
                        // Third pass: each frame of the layout is plotted once per configured file
                        // type.
                        using (ZTransaction acTrans = DocActve.Database.TransactionManager.StartTransaction())
                        {
                            foreach (var layouHandle in layoutHandles)
                            {
                                string resourceSavePath = string.Empty;
                                string resourceCode = string.Empty;
                                string fileID = string.Empty;
                                string plotFilePath = string.Empty;
                                string downloadAddr = string.Empty;
                                string plotFilePltID = string.Empty;
                                string plotFileDwfID = string.Empty;
                                string plotFileTifID = string.Empty;
                                ResultDrawingDTO spiltResDTO = new ResultDrawingDTO();
                                // Reads the attribute map that the second pass stored for this
                                // handle.
                                spiltResDTO.FrameAllAttInfo = DTOInfoMethod.GetJsonString(m_FrameAllAttInfo[layouHandle]);
                                m_FrameExtentPts.Clear();
                                BlockReference acBlkRef = acTrans.GetObject(DocActve.Database.GetObjectId(false, layouHandle, 0), OpenMode.ForRead) as BlockReference;
                                //图框四角点
                                m_FrameExtentPts = GetFrameExtPts(acBlkRef);
                                //计算图框缩放比
                                m_FrameScale = Math.Abs(acBlkRef.ScaleFactors.X);
                                //计算图框角度
                                m_FrameAngle = acBlkRef.Rotation;
                                //方案组、图框类型
                                string[] strTemps = acBlkRef.Name.Split('_');
                                m_FrameSize = strTemps[2];
                                resourceSavePath = m_FrameSize;
                                spiltResDTO.ToA1 = CADBase.GetA1Count(m_FrameSize); 

                                //成果编码：FrameSize 图纸类型编码-成果编码-设计阶段
                                resourceCode = FunctionLogic.GetDrawingAttValueByConfig(acBlkRef, GlobalData.ResultCodeParts);
                                spiltResDTO.Code = resourceCode;
                                // Without QR data, or with no matching record, the result record's
                                // ID stays unset.
                                if (m_IsQRCode && m_QRCodeInfos != null)
                                {
                                    foreach (var qrCodeInfo in m_QRCodeInfos)
                                    {
                                        // The first QR record whose code contains this frame's
                                        // result code supplies the result id; an empty result code
                                        // matches no record.
                                        if (!string.IsNullOrEmpty(spiltResDTO.Code) && qrCodeInfo.Code.Contains(spiltResDTO.Code))
                                        {
                                            spiltResDTO.ID = qrCodeInfo.ChildResultId;
                                            break;
                                        }
                                    }
                                }

                                //成果名称：单元代号-图纸名称
                                string resourceName = FunctionLogic.GetDrawingAttValueByConfig(acBlkRef, GlobalData.ResultNameParts);
                                spiltResDTO.Name = resourceName;

                                // Each configured type plots this frame once. The result record is
                                // shared across the types, so its sign-position JSON comes only
                                // from the PDF pass.
                                foreach (var fileType in GlobalData.PlotFileTypes)
                                {
                                    // Reset to PDF first, so an unknown type string plots as PDF.
                                    // "Device" gets no file extension below, and its output is
                                    // added to none of the path lists.
                                    m_PoltType = PlotType.eToPdf;
                                    switch (fileType)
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
                                    
                                    //创建打印设置
                                    PlotSettings ptSetting = PlotDWGPlotSeting(DocActve.Database);
                                    // With a name value "X-01" and size "A1" the file is outDir +
                                    // "X-01_A1". A cached result with code "R9" and no parent ID
                                    // gives "X-01_A1(R9)", and one with a parent ID gives "R9_A1".
                                    // The extension is appended below.
                                    string plotFile = outDir + FunctionLogic.GetDrawingAttValueByConfig(acBlkRef, GlobalData.PDFNamePart) + "_" + m_FrameSize;
                                    ResultDrawingDTO tempDTO = CacheTool.ResultGetByFilePath(DocActve.Name);
                                    if (tempDTO != null)
                                    {
                                        if (string.IsNullOrEmpty(tempDTO.ParentID))
                                        {
                                            plotFile = outDir + FunctionLogic.GetDrawingAttValueByConfig(acBlkRef, GlobalData.PDFNamePart) + "_" + m_FrameSize + "(" + tempDTO.Code + ")";
                                        }
                                        else
                                        {
                                            plotFile = outDir + tempDTO.Code + "_" + m_FrameSize;
                                        }
                                    }

                                    if (m_PoltType == PlotType.eToPdf)
                                    {
                                        plotFile += ".pdf";
                                    }
                                    if (m_PoltType == PlotType.eToPlt)
                                    {
                                        plotFile += ".plt";
                                    }
                                    if (m_PoltType == PlotType.eToDwf)
                                    {
                                        plotFile += ".dwf";
                                    }
                                    if (m_PoltType == PlotType.eToTif)
                                    {
                                        plotFile += ".tif";
                                    }

                                    plotFilePath = plotFile;

                                    // Paths are recorded and uploaded only when plotting ends with
                                    // Normal status; any other status skips this file type without
                                    // an error.
                                    if (PlotDWG(plotFile, ptSetting) == PreviewEndPlotStatus.Normal)
                                    {
                                        if (m_PoltType == PlotType.eToPdf)
                                        {
                                            m_PlotPDFPaths.Add(plotFile);
                                            if (m_IsCalculationPDFSignPosition)
                                            {
                                                PDFSignPositionDTO pDFSignPositionDTO = m_PDFSignPositionInfo[layouHandle];
                                                // The paper size of the settings used for this plot
                                                // is stored with the frame's sign positions before
                                                // they are serialized into the result record.
                                                pDFSignPositionDTO.PaperWidth = ptSetting.PlotPaperSize.X;
                                                pDFSignPositionDTO.PaperHeight = ptSetting.PlotPaperSize.Y;
                                                string jsonStr = DTOInfoMethod.GetJsonString(pDFSignPositionDTO);
                                                // An empty JSON string counts as failure and aborts
                                                // the whole run through the outer catch.
                                                if (string.IsNullOrEmpty(jsonStr))
                                                {
                                                    throw new Exception("收集位置信息失败！");
                                                }

                                                spiltResDTO.PDFSignPositionInfo = jsonStr;
                                            }
                                        }
                                        if (m_PoltType == PlotType.eToPlt)
                                        {
                                            m_PlotPLTPaths.Add(plotFile);
                                        }
                                        if (m_PoltType == PlotType.eToDwf)
                                        {
                                            m_PlotDWFPaths.Add(plotFile);
                                        }
                                        if (m_PoltType == PlotType.eToTif)
                                        {
                                            m_PlotTIFPaths.Add(plotFile);
                                        }
                                        // Upload and server registration happen only when a user
                                        // record exists. A missing result code or name skips only
                                        // this step for this file type; the path stays recorded.
                                        if (GlobalData.CurUserDTO != null)
                                        {
                                            if (string.IsNullOrEmpty(resourceCode) || string.IsNullOrEmpty(resourceName))
                                            {
                                                continue;
                                            }
                                            PlotInfoDTO plotInfoDTO = new PlotInfoDTO();
                                            plotInfoDTO.ProjectCode = CacheTool.GetPrjCode(DocActve.Name);
                                            plotInfoDTO.Code = resourceCode;
                                            plotInfoDTO.Name = resourceName;
                                            plotInfoDTO.Size = m_FrameSize;
                                            plotInfoDTO.PlotType = "成品图";
                                            plotInfoDTO.Source = "成品区";
                                            plotInfoDTO.Remarks = remarks;
                                            // The upload returns a file id that is sent with the
                                            // plot record, and each type sets its own type label.
                                            if (m_PoltType == PlotType.eToPdf)
                                            {
                                                fileID = DTOInfoMethod.UploadFileToFileStore(plotFilePath);
                                                plotInfoDTO.FileID = fileID;
                                                plotInfoDTO.PlotFlieType = "PDF";
                                            }
                                            if (m_PoltType == PlotType.eToPlt)
                                            {
                                                plotFilePltID = DTOInfoMethod.UploadFileToFileStore(plotFile);
                                                plotInfoDTO.FileID = plotFilePltID;
                                                plotInfoDTO.PlotFlieType = "PLT";
                                            }
                                            if (m_PoltType == PlotType.eToDwf)
                                            {
                                                plotFileDwfID = DTOInfoMethod.UploadFileToFileStore(plotFile);
                                                plotInfoDTO.FileID = plotFileDwfID;
                                                plotInfoDTO.PlotFlieType = "DWF";
                                            }
                                            if (m_PoltType == PlotType.eToTif)
                                            {
                                                plotFileTifID = DTOInfoMethod.UploadFileToFileStore(plotFile);
                                                plotInfoDTO.FileID = plotFileTifID;
                                                plotInfoDTO.PlotFlieType = "TIF";
                                            }
                                              
                                            // One plot record is sent per successfully plotted and
                                            // uploaded file type.
                                            ServerProjectData.AddPlotInfo(plotInfoDTO);
                                        }
                                       
                                    }
                                }
                                // The record is added whether or not any of the file types plotted
                                // successfully.
                                m_SpiltResDTOs.Add(spiltResDTO);
                            }
                            acTrans.Commit();
                        }
                    }





                }


                return true;
            }
            catch (Exception exp)
            {
                // Any failure stops processing of the remaining layouts, is shown to the user and
                // yields false; the marks added for plotting are still erased below.
                AppShell.ShowAlertDialog("DrawingPlotProcess异常：" + exp.Message);
                return false;
            }
            finally
            {
                //删除添加的签章
                if (m_IsDel && m_PlotAddObjIds != null && DocActve != null)
                {
                    // Runs after either return path and needs its own lock and transaction,
                    // because the earlier ones are already closed.
                    using (DocumentLock docLck = DocActve.LockDocument())
                    {
                        using (ZTransaction acTrans = DocActve.Database.TransactionManager.StartTransaction())
                        {
                            foreach (var item in m_PlotAddObjIds)
                            {
                                // Each recorded id is opened for write and erased; the list is
                                // cleared afterwards so that the same ids are not erased again.
                                Entity acblkRef = (Entity)acTrans.GetObject(item, OpenMode.ForWrite);
                                acblkRef.Erase();
                            }
                            acTrans.Commit();
                        }
                    }
                    m_PlotAddObjIds.Clear();
                }
            }
        }
    }
}
