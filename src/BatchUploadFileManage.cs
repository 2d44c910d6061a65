/*
 * Uploads a batch of drawings by opening each DWG in the editor in turn and queuing a pretreatment
 * command on it, paced by a form timer. The caller sets m_SelDrawing and the flags before
 * ShowDialog; Load lists the drawings and, when self-starting, a second timer presses Start. Each
 * loop tick closes the drawing handled on the previous tick unless it was open beforehand, then
 * opens or activates the next drawing and sends the command. The last tick closes the form, and
 * when self-starting the close handler calls a submit routine chosen by the flags.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ZwSoft.ZwCAD.Windows;
using ZwSoft.ZwCAD.Runtime;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.ApplicationServices;
using MelleRia.Cad.ResourceDialog;
using System.IO;
using MelleRia.Common.Base.DTO;
using MelleRia.Common.Base.Domain;
using MelleRia.Common.Base.Tools;
using MelleRia.Cad.Common;
using MelleRia.Cad.DataInteraction;
using ZwSoft.ZwCAD.Colors;
using ZwSoft.ZwCAD.GraphicsInterface;

namespace MelleRia.Cad.PlugIn
{
    //批量上传图纸设计管理
    public class BatchUploadFileManage
    {
        public System.Windows.Forms.TreeNode m_CurrentNode = null;
        public ListView m_CurListView = null;
        /// <summary>
        /// Set true each time a command is sent; nothing in this class sets it back to false, and
        /// the loop tick does nothing while it is true.
        /// </summary>
        public static bool m_IsUploading = false;//是否正在执行上传过程
        /// <summary>
        /// Reset by ShowDialog; when true at close, a self-started run goes to the personal-design
        /// submit calls.
        /// </summary>
        public static bool m_IsPretreatmentError = false;
        /// <summary>
        /// Paths that were already open in the editor when the loop reached them; these are left
        /// open afterwards, while the others are closed without saving.
        /// </summary>
        public List<string> m_OpenedFiles = null;//已经打开的文件
        public BatchUploadFile m_BatchUploadFile = null;

        /// <summary>
        /// Must be set before the form loads, because Load enumerates it.
        /// </summary>
        public List<DrawingInfoDTO> m_SelDrawing = null;//选中的图纸
        public bool m_IsSelfStarting = false;//是否自动启动，设计成果提交
        public bool m_IsAllSubmit = false;//是否批量提交
        public bool m_IsPersonDesign = false;//是否个人设计提交

        public BatchUploadFileManage()
        {
            m_OpenedFiles = new List<string>();
        }
        /// <summary>
        /// 显示批量上传图纸的对话框
        /// </summary>
        /// <returns></returns>
        public bool ShowDialog()
        {
            try
            {
                m_IsPretreatmentError = false;
                m_BatchUploadFile = new BatchUploadFile();
                m_BatchUploadFile.Load += m_BatchAttModefiy_Load;
                m_BatchUploadFile.bt_Start.Click += bt_Start_Click;
                m_BatchUploadFile.bt_Stop.Click += bt_Stop_Click;
                m_BatchUploadFile.timer_FileLoop.Tick += timer_FileLoop_Tick;
                m_BatchUploadFile.timer_StartBt.Tick += timer_StartBt_Tick;
                m_BatchUploadFile.FormClosed += m_BatchAttModefiy_FormClosed;

                ZwSoft.ZwCAD.ApplicationServices.Application.ShowModelessDialog(m_BatchUploadFile);
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        private void m_BatchAttModefiy_Load(object sender, EventArgs e)
        {
            m_BatchUploadFile.pgBar_ModefiyPress.Maximum = 100;
            m_BatchUploadFile.pgBar_ModefiyPress.Value = 0;
            m_BatchUploadFile.bt_Stop.Enabled = false;

         
            //显示图纸列表资料
            m_BatchUploadFile.lv_Files.BeginUpdate();
            m_BatchUploadFile.lv_Files.Items.Clear();
            foreach (var item in m_SelDrawing)
            {
                // The DTO is stored in Tag, and the loop reads the file path back from it.
                ListViewItem newItem = new ListViewItem(Path.GetFileNameWithoutExtension(item.Code));
                newItem.SubItems.Add(item.Name);
                string filePath = FunctionTools.GetSellaNixLocalPath(item.FilePath);
                newItem.SubItems.Add(filePath);
              
                m_BatchUploadFile.lv_Files.Items.Add(newItem);
                newItem.Tag = item;
            }
            m_BatchUploadFile.lv_Files.EndUpdate();
            if (m_BatchUploadFile.lv_Files.Items.Count > 0)
            {
                m_BatchUploadFile.lv_Files.Items[0].Selected = true;
            }

            // A self-started run presses Start automatically after a 500 ms delay.
            if (m_IsSelfStarting)
            {
                m_BatchUploadFile.timer_StartBt.Interval = 500;
                m_BatchUploadFile.timer_StartBt.Enabled = true;
                m_BatchUploadFile.timer_StartBt.Start();
            }
        }



        private void timer_StartBt_Tick(object sender, EventArgs e)
        {
            // Disabling the timer makes it fire once; the whole form is disabled so the user
            // cannot interfere with the automatic run.
            m_BatchUploadFile.timer_StartBt.Enabled = false;
            m_BatchUploadFile.Enabled = false;
            bt_Start_Click(m_BatchUploadFile.bt_Start, EventArgs.Empty);
        }

        /// <summary>
        /// 启动批量上传图纸
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bt_Start_Click(object sender, EventArgs e)
        {
            // fileIndex and the bar are reset on every call, whether starting or stopping, so a
            // later Start begins again from the first drawing.
            if (m_BatchUploadFile.lv_Files.Items.Count < 1)
            { return; }
            fileIndex = 0;
            m_BatchUploadFile.pgBar_ModefiyPress.Maximum = m_BatchUploadFile.lv_Files.Items.Count;
            m_BatchUploadFile.pgBar_ModefiyPress.Value = 0;
            m_BatchUploadFile.pgBar_ModefiyPress.Step = 1;

            m_BatchUploadFile.timer_FileLoop.Interval = 500;
            Button bt_Start = sender as Button;
            if (bt_Start.Text.CompareTo("启动") == 0)//启动修改程序
            {
                m_BatchUploadFile.timer_FileLoop.Enabled = true;
                m_BatchUploadFile.timer_FileLoop.Start();
                bt_Start.Text = "终止";
            }
            else if (bt_Start.Text.CompareTo("终止") == 0)//停止修改程序
            {
                // Stopping only halts the timer; a command already queued on the current drawing
                // still runs.
                m_BatchUploadFile.timer_FileLoop.Stop();
                bt_Start.Text = "启动";
            }
        }
        /// <summary>
        /// 文件循环体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private bool isLock = false;
        /// <summary>
        /// Set by the pause button; while it is true ticks skip their work and fileIndex stays put.
        /// </summary>
        private bool isSuspend = false;
        /// <summary>
        /// Index of the next drawing; fileIndex - 1 is the drawing handled on the previous tick.
        /// </summary>
        private int fileIndex = 0;
        private void timer_FileLoop_Tick(object sender, EventArgs e)
        {
            // Guards against re-entry, since a message box shown inside a tick pumps messages and
            // can let the timer fire again.
            if (isLock)
            { return; }

            isLock = true;

            if (!isSuspend && !m_IsUploading)
            {
                try
                {
                // Closes the previous tick's drawing without saving unless it was open before the
                // run.
                if (fileIndex > 0)
                {
                    int index = fileIndex - 1;
                    var item = m_BatchUploadFile.lv_Files.Items[index];
                    DrawingInfoDTO drawing = item.Tag as DrawingInfoDTO;
                    string filePath = FunctionTools.GetSellaNixLocalPath(drawing.FilePath);
                    Document document = CADBase.IsDwgOpen(filePath);
                    if (document != null)
                    {
                        if (!m_OpenedFiles.Contains(filePath))
                        {
                            document.CloseAndDiscard();
                        }
                    }
                }
                }
                catch (System.Exception er)
                {
                    MessageBox.Show(er.Message);
                }
                // Reached on the tick after the last drawing, once its close step has run; closing
                // the form triggers the submit logic in the FormClosed handler.
                if (fileIndex == m_BatchUploadFile.lv_Files.Items.Count)
                {//批量上传文件结束
                    m_BatchUploadFile.timer_FileLoop.Stop();
                    m_BatchUploadFile.pgBar_ModefiyPress.Value = 0;
                    fileIndex = 0;
                    m_BatchUploadFile.bt_Start.Text = "启动";
                    m_BatchUploadFile.bt_Stop.Text = "暂停";
                    isSuspend = false;
                    m_BatchUploadFile.bt_Stop.Enabled = false;
                    m_BatchUploadFile.Hide();
                    m_BatchUploadFile.Close();
                }
                else
                {
                    m_BatchUploadFile.bt_Stop.Enabled = true;
                    try
                    {
                        m_BatchUploadFile.lv_Files.Items[fileIndex].Selected = true;
                        var item = m_BatchUploadFile.lv_Files.Items[fileIndex];
                        DrawingInfoDTO drawing = item.Tag as DrawingInfoDTO;
                        string filePath = FunctionTools.GetSellaNixLocalPath(drawing.FilePath);


                        Document doc = CADBase.IsDwgOpen(filePath);
                        if (doc == null)
                        {
                            //打开图纸
                            doc = CADBase.OpenDwg(filePath, false);
                        }
                        else
                        {
                            // Recorded so the next tick leaves this already-open drawing open.
                            m_OpenedFiles.Add(filePath);
                            CADBase.ActiveDocment(doc);
                        }
                        //缓存上传的图纸信息
                        CacheTool.DrawingAdd(drawing);
                        using (doc.LockDocument())
                        {
                            m_IsUploading = true;
                            CADReactor.m_IsUserUpload = true;
                            CADReactor.m_CurTreeNode = m_CurrentNode;
                            CADReactor.m_CurListView = m_CurListView;
                            // SendStringToExecute only queues the command on the active document,
                            // so it runs after this handler returns. Static state on CADReactor is
                            // set just before queueing, and the trailing space ends the command
                            // name.
                            ZwSoft.ZwCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.SendStringToExecute("CoGwPretreatmentDWG ", true, false, true);
                        }

                        m_BatchUploadFile.pgBar_ModefiyPress.Value += m_BatchUploadFile.pgBar_ModefiyPress.Step;
                    }
                    catch (System.Exception er)
                    {
                        MessageBox.Show(er.Message);
                    }
                }
                // Advances even when opening or sending failed, so a failing drawing is skipped
                // rather than retried.
                fileIndex++;
            }

            isLock = false;
        }

        /// <summary>
        /// 暂停
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bt_Stop_Click(object sender, EventArgs e)
        {
            // Toggles on the button's text. Pausing only stops new drawings from starting; one
            // already sent is not affected.
            Button bt_Stop = sender as Button;
            if (bt_Stop.Text.CompareTo("暂停") == 0)//暂停修改程序
            {
                isSuspend = true;
                bt_Stop.Text = "继续";
            }
            else if (bt_Stop.Text.CompareTo("继续") == 0)//继续修改程序
            {
                isSuspend = false;
                bt_Stop.Text = "暂停";
            }
        }

        private void m_BatchAttModefiy_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Runs on every close, including the automatic close after the last drawing.
            // Submission happens only for self-started runs: the applicant submit calls are used
            // when neither m_IsPersonDesign nor m_IsPretreatmentError is set, and the
            // personal-design calls otherwise. m_IsAllSubmit chooses between the single and the
            // all-rows variant.
            m_BatchUploadFile = null;
            if (m_IsSelfStarting)
            {
                if (!m_IsPersonDesign && !BatchUploadFileManage.m_IsPretreatmentError)
                {//申办人提交
                    if (!m_IsAllSubmit)
                    {//单条提交
                        PrjExploreHelper.DesignListMenu_onSubmit(null, null);
                    }
                    else
                    {
                        PrjExploreHelper.DesignListMenu_onAllSubmit(null, null);
                    }
                }
                else
                {//个人设计提交
                    if (!m_IsAllSubmit)
                    {//单条提交
                        PrjExploreHelper.PersonDesignListMenu_onSubmit(null, null);
                    }
                    else
                    {
                        PrjExploreHelper.PersonDesignListMenu_onAllSubmit(null, null);
                    }
                }
            }
        }


    }
}
