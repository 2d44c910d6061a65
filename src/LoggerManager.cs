/*
 * Queues log messages from the CAD session and sends them out on a background thread. Callers fill
 * in CurLoggerMessage and call AddLogger, which copies it into the shared Messages list and gives
 * CurLoggerMessage a fresh instance; LoggerStart must run first, since it creates that list, the
 * current message and the thread. The thread polls the list every 200 ms, writes each entry as one
 * text line through CadLogger, uploads the whole log file to the user's file store and records the
 * returned file ID with the server. MessagesLock is taken around each item read, add and removal.
 */
using MelleRia.Cad.DataInteraction;
using MelleRia.Common.Base.DTO;
using MelleRia.Common.Base.Tools;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using ZwSoft.ZwCAD.Internal;
using System.IO;
using MelleRia.Cad.Common;

namespace MelleRia.Cad.PlugIn
{
    public class LoggerManager
    {
        /// <summary>
        /// Message being filled in by callers; AddLogger queues a copy and replaces it, so fields
        /// set after that call go into the next message.
        /// </summary>
        public static LoggerMessage CurLoggerMessage { get; set; }
        private static List<LoggerMessage> Messages { get; set; }
        private static Thread LoggerThread;
        private static readonly object MessagesLock = new object();
        public static bool LoggerStart()
        {
            try
            {
                CurLoggerMessage = new LoggerMessage();
                Messages = new List<LoggerMessage>();
                LoggerThread = new Thread(LoggerThreadFuntion);
                // An STA apartment is requested for the thread; as a background thread it does not
                // keep the process alive on exit.
                LoggerThread.TrySetApartmentState(ApartmentState.STA);
                LoggerThread.IsBackground = true;
                LoggerThread.Start();
                return true;
            }
            catch (Exception ex)
            {
                // Failure is shown in a message box and reported as false instead of being thrown.
                MessageBox.Show("加载反应器:" + ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }
        }

        private static void LoggerThreadFuntion()
        {
            while (true)
            {
                // Waits 200 ms between polls while the queue is empty.
                if (Messages.Count == 0)
                {
                    Thread.Sleep(200);
                    continue;
                }
                // Entries are handled in order; each is removed in finally and i is stepped back,
                // so the next entry, now at the same index, is not skipped. A failed entry is
                // removed too and is not retried.
                for (int i = 0; i < Messages.Count; i++)
                {
                    try
                    {
                        LoggerMessage mes;
                        lock (MessagesLock) { mes = Messages[i]; }
                        // The time written is when the entry is processed, not the message's own
                        // Date.
                        string code = string.Format("功能:{0},问题:{1},用户编号:{2},日期:{3}", mes.FuntionName, mes.Message, mes.UserName, DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"));
                        // Each optional ID is appended only when non-empty, with no separator
                        // before it.
                        if (!string.IsNullOrEmpty(mes.DrawingID))
                        {
                            code += string.Format("设计区图纸ID:{0}", mes.DrawingID);
                        }
                        if (!string.IsNullOrEmpty(mes.ResultID))
                        {
                            code += string.Format("成果ID:{0}", mes.ResultID);
                        }
                        if (!string.IsNullOrEmpty(mes.AuditMarkID))
                        {
                            code += string.Format("批注ID:{0}", mes.AuditMarkID);
                        }
                        if (!string.IsNullOrEmpty(mes.FileID))
                        {
                            code += string.Format("文件ID:{0}", mes.FileID);
                        }
                        if (!string.IsNullOrEmpty(mes.FileLocalPath))
                        {
                            code += string.Format("文件本地路径:{0}", mes.FileLocalPath);
                        }

                        CadLogger.WriteLog(code);
                        Thread.Sleep(200);
                        // The whole current log file is uploaded each time, not just the new line,
                        // with lastIndex starting at 0 and passed by reference.
                        string filePath = CadLogger.GetLogPath();
                        FileService service = new FileService(GlobalData.CurUserDTO.FileStoreUrl);
                        long lastIndex = 0;
                        string id = service.UploadFile(System.IO.Path.GetFileName(filePath), filePath, ref lastIndex);

                        // The code joins the local IP and the log file name without extension,
                        // with no separator between them.
                        string ownCode = ToolFun.GetLocalIP() + System.IO.Path.GetFileNameWithoutExtension(filePath);

                        LoggerDTO dto = new LoggerDTO();
                        dto.FileID = id;
                        dto.Code = ownCode;

                        // The server record links the uploaded file ID to that code.
                        ServerProjectData.AddLoggerRecord(dto);
                    }
                    catch (Exception)
                    {
                        continue;
                    }
                    finally
                    {
                        lock (MessagesLock) { Messages.RemoveAt(i); }
                        i--;
                    }
                }
                Thread.Sleep(200);
            }
        }

        public static bool AddLogger()
        {
            try
            {
                // An empty message is not queued and still counts as success.
                if (string.IsNullOrEmpty(CurLoggerMessage.Message))
                {
                    return true;
                }
                // Clone returns null if copying throws; then nothing is queued and
                // CurLoggerMessage is kept as it is.
                LoggerMessage Newlm = LoggerMessage.Clone(CurLoggerMessage);
                if (Newlm != null)
                {
                    lock (MessagesLock) { Messages.Add(Newlm); }
                    CurLoggerMessage = new LoggerMessage();
                }
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show("加载反应器:" + ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }
        }

    }

    public class LoggerMessage
    {
        /// <summary>
        /// Copies the properties assigned below into a new instance; any exception, such as from a
        /// null argument, gives null.
        /// </summary>
        public static LoggerMessage Clone(LoggerMessage lm)
        {
            try
            {
                LoggerMessage lmnew = new LoggerMessage();
                lmnew.FuntionName = lm.FuntionName;
                lmnew.Message = lm.Message;
                lmnew.UserName = lm.UserName;
                lmnew.Date = lm.Date;
                lmnew.RunStart = lm.RunStart;
                lmnew.RunEnd = lm.RunEnd;
                lmnew.PrjID = lm.PrjID;
                lmnew.WBSID = lm.WBSID;
                lmnew.DrawingID = lm.DrawingID;
                lmnew.ResultID = lm.ResultID;
                lmnew.FileID = lm.FileID;
                lmnew.FileLocalPath = lm.FileLocalPath;
                return lmnew;
            }
            catch (Exception)
            {
                return null;
            }
        }
        public string FuntionName { get; set; }
        public string Message { get; set; }
        public string UserName { get; set; }
        public DateTime Date { get; set; }
        public DateTime RunStart { get; set; }
        public DateTime RunEnd { get; set; }
        public string PrjID { get; set; }
        public string WBSID { get; set; }
        public string DrawingID { get; set; }
        public string ResultID { get; set; }
        public string AuditMarkID { get; set; }
        public string FileID { get; set; }
        public string FileLocalPath { get; set; }
        public string PicLocalPath { get; set; }
        public ProjectFolderDTO OwnerNode { get; set; }
    }
}
