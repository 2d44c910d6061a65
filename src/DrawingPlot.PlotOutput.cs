/*
 * Prepares and runs a single-sheet plot of one drawing frame: picture or DWG stamps are placed
 * into the current space at role positions, the current layout's plot settings are rebuilt for the
 * chosen output type, and the plot engine is driven through one page with a progress dialog.
 * m_FrameExtentPts holds the frame's corner points and feeds both the plot window and the rotation
 * choice. m_FrameScale scales stamp sizes and sets the custom print scale. PlotDWG plots the
 * current layout using a passed PlotSettings as an override, such as the one PlotDWGPlotSeting
 * returns. GetAllFrameHandles finds frame block references in the current space.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.PlottingServices;
using MelleRia.Cad.ResourceDialog;

using MelleRia.Cad.Common;
using MelleRia.Common.Base;
using System.Collections.Specialized;

namespace MelleRia.Cad.PlugIn
{
    public partial class DrawingPlot
    {
        /// <summary>
        /// 将图签添加到制定的位置
        /// </summary>
        /// <param name="curDb"></param>
        /// <returns></returns>
        private bool AddStamp(Database curDb)
        {
            // Any failure below is rethrown as a new Exception whose message is prefixed with the
            // method name; only the original message text is kept.
            try
            {
                
                // iIndex pairs each stamp in m_StampInfos with the stamp configuration at the same
                // position in m_CurBorderConfig.m_StampConfigInfos; it advances once per stamp
                // whether or not the stamp was placed.
                int iIndex = 0;                
                foreach (StampInfo stampInfo in m_StampInfos)
                {
                    // Stamps beyond the number of configured entries are skipped; iIndex is not
                    // advanced here, so every later stamp is skipped as well.
                    if (iIndex>=m_CurBorderConfig.m_StampConfigInfos.Count)
                        continue;

                    
                    // A stamp is placed once for every localization whose RoleName equals its
                    // Name, so two matching localizations give two copies, each in its own
                    // transaction.
                    foreach (SignLocalizationInfo frameLocalInfo in m_FrameLocalizationInfos)
                    {
                        if (stampInfo.Name != frameLocalInfo.RoleName)
                            continue;
                        // Configured sizes are multiplied by m_FrameScale to get drawing units;
                        // for example, Width 20 at scale 100 gives 2000.
                        double width = m_CurBorderConfig.m_StampConfigInfos[iIndex].Width * m_FrameScale;
                        double height = m_CurBorderConfig.m_StampConfigInfos[iIndex].Height * m_FrameScale;
                        // The insertion point centres the stamp on oriPt and then shifts it by the
                        // scaled correction offsets. Example: oriPt (5000,3000), width 2000,
                        // height 1000, CorrectPosX 1, CorrectPosY 0 and scale 100 give (4000+100,
                        // 2500) = (4100,2500).
                        Point3d dwgAddPt = new Point3d(frameLocalInfo.oriPt.X - width / 2, frameLocalInfo.oriPt.Y - height / 2, 0) + new Vector3d(m_CurBorderConfig.m_StampConfigInfos[iIndex].CorrectPosX * m_FrameScale, m_CurBorderConfig.m_StampConfigInfos[iIndex].CorrectPosY * m_FrameScale, 0);
                        using (Transaction trans = curDb.TransactionManager.StartTransaction())
                        {
                            // Picture stamps become raster images that share one image definition
                            // per stamp name in the drawing's image dictionary.
                            if (stampInfo.Type == SignType.ePicture)
                            {

                                //对象字典ID
                                ObjectId imageDicObj = ObjectId.Null;

                                // The image dictionary may not exist in a drawing that has never
                                // held an image, so it is created on demand.
                                imageDicObj = RasterImageDef.GetImageDictionary(curDb);
                                if (imageDicObj.IsNull == true)
                                {
                                    imageDicObj = RasterImageDef.CreateImageDictionary(curDb);
                                }
                                //获取 数据库对象 字典
                                DBDictionary curImageDictObj = (DBDictionary)trans.GetObject(imageDicObj, OpenMode.ForRead);

                                //查找图像定义实体
                                ObjectId imageDefid = ObjectId.Null;
                                // An existing definition with the same name is reused as is, so
                                // LocalPath is read only when the name is new to the drawing.
                                if (curImageDictObj.Contains(stampInfo.Name) == true)
                                {
                                    imageDefid = curImageDictObj.GetAt(stampInfo.Name);
                                }
                                else
                                {
                                    RasterImageDef imageDef = new RasterImageDef();

                                    //转换 "for write"
                                    curImageDictObj.UpgradeOpen();
                                    //为图像字典添加一个图像定义实体，在其中保存图像的全路径
                                    imageDefid = curImageDictObj.SetAt(stampInfo.Name, imageDef);
                                    // The definition is added to the dictionary before its source
                                    // file is set and loaded, so it is already in the database
                                    // when Load runs.
                                    imageDef.SourceFileName = stampInfo.LocalPath;
                                    imageDef.Load();
                                    //表明图像定义实体已经更新
                                    imageDef.ImageModified = true;
                                    imageDef.ResolutionUnits = Unit.Millimeter;

                                    //通知系统设置了一个更新了的图像
                                    trans.AddNewlyCreatedDBObject(imageDef, true);
                                }
                                // If the lookup or SetAt yields no valid id, this localization is
                                // skipped.
                                if (imageDefid.IsValid == false)
                                    continue;
                                //创建RasterImage对象并将它放入当前空间中
                                RasterImage rImage = new RasterImage();
                                rImage.ImageDefId = imageDefid;
                                rImage.ShowImage = true;
                                rImage.ImageTransparency = true;
                                // Orientation takes the lower-left origin and two axis vectors
                                // whose lengths set the image size, so the image spans width by
                                // height drawing units before rotation.
                                rImage.Orientation = new CoordinateSystem3d(dwgAddPt, new Vector3d(width, 0, 0), new Vector3d(0, height, 0));

                                // Each entity that is actually added is recorded in
                                // m_PlotAddObjIds.
                                ObjectId temp = CADBase.AddToCurrentSpace(rImage, curDb);
                                if (temp.IsValid == true)
                                {
                                    m_PlotAddObjIds.Add(temp);
                                }
                                // The layer is applied only when m_GWLyerID holds a valid id;
                                // otherwise the image keeps the layer it had when it was added.
                                if (m_GWLyerID.IsValid)
                                {
                                    rImage.SetLayerId(m_GWLyerID, true);
                                }

                                // The rotation is about oriPt rather than the image origin. Its
                                // angle is the sum of the configured stamp angle run through
                                // TransAngle, the frame angle and the current coordinate system
                                // angle, so the stamp turns with the frame.
                                Matrix3d matrix = Matrix3d.Rotation(TransAngle(m_CurBorderConfig.m_StampConfigInfos[iIndex].Angle) + m_FrameAngle + m_CurCoordinateSystemAngle, Vector3d.ZAxis, frameLocalInfo.oriPt);
                                rImage.TransformBy(matrix);


                                //添加子图签
                                int iChildIndex = 0;
                                // Child stamps use the same image dictionary and are paired by
                                // position with ChildStampConfigInfos through iChildIndex.
                                foreach (StampInfo childstampInfo in stampInfo.ChildStampInfo)
                                {
                                    // Children past the configured count are skipped; iChildIndex
                                    // is not advanced here, so all later children are skipped as
                                    // well.
                                    if (iChildIndex >= m_CurBorderConfig.m_StampConfigInfos[iIndex].ChildStampConfigInfos.Count)
                                        continue;
                                    if (curImageDictObj.Contains(childstampInfo.Name) == true)
                                    {
                                        imageDefid = curImageDictObj.GetAt(childstampInfo.Name);
                                    }
                                    else
                                    {
                                        RasterImageDef imageDef = new RasterImageDef();
                                        imageDef.SourceFileName = childstampInfo.LocalPath;
                                        imageDef.Load();
                                        //转换 "for write"
                                        curImageDictObj.UpgradeOpen();
                                        //为图像字典添加一个图像定义实体，在其中保存图像的全路径
                                        imageDefid = curImageDictObj.SetAt(childstampInfo.Name, imageDef);
                                        //通知系统设置了一个更新了的图像
                                        trans.AddNewlyCreatedDBObject(imageDef, true);
                                    }
                                    if (imageDefid.IsValid == false)
                                        continue;

                                    RasterImage childRImage = new RasterImage();
                                    childRImage.ImageDefId = imageDefid;
                                    childRImage.ShowImage = true;
                                    childRImage.ImageTransparency = true;
                                    // width and height are overwritten with the child's scaled
                                    // size; dwgAddPt was already computed from the parent size,
                                    // and the next localization recomputes both.
                                    width = m_CurBorderConfig.m_StampConfigInfos[iIndex].ChildStampConfigInfos[iChildIndex].Width * m_FrameScale;
                                    height = m_CurBorderConfig.m_StampConfigInfos[iIndex].ChildStampConfigInfos[iChildIndex].Height * m_FrameScale;
                                    // Child positions are offsets from oriPt, given by PointX and
                                    // PointY, then shifted by half the child size so the child is
                                    // centred there; CorrectPosX and CorrectPosY do not apply to
                                    // children. Example: oriPt (5000,3000), PointX 2, PointY -1,
                                    // scale 100 and a 500 by 300 child give (5200-250, 2900-150) =
                                    // (4950,2750).
                                    Point3d childpt = frameLocalInfo.oriPt + new Vector3d(m_CurBorderConfig.m_StampConfigInfos[iIndex].ChildStampConfigInfos[iChildIndex].PointX * m_FrameScale, m_CurBorderConfig.m_StampConfigInfos[iIndex].ChildStampConfigInfos[iChildIndex].PointY * m_FrameScale, 0) + new Vector3d(-width / 2, -height / 2, 0);
                                    childRImage.Orientation = new CoordinateSystem3d(childpt, new Vector3d(width, 0, 0), new Vector3d(0, height, 0));

                                    temp = CADBase.AddToCurrentSpace(childRImage, curDb);
                                    if (temp.IsValid == true)
                                    {
                                        m_PlotAddObjIds.Add(temp);
                                    }

                                    if (m_GWLyerID.IsValid == true)
                                    {
                                        childRImage.SetLayerId(m_GWLyerID, true);
                                    }
                                    // Children rotate about the parent's oriPt, so they keep their
                                    // place relative to the parent stamp.
                                    matrix = Matrix3d.Rotation(TransAngle(m_CurBorderConfig.m_StampConfigInfos[iIndex].ChildStampConfigInfos[iChildIndex].Angle) + m_FrameAngle + m_CurCoordinateSystemAngle, Vector3d.ZAxis, frameLocalInfo.oriPt);
                                    childRImage.TransformBy(matrix);

                                    iChildIndex++;
                                }
                            }
                            // DWG stamps are inserted as a block definition named after the stamp
                            // and referenced once per matching localization.
                            if (stampInfo.Type == SignType.eDwg)
                            {
                                ObjectId objId = ObjectId.Null;
                                // The side database is built without a document or default objects
                                // and is disposed as soon as its contents are copied in.
                                using (Database sDatabase = new Database(false, true))
                                {
                                    // CloseInput(true) reads the whole file into memory, so the
                                    // file is released before Insert uses the database.
                                    sDatabase.ReadDwgFile(stampInfo.LocalPath, System.IO.FileShare.Read, true, "");
                                    sDatabase.CloseInput(true);
                                    // Insert copies the side database's model space into curDb as
                                    // a block definition named stampInfo.Name and returns that
                                    // definition's id; the last argument keeps the side database
                                    // intact.
                                    objId = curDb.Insert(stampInfo.Name, sDatabase, true);
                                }
                                if (objId.IsValid)
                                {
                                    // The block's base point goes to dwgAddPt, the same centred
                                    // and corrected point used for pictures. X and Y are scaled by
                                    // m_FrameScale while Z stays 1.
                                    BlockReference curBlockRef = new BlockReference(dwgAddPt, objId);
                                    curBlockRef.ScaleFactors = new Scale3d(m_FrameScale, m_FrameScale, 1);
                                    curBlockRef.SetLayerId(m_GWLyerID, true);
                                    ObjectId temp = CADBase.AddToCurrentSpace(curBlockRef);
                                    if (temp.IsValid == true)
                                    {
                                        m_PlotAddObjIds.Add(temp);
                                    }

                                    Matrix3d matrix = Matrix3d.Rotation(TransAngle(m_CurBorderConfig.m_StampConfigInfos[iIndex].Angle) + m_FrameAngle + m_CurCoordinateSystemAngle, Vector3d.ZAxis, frameLocalInfo.oriPt);
                                    curBlockRef.TransformBy(matrix);
                                }
                            }
                            // Commit is reached for both stamp types; an exception before it
                            // leaves the transaction to be disposed without a commit.
                            trans.Commit();
                        }
                    }
                    iIndex++;
                }
                // Returns true on every path that does not throw.
                return true;
            }
            catch (Exception e)
            {
                throw new Exception("AddStamp 异常：" + e.Message);
            }
        }

        /// <summary>
        /// 获取并修改打印样式
        /// </summary>
        /// <param name="curDb"></param>
        /// <returns></returns>
        private PlotSettings PlotDWGPlotSeting(Database curDb)
        {          
            try
            {
                PlotSettings curPlotSettings = null;
                LayoutManager lm = LayoutManager.Current;
                using (Transaction trans = curDb.TransactionManager.StartTransaction())
                {
                    // Open the current layout

                    Layout lay = (Layout)trans.GetObject(lm.GetLayoutId(lm.CurrentLayout), OpenMode.ForRead);

                    // ... and get its PlotSettings

                    curPlotSettings = new PlotSettings(lay.ModelType);
                    // The settings start as a copy of the current layout's own settings, so any
                    // field not set below keeps the layout's value.
                    curPlotSettings.CopyFrom(lay);

                    PlotSettingsValidator psv = PlotSettingsValidator.Current;

                    // Refreshes the validator's device and media lists for these settings before
                    // they are queried below.
                    psv.RefreshLists(curPlotSettings);

                    string deviceName = string.Empty;
                    string paperName = string.Empty;
                    // The output type picks the plot device: a fixed configuration file name for
                    // each file format, or the printer in m_ActivePlotConfig for eToDevice; any
                    // other value leaves the name empty.
                    if (m_PoltType == PlotType.eToPdf)
                        paperName = "GW_DWG_To_PDF.pc5";
                    if (m_PoltType == PlotType.eToPlt)
                        paperName = "GW_DWG_To_PLT.pc5";
                    if (m_PoltType == PlotType.eToDwf)
                        paperName = "GW_DWG_To_DWF.pc5";
                    if (m_PoltType == PlotType.eToTif)
                        paperName = "GW_DWG_To_TIF.pc5";
                    if (m_PoltType == PlotType.eToDevice)
                        paperName = m_ActivePlotConfig.printer;

                    try
                    {
                        // Passing null for the media leaves the media to the device; the real
                        // media is chosen below. Any failure is reported as a device setup error
                        // that names the device.
                        psv.SetPlotConfigurationName(curPlotSettings, paperName, null);
                    }
                    catch
                    {
                        throw new Exception("打印机" + paperName + "设置失败");
                    }
                    // The wanted media is found by its display name, built from "GW" and
                    // m_FrameSize; for example, a frame size of A1 needs a media shown as GWA1.
                    deviceName = "GW" + m_FrameSize;
                    bool isCanonicalMediaName = false;
                    StringCollection plotPageSizeList = psv.GetCanonicalMediaNameList(curPlotSettings);

                    // SetCanonicalMediaName needs the canonical name, while the comparison uses
                    // the localized name; the first match wins.
                    foreach (string mediaName in plotPageSizeList)
                    {
                        string displayName = psv.GetLocaleMediaName(
                                                  curPlotSettings,
                                                  mediaName);
                        if (displayName == deviceName)
                        {
                            psv.SetCanonicalMediaName(curPlotSettings, mediaName);
                            isCanonicalMediaName = true;
                            break;
                        }
                    }

                    // A missing media is an error rather than a fallback to the device default.
                    if (!isCanonicalMediaName)
                    {
                        throw new Exception("纸张:" + deviceName + "不存在！");
                    }
                    // The style table comes from the active configuration; PlotPlotStyles is
                    // switched on further down so that it takes effect.
                    psv.SetCurrentStyleSheet(curPlotSettings, m_ActivePlotConfig.styleTable);
                    // The window is computed in display coordinates of the current view and is set
                    // before the plot type is switched to Window.
                    Extents2d plotWindow = GetPlotExtents();
                    psv.SetPlotWindowArea(curPlotSettings, plotWindow);
                    psv.SetPlotType(curPlotSettings, ZwSoft.ZwCAD.DatabaseServices.PlotType.Window);
                    psv.SetPlotCentered(curPlotSettings, true);
                    // Standard scales are turned off so that the custom scale set next is used.
                    psv.SetUseStandardScale(curPlotSettings, false);
                    // CustomScale gives paper units per drawing unit. With m_FrameScale 100, a
                    // millimetre plot gets 1 mm per 100 drawing units and a TIF plot gets 10
                    // pixels per 100 drawing units.
                    if (m_PoltType == PlotType.eToTif)
                    {
                        psv.SetPlotPaperUnits(curPlotSettings, ZwSoft.ZwCAD.DatabaseServices.PlotPaperUnit.Pixels);
                        psv.SetCustomPrintScale(curPlotSettings, new CustomScale(10, m_FrameScale));
                    }
                    else
                    {
                        psv.SetPlotPaperUnits(curPlotSettings, ZwSoft.ZwCAD.DatabaseServices.PlotPaperUnit.Millimeters);
                        psv.SetCustomPrintScale(curPlotSettings, new CustomScale(1, m_FrameScale));
                    }
                    // Rotation depends on the paper size, which is known only after the media is
                    // set above.
                    ZwSoft.ZwCAD.DatabaseServices.PlotRotation rotation = GetPlotRotation(curPlotSettings.PlotPaperSize);
                    psv.SetPlotRotation(curPlotSettings, rotation);

                    curPlotSettings.PlotPlotStyles = true;
                    // The layout is reopened for write through its PlotSettings base and
                    // overwritten, so the layout keeps these settings after the method returns.
                    PlotSettings viewPs = (ZwSoft.ZwCAD.DatabaseServices.PlotSettings)trans.GetObject(lm.GetLayoutId(lm.CurrentLayout), OpenMode.ForWrite);
                    viewPs.CopyFrom(curPlotSettings);
                    trans.Commit();
                }
                // The returned object is the in-memory settings copy, separate from the layout
                // object, and it is never added to the database.
                return curPlotSettings;
            }
            catch (Exception e)
            {
                throw new Exception("PlotDWGPlotSeting 异常：" + e.Message);
            }
        }

        /// <summary>
        /// 打印DWG
        /// </summary>
        /// <param name="plotFileName"></param>
        private PreviewEndPlotStatus PlotDWG(string plotFileName, ZwSoft.ZwCAD.DatabaseServices.PlotSettings ps)
        {
            // Both are declared outside the try so that the catch can destroy the engine and close
            // the dialog if they were created.
            PlotProgressDialog pDlg = null;
            PlotEngine pe = null;
            // BACKGROUNDPLOT is read and set to 0 so that the plot runs in the foreground within
            // this call; it is restored just before returning.
            try
            {
                // 记录背景打印系统变量
                short bg = (short)Application.GetSystemVariable("BACKGROUNDPLOT");

                // 设置系统变量关闭背景打印
                Application.SetSystemVariable("BACKGROUNDPLOT", 0);
                LayoutManager acLayoutMgr = LayoutManager.Current;

                // 创建新的打印事务
                pe = ZwSoft.ZwCAD.PlottingServices.PlotFactory.CreatePublishEngine();

                // 创建打印任务信息
                PlotInfo pi = new PlotInfo();
                // The current layout is plotted, with ps overriding its stored settings for this
                // job only.
                pi.Layout = acLayoutMgr.GetLayoutId(acLayoutMgr.CurrentLayout);
                pi.OverrideSettings = ps;

                // 检查打印信息
                PlotInfoValidator piv = new PlotInfoValidator();
                // MatchEnabledCustom allows validation to match an enabled custom media; Validate
                // runs before the engine starts.
                piv.MediaMatchingPolicy = MatchingPolicy.MatchEnabledCustom;
                piv.Validate(pi);
                // 创建打印进度
                pDlg = new PlotProgressDialog(false, 1, true);

                // 设置打印状态
                ZwSoft.ZwCAD.PlottingServices.PreviewEndPlotStatus pst = PreviewEndPlotStatus.Cancel;
                // Dialog texts and ranges are set before BeginPlot, so the dialog shows them from
                // the start.
                StartPlotProgress(pDlg, plotFileName);

                // 开始打印事务
                pe.BeginPlot(pDlg, null);
                // The fifth argument is plot-to-file: a device plot goes to the printer, and every
                // other type writes to plotFileName.
                if (m_PoltType == PlotType.eToDevice)
                    pe.BeginDocument(pi, "当前文件", null, 1, false, plotFileName);
                else
                    pe.BeginDocument(pi, "当前文件", null, 1, true, plotFileName);
                StartSheetProgress(pDlg);

                // BeginPage with true as the third argument marks this as the final page; the page
                // info object is needed only for this call.
                using (ZwSoft.ZwCAD.PlottingServices.PlotPageInfo ppi = new PlotPageInfo())
                {
                    // Load the PlotPageInfo object
                    pe.BeginPage(ppi, pi, true, null);
                }

                // Process and send the next page to the plot device.
                pe.BeginGenerateGraphics(null);
                // Graphics generation is begun and ended at once for the single sheet, and the
                // sheet bar is then set to halfway.
                pe.EndGenerateGraphics(null);
                pDlg.SheetProgressPos = 50;
                // Spool the next page to the plot device.
                PreviewEndPlotInfo ppi2 = new PreviewEndPlotInfo();
                // EndPage fills ppi2, whose Status is what the method returns.
                pe.EndPage(ppi2);
                pst = ppi2.Status;

                // Update the progress dialog after each page has completed.
                EndSheetProgress(pDlg);
                // Finish the current document.
                pe.EndDocument(null);
                // EndPlotProgress disposes the dialog, so nothing touches pDlg after it.
                EndPlotProgress(pDlg);
                // Finish the plotting operation.
                pe.EndPlot(null);
                // Clean up the plot engine.
                pe.Destroy();

                // 恢复预设背景打印
                Application.SetSystemVariable("BACKGROUNDPLOT", bg);

                return pst;
            }
            catch (System.Exception e)
            {
                // Clean-up mirrors the success path: the engine is destroyed, and the dialog's
                // sheet and plot sections are closed, which also disposes the dialog.
                if (pe != null)
                    pe.Destroy();
                if (pDlg != null)
                {
                    EndSheetProgress(pDlg);
                    EndPlotProgress(pDlg);
                }
                // An ePageCancelled message is reported as a bad output path naming plotFileName;
                // any other message is wrapped with the method name.
                if (e.Message.Equals("ePageCancelled"))
                    throw new System.Exception("PlotDWG 异常：" + plotFileName + "路径不正确！");
                else
                    throw new System.Exception("PlotDWG 异常：" + e.Message);
            }
        }

        #region 公共
        /// <summary>
        /// Function: start the sheet progress status section
        /// </summary>
        /// <param name="plotDlg"></param>
        private void StartSheetProgress(PlotProgressDialog plotDlg)
        {
            // The sheet bar runs from 0 to 100; PlotDWG moves it to 50 after graphics generation,
            // and EndSheetProgress moves it to 100.
            plotDlg.OnBeginSheet();
            plotDlg.LowerSheetProgressRange = 0;
            plotDlg.UpperSheetProgressRange = 100;
            plotDlg.SheetProgressPos = 0;
        }

        /// <summary>
        /// Function:EndSheetProgress
        /// </summary>
        /// <param name="plotDlg"></param>
        private void EndSheetProgress(PlotProgressDialog plotDlg)
        {
            // The bar is set full before the sheet section ends.
            plotDlg.SheetProgressPos = 100;
            plotDlg.OnEndSheet();
        }

        /// <summary>
        /// Function: StartPlotProgress
        /// </summary>
        /// <param name="plotDlg"></param>
        /// <param name="plotFileName"></param>
        private void StartPlotProgress(PlotProgressDialog plotDlg, string plotFileName)
        {
            // Sets the dialog title, a status text showing the output file name, and the button
            // and bar captions.
            string cancelPlot = "打印作业进度";
            plotDlg.set_PlotMsgString(PlotMessageIndex.DialogTitle, cancelPlot);
            plotDlg.set_PlotMsgString(PlotMessageIndex.StatusMsg, "正在处理图纸:" + plotFileName);
            plotDlg.set_PlotMsgString(PlotMessageIndex.CancelSheetButtonMessage, "取消打印任务");
            plotDlg.set_PlotMsgString(PlotMessageIndex.SheetSetProgressCaption, "取消文档");
            plotDlg.set_PlotMsgString(PlotMessageIndex.SheetProgressCaption, "进度：");
            // The overall plot bar also runs from 0 to 100 and starts at 0.
            plotDlg.LowerPlotProgressRange = 0;
            plotDlg.UpperPlotProgressRange = 100;
            plotDlg.PlotProgressPos = 0;
            // Display the modeless progress dialog.
            plotDlg.OnBeginPlot();
            plotDlg.IsVisible = true;
        }

        /// <summary>
        /// Function: Stop the plot progress status section
        /// </summary>
        /// <param name="plotDlg"></param>
        private void EndPlotProgress(PlotProgressDialog plotDlg)
        {
            // Ends the plot section and disposes the dialog, so the dialog must not be used
            // afterwards.
            plotDlg.PlotProgressPos = 100;
            plotDlg.OnEndPlot();
            plotDlg.Dispose();
        }

        /// <summary>
        /// Copies psSet into the plot settings object that psId refers to and commits. GetObject on
        /// the id is served by the transaction started here as the top transaction.
        /// </summary>
        public void UpdatePlotSettings(ObjectId psId, PlotSettings psSet, Database curDb)
        {
            using (Transaction trans = curDb.TransactionManager.StartTransaction())
            {
                PlotSettings ps = (PlotSettings)psId.GetObject(OpenMode.ForWrite);
                if (ps != null)
                {
                    //Copy通用配置到打印设置
                    ps.CopyFrom(psSet);
                }
                trans.Commit();
            }
        }
        /// <summary>
        /// 获取图框的四个角点坐标
        /// </summary>
        /// <param name="frameBlk"></param>
        /// <returns></returns>
        private List<Point3d> GetFrameExtPts(BlockReference frameBlk)
        {
            // Corners are added in the order lower-left, upper-left, upper-right, lower-right with
            // Z set to 0, so indices 0 and 2 are opposite corners.
            List<Point3d> pts = new List<Point3d>();
            // Extents are read from a clone that is never added to the database.
            BlockReference tempBlk = frameBlk.Clone() as BlockReference;
            try
            {
                pts.Add(tempBlk.GeometricExtents.MinPoint);
                pts.Add(new Point3d(tempBlk.GeometricExtents.MinPoint.X, tempBlk.GeometricExtents.MaxPoint.Y, 0));
                pts.Add(tempBlk.GeometricExtents.MaxPoint);
                pts.Add(new Point3d(tempBlk.GeometricExtents.MaxPoint.X, tempBlk.GeometricExtents.MinPoint.Y, 0));
            }
            catch
            {
                // If GeometricExtents throws, the best-fit extents supply the same four corners in
                // the same order.
                pts.Add(tempBlk.GeometryExtentsBestFit().MinPoint);
                pts.Add(new Point3d(tempBlk.GeometryExtentsBestFit().MinPoint.X, tempBlk.GeometryExtentsBestFit().MaxPoint.Y, 0));
                pts.Add(tempBlk.GeometryExtentsBestFit().MaxPoint);
                pts.Add(new Point3d(tempBlk.GeometryExtentsBestFit().MaxPoint.X, tempBlk.GeometryExtentsBestFit().MinPoint.Y, 0));
            }

            return pts;
        }

        /// <summary>
        /// Returns the axis-aligned box around m_FrameExtentPts, padded by 0.1 drawing units on
        /// each side and expressed in the current view's display coordinates.
        /// </summary>
        private Extents2d GetPlotExtents()
        {
            //前后图纸扩大0.1
            double maxY = Double.MinValue;
            double minY = Double.MaxValue;
            double minX = Double.MaxValue;
            double maxX = Double.MinValue;
            // Collects the bounding box of all points; if the list is empty, the minimums stay at
            // Double.MaxValue and the maximums at Double.MinValue.
            foreach (Point3d pt in m_FrameExtentPts)
            {
                if (maxY < pt.Y)
                    maxY = pt.Y;
                if (minY > pt.Y)
                    minY = pt.Y;
                if (minX > pt.X)
                    minX = pt.X;
                if (maxX < pt.X)
                    maxX = pt.X;
            }
            // Example: corners (0,0) and (841,594) give a window from (-0.1,-0.1) to
            // (841.1,594.1).
            double OffSet = 0.1;
            minX -= OffSet;
            minY -= OffSet;
            maxX += OffSet;
            maxY += OffSet;

            Document curDoc = Application.DocumentManager.MdiActiveDocument;
            // Without an active document there is no view, so the world-coordinate box is returned
            // unchanged.
            if (curDoc != null)
            {
                Point3d oneCorner = new Point3d(minX, minY, 0.0);
                Point3d anotherCorner = new Point3d(maxX, maxY, 0.0);
                Extents3d entents3d = new Extents3d();
                entents3d.AddPoint(oneCorner);
                entents3d.AddPoint(anotherCorner);

                // The display-to-world transform is built as plane-to-world along the view
                // direction, moved to the view target and turned by minus the view twist; its
                // inverse maps world points into the display coordinates that the plot window
                // uses.
                ViewTableRecord acView = curDoc.Editor.GetCurrentView();
                Matrix3d curViewTrans = Matrix3d.PlaneToWorld(acView.ViewDirection);
                curViewTrans = Matrix3d.Displacement(acView.Target - Point3d.Origin) * curViewTrans;
                curViewTrans = Matrix3d.Rotation(-acView.ViewTwist, acView.ViewDirection, acView.Target) * curViewTrans;
                curViewTrans = curViewTrans.Inverse();
                // Transforming an Extents3d yields the box around the transformed corners, so with
                // a twisted view the window grows to cover the rotated frame.
                entents3d.TransformBy(curViewTrans);
                return new Extents2d(entents3d.MinPoint.X, entents3d.MinPoint.Y,
                                        entents3d.MaxPoint.X, entents3d.MaxPoint.Y);
            }
            else
                return new Extents2d(minX, minY, maxX, maxY);
        }

        /// <summary>
        /// Chooses 90 degrees when the frame and the paper differ in orientation, and 0 otherwise.
        /// A shape counts as portrait only when its height is strictly greater than its width, so a
        /// square counts as landscape.
        /// </summary>
        private PlotRotation GetPlotRotation(Point2d plotPaperSize)
        {
            PlotRotation plotRotation = PlotRotation.Degrees000;
            PlotRotation frameRotation = PlotRotation.Degrees000;
            // The frame size comes from corners 0 and 2 of m_FrameExtentPts, divided by
            // m_FrameScale. Example: corners (0,0) and (84100,59400) at scale 100 give 841 by 594,
            // which is landscape.
            double frameWidth = Math.Abs(m_FrameExtentPts[2].X - m_FrameExtentPts[0].X) / m_FrameScale;
            double frameHeitht = Math.Abs(m_FrameExtentPts[2].Y - m_FrameExtentPts[0].Y) / m_FrameScale;
            if (frameHeitht > frameWidth)//竖打
                frameRotation = PlotRotation.Degrees090;

            PlotRotation papaerRotation = PlotRotation.Degrees000;
            double paperWidth = plotPaperSize.X;
            double paperHeight = plotPaperSize.Y;
            if (paperHeight > paperWidth)//竖打
                papaerRotation = PlotRotation.Degrees090;
            // Example: a landscape frame on 210 by 297 paper, which is portrait, gives Degrees090;
            // the same frame on 420 by 297 paper gives Degrees000.
            if (frameRotation != papaerRotation)
                plotRotation = PlotRotation.Degrees090;


            return plotRotation;
        }

        /// <summary>
        /// 获取所有图框Handles
        /// </summary>
        /// <param name="curDoc"></param>
        /// <returns></returns>
        private List<Handle> GetAllFrameHandles(Document curDoc)
        {
            // Frame blocks are recognised by name: every non-layout block definition whose name
            // contains _GW anywhere.
            List<ObjectIdCollection> blkRefColList = new List<ObjectIdCollection>();
            using (Transaction trans = curDoc.Database.TransactionManager.StartTransaction())
            {
                // This first transaction only reads and is disposed without a commit.
                BlockTable blkTable = curDoc.Database.BlockTableId.GetObject(OpenMode.ForRead) as BlockTable;
                foreach (ObjectId blkId in blkTable)
                {
                    BlockTableRecord blkTabRec = blkId.GetObject(OpenMode.ForRead) as BlockTableRecord;
                    if (blkTabRec.IsLayout)
                        continue;
                    if (blkTabRec.Name.LastIndexOf("_GW") == -1)
                        continue;
                    // Only direct references to this definition are gathered; definitions with no
                    // references are dropped.
                    ObjectIdCollection blkRefCol = blkTabRec.GetBlockReferenceIds(true, true);
                    if (blkRefCol.Count > 0)
                    {
                        blkRefColList.Add(blkRefCol);
                    }
                }
            }
            List<Handle> allHandles = new List<Handle>();
            // A second transaction opens each reference and keeps only those owned by the current
            // space, so frames in other layouts or nested in other blocks are left out.
            using (Transaction trans = curDoc.Database.TransactionManager.StartTransaction())
            {
                foreach (ObjectIdCollection blkRefCol in blkRefColList)
                {
                    foreach (ObjectId blkRefId in blkRefCol)
                    {
                        BlockReference blkRef = blkRefId.GetObject(OpenMode.ForRead) as BlockReference;
                        if (blkRef.BlockId != curDoc.Database.CurrentSpaceId)
                            continue;
                        // Handles are returned rather than ObjectIds; a handle keeps identifying
                        // the object within the drawing across sessions.
                        allHandles.Add(blkRef.Handle);
                    }
                }
                trans.Commit();
            }
            return allHandles;
        }
        #endregion
    }
}
