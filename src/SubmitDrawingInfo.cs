/*
 * Uploads plotted drawing files (PDF, PLT, DWF, TIF) to the server for items queued in two static
 * lists. Each Start method runs its worker on a new thread and joins it, so the caller waits until
 * every item has been handled. For each format, the worker polls until the file exists and can be
 * opened exclusively, asks the user whether to skip after a long wait, and then sends the file
 * through a ServerProjectData upload call. SubmitResultPoltFile sends one record per entry in
 * m_PoltFileInfos. The two split workers walk every sheet of each m_SpiltPoltFileInfos entry: one
 * updates each sheet on the server, the other creates a new record per sheet and sends only PDF
 * and DWF. Both upload against the record the server returns. A progress bar advances once per
 * entry, and the first two workers write a log entry through LoggerManager even when an upload
 * fails.
 */
using MelleRia.Cad.Common;
using MelleRia.Cad.DataInteraction;
using MelleRia.Cad.ResourceDialog;
using MelleRia.Common.Base.DTO;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace MelleRia.Cad.PlugIn
{
    /// <summary>
    /// All state here is static, so one set of pending items is shared by every caller. The lists
    /// are filled before a Start method is called. The workers read entries but never remove them,
    /// so running a worker again without clearing a list sends the same items again.
    /// </summary>
    class SubmitDrawingInfo
    {
        //提交的图纸信息文件
        public static List<PlotFileInfo> m_PoltFileInfos=new List<PlotFileInfo>();

        /// <summary>
        /// Each entry pairs a main result and a package id with a list of sheets (BelongResults)
        /// and one path list per format. A non-empty path list is indexed with the sheet index, so
        /// it needs an entry at every index of BelongResults. An empty list means that format is
        /// not sent for any sheet of the entry.
        /// </summary>
        public static List<SpiltPlotFileInfo> m_SpiltPoltFileInfos = new List<SpiltPlotFileInfo>();

        //开启提交图纸信息处理线程
        public static void StartSubmitProcessor()
        {
            // Returning on an empty list is what keeps the worker from dividing 80 by a count of
            // zero when it works out the progress step.
            if (m_PoltFileInfos.Count == 0)
            {
                return;
            }
            //开启后台线程处理数据
            Thread loginThread = new Thread(new ThreadStart(SubmitResultPoltFile));
            // The worker runs on its own thread, but the caller does not continue in parallel with
            // it.
            loginThread.Start();
            // Join blocks the calling thread until every item has been processed and every dialog
            // the worker raises has been answered, so this method returns only after the whole
            // upload run.
            loginThread.Join();
        }

        //处理提交图纸信息
        public static void SubmitResultPoltFile()
        {
            // The bar is created and shown from the worker thread. It gets 10 as its first
            // position, then one step per item, then 100 when the loop ends.
            StateProgressBar ProgressBar = new StateProgressBar(BarState.Execute);
            ProgressBar.Show();
            ProgressBar.ShowProcess(BarState.Execute,10, "开始上传打印文件", null);
            // These logger fields are set once for the whole run and are shared by every log entry
            // the loop writes. Only ResultID and WBSID are replaced for each item.
            LoggerManager.CurLoggerMessage.Message = string.Empty;
            LoggerManager.CurLoggerMessage.FuntionName = "提交打印文件";
            LoggerManager.CurLoggerMessage.UserName = GlobalData.CurUserDTO.UserName;
            // numCount starts at 1, so the first item already moves the bar one full step, and the
            // last item lands on the count times the step.
            int numCount = 1;
            // The division is done in integers before the result becomes a double. For example, 3
            // items give 80/3 = 26, so the bar shows 26, 52 and 78. Any count above 80 gives a
            // step of 0.
            double nPanelNum = 80 / m_PoltFileInfos.Count;
            // Each item has its own try, so a failure in one item ends only that item, and the
            // loop moves on to the next.
            for (int i = 0; i < m_PoltFileInfos.Count; i++)
            {
                // The ids are set before the try, so the log entry written in the finally block
                // carries this item's ids even when the upload throws.
                LoggerManager.CurLoggerMessage.ResultID = m_PoltFileInfos[i].belongResult.ID;
                LoggerManager.CurLoggerMessage.WBSID = m_PoltFileInfos[i].belongResult.PrjNodeID;

                try
                {
                    // The label is the result's file name without folder or extension. Because
                    // this call is inside the try, an error here is reported like an upload error.
                    ProgressBar.ShowProcess(BarState.Execute, Convert.ToInt32(nPanelNum * (numCount++)), Path.GetFileNameWithoutExtension(m_PoltFileInfos[i].belongResult.FilePath), null);
                    #region 上传计划成果的布局图
                    // A path equal to the literal 不打印 means this format was not printed and is
                    // skipped entirely. Any other value is treated as a file the plot will
                    // produce, and the worker waits for it.
                    if (m_PoltFileInfos[i].PDFFilePath != "不打印")
                    {
                        // errorCount counts failed exclusive opens of an existing file.
                        // errorCount2 counts polls on which the file did not exist yet. The two
                        // limits are checked separately.
                        int errorCount = 0;
                        int errorCount2 = 0;
                        //等待文件生成完毕
                        while (true)
                        {
                            // A missing file is polled every 500 ms. After 31 misses, about 15.5
                            // seconds of sleeping, the user is asked whether to skip. errorCount2
                            // is never reset, so answering No brings the question back after each
                            // further half-second poll.
                            if (!File.Exists(m_PoltFileInfos[i].PDFFilePath))
                            {
                                Thread.Sleep(500);
                                errorCount2++;
                                if (errorCount2 > 30)
                                {
                                    string strError = m_PoltFileInfos[i].PDFFilePath + "请确认打印过程是否完毕！如果已完毕则文件未打印成功！是否略过？";
                                    if (MessageBox.Show(strError, "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                                    {
                                        // Answering Yes leaves the wait loop, and the upload
                                        // below is skipped because the file does not exist.
                                        break;
                                    }
                                }
                                continue;
                            }
                            else
                            {
                                // Opening with FileShare.None fails while another process still
                                // has the file open. A successful open is therefore taken to mean
                                // the plot output has been fully written.
                                try
                                {
                                    //文件流独占访问
                                    FileStream stream = File.Open(m_PoltFileInfos[i].PDFFilePath, FileMode.Open, FileAccess.ReadWrite, FileShare.None);
                                    // File.Open either returns a stream or throws, so reaching
                                    // here means the lock was obtained. The stream is closed at
                                    // once so the upload can read the file.
                                    if (stream != null)
                                    {
                                        stream.Close();
                                        break;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // Any exception from the open is handled the same way: wait
                                    // one second and try again. The 31st failure, after about 31
                                    // seconds, ends the wait.
                                    Thread.Sleep(1000);
                                    errorCount++;
                                    if (errorCount > 30)
                                    {
                                        // Giving up here still leaves an existing file, so the
                                        // check below lets the upload run even though the
                                        // exclusive open never succeeded.
                                        break;
                                    }
                                    continue;
                                }
                            }
                        }
                        // This check is what turns the user's skip answer into no upload, because
                        // a file that never appeared fails it.
                        if (File.Exists(m_PoltFileInfos[i].PDFFilePath))
                        {
                            // The PDF is sent against the result's own ID. A null reply becomes an
                            // exception, which the item's catch reports. The remaining formats of
                            // this item are then not attempted.
                            ResultDrawingDTO resultInfo = ServerProjectData.UploadResultPlotFilePdfInfo(m_PoltFileInfos[i].belongResult.ID, m_PoltFileInfos[i].PDFFilePath);
                            if (resultInfo == null)
                            {
                                throw new Exception(m_PoltFileInfos[i].PDFFilePath + "上传失败！");
                            }
                        }
                    }

                    // The PLT file goes through the same wait and upload as the PDF above, but
                    // with its own counters, so time spent waiting on the PDF does not count here.
                    if (m_PoltFileInfos[i].PLTFilePath != "不打印")
                    {
                        int errorCount = 0;
                        int errorCount2 = 0;
                        //等待文件生成完毕
                        while (true)
                        {
                            if (!File.Exists(m_PoltFileInfos[i].PLTFilePath))
                            {
                                Thread.Sleep(500);
                                errorCount2++;
                                if (errorCount2 > 30)
                                {
                                    string strError = m_PoltFileInfos[i].PLTFilePath + "请确认打印过程是否完毕！如果已完毕则文件未打印成功！是否略过？";
                                    if (MessageBox.Show(strError, "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                                    {
                                        break;
                                    }
                                }
                                continue;
                            }
                            else
                            {
                                try
                                {
                                    //文件流独占访问
                                    FileStream stream = File.Open(m_PoltFileInfos[i].PLTFilePath, FileMode.Open, FileAccess.ReadWrite, FileShare.None);
                                    if (stream != null)
                                    {
                                        stream.Close();
                                        break;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Thread.Sleep(1000);
                                    errorCount++;
                                    if (errorCount > 30)
                                    {
                                        break;
                                    }
                                    continue;
                                }
                            }
                        }
                        if (File.Exists(m_PoltFileInfos[i].PLTFilePath))
                        {
                            // A null reply from the PLT upload stops this item in the same way.
                            // DWF and TIF for this item are then not tried.
                            ResultDrawingDTO resultInfo = ServerProjectData.UploadResultPlotFilePltInfo(m_PoltFileInfos[i].belongResult.ID, m_PoltFileInfos[i].PLTFilePath);
                            if (resultInfo == null)
                            {
                                throw new Exception(m_PoltFileInfos[i].PLTFilePath + "上传失败！");
                            }
                        }
                    }
                    // The DWF file is handled third. Each format is waited for in turn, so a slow
                    // file holds up the later formats of the same item.
                    if (m_PoltFileInfos[i].DWFFilePath != "不打印")
                    {
                        int errorCount = 0;
                        int errorCount2 = 0;
                        //等待文件生成完毕
                        while (true)
                        {
                            if (!File.Exists(m_PoltFileInfos[i].DWFFilePath))
                            {
                                Thread.Sleep(500);
                                errorCount2++;
                                if (errorCount2 > 30)
                                {
                                    string strError = m_PoltFileInfos[i].DWFFilePath + "请确认打印过程是否完毕！如果已完毕则文件未打印成功！是否略过？";
                                    if (MessageBox.Show(strError, "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                                    {
                                        break;
                                    }
                                }
                                continue;
                            }
                            else
                            {
                                try
                                {
                                    //文件流独占访问
                                    FileStream stream = File.Open(m_PoltFileInfos[i].DWFFilePath, FileMode.Open, FileAccess.ReadWrite, FileShare.None);
                                    if (stream != null)
                                    {
                                        stream.Close();
                                        break;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Thread.Sleep(1000);
                                    errorCount++;
                                    if (errorCount > 30)
                                    {
                                        break;
                                    }
                                    continue;
                                }
                            }
                        }
                        if (File.Exists(m_PoltFileInfos[i].DWFFilePath))
                        {
                            // The DWF upload uses the same result ID as the PDF and PLT uploads,
                            // so all formats of an item attach to one server record.
                            ResultDrawingDTO resultInfo = ServerProjectData.UploadResultPlotFileDwfInfo(m_PoltFileInfos[i].belongResult.ID, m_PoltFileInfos[i].DWFFilePath);
                            if (resultInfo == null)
                            {
                                throw new Exception(m_PoltFileInfos[i].DWFFilePath + "上传失败！");
                            }
                        }
                    }

                    //tif打印
                    if (m_PoltFileInfos[i].TIFFilePath != "不打印")
                    {
                        // TIF is the last format for an item. It is reached only if the three
                        // earlier formats were skipped, uploaded or gave up without throwing.
                        int errorCount = 0;
                        int errorCount2 = 0;
                        //等待文件生成完毕
                        while (true)
                        {
                            if (!File.Exists(m_PoltFileInfos[i].TIFFilePath))
                            {
                                Thread.Sleep(500);
                                errorCount2++;
                                if (errorCount2 > 30)
                                {
                                    string strError = m_PoltFileInfos[i].TIFFilePath + "请确认打印过程是否完毕！如果已完毕则文件未打印成功！是否略过？";
                                    if (MessageBox.Show(strError, "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                                    {
                                        break;
                                    }
                                }
                                continue;
                            }
                            else
                            {
                                try
                                {
                                    //文件流独占访问
                                    FileStream stream = File.Open(m_PoltFileInfos[i].TIFFilePath, FileMode.Open, FileAccess.ReadWrite, FileShare.None);
                                    if (stream != null)
                                    {
                                        stream.Close();
                                        break;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Thread.Sleep(1000);
                                    errorCount++;
                                    if (errorCount > 30)
                                    {
                                        break;
                                    }
                                    continue;
                                }
                            }
                        }
                        if (File.Exists(m_PoltFileInfos[i].TIFFilePath))
                        {
                            // As with the other formats, a null reply from the TIF upload is
                            // turned into an exception so that the item's catch can report it.
                            ResultDrawingDTO resultInfo = ServerProjectData.UploadResultPlotFileTiffInfo(m_PoltFileInfos[i].belongResult.ID, m_PoltFileInfos[i].TIFFilePath);
                            if (resultInfo == null)
                            {
                                throw new Exception(m_PoltFileInfos[i].TIFFilePath + "上传失败！");
                            }
                        }
                    }
                    #endregion
                }
                catch (Exception ex)
                {
                    // The reason is stored in the logger message before the finally block writes
                    // the entry, so the log records why this item failed.
                    LoggerManager.CurLoggerMessage.Message = "上传打印文件异常！原因：" + ex.Message;
                    // The message box is shown from the worker thread and blocks it until
                    // dismissed. Because the caller is waiting in Join, the whole run pauses until
                    // the user closes it.
                    MessageBox.Show("上传打印文件异常！原因：" + ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    // The continue still runs the finally block, so exactly one log entry is
                    // written for every item, whether it failed or not.
                    continue;
                }
                finally
                {
                    //上传出错也要记录
                    LoggerManager.AddLogger();
                }
            }
            // The bar is set to 100 after the loop, regardless of how many items failed or were
            // skipped.
            ProgressBar.ShowProcess(100, "已完成", null);
            // The one-second pause leaves the finished state on screen before the worker returns
            // and the caller's Join completes.
            Thread.Sleep(1000);
        }

        //--------------------------------------------------------------------------
        //开启提交图纸信息处理线程
        public static void StartSubmitSpiltPDFProcessor()
        {
            // This checks the split list, which both split workers read. Without this check, the
            // worker's division by the count would fail on an empty list.
            if (m_SpiltPoltFileInfos.Count == 0)
            {
                return;
            }
            //开启后台线程处理数据
            Thread loginThread = new Thread(new ThreadStart(SubmitSpiltResultPoltFile));
            // The split worker runs on a new thread as well, and this method waits for it like the
            // one above.
            loginThread.Start();
            // Join blocks until every sheet of every split entry has been processed.
            loginThread.Join();
        }

        //处理提交图纸信息
        public static void SubmitSpiltResultPoltFile()
        {
            // This worker sends files per sheet rather than per entry. The progress bar and logger
            // are set up in the same way as in SubmitResultPoltFile.
            StateProgressBar ProgressBar = new StateProgressBar(BarState.Execute);
            ProgressBar.Show();
            ProgressBar.ShowProcess(BarState.Execute, 10, "开始上传打印文件", null);
            LoggerManager.CurLoggerMessage.Message = string.Empty;
            LoggerManager.CurLoggerMessage.FuntionName = "提交打印文件";
            // User name and function name stay the same for every log entry written in this run.
            LoggerManager.CurLoggerMessage.UserName = GlobalData.CurUserDTO.UserName;
            int numCount = 1;
            // The step is per split entry, not per sheet. For example, 4 entries with any number
            // of sheets give 80/4 = 20, and the bar shows 20, 40, 60 and 80.
            double nPanelNum = 80 / m_SpiltPoltFileInfos.Count;
            for (int i = 0; i < m_SpiltPoltFileInfos.Count; i++)
            {
                // The log ids are set once per entry, before the sheet loop, so every sheet's log
                // entry carries the main result's ID and the package id.
                LoggerManager.CurLoggerMessage.ResultID = m_SpiltPoltFileInfos[i].MianResult.ID;
                LoggerManager.CurLoggerMessage.WBSID = m_SpiltPoltFileInfos[i].strPackageID;
                // This call is outside any try, so an exception here leaves the worker instead of
                // being reported as a sheet failure.
                ProgressBar.ShowProcess(BarState.Execute, Convert.ToInt32(nPanelNum * (numCount++)), m_SpiltPoltFileInfos[i].MianResult.Code, null);
                // Sheet j is matched to index j in each non-empty path list. A list shorter than
                // BelongResults throws inside the try, and that sheet is reported as failed.
                for (int j = 0; j < m_SpiltPoltFileInfos[i].BelongResults.Count; j++)
                {
                    #region 上传计划成果的布局图
                    try
                    {
                    // The sheet is updated on the server before any file is sent. The returned
                    // record's ID, not the main result's ID, is the one every upload below uses.
                    ResultDrawingDTO resultDrawingDTO = ServerProjectData.UpdateSplitPrintFile(m_SpiltPoltFileInfos[i].strPackageID, m_SpiltPoltFileInfos[i].BelongResults[j]);
                    if (resultDrawingDTO == null)
                    {
                        // This exception is thrown inside the try, so it is handled by this
                        // loop's catch.
                        throw new Exception(m_SpiltPoltFileInfos[i].BelongResults[j].Code + "成果信息更新失败！");
                    }
                        // A non-empty list means this format exists for every sheet of the entry.
                        // An empty list skips the format for all sheets.
                        if (m_SpiltPoltFileInfos[i].PDFFilePaths.Count > 0)
                        {
                            int errorCount = 0;
                            int errorCount2 = 0;
                            //等待文件生成完毕
                            while (true)
                            {
                                // A missing sheet file is polled with the same 500 ms interval and
                                // 31-miss threshold as in SubmitResultPoltFile.
                                if (!File.Exists(m_SpiltPoltFileInfos[i].PDFFilePaths[j]))
                                {
                                    Thread.Sleep(500);
                                    errorCount2++;
                                    if (errorCount2 > 30)
                                    {
                                        string strError = m_SpiltPoltFileInfos[i].PDFFilePaths[j] + "请确认打印过程是否完毕！如果已完毕则文件未打印成功！是否略过？";
                                        if (MessageBox.Show(strError, "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                                        {
                                            break;
                                        }
                                    }
                                    continue;
                                }
                                else
                                {
                                    try
                                    {
                                        //文件流独占访问
                                        FileStream stream = File.Open(m_SpiltPoltFileInfos[i].PDFFilePaths[j], FileMode.Open, FileAccess.ReadWrite, FileShare.None);
                                        if (stream != null)
                                        {
                                            stream.Close();
                                            // Only the PDF branch adds this half-second pause
                                            // after the lock is released and before the upload.
                                            Thread.Sleep(500);
                                            break;
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        Thread.Sleep(1000);
                                        errorCount++;
                                        // After 31 failed opens the wait ends, and the existence
                                        // check below still lets the upload go ahead.
                                        if (errorCount > 30)
                                        {
                                            break;
                                        }
                                       continue;
                                    }
                                }
                            }

                            if (File.Exists(m_SpiltPoltFileInfos[i].PDFFilePaths[j]))
                            {
                                // The PDF is attached to the record returned by
                                // UpdateSplitPrintFile, so each sheet's files go to that sheet's
                                // own record.
                                ResultDrawingDTO resultInfo = ServerProjectData.UploadResultPlotFilePdfInfo(resultDrawingDTO.ID, m_SpiltPoltFileInfos[i].PDFFilePaths[j]);
                                if (resultInfo == null)
                                {
                                    throw new Exception(m_SpiltPoltFileInfos[i].PDFFilePaths[j] + "上传失败！");
                                }
                            }
                        }
                        // The PLT file of the same sheet is taken from the same index j as the
                        // PDF.
                        if (m_SpiltPoltFileInfos[i].PLTFilePaths.Count > 0)
                        {
                            int errorCount = 0;
                            int errorCount2 = 0;
                            //等待文件生成完毕
                            while (true)
                            {
                                if (!File.Exists(m_SpiltPoltFileInfos[i].PLTFilePaths[j]))
                                {
                                    Thread.Sleep(500);
                                    errorCount2++;
                                    if (errorCount2 > 30)
                                    {
                                        string strError = m_SpiltPoltFileInfos[i].PLTFilePaths[j] + "请确认打印过程是否完毕！如果已完毕则文件未打印成功！是否略过？";
                                        if (MessageBox.Show(strError, "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                                        {
                                            break;
                                        }
                                    }

                                    continue;
                                }
                                else
                                {
                                    try
                                    {
                                        //文件流独占访问
                                        FileStream stream = File.Open(m_SpiltPoltFileInfos[i].PLTFilePaths[j], FileMode.Open, FileAccess.ReadWrite, FileShare.None);
                                        if (stream != null)
                                        {
                                            stream.Close();
                                            break;
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        Thread.Sleep(1000);
                                        errorCount++;
                                        if (errorCount > 30)
                                        {
                                            break;
                                        }
                                        continue;
                                    }
                                }
                            }

                            if (File.Exists(m_SpiltPoltFileInfos[i].PLTFilePaths[j]))
                            {
                                // A null reply here throws into the sheet's catch, so this sheet's
                                // DWF and TIF files are not attempted.
                                ResultDrawingDTO resultInfo = ServerProjectData.UploadResultPlotFilePltInfo(resultDrawingDTO.ID, m_SpiltPoltFileInfos[i].PLTFilePaths[j]);
                                if (resultInfo == null)
                                {
                                    throw new Exception(m_SpiltPoltFileInfos[i].PLTFilePaths[j] + "上传失败！");
                                }
                            }
                        }
                        // DWF uses the same index rule. If this list is non-empty but shorter than
                        // the sheet list, this sheet fails with an index error.
                        if (m_SpiltPoltFileInfos[i].DWFFilePaths.Count > 0)
                        {
                            int errorCount = 0;
                            int errorCount2 = 0;
                            //等待文件生成完毕
                            while (true)
                            {
                                if (!File.Exists(m_SpiltPoltFileInfos[i].DWFFilePaths[j]))
                                {
                                    Thread.Sleep(500);
                                    errorCount2++;
                                    if (errorCount2 > 30)
                                    {
                                        string strError = m_SpiltPoltFileInfos[i].DWFFilePaths[j] + "请确认打印过程是否完毕！如果已完毕则文件未打印成功！是否略过？";
                                        if (MessageBox.Show(strError, "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                                        {
                                            break;
                                        }
                                    }

                                    continue;
                                }
                                else
                                {
                                    try
                                    {
                                        //文件流独占访问
                                        FileStream stream = File.Open(m_SpiltPoltFileInfos[i].DWFFilePaths[j], FileMode.Open, FileAccess.ReadWrite, FileShare.None);
                                        if (stream != null)
                                        {
                                            stream.Close();
                                            break;
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        Thread.Sleep(1000);
                                        errorCount++;
                                        if (errorCount > 30)
                                        {
                                            break;
                                        }
                                        continue;
                                    }
                                }
                            }

                            if (File.Exists(m_SpiltPoltFileInfos[i].DWFFilePaths[j]))
                            {
                                // The DWF upload goes to the same per-sheet record as the PDF and
                                // PLT above.
                                ResultDrawingDTO resultInfo = ServerProjectData.UploadResultPlotFileDwfInfo(resultDrawingDTO.ID, m_SpiltPoltFileInfos[i].DWFFilePaths[j]);
                                if (resultInfo == null)
                                {
                                    throw new Exception(m_SpiltPoltFileInfos[i].DWFFilePaths[j] + "上传失败！");
                                }
                            }
                        }
                        //TIFF
                        if (m_SpiltPoltFileInfos[i].TIFFilePaths.Count > 0)
                        {
                            // TIF is handled last for each sheet, using the same wait limits as
                            // the other formats.
                            int errorCount = 0;
                            int errorCount2 = 0;
                            //等待文件生成完毕
                            while (true)
                            {
                                if (!File.Exists(m_SpiltPoltFileInfos[i].TIFFilePaths[j]))
                                {
                                    Thread.Sleep(500);
                                    errorCount2++;
                                    if (errorCount2 > 30)
                                    {
                                        string strError = m_SpiltPoltFileInfos[i].TIFFilePaths[j] + "请确认打印过程是否完毕！如果已完毕则文件未打印成功！是否略过？";
                                        if (MessageBox.Show(strError, "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                                        {
                                            break;
                                        }
                                    }

                                    continue;
                                }
                                else
                                {
                                    try
                                    {
                                        //文件流独占访问
                                        FileStream stream = File.Open(m_SpiltPoltFileInfos[i].TIFFilePaths[j], FileMode.Open, FileAccess.ReadWrite, FileShare.None);
                                        if (stream != null)
                                        {
                                            stream.Close();
                                            break;
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        Thread.Sleep(1000);
                                        errorCount++;
                                        if (errorCount > 30)
                                        {
                                            break;
                                        }
                                        continue;
                                    }
                                }
                            }

                            if (File.Exists(m_SpiltPoltFileInfos[i].TIFFilePaths[j]))
                            {
                                // As with the other formats, a null reply from the TIF upload is
                                // raised as an exception for the sheet's catch to report.
                                ResultDrawingDTO resultInfo = ServerProjectData.UploadResultPlotFileTiffInfo(resultDrawingDTO.ID, m_SpiltPoltFileInfos[i].TIFFilePaths[j]);
                                if (resultInfo == null)
                                {
                                    throw new Exception(m_SpiltPoltFileInfos[i].TIFFilePaths[j] + "上传失败！");
                                }
                            }
                        }

                    }
                    catch (Exception ex)
                    {
                        // Failures are caught per sheet, so one bad sheet does not stop the other
                        // sheets of the same entry or later entries.
                        LoggerManager.CurLoggerMessage.Message = "上传打印文件异常！原因：" + ex.Message;
                        MessageBox.Show("上传打印文件异常！原因：" + ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        // The continue still reaches the finally block, so one log entry is
                        // written for each sheet, not for each entry.
                        continue;
                    }
                    finally
                    {
                        //上传出错也要记录
                        LoggerManager.AddLogger();
                    }
                    #endregion
                }
            }
            // The bar is set to the finished state once all entries and sheets have been visited.
            ProgressBar.ShowProcess(100, "已完成", null);
            Thread.Sleep(1000);
        }

        //开启提交图纸信息处理线程
        public static void StartSubmitSpiltPDFResultProcessor()
        {
            // This runs the third worker over the same split list as StartSubmitSpiltPDFProcessor,
            // so both read the same entries.
            if (m_SpiltPoltFileInfos.Count == 0)
            {
                return;
            }
            //开启后台线程处理数据
            Thread loginThread = new Thread(new ThreadStart(SubmitSpiltPDFResultFile));
            loginThread.Start();
            // As with the other Start methods, the caller is blocked until this worker has gone
            // through every sheet.
            loginThread.Join();
        }

        //处理提交图纸信息
        public static void SubmitSpiltPDFResultFile()
        {
            // This worker writes no log entries. Failures here are reported only through message
            // boxes.
            StateProgressBar ProgressBar = new StateProgressBar(BarState.Execute);
            ProgressBar.Show();
            ProgressBar.ShowProcess(BarState.Execute, 10, "开始上传打印文件", null);
            int numCount = 1;
            // The step is worked out as in the other workers. For example, 5 entries give 80/5 =
            // 16 per entry.
            double nPanelNum = 80 / m_SpiltPoltFileInfos.Count;
            for (int i = 0; i < m_SpiltPoltFileInfos.Count; i++)
            {
                // Progress moves once per entry, before its sheets are processed.
                ProgressBar.ShowProcess(BarState.Execute, Convert.ToInt32(nPanelNum * (numCount++)), m_SpiltPoltFileInfos[i].MianResult.Code, null);
                // Only the server calls inside the upload blocks have their exceptions caught. An
                // exception from anything else in this loop, such as indexing a short path list,
                // leaves the worker.
                for (int j = 0; j < m_SpiltPoltFileInfos[i].BelongResults.Count; j++)
                {
                    #region 上传计划成果的布局图
                    // The variable first holds the listed sheet so its sign position can be
                    // checked. After that it is replaced by the record the server returns.
                    ResultDrawingDTO resultDrawingDTO = m_SpiltPoltFileInfos[i].BelongResults[j];
                    // When the setting equals 是, a sheet without PDFSignPositionInfo is reported
                    // as an error and skipped before anything is created on the server.
                    if (GlobalData.IsCalculationPDFSignPosition .Equals("是"))
                    {
                        if (string.IsNullOrEmpty(resultDrawingDTO.PDFSignPositionInfo))
                        {
                            string strTip = string.Format("{0}收集的位置信息为空！", resultDrawingDTO.Code);
                            MessageBox.Show(strTip, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            continue;
                        }
                    }
                    // A new record is created on the server for each split sheet. A null reply
                    // is reported to the user and that sheet is skipped.
                    resultDrawingDTO = ServerProjectData.NewSpiltResultDrawingInfo(m_SpiltPoltFileInfos[i].strPackageID, m_SpiltPoltFileInfos[i].BelongResults[j]);
                    if (resultDrawingDTO == null)
                    {
                        MessageBox.Show(m_SpiltPoltFileInfos[i].BelongResults[j].Code + "成果信息创建失败！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        continue;
                    }
                    // Only PDF and DWF are handled here. PLT and TIF lists on the entry are
                    // ignored by this worker.
                    if (m_SpiltPoltFileInfos[i].PDFFilePaths.Count > 0)
                    {
                        int errorCount = 0;
                        int errorCount2 = 0;
                        //等待文件生成完毕
                        while (true)
                        {
                            // The missing-file wait and the skip question work the same way as in
                            // the other workers.
                            if (!File.Exists(m_SpiltPoltFileInfos[i].PDFFilePaths[j]))
                            {
                                Thread.Sleep(500);
                               
                                errorCount2++;
                                if (errorCount2 > 30)
                                {
                                    string strError = m_SpiltPoltFileInfos[i].PDFFilePaths[j] + "请确认打印过程是否完毕！如果已完毕则文件未打印成功！是否略过？";
                                    if (MessageBox.Show(strError, "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                                    {
                                        break;
                                    }
                                }
                                continue;
                            }
                            else
                            {
                                // Here the upload happens only inside the successful exclusive
                                // open. Skipping a missing file, or giving up after 31 failed
                                // opens, therefore sends nothing for this format.
                                try
                                {
                                    //文件流独占访问
                                    FileStream stream = File.Open(m_SpiltPoltFileInfos[i].PDFFilePaths[j], FileMode.Open, FileAccess.ReadWrite, FileShare.None);
                                    if (stream != null)
                                    {
                                        stream.Close();

                                        // The upload has its own try, so an exception from it is
                                        // reported to the user and not retried as a lock wait.
                                        // The reply from the server is not checked.
                                        try
                                        {
                                            // The PDF goes through UploadResultMainDrawingInfo,
                                            // unlike the other workers, and is tied to the newly
                                            // created record's ID.
                                            ResultDrawingDTO resultInfo = ServerProjectData.UploadResultMainDrawingInfo(resultDrawingDTO.ID, m_SpiltPoltFileInfos[i].PDFFilePaths[j]);
                                        }
                                        catch (Exception uploadEx)
                                        {
                                            MessageBox.Show("上传打印文件异常！原因：" + uploadEx.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                        }
                                        break;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Thread.Sleep(1000);
                                    errorCount++;
                                    // Reaching the limit ends the wait with no upload, because
                                    // this worker has no later existence check that sends the file
                                    // anyway.
                                    if (errorCount > 30)
                                    {
                                        break;
                                    }
                                    continue;
                                }
                            }
                        }
                    }
                    // The DWF file for sheet j is taken from the same index as its PDF. It is
                    // waited for only after the PDF step has finished or been skipped.
                    if (m_SpiltPoltFileInfos[i].DWFFilePaths.Count > 0)
                    {
                        int errorCount = 0;
                        int errorCount2 = 0;
                        //等待文件生成完毕
                        while (true)
                        {
                            if (!File.Exists(m_SpiltPoltFileInfos[i].DWFFilePaths[j]))
                            {
                                Thread.Sleep(500);
                                errorCount2++;
                                if (errorCount2 > 30)
                                {
                                    string strError = m_SpiltPoltFileInfos[i].DWFFilePaths[j] + "请确认打印过程是否完毕！如果已完毕则文件未打印成功！是否略过？";
                                    if (MessageBox.Show(strError, "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                                    {
                                        break;
                                    }
                                }

                                continue;
                            }
                            else
                            {
                                try
                                {
                                    //文件流独占访问
                                    FileStream stream = File.Open(m_SpiltPoltFileInfos[i].DWFFilePaths[j], FileMode.Open, FileAccess.ReadWrite, FileShare.None);
                                    if (stream != null)
                                    {
                                        stream.Close();

                                        // The DWF file is uploaded against the newly created
                                        // record, with upload errors reported as for the PDF above.
                                        try
                                        {
                                            // The DWF file is sent against the same new record as
                                            // the PDF, and only after the exclusive open succeeds.
                                            ResultDrawingDTO resultInfo = ServerProjectData.UploadResultPlotFileDwfInfo(resultDrawingDTO.ID, m_SpiltPoltFileInfos[i].DWFFilePaths[j]);
                                        }
                                        catch (Exception uploadEx)
                                        {
                                            MessageBox.Show("上传打印文件异常！原因：" + uploadEx.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                        }
                                        break;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Thread.Sleep(1000);
                                    errorCount++;
                                    // As for the PDF, 31 failed opens end the DWF wait without an
                                    // upload.
                                    if (errorCount > 30)
                                    {
                                        break;
                                    }
                                    continue;
                                }
                            }
                        }
                    }
                    #endregion
                }
            }
            // The bar is set to 100 even if sheets were skipped for missing sign positions or
            // failed record creation.
            ProgressBar.ShowProcess(100, "已完成", null);
            Thread.Sleep(1000);
        }

    }
}
