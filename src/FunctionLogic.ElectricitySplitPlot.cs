/*
 * Splits and plots a batch of electricity result drawings, queueing one split-plot record per
 * drawing for later submission. The method first gathers all result IDs, then optionally fetches
 * barcodes from the server and QR images from disk or the server, keyed by those IDs. It then
 * opens or reuses each drawing in CAD and plots it through DrawingPlot. The plot's split sheets
 * inherit the parent's metadata and go into the static SubmitDrawingInfo queue. Any exception
 * stops the whole batch at once, alerts the user and empties that queue.
 */
using MelleRia.Cad.Common;
using MelleRia.Cad.DataInteraction;
using MelleRia.Cad.ResourceDialog;
using MelleRia.Common.Base.DTO;
using MelleRia.Common.Base.Tools;
using System;
using System.Collections.Generic;
using System.IO;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.Windows;

namespace MelleRia.Cad.PlugIn
{
    public partial class FunctionLogic
    {
        /// <summary>
        /// folderIDs must hold an entry for every result ID in needFiles, or the lookup below
        /// throws and aborts the batch; strSelectedPackageDirPath is not read here.
        /// </summary>
        public static void ElectricitySumitSpiltPlotEntryPoint(Dictionary<string, string> folderIDs, List<ResultDrawingDTO> needFiles, string strSelectedPackageDirPath)
        {
            StateProgressBar StateProgressBar_Show = new StateProgressBar(MelleRia.Cad.ResourceDialog.BarState.eSumitResult);
            StateProgressBar_Show.Show();
            StateProgressBar_Show.ShowProcess(10, "开始拆分", null);
            try
            {

                string[] resIDs = new string[needFiles.Count];
                //批量获取条码
                for (int j = 0; j < needFiles.Count; j++)
                {
                    resIDs[j] = needFiles[j].ID;
                }
                Dictionary<string, string> strBarCodes = new Dictionary<string, string>();
                // Barcodes are requested in one server call, and the answer is paired with IDs by
                // position, so the list must come back in the same order and with the same count
                // as resIDs.
                if (GlobalData.IsBarcode.CompareTo("是") == 0)
                {
                    List<string> strCodeList = ServerProjectData.GetResultBarCode(resIDs);
                    if (null == strCodeList || strCodeList.Count != resIDs.Length)
                    {
                        throw new Exception("条码获取失败!");
                    }
                    for (int i = 0; i < strCodeList.Count; i++)
                    {
                        // Add throws on a repeated result ID, so needFiles is expected to hold
                        // each ID once.
                        strBarCodes.Add(resIDs[i], strCodeList[i]);
                    }
                }

                Dictionary<string, QRCodeInfo> qRCodeInfos = new Dictionary<string, QRCodeInfo>();
                if (GlobalData.IsQRcode.CompareTo("是") == 0)
                {
                    QRCodeInfo resinfo;
                    foreach (string item in resIDs)
                    {
                        string sPath = GlobalData.g_strSignImageRootPath + "\\" + item + ".bmp";
                        // The global ID-to-path table acts as a session cache: an ID already
                        // present skips both the file check and the download.
                        if (!GlobalData.g_HashTbl_SignImageResultIDAndPath.ContainsKey(item))
                        {
                            string DESResultFullName = string.Empty;
                            if (!File.Exists(sPath))
                            {
                                DESResultFullName = ServerProjectData.DownloadQRcodeImg(item, GlobalData.g_strSignImageRootPath);
                                if (!File.Exists(DESResultFullName))
                                {
                                    throw new Exception("二维码获取失败!");
                                }
                            }
                            else
                            {
                                // The file already exists locally, so its known path is recorded
                                // instead of downloading again.
                                DESResultFullName = GlobalData.g_strSignImageRootPath + "\\" + item + ".bmp";
                            }
                            GlobalData.g_HashTbl_SignImageResultIDAndPath.Add(item, DESResultFullName);
                        }
                        resinfo = new QRCodeInfo();
                        resinfo.Name = item;
                        // LocalPath is always the root-plus-ID ".bmp" path built above, not the
                        // path returned by the download call.
                        resinfo.LocalPath = sPath;
                        qRCodeInfos.Add(item, resinfo);
                    }

                }
                // Integer division shares 90 percent across the files, with the first 10 already
                // shown. For example, 7 files give 90/7 = 12, so the bar reads 12, 24, ... 84
                // before jumping to 100. An empty list divides by zero here, and the catch reports
                // that as an interrupted run.
                double stepValue = 90 / needFiles.Count;

                int stepCount = 1;
                foreach (var Result_File in needFiles)
                {
                    StateProgressBar_Show.ShowProcess((Convert.ToInt16(stepValue * stepCount)), Result_File.Name + ".dwg", null);
                    stepCount++;
                    // The bar is hidden while CAD opens and plots the drawing, then shown again at
                    // the end of each iteration.
                    StateProgressBar_Show.Hide();
                    CacheTool.ResultAdd(Result_File);
                    // A drawing that is already open is reused, so only drawings this method opens
                    // itself need a fresh OpenDwg call.
                    Document newDoc = CADBase.IsDwgOpen(Result_File.FilePath);
                    if (null == newDoc)
                    {
                        newDoc = CADBase.OpenDwg(Result_File.FilePath, false);
                        if (null == newDoc)
                        {
                            throw new Exception("打开成品区：" + FunctionTools.GetResultLocalPath(Result_File.FilePath) + "失败！");
                        }
                    }

                    CADBase.ActiveDocment(newDoc);
                    // Each handled path is appended to the comma-separated needCloseFilePaths
                    // field, including drawings that were already open.
                    needCloseFilePaths += Result_File.FilePath + ",";

                    SpiltPlotFileInfo spiltInfo = new SpiltPlotFileInfo();
                    spiltInfo.strPackageID = folderIDs[Result_File.ID];
                    spiltInfo.MianResult = Result_File;

                    DrawingPlot dp = new DrawingPlot();
                    if (GlobalData.IsBarcode.CompareTo("是") == 0)
                    {
                        // These lookups cannot miss, because the dictionaries were filled for
                        // every ID under the same settings checked here.
                        dp.SetBarcode(strBarCodes[Result_File.ID]);
                    }
                    if (GlobalData.IsQRcode.CompareTo("是") == 0)
                    {
                        dp.SetQRCodeInfo(qRCodeInfos[Result_File.ID]);
                    }
                    // A false result is turned into an exception, so one failed plot stops every
                    // remaining drawing.
                    bool needPlot = dp.ElectricityDrawingPlotProcess();
                    if (!needPlot)
                    {
                        throw new Exception("打印文件失败！");
                    }
                    spiltInfo.BelongResults = dp.GetSpiltResult();
                    spiltInfo.PDFFilePaths = dp.GetPlotFile(PlotType.eToPdf);
                    for (int i = 0; i < spiltInfo.BelongResults.Count; i++)
                    {
                        // Each split sheet's code gets the parent code in parentheses, e.g. "S1"
                        // with parent "E-100" becomes "S1(E-100)". The other fields link the sheet
                        // to its parent and copy the parent's project, design and review data.
                        spiltInfo.BelongResults[i].Code = spiltInfo.BelongResults[i].Code + "(" + Result_File.Code + ")";
                        spiltInfo.BelongResults[i].XrefsFileID = Result_File.XrefsFileID;
                        spiltInfo.BelongResults[i].FontFileID = Result_File.FontFileID;
                        spiltInfo.BelongResults[i].MajorCode = Result_File.MajorCode;
                        spiltInfo.BelongResults[i].Designer = Result_File.Designer;
                        spiltInfo.BelongResults[i].DesignerID = Result_File.DesignerID;
                        spiltInfo.BelongResults[i].State = Result_File.State;
                        spiltInfo.BelongResults[i].CoSignState = Result_File.CoSignState;
                        spiltInfo.BelongResults[i].ParentVersion = Result_File.Version;
                        spiltInfo.BelongResults[i].Remark = Result_File.Remark;
                        spiltInfo.BelongResults[i].PrjID = Result_File.PrjID;
                        spiltInfo.BelongResults[i].PrjNodeID = Result_File.PrjNodeID;
                        spiltInfo.BelongResults[i].PhaseValue = Result_File.PhaseValue;
                        spiltInfo.BelongResults[i].MonomerInfo = Result_File.MonomerInfo;
                        spiltInfo.BelongResults[i].MajorCode = Result_File.MajorCode;
                        spiltInfo.BelongResults[i].AuditPathID = Result_File.AuditPathID;
                        spiltInfo.BelongResults[i].ParentID = Result_File.ID;
                        spiltInfo.BelongResults[i].ParentVersion = Result_File.Version;


                    }
                    // A sheet set is queued only after it has plotted without error, and a failure
                    // clears the queue in the catch below.
                    SubmitDrawingInfo.m_SpiltPoltFileInfos.Add(spiltInfo);
                    StateProgressBar_Show.Show();
                }
                // This line is reached only when every drawing plotted; otherwise the catch sets
                // 100 with the interrupted label.
                StateProgressBar_Show.ShowProcess(100, "已完成", null);
            }
            catch (Exception ex)
            {
                StateProgressBar_Show.ShowProcess(100, "已中断", null);
                Application.ShowAlertDialog("打印异常：" + ex.Message);
                // Clear empties the whole static list, including entries queued by earlier calls,
                // not only those from this batch.
                SubmitDrawingInfo.m_SpiltPoltFileInfos.Clear();
                return;
            }
        }
    }
}
