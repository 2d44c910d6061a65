/*
 * Runs a three-stage batch that turns each frame block reference in the active drawing into a PDF.
 * First it writes signer names into matching frame attributes. Then it records each frame's
 * attributes, placement and signature or stamp placeholder points in instance fields and hands
 * them to PlotPretreatment. Finally it builds a file name from configured attributes, plots the
 * PDF and, when a user is logged in, uploads it and registers the plot. The handle list from
 * GetAllFrameHandles drives all three stages; per-frame fields are overwritten for each frame
 * before the calls that read them, and m_FrameAllAttInfo and m_PDFSignPositionInfo are keyed by
 * those same handles. Any exception shows an alert and returns false, and the finally block erases
 * the entities recorded in m_PlotAddObjIds when m_IsDel is set.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.DatabaseServices.Filters;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Colors;
using ZwSoft.ZwCAD.GraphicsInterface;
using ZwSoft.ZwCAD.Runtime;
using ZwSoft.ZwCAD.Geometry;
using System.Windows.Forms;
using MelleRia.Common.Base.DTO;
using MelleRia.Common.Base.Tools;
using MelleRia.Cad.Common;
using PreviewEndPlotStatus = ZwSoft.ZwCAD.PlottingServices.PreviewEndPlotStatus;
using PreviewPlotReactor = ZwSoft.ZwCAD.PlottingServices.PreviewPlotReactor;
using MelleRia.Cad.DataInteraction;
using MelleRia.Cad.PlugIn.Common;
using MelleRia.Cad.ResourceDialog;
using MelleRia.ExchangeDataCad;
using System.Windows;

namespace MelleRia.Cad.PlugIn
{
    public partial class DrawingPlot
    {
        /// <summary>
        /// Returns true once every frame has been through all three stages, even if some plots did
        /// not end with a Normal status. It returns false only when an exception is thrown.
        /// </summary>
        public bool ElectricityDrawingPlotProcess()
        {
            Document doc = null;
            try
            {
                #region 准备工作，如检测类型是否配置
                // This check runs before the document is fetched, so on this failure doc stays
                // null and the finally block does nothing.
                if (GlobalData.PlotFileTypes.Count == 0)
                {
                    throw new System.Exception("未配置打印文件类型");
                }
                #endregion

                doc = ZwSoft.ZwCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
                // The PDFs go into the drawing's own folder; the trailing backslash lets a file
                // name be appended directly when the plot path is built.
                string docPath = System.IO.Path.GetDirectoryName(doc.Name) + "\\";

                #region 加签字并修改成品图图幅并删除——这么做是为了防止图框没有更新
                using (doc.LockDocument())
                {
                    //处理桩号变化
                    ZwSoft.ZwCAD.ApplicationServices.Application.SetSystemVariable("FRAME", Convert.ToInt16(1));
                    // Whatever FRAME held before, it ends at 0 after this pair of calls.
                    ZwSoft.ZwCAD.ApplicationServices.Application.SetSystemVariable("FRAME", Convert.ToInt16(0));
                }

                // The same handle list drives all three stages below, so frames are handled in the
                // same order each time.
                List<Handle> frameHandles = GetAllFrameHandles(doc);

                using (doc.LockDocument())
                {
                    using (Transaction trans = doc.Database.TransactionManager.StartTransaction())
                    {
                        //获取成品图图幅列表
                        foreach (Handle handle in frameHandles)
                        {
                            BlockReference blockReference = trans.GetObject(doc.Database.GetObjectId(false, handle, 0), OpenMode.ForRead) as BlockReference;
                            //不判断了，统一加载
                            if (m_IsSignAtt && m_SignAttInfos != null)
                            {
                                foreach (SignAttInfo attinfo in m_SignAttInfos)
                                {
                                    foreach (ObjectId attid in blockReference.AttributeCollection)
                                    {
                                        AttributeReference att = attid.GetObject(OpenMode.ForWrite) as AttributeReference;
                                        // A tag matches when the role name contains it and their
                                        // lengths differ by at most one. For example, role name
                                        // 设计人 (3 chars) matches tag 设计 (2) but not tag 设 (1).
                                        if (attinfo.RoleName.Contains(att.Tag) && Math.Abs(att.Tag.Length - attinfo.RoleName.Length) <= 1)
                                        {
                                            att.TextString = attinfo.UserName;
                                        }
                                    }
                                }
                            }
                        }
                        // Committing here writes the signer names into the database before the
                        // later stages read the attributes for codes, names and plotting.
                        trans.Commit();
                    }
                }

                //【1】添加图层信息【2】修改图幅【3】因为没有找到基点打印方法所以就在各个图幅基点画线--之前没加过图层，有些bug所以摘取出来。在外面创建图层
                using (doc.LockDocument())
                {
                    m_GWLyerID = CADBase.AddLayer(doc.Database, m_GWLyer, "");
                    m_BarcodeTxtStyleID = CADBase.AddTextStyle(doc.Database, "GW_Barcode", "C39HrP36DlTt.ttf", string.Empty);
                    m_SignTxtStyleID = CADBase.AddTextStyle(doc.Database, "GW_HT", "黑体.ttf", string.Empty);

                    //计算世界坐标系与当前坐标系的角度
                    Vector3d wVector = Vector3d.XAxis;
                    Vector3d cVector = CppImport.TranslateCoordinates(Vector3d.XAxis, CppImport.CoordinateSystem.WCS, CppImport.CoordinateSystem.UCS);
                    // GetAngleTo returns an unsigned angle from 0 to π, so a UCS turned by 90° and
                    // one turned by 270° both give π/2.
                    m_CurCoordinateSystemAngle = wVector.GetAngleTo(cVector);

                    // A new list is made for each run; the finally block erases every object id in
                    // it and then clears it.
                    m_PlotAddObjIds = new List<ObjectId>();
                    using (Transaction trans = doc.Database.TransactionManager.StartTransaction())
                    {
                        //获取成品图图幅列表
                        foreach (Handle handle in frameHandles)
                        {
                            // Placeholders are collected per frame, so the list is emptied before
                            // each frame's attributes are scanned.
                            m_FrameLocalizationInfos.Clear();

                            BlockReference blockReference = trans.GetObject(doc.Database.GetObjectId(false, handle, 0), OpenMode.ForRead) as BlockReference;
                            string resultCode = string.Empty;
                            // Parts are taken in '@' order, and within a part in attribute order,
                            // with each matching text appended. For example, parts A@B with texts
                            // 01 and X give 01X; a part with no matching tag adds nothing.
                            string[] parts = GlobalData.ResultCodePart.Split('@');
                            foreach (string part in parts)
                            {
                                foreach (ObjectId attid in blockReference.AttributeCollection)
                                {
                                    AttributeReference att = attid.GetObject(OpenMode.ForRead) as AttributeReference;
                                    if (att.Tag.CompareTo(GlobalData.FrameDefaultAttMge.GetStandardLabel(part)) == 0)
                                    {
                                        resultCode += att.TextString;
                                    }
                                }
                            }

                            //添加文字属性信息（CA对比用，不允许修改）
                            Dictionary<string, string> attinfo = new Dictionary<string, string>();
                            // Only the first attribute with a given tag is kept, so duplicate tags
                            // do not make Add throw.
                            foreach (ObjectId id in blockReference.AttributeCollection)
                            {
                                AttributeReference att = id.GetObject(OpenMode.ForRead) as AttributeReference;
                                if (!attinfo.ContainsKey(att.Tag))
                                {
                                    attinfo.Add(att.Tag, att.TextString);
                                }
                            }
                            // Stored by handle so the third stage can serialize this snapshot into
                            // the frame's result DTO.
                            m_FrameAllAttInfo.Add(handle, attinfo);

                            //计算该图框左下角点--以图框作为基点
                            m_FrameBTPt = blockReference.GeometricExtents.MinPoint;
                            //计算图框比例
                            m_FrameScale = blockReference.ScaleFactors.X;
                            //获取签名与章的占位属性信息
                            foreach (ObjectId id in blockReference.AttributeCollection)
                            {
                                AttributeReference att = id.GetObject(OpenMode.ForRead) as AttributeReference;
                                // Tags containing the signature, countersign, barcode, QR-code or
                                // seal words become placeholders. Each placeholder carries the
                                // frame's result code and uses its own tag as the role name.
                                if (att.Tag.Contains("签名") || att.Tag.Contains("会签") || att.Tag.Contains("条码") || att.Tag.Contains("二维码") || att.Tag.Contains("章"))
                                {
                                    //除了左下角坐标不同，其余解决方案一样
                                    SignLocalizationInfo signLocalizationInfo = new SignLocalizationInfo();
                                    signLocalizationInfo.ResultCode = resultCode;
                                    signLocalizationInfo.RoleName = att.Tag;
                                    // For left and baseline text, Position is the insertion point;
                                    // for any other justification the text is anchored at
                                    // AlignmentPoint, so that point is used instead.
                                    if (att.HorizontalMode == TextHorizontalMode.TextLeft && att.VerticalMode == TextVerticalMode.TextBase)
                                    {
                                        signLocalizationInfo.oriPt = att.Position;
                                    }
                                    else
                                    {
                                        signLocalizationInfo.oriPt = att.AlignmentPoint;
                                    }
                                    m_FrameLocalizationInfos.Add(signLocalizationInfo);
                                }
                            }
                            // When PlotPretreatment runs below, the m_Frame* fields,
                            // m_CurBorderConfig and m_FrameLocalizationInfos all hold this frame's
                            // values.
                            m_FrameScale = blockReference.ScaleFactors.X;
                            m_FrameAngle = blockReference.Rotation;

                            //获取成品图图纸幅面
                            string[] strSizeArr = blockReference.Name.Split('_');
                            // Block names are read as group_type_size, so G_T_A3 gives size A3. A
                            // name with fewer than three underscore parts throws here and ends the
                            // whole run in the catch.
                            m_FrameSize = strSizeArr[2];

                            //获取当前图幅的配置信息
                            BorderConfigManager borderConfigManager = new BorderConfigManager(strSizeArr[0]);
                            borderConfigManager.Run();
                            // The configuration is chosen by the group part first, then by the
                            // type and size parts of the same block name.
                            m_CurBorderConfig = borderConfigManager.GetBorderConfig(strSizeArr[1], strSizeArr[2]);

                            PlotPretreatment(doc.Database, handle);

                            if (m_IsCalculationPDFSignPosition)
                            {
                                // m_PDFSignPositionInfo must already hold an entry for this
                                // handle, because the indexer is read here, not added to.
                                m_PDFSignPositionInfo[handle].FrameGroup = strSizeArr[0];
                                m_PDFSignPositionInfo[handle].FrameType = strSizeArr[1];
                                m_PDFSignPositionInfo[handle].FrameSize = strSizeArr[2];
                            }
                        }
                        trans.Commit();
                    }
                }
                #endregion

                #region 基于基点重新生成打印信息，为了镜像图纸创建，等到镜像处理以后才可以进行这里的工作
                using (doc.LockDocument())
                {
                    //用于生成文件名//2018-8-21之后需要变化，现在需要按照编码+名称
                    Dictionary<string, string> pdfNameMap = GlobalData.PDFNamePart;
                    using (Transaction trans = doc.Database.TransactionManager.StartTransaction())
                    {
                        //获取成品图图幅列表
                        foreach (Handle handle in frameHandles)
                        {
                            //这次取得pdf的属性名，该属性名由于配置不同而不同，默认配置为产品编码，产品名称，产品版次
                            string sFileCode = string.Empty;
                            string sFileName = string.Empty;
                            string sFileSize = string.Empty;
                            string sPdfFileName = string.Empty;
                            string sServerFileID = string.Empty;
                            string sVersion = string.Empty;
                            string sFilePath = string.Empty;

                            ResultDrawingDTO resultDrawingDTO = new ResultDrawingDTO();
                            // Reads the attribute snapshot stored for this handle in the second
                            // stage.
                            resultDrawingDTO.FrameAllAttInfo = DTOInfoMethod.GetJsonString(m_FrameAllAttInfo[handle]);

                            //计算该图框下的各手绘修改块的外包的Bex
                            m_FrameExtentPts.Clear();

                            BlockReference blockReference = trans.GetObject(doc.Database.GetObjectId(false, handle, 0), OpenMode.ForRead) as BlockReference;
                            // The cleared list is replaced by the points computed for this frame.
                            m_FrameExtentPts = GetFrameExtPts(blockReference);

                            //计算图框比例
                            m_FrameScale = blockReference.ScaleFactors.X;
                            m_FrameAngle = blockReference.Rotation;

                            //获取成品图图纸幅面
                            string[] strSizeArr = blockReference.Name.Split('_');
                            m_FrameSize = strSizeArr[2];
                            sFileSize = m_FrameSize;
                            // ToA1 holds whatever GetA1Count returns for the size string.
                            resultDrawingDTO.ToA1 = CADBase.GetA1Count(m_FrameSize);

                            //获取文件名
                            string[] parts = GlobalData.ResultCodePart.Split('@');
                            foreach (string part in parts)
                            {
                                foreach (ObjectId attid in blockReference.AttributeCollection)
                                {
                                    AttributeReference att = attid.GetObject(OpenMode.ForRead) as AttributeReference;
                                    if (att.Tag.CompareTo(GlobalData.FrameDefaultAttMge.GetStandardLabel(part)) == 0)
                                    {
                                        // The code is built exactly like resultCode in the second
                                        // stage, but appended straight into the DTO.
                                        resultDrawingDTO.Code += att.TextString;
                                    }
                                }
                            }

                            sFileCode = resultDrawingDTO.Code;
                            foreach (ObjectId attid in blockReference.AttributeCollection)
                            {
                                AttributeReference att = attid.GetObject(OpenMode.ForRead) as AttributeReference;
                                // Unlike the code, the name uses Contains, so every attribute
                                // whose tag includes the DrawingName label adds its text.
                                if (att.Tag.Contains(GlobalData.FrameDefaultAttMge.GetStandardLabel("DrawingName")))
                                {
                                    resultDrawingDTO.Name += att.TextString;
                                }
                            }
                            sFileName = resultDrawingDTO.Name;
                            sVersion = string.Empty;
                            // Each map key is a label to look up, and each value is text appended
                            // after a non-empty match, in the map's enumeration order. For
                            // example, texts P01 and Pump with suffix _ each give P01_Pump_, and
                            // the file becomes P01_Pump_A3.pdf in the drawing's folder.
                            foreach (var pair in pdfNameMap)
                            {
                                foreach (ObjectId attid in blockReference.AttributeCollection)
                                {
                                    AttributeReference att = attid.GetObject(OpenMode.ForRead) as AttributeReference;
                                    if (att.Tag.Contains(GlobalData.FrameDefaultAttMge.GetStandardLabel(pair.Key)))
                                    {
                                        if (!string.IsNullOrEmpty(att.TextString))
                                        {
                                            sVersion = sVersion + att.TextString + pair.Value;
                                        }
                                    }
                                }
                            }

                            //将该图框进行打印,先配置打印信息
                            m_PoltType = PlotType.eToPdf;
                            // m_PoltType is fixed to PDF just above, so the PDF branches below are
                            // always taken in this method.
                            PlotSettings plotSetting = PlotDWGPlotSeting(doc.Database);
                            string sPath = docPath + sVersion + m_FrameSize; //PDF和DWF文件的文件名后缀不同
                            if (m_PoltType == PlotType.eToPdf)
                                sPath += ".pdf";
                            sFilePath = sPath;
                            // Only a Normal end status records the path, the sign positions and
                            // the upload; any other status still adds the result DTO below.
                            if (PlotDWG(sPath, plotSetting) == PreviewEndPlotStatus.Normal)
                            {
                                //形成打印文件目录
                                if (m_PoltType == PlotType.eToPdf)
                                {
                                    m_PlotPDFPaths.Add(sPath);
                                    if (m_IsCalculationPDFSignPosition)
                                    {
                                        var pdfSignPositionInfo = m_PDFSignPositionInfo[handle];
                                        // The paper width and height come from the plot settings
                                        // this frame was plotted with.
                                        pdfSignPositionInfo.PaperWidth = plotSetting.PlotPaperSize.X;
                                        pdfSignPositionInfo.PaperHeight = plotSetting.PlotPaperSize.Y;
                                        resultDrawingDTO.PDFSignPositionInfo = DTOInfoMethod.GetJsonString(pdfSignPositionInfo);
                                    }
                                }
                                if (GlobalData.CurUserDTO != null)
                                {
                                    // With a logged-in user, a frame that lacks a code or a name
                                    // skips the upload and registration. Because of continue, it
                                    // is also left out of m_SpiltResDTOs.
                                    if (string.IsNullOrEmpty(sFileCode) || string.IsNullOrEmpty(sFileName))
                                        continue;
                                    PlotInfoDTO plotFileDTO = new PlotInfoDTO();
                                    plotFileDTO.ProjectCode = CacheTool.GetPrjCode(doc.Name);
                                    plotFileDTO.Code = sFileCode;
                                    plotFileDTO.Name = sFileName;
                                    plotFileDTO.Size = sFileSize;
                                    plotFileDTO.PlotType = "成品图";
                                    plotFileDTO.Source = "成品区";
                                    if (m_PoltType == PlotType.eToPdf)
                                    {
                                        // The id returned by the file store is stored on the plot
                                        // record, which ties the registered plot to the uploaded
                                        // PDF.
                                        sServerFileID = DTOInfoMethod.UploadFileToFileStore(sFilePath);
                                        plotFileDTO.FileID = sServerFileID;
                                        plotFileDTO.PlotFlieType = "PDF";
                                    }
                                    ServerProjectData.AddPlotInfo(plotFileDTO);
                                }
                            }
                            // Reached for every frame except those skipped by the continue above,
                            // whether or not the plot ended Normal.
                            m_SpiltResDTOs.Add(resultDrawingDTO);
                        }

                        // This transaction only opens the frames for read.
                        trans.Commit();
                    }
                }
                #endregion

                // Reached only when all three stages finish without an exception.
                return true;
            }
            catch (System.Exception ex)
            {
                // Any failure in any stage ends up here, so frames already plotted or uploaded
                // before the error stay done while the method reports false; the added entities
                // are still erased below.
                ZwSoft.ZwCAD.ApplicationServices.Application.ShowAlertDialog(string.Format("DrawingPlotProcess异常：{0}", ex.Message));
                return false;
            }
            finally
            {
                #region 删除加入打印基点的图板图框内容
                // Skipped when doc is null or deletion is turned off. In the latter case the ids
                // stay in the list until the next run replaces it.
                if (m_IsDel && doc != null && m_PlotAddObjIds != null)
                {
                    using (doc.LockDocument())
                    {
                        using (Transaction trans = doc.Database.TransactionManager.StartTransaction())
                        {
                            foreach (ObjectId addObjId in m_PlotAddObjIds)
                            {
                                Entity plotEnt = trans.GetObject(addObjId, OpenMode.ForWrite) as Entity;
                                // The recorded entities are erased whether the run succeeded or
                                // ended in the catch.
                                plotEnt.Erase();
                            }
                            trans.Commit();
                        }
                    }
                    // Cleared after the commit so that the same ids are not erased again by a
                    // later call.
                    m_PlotAddObjIds.Clear();
                }
                #endregion
            }
        }
    }
}
