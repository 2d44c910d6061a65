/*
 * Ties the CAD document lifecycle to a project explorer so that its drawing lists, a local drawing
 * cache and the server stay in step. Each database's save-complete event is subscribed per
 * document: it records the saved path, marks explorer items whose local file size differs from the
 * cached size and, when m_IsUserUpload is set, uploads the drawing with its xref and remark data.
 * Drawings dragged from the explorer lists are checked, then inserted as external references. A
 * rounded popup shows queued messages in batches, and a double-click handler narrows the selection
 * of audit marks. Static flags set elsewhere are read here and reset after use.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Windows.TreeList;
using TreeListView;
using ZwSoft.ZwCAD.EditorInput;
using System.Drawing;
using MelleRia.Cad.ResourceDialog;
using MelleRia.Cad.Common;
using MelleRia.Common.Base.DTO;
using MelleRia.Cad.DataInteraction;
using MelleRia.Common.Base.Tools;
using System.IO;
using MelleRia.Common.Base.Tools.Json;
using System.Threading;
using System.Xml.Linq;
using ZwSoft.ZwCAD.Windows.Data;
using MelleRia.Common.Base.DTO.Submit;
using ZwSoft.ZwCAD.Windows;
using System.Drawing.Drawing2D;
using MelleRia.Common.Base.CommonTools;
using ZwSoft.ZwCAD.Colors;
using System.Diagnostics;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Linq;
using Application = ZwSoft.ZwCAD.ApplicationServices.Application;

namespace MelleRia.Cad.PlugIn
{
    public partial class PrjExploreHelper
    {
        public static FrameMakingTool m_FrameMaking = null;
        public static PaletteSet m_AuditMark_paletteset = null;
        public static AuditMarkEdit m_AuditMarkEdit = null;

        /// <summary>
        /// One entry per saved file path, found case-insensitively when added on save. A failed
        /// upload marks its entry as an exception and stores the message.
        /// </summary>
        public static List<FileManageInfo> m_FileManageInfos = new List<FileManageInfo>();
        public static bool m_AuditMarkPalettesetStateShow = false;
        private static bool m_IsPressESC = false;
        public static ObjectId m_beforeSelId = ObjectId.Null;
        public static string m_BeforeFilePath = string.Empty;
        public static bool m_IsForceUpdate = false;
        public static int m_DefAuditMarkSelIndex = 0;
        /// <summary>
        /// When true, the next drop on ListviewDropTaget is ignored and the flag is cleared, so it
        /// only ever swallows one drop.
        /// </summary>
        internal static bool IsFromMoveFail = false;
        private static int prjAudit_SelectedIndex = 0;
        private static bool befState = false;
        private static bool IsRightClick = false;
        public static TreeNode m_DesignCurNode = null;
        public static TreeNode m_FetchCurNode = null;
        /// <summary>
        /// 打开配置文件查询工具
        /// </summary>
        private static Process modefiyConfigProcess = null;
        private static string m_ConfigFilePath = string.Empty;
        private static FrameManageTypeInfoDTO m_CurFrameTypeDTO = null;
        public static StateProgressBar m_ImportProgressBar = new StateProgressBar(BarState.ImportProcess);
        public static List<string> m_FrameFiles = new List<string>();

        #region  UserMessageShow 消息图片显示块内变量
        public static bool isLock = false;
        /// <summary>
        /// Set to the current time as 14 digits (yyyyMMddHHmmss) when the popup closes with no
        /// messages left in the queue.
        /// </summary>
        public static string m_QueryTime = string.Empty;
        /// <summary>
        /// Upper bound on how many messages one popup shows. Any messages beyond it stay in
        /// allMessages for the next popup.
        /// </summary>
        public static int m_ShowMessageCout = 20;
        private static UserMessageShow msgShow = null;
        /// <summary>
        /// Message queue read from the front. Each entry's "Content" value becomes one label, and
        /// the shown entries are then removed.
        /// </summary>
        private static List<Dictionary<string, object>> allMessages = null;
        private static bool Timer_MessageLoop_Lock=false;
        #endregion

        #region///////////UserMessageShow消息图片显示方法/////////// 

        //要显示的消息内容
        private static void MsgShow_Paint(object sender, PaintEventArgs e)
        {
            // Clips the popup to a rounded outline by building a GraphicsPath and assigning it as
            // the form's Region. Any exception is swallowed, which leaves the form rectangular.
            try
            {
                GraphicsPath path = new GraphicsPath();
                // The corner arcs are drawn in 2r by 2r squares, so r = 20 gives 40x40 boxes and a
                // 20-pixel corner radius.
                int r = 20;           //圆角的值,可变
                // The right and bottom edges sit d pixels inside the form. For example, with w =
                // 300 the top edge runs from (20,0) to (270,0), and the top-right arc's box starts
                // at x = 250.
                int d = 10;           //无圆角区域的长度，可变
                int w = msgShow.Width;
                int h = msgShow.Height;



                #region 挖去长方形周边区域之后得到的就是圆角子窗体
                #region Points
                Point Zuoshang1 = new Point(0, 0);
                Point Youshang1 = new Point(w - d, 0);
                Point Youxia1 = new Point(w - d, h - d);
                Point Zuoxia1 = new Point(0, h - d);
                // The true bottom-right pixel of the form. The lines below reach out to it from
                // the inset edges, which gives that corner a point instead of an arc.
                Point Youxia2 = new Point(w, h);
                #endregion
                // 左上角的圆角
                path.AddArc(new Rectangle(Zuoshang1.X, Zuoshang1.Y, r * 2, r * 2), 180, 90);
                Point po1 = new Point(Zuoshang1.X + r, Zuoshang1.Y);//确定起点
                Point po2 = new Point(Youshang1.X - r, Youshang1.Y);//确定终点
                path.AddLine(po1, po2);//点po1与po2连成线
                //右上角的圆角
                path.AddArc(new Rectangle(Youshang1.X - 2 * r, Youshang1.Y, r * 2, r * 2), 270, 90);
                po1 = new Point(Youshang1.X, Youshang1.Y + r);
                po2 = new Point(Youxia1.X, Youxia1.Y - r);
                path.AddLine(po1, po2);
                //右下角的两个圆角
                po1 = new Point(Youxia1.X, Youxia1.Y - r);
                po2 = Youxia2;
                path.AddLine(po1, po2);
                po1 = Youxia2;
                po1 = new Point(Youxia1.X + r, Youxia1.Y);
                path.AddLine(po1, po2);
                po1 = new Point(Youxia1.X - r, Youxia1.Y);
                po2 = new Point(Zuoxia1.X + r, Zuoxia1.Y);
                path.AddLine(po1, po2);
                //左下角的圆角
                path.AddArc(new Rectangle(Zuoxia1.X, Zuoxia1.Y - 2 * r, r * 2, r * 2), 90, 90);
                po1 = new Point(Zuoxia1.X, Zuoxia1.Y - r);
                po1 = new Point(Zuoshang1.X, Zuoshang1.Y + r);
                path.AddLine(po1, po2);

                //应用区域，确定此子窗体为圆角窗体
                msgShow.Region = new System.Drawing.Region(path);
                #endregion
            }
            catch (System.Exception ex)
            {

            }
        }

        /// <summary>
        /// Lays out one auto-sized label per message, stacked down from (15,35). It then sizes the
        /// popup to fit the labels and places it near the bottom-right of the CAD main window.
        /// </summary>
        private static void MsgShow_Load(object sender, EventArgs e)
        {
            try
            {
                msgShow.bt_Close.Click += new EventHandler(Bt_Close_Click);
                // The message timer is stopped while a popup is open. Bt_Close_Click turns it back
                // on only once the queue is empty.
                m_prjExplorer.Timer_MessageLoop.Enabled = false;
                int labelMaxLength = 0;
                Point labelPoint = new Point(15, 35);
                // Clamped to the queue size. With 20 allowed and 3 queued, only 3 labels are made
                // and 3 entries are removed.
                int showCout = m_ShowMessageCout;
                if (showCout > allMessages.Count)
                {
                    showCout = allMessages.Count;
                }
                for (int i = 0; i < showCout; i++)
                {
                    System.Windows.Forms.Label label1 = new System.Windows.Forms.Label();

                    label1.AutoSize = true;

                    label1.Font = new Font("微软雅黑", 8F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
                    label1.Location = labelPoint;
                    label1.Name = "label" + i.ToString();
                    label1.Size = new Size(30, 21);
                    label1.Text = Convert.ToString(allMessages[i]["Content"]);
                    msgShow.Controls.Add(label1);
                    if (labelMaxLength < label1.Width)
                    {
                        labelMaxLength = label1.Width;
                    }
                    // There is a 5-pixel gap between labels and none after the last. For three
                    // labels 21 pixels high, Y goes 35 → 61 → 87 → 108, so the popup height is 108
                    // + 15 = 123.
                    if (i < showCout - 1)
                    {
                        labelPoint.Y += label1.Height + 5;
                    }
                    else
                    {
                        labelPoint.Y += label1.Height;
                    }
                }

                // Removes exactly the shown entries from the front, so the next popup starts with
                // the first unshown message.
                for (int i = 0; i < showCout; i++)
                {
                    allMessages.RemoveAt(0);
                }

                int ScreenWidth = (int)Application.MainWindow.DeviceIndependentSize.Width;
                int ScreenHeight = (int)Application.MainWindow.DeviceIndependentSize.Height;
                System.Windows.Point CadApplocationLocation = Application.MainWindow.DeviceIndependentLocation;

                #region ///////                    设置位置

                ///////                    设置位置
                msgShow.Width = labelMaxLength + 30;
                msgShow.Height = labelPoint.Y + 15;
                // Places the popup 20 pixels in from the bottom-right of the CAD main window,
                // using its device-independent location and size.
                Point formPoint = new Point((int)CadApplocationLocation.X + ScreenWidth - msgShow.Width - 20, (int)CadApplocationLocation.Y + ScreenHeight - msgShow.Height - 20);
                // A negative coordinate falls back to a position computed from the screen working
                // area that holds the popup.
                if (formPoint.X < 0 || formPoint.Y < 0)
                {
                    //重新选取窗口左上坐标
                    System.Drawing.Rectangle rect = Screen.GetWorkingArea(msgShow);
                    formPoint = new Point(rect.Width - msgShow.Width - 20, rect.Height + ScreenHeight - msgShow.Height - 20);
                }
                msgShow.Location = formPoint;

                #endregion
            }
            catch (System.Exception ex)
            {
                // On failure the timer stays off, the error is shown and the popup is closed.
                m_prjExplorer.Timer_MessageLoop.Enabled = false;
                MessageBox.Show("消息初始化显示异常：" + ex.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                msgShow.Close();
            }
        }
        /// <summary>
        /// Disposes the popup and clears the reference. If messages are still queued, the next
        /// batch is shown by calling the timer tick directly; otherwise the timer is re-enabled.
        /// </summary>
        private static void Bt_Close_Click(object sender, EventArgs e)
        {
            msgShow.Close();
            msgShow.Dispose();
            msgShow = null;
            if (allMessages.Count > 0)
            {
                //开一个新的任务推送消息
                Timer_MessageLoop_Tick(null, null);
            }
            else
            {
                m_prjExplorer.Timer_MessageLoop.Enabled = true;                            
                m_QueryTime = DateTime.Now.ToString("yyyyMMddHHmmss");
            }
        }
        #endregion
    }

    /// <summary>
    /// Drop target for drawings dragged from the explorer list views. It runs a chain of checks and
    /// inserts the dragged drawing into the active document as an xref only if every check passes.
    /// </summary>
    class ListviewDropTaget : DropTarget
    {
        /// <summary>
        /// Each failed check shows a message (or, for an unmanaged current drawing, asks for
        /// confirmation) and returns. Any exception is swallowed.
        /// </summary>
        public override void OnDrop(DragEventArgs e)
        {
            try
            {
                if (PrjExploreHelper.IsFromMoveFail)
                {
                    PrjExploreHelper.IsFromMoveFail = false;
                    return;
                }
                ListView listView = e.Data.GetData(typeof(ListView)) as ListView;
                if (listView.SelectedItems.Count != 1)
                {
                    MessageBox.Show("拖拽引用只能选中一张图纸！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
                DrawingInfoDTO curDwgInfoDTO = listView.SelectedItems[0].Tag as DrawingInfoDTO;
                // The major is taken from the list item's own DTO before the DTO is replaced by
                // the cached copy fetched by ID. This value is passed on to the xref insert.
                string curMajor = curDwgInfoDTO.Major;
                curDwgInfoDTO = CacheTool.DrawingGet(curDwgInfoDTO.ID);
                //选择的引用文件
                string selectFilePath = FunctionTools.GetCoDesginLocalPath(curDwgInfoDTO.FilePath);
                //当前打开的文件路径
                string curOpenFilePath = Application.DocumentManager.MdiActiveDocument.Database.Filename;   //本地路径

                // This comparison is an exact, case-sensitive string match between the local path
                // mapped from the server path and the active database filename.
                if (selectFilePath.Equals(curOpenFilePath))
                {
                    MessageBox.Show("引用文件不能选择当前文件", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
                //引用图纸是否在同一子项
                //当前图纸
                string curDwgPath = curOpenFilePath.Replace(GlobalData.g_strDesignRootPath + @"\", "");
                string curOpenDwgMajor = string.Empty;
                DrawingInfoDTO curOpenDwgDTO = CacheTool.DrawingGetByFilePath(curDwgPath);
                if (curOpenDwgDTO != null)
                {
                    curOpenDwgMajor = curOpenDwgDTO.Major;
                    // The project-node check runs only when the open drawing has a PrjNodeID. The
                    // major check below applies to design-branch drawings either way.
                    if (!string.IsNullOrEmpty(curOpenDwgDTO.PrjNodeID))      //当前图纸已被管理
                    {
                        if (!curOpenDwgDTO.PrjNodeID.Equals(curDwgInfoDTO.PrjNodeID))
                        {
                            MessageBox.Show("您引用的图纸与您当前打开图纸不在一个子项！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            return;
                        }
                    }
                    //设计区引用专业不同提示
                    if (curDwgInfoDTO.Branch == BranchTypes.DesignBranch && curDwgInfoDTO.Major != curOpenDwgDTO.Major)
                    {
                        MessageBox.Show("您引用的是设计区另一个专业的图纸！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return;
                    }
                }
                else
                {
                    // An open drawing that is not in the cache is not under melleria; the user
                    // must confirm before inserting.
                    if (MessageBox.Show("当前打开的图纸不是协同中文件,是否继续引用？", "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK)
                        return;
                }
                if (!File.Exists(selectFilePath))
                {
                    MessageBox.Show("引用文件本地不存在!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
                //选择引用的图纸必须是最新版
                if (!FunctionLogic.CompareFileSizeWithServer(curDwgInfoDTO, false))
                {
                    if (curDwgInfoDTO.Branch == BranchTypes.DesignBranch && curDwgInfoDTO.Designer.Equals(GlobalData.CurUserDTO.UserName))
                    {
                        MessageBox.Show("当前您引用的图纸未上传，请上传后再引用该图纸！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                    else
                        MessageBox.Show("当前图纸在服务器上已存在最新版，请下载后再引用该图纸！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
                /////插入参照
                if(listView == PrjExploreHelper.m_prjExplorer.DesignWorkFileList)
                {
                    if(!FunctionLogic.DisplayInsertXref(selectFilePath, curOpenFilePath, true, curOpenDwgMajor, curMajor)) return;
                }
                else if(listView == PrjExploreHelper.m_prjExplorer.PersonWorkFileList)
                {
                    if (!FunctionLogic.DisplayInsertXref(selectFilePath, curOpenFilePath, false, curOpenDwgMajor, curMajor)) return;
                }
            }
            catch (Exception ex)
            {
            }
        }
    }

    /// <summary>
    /// Subscribes to document collection events and, through them, to each document's save event.
    /// On save it refreshes explorer state and can run an upload, driven by the static flags below.
    /// </summary>
    class CADReactor
    {
        private DocumentCollection docMan;
        /// <summary>
        /// Becomes true on the first Attach, so repeated Attach calls subscribe only once. Detach
        /// does nothing while it is false.
        /// </summary>
        private bool docDone;
        /// <summary>
        /// Set on every save-complete event and never cleared here.
        /// </summary>
        public static bool m_SaveComplete;
        //控制专业升版图纸自动上传是否完成
        public static bool m_ElectricityIsUserUpload;
        /// <summary>
        /// Arms the upload in Database_SaveComplete. The upload path clears it again on every exit,
        /// including the early return.
        /// </summary>
        public static bool m_IsUserUpload;
        public static TreeNode m_CurTreeNode;
        public static ListView m_CurListView;
        /// <summary>
        /// When set, the next destroyed document's file is deleted from disk and the flag is
        /// cleared.
        /// </summary>
        public static bool m_UserDel; //用户删除图纸标识
        /// <summary>
        /// 是否显示图框模板
        /// </summary>
        public static bool m_GWTemShow;

        public static DrawingInfoDTO m_CurDwgDTO;
        public static bool m_SpiltAuditMark;

        public CADReactor()
        {
            docDone = false;
            docMan = Application.DocumentManager;
        }
        /// <summary>
        /// Only the first call subscribes. Documents that were already open before this call get no
        /// save handler, because that handler is added in docMan_DocumentCreated.
        /// </summary>
        public void Attach()
        {
            if (!docDone)
                docDone = true;
            else
                return;
            try
            {
                docMan.DocumentCreated += new DocumentCollectionEventHandler(docMan_DocumentCreated);
                docMan.DocumentToBeDestroyed += new DocumentCollectionEventHandler(docMan_DocumentToBeDestroyed);
                docMan.DocumentDestroyed += new DocumentDestroyedEventHandler(docMan_DocumentDestroyed);
            }
            catch (Exception ex)
            {
                MessageBox.Show("加载反应器:" + ex.Message, "协同设计", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        
        /// <summary>
        /// Unsubscribing with newly created delegates works because delegate equality compares
        /// target and method. docDone stays true here, so a later Attach returns without
        /// subscribing again.
        /// </summary>
        public void Detach()
        {
            if (docMan == null || !docDone)
                return;
            try
            {
                docMan.DocumentCreated -= new DocumentCollectionEventHandler(docMan_DocumentCreated);
                docMan.DocumentToBeDestroyed -= new DocumentCollectionEventHandler(docMan_DocumentToBeDestroyed);
                docMan.DocumentDestroyed -= new DocumentDestroyedEventHandler(docMan_DocumentDestroyed);
                Application.BeginDoubleClick -= new BeginDoubleClickEventHandler(App_BeginDoubleClick);
            }
            catch (Exception ex)
            {
                MessageBox.Show("卸载反应器:" + ex.Message, "协同设计", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Each new document gets its own SaveComplete subscription, which is removed again in
        /// docMan_DocumentToBeDestroyed.
        /// </summary>
        private void docMan_DocumentCreated(object sender, DocumentCollectionEventArgs e)
        {
            try
            {
                e.Document.Database.SaveComplete += new ZwSoft.ZwCAD.DatabaseServices.DatabaseIOEventHandler(Database_SaveComplete);
            }
            catch (System.Exception ex)
            {

            }
        }
        private void docMan_DocumentToBeDestroyed(object sender, DocumentCollectionEventArgs e)
        {
            try
            {
                e.Document.Database.SaveComplete -= new ZwSoft.ZwCAD.DatabaseServices.DatabaseIOEventHandler(Database_SaveComplete);
                // The document name is also dropped from the audit-mark loading list. The catch
                // block tries that removal again if unsubscribing throws.
                if (AuditMarkMgr.LoadingFileNames.Contains(e.Document.Name))
                {
                    AuditMarkMgr.LoadingFileNames.Remove(e.Document.Name);
                }
            }
            catch (Exception ex)
            {
                AuditMarkMgr.LoadingFileNames.Remove(e.Document.Name);
            }
        }
        /// <summary>
        /// Runs after the document is gone, so the file is no longer held by the CAD and can be
        /// deleted.
        /// </summary>
        private void docMan_DocumentDestroyed(object sender, DocumentDestroyedEventArgs e)
        {
            //当用户不保存文件，直接关闭时，删掉生成的本地文件
            if (m_UserDel)
            {
                File.Delete(e.FileName);
                m_UserDel = false;
            }
            if (m_GWTemShow)
            {
                string fileName = Path.GetFileName(e.FileName);
                if (fileName.Contains("GWTemShow"))
                {
                    File.Delete(e.FileName);
                    m_GWTemShow = false;
                }
            }
        }

        //注意：若采用协同设计方式自动升版上传文件的情况下，保存方式选择、取消都会触发此方法
        // 持续触发有可能是文件打开一直没关闭
        public void Database_SaveComplete(object sender, DatabaseIOEventArgs e)
        {
            // Runs for every save of a subscribed database, whether or not an upload is armed.
            m_SaveComplete = true;
            #region 处理文件管理类
            FileManageInfo fileManageInfo = new FileManageInfo();
            fileManageInfo.FilePath = e.FileName;
            fileManageInfo.IsException = false;
            // The path comparison ignores case, so C:\A.DWG and c:\a.dwg share one entry.
            if (!PrjExploreHelper.m_FileManageInfos.Exists(a => a.FilePath.ToUpper() == e.FileName.ToUpper()))
            {
                PrjExploreHelper.m_FileManageInfos.Add(fileManageInfo);
            }
            #endregion

            #region 刷新是否是最新版
            try
            {
                Document doc = CADBase.IsDwgOpen(e.FileName);
                if (doc != null)
                {
                    // The stale-state refresh runs only for this product type, only when a tree
                    // node is selected on the design branch, and only when the cached drawing has
                    // a FileID.
                    if (GlobalData.CoSignProductType == ProductType.MelleRiaGW)
                    {
                        if (PrjExploreHelper.m_prjExplorer != null && PrjExploreHelper.m_prjExplorer.PrjDesignTree.SelectedNode != null)
                        {
                            TreeNode prjDesignNode = PrjExploreHelper.m_prjExplorer.PrjDesignTree.SelectedNode;
                            BranchTypes branchType = FunctionLogic.GetCurBranchTypes(prjDesignNode);
                            string curFilePath = doc.Name.Replace(GlobalData.g_strDesignRootPath + @"\", "");
                            DrawingInfoDTO drwInfoDTO = CacheTool.DrawingGetByFilePath(curFilePath);
                            if (branchType == BranchTypes.DesignBranch && drwInfoDTO != null && !string.IsNullOrEmpty(drwInfoDTO.FileID))
                            {
                                FileInfo curFileInfo = new FileInfo(doc.Name);
                                // Any size difference counts. For example, a local file of 120345
                                // bytes against a cached Size of "120000" marks the item.
                                if (Math.Abs(curFileInfo.Length - Convert.ToInt64(drwInfoDTO.Size)) > 0)
                                {
                                    PrjExploreHelper.m_prjExplorer.DesignWorkFileList.BeginUpdate();
                                    // Only the first item with a matching FilePath is changed in
                                    // each list; it gets image index 13.
                                    foreach (ListViewItem item in PrjExploreHelper.m_prjExplorer.DesignWorkFileList.Items)
                                    {
                                        DrawingInfoDTO infoDTO = item.Tag as DrawingInfoDTO;
                                        if (!infoDTO.FilePath.Equals(drwInfoDTO.FilePath)) continue;
                                        item.ImageIndex = 13;
                                        break;
                                    }
                                    PrjExploreHelper.m_prjExplorer.DesignWorkFileList.EndUpdate();
                                    PrjExploreHelper.m_prjExplorer.PersonWorkFileList.BeginUpdate();
                                    foreach (ListViewItem item in PrjExploreHelper.m_prjExplorer.PersonWorkFileList.Items)
                                    {
                                        DrawingInfoDTO infoDTO = item.Tag as DrawingInfoDTO;
                                        if (!infoDTO.FilePath.Equals(drwInfoDTO.FilePath)) continue;
                                        item.ImageIndex = 13;
                                        break;
                                    }
                                    PrjExploreHelper.m_prjExplorer.PersonWorkFileList.EndUpdate();
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                MessageBox.Show("刷新设计区文件列表状态异常:" + ex.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            #endregion

            if (m_IsUserUpload)
            {
                // Without a current tree node and list view the upload cannot run, so both upload
                // flags are reset before returning.
                if (m_CurTreeNode == null || m_CurListView == null)
                {
                    m_IsUserUpload = false;
                    BatchUploadFileManage.m_IsUploading = false;
                    return;
                }
                StateProgressBar uploadBar = new StateProgressBar(BarState.UploadProcess);
                try
                {
                    Document doc = CADBase.IsDwgOpen(e.FileName);
                    if (doc == null)
                    {
                        throw new Exception("图纸\"" + e.FileName + ".dwg\"未开启！");
                    }
                    string curFilePath = doc.Name.Replace(GlobalData.g_strDesignRootPath + @"\", "");
                    DrawingInfoDTO drawDTOInfo = CacheTool.DrawingGetByFilePath(curFilePath);
                    // The cached server path is kept in this variable because it is written back
                    // onto the server's returned DTO before that DTO is cached.
                    string serverPath = drawDTOInfo.FilePath;
                    //获取本地文件
                    string strLocalFilePath = FunctionTools.GetCoDesginLocalPath(serverPath);
                    if (!File.Exists(strLocalFilePath))
                    {
                        throw new Exception("图纸\"" + strLocalFilePath + ".dwg\"在本地不存在！");
                    }
                    uploadBar.Show();
                    uploadBar.ShowProcess(BarState.UploadProcess, 20, drawDTOInfo.Name + ".dwg");
                    //引用信息
                    List<XrefDrawingDTO> xrefList = new List<XrefDrawingDTO>();
                    //引用和提资关系流程
                    if (GlobalData.IsFetchArea == "是")
                    {
                        // The xrefs are resolved against the children of the major node's parent.
                        // Each child's text is compared to the major of an xref.
                        TreeNode majorNode = FunctionLogic.GetMajorNode(m_CurTreeNode, BranchTypes.FectchBranch);
                        majorNode = majorNode.Parent;
                        Dictionary<string, FunctionLogic.XrefObj> tempxrefList = FunctionLogic.GetXrefPath(serverPath);
                        int n = 1;
                        foreach (var item in tempxrefList)
                        {
                            // Progress moves from 20 toward 60 in integer steps of 40/count. For 3
                            // xrefs the step is 13, giving 33, 46 and 59. With no xrefs the loop
                            // body never runs, so there is no division by zero.
                            uploadBar.ShowProcess(BarState.UploadProcess, 20 + (40/tempxrefList.Count) * (n++), drawDTOInfo.Name + ".dwg", item.Key);
                            DrawingInfoDTO designDrawingInfoDTO = CacheTool.DrawingGetByFilePath(item.Key);
                            // A design-branch xref missing from the cache stops the upload. A
                            // fetch-branch xref triggers a refresh of its major's node and a
                            // second cache lookup before failing.
                            if (designDrawingInfoDTO == null)
                            {
                                //引用的是本子项提资专业文件
                                if (item.Value.Branch == BranchTypes.DesignBranch.ToString())
                                {
                                    throw new Exception("引用的设计区图纸: \"" + item.Key + ".dwg\"找不到！\r\n请确认引用参照是否正确！");
                                }
                                else
                                {
                                    //找专业
                                    TreeNode assPrjNode = null;
                                    foreach (TreeNode prjParent in majorNode.Nodes)
                                    {
                                        if (prjParent.Text.Equals(item.Value.Major))
                                        {
                                            assPrjNode = prjParent;
                                            break;
                                        }
                                    }
                                    if (assPrjNode == null)
                                    {
                                        throw new Exception("提资专业\"" + item.Value.Major + "\"找不到！\r\n请确认引用参照是否正确！");
                                    }
                                    FunctionLogic.RefreshDrawingsAndFolders(assPrjNode, BranchTypes.FectchBranch);
                                    designDrawingInfoDTO = CacheTool.DrawingGetByFilePath(item.Key);
                                    if (designDrawingInfoDTO == null)
                                    {
                                        throw new Exception("引用的提资区图纸\"" + item.Key + ".dwg\"找不到！\r\n请确认引用参照是否正确！");
                                    }
                                }
                            }
                            XrefDrawingDTO xrefDrawingDTO = FunctionLogic.DrawingDTOToXrefDrawingDTO(designDrawingInfoDTO);
                            xrefList.Add(xrefDrawingDTO);
                        }
                    }
                    string strJson = string.Empty;
                    // The database's own xref table is serialized to JSON only when it is not
                    // empty. Otherwise strJson stays empty.
                    Dictionary<long, string> xrefsPath = CADBase.GetAllXrefInfo(doc.Database);
                    if(xrefsPath.Count != 0)
                    {
                        strJson = DTOInfoMethod.GetJsonString(xrefsPath);
                        drawDTOInfo.XrefInfoJson = strJson;
                    }
                    uploadBar.ShowProcess(BarState.UploadProcess, 90, drawDTOInfo.Name + ".dwg");
                    //提交文件上传
                    DrawingInfoDTO tempdrawingDTO = ServerProjectData.UploadDrawingInfoToUri(drawDTOInfo.ID, strLocalFilePath);
                    if (tempdrawingDTO == null)
                    {
                        throw new Exception("上传文件失败！");
                    }
                    // The remark call is made when a remark exists or when xrefs were found, so
                    // the xref JSON also reaches the server with an empty remark.
                    if (!string.IsNullOrEmpty(GlobalData.drawing_remark) || xrefsPath.Count != 0)
                    {
                        //备注
                        bool b = ServerProjectData.UploadDrawingRemark(tempdrawingDTO.ID, GlobalData.drawing_remark, strJson);
                        if (!b)
                        {
                            MessageBox.Show("保存备注失败！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        tempdrawingDTO.XrefInfoJson = strJson;
                    }
                    //文件引用关系
                    if (xrefList.Count != 0)
                    {
                        tempdrawingDTO.XRefs = ServerProjectData.AppendXrefs(tempdrawingDTO.ID, xrefList);
                        if (tempdrawingDTO.XRefs == null)
                        {
                            MessageBox.Show("提交服务器引用关系失败！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }

                    }
                    //更新缓存
                    CacheTool.DrawingDelete(drawDTOInfo.ID);
                    tempdrawingDTO.FilePath = serverPath;
                    CacheTool.DrawingAdd(tempdrawingDTO);
                    //更新显示
                    PrjExploreHelper.m_prjExplorer.DesignWorkFileList.BeginUpdate();
                    // Items are matched by the old ID. The first match in each list takes the new
                    // DTO as its Tag and image index 12.
                    foreach (ListViewItem item in PrjExploreHelper.m_prjExplorer.DesignWorkFileList.Items)
                    {
                        DrawingInfoDTO infoDTO = item.Tag as DrawingInfoDTO;
                        if (!infoDTO.ID.Equals(drawDTOInfo.ID))
                        {
                            continue;
                        }
                        item.Tag = tempdrawingDTO;
                        item.ImageIndex = 12;
                        break;
                    }
                    PrjExploreHelper.m_prjExplorer.DesignWorkFileList.EndUpdate();
                    PrjExploreHelper.m_prjExplorer.PersonWorkFileList.BeginUpdate();
                    foreach (ListViewItem item in PrjExploreHelper.m_prjExplorer.PersonWorkFileList.Items)
                    {
                        DrawingInfoDTO infoDTO = item.Tag as DrawingInfoDTO;
                        if (!infoDTO.ID.Equals(drawDTOInfo.ID))
                        {
                            continue;
                        }
                        item.Tag = tempdrawingDTO;
                        item.ImageIndex = 12;
                        break;
                    }
                    PrjExploreHelper.m_prjExplorer.PersonWorkFileList.EndUpdate();
                    uploadBar.ShowProcess(100, "上传完成");
                }
                catch (Exception ex)
                {
                    // This lookup matches the path exactly, unlike the case-insensitive check used
                    // when the entry was added above.
                    FileManageInfo fileManageInfo2 = PrjExploreHelper.m_FileManageInfos.Find(a => a.FilePath == e.FileName);
                    if (fileManageInfo2 != null)
                    {
                        fileManageInfo2.IsException = true;
                        fileManageInfo2.ExceptionMsg = ex.Message;
                    }
                    uploadBar.ShowProcess(100, "上传中断！");
                    MessageBox.Show("文件保存后事件异常：" + ex.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                finally
                {
                    // Runs after both success and failure, so one armed upload covers exactly one
                    // save.
                    m_IsUserUpload = false;
                    BatchUploadFileManage.m_IsUploading = false;
                }
            }
        }






        #region ///////////设计区专业审核标记多选/////////// 
        /// <summary>
        /// Handles a double-click on the implied selection. A single audit mark opens the
        /// audit-mark palette; for a multiple selection whose last object is a mark, the selection
        /// is reduced to that mark alone. Exceptions are swallowed.
        /// </summary>
        public static void App_BeginDoubleClick(object sender, BeginDoubleClickEventArgs e)
        {
            try
            {
                Document doc = Application.DocumentManager.MdiActiveDocument;
                int totalCount = 0;
                Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
                // DXF group code 0 filters by entity type. The count it gives is taken from
                // SelectAll over the whole drawing.
                TypedValue[] filList = new TypedValue[] { new TypedValue(0, "GWAUDITMARK") };   //对象，属性
                SelectionFilter filter = new SelectionFilter(filList);
                PromptSelectionResult pplyobj = ed.SelectAll(filter);
                if (pplyobj.Status == PromptStatus.OK)
                {
                    totalCount = pplyobj.Value.GetObjectIds().Length;
                }
                PromptSelectionResult psr = doc.Editor.SelectImplied();
                if (psr.Status != PromptStatus.OK)
                    return;
                SelectionSet curSel = psr.Value;
                ObjectId[] curSelIds = curSel.GetObjectIds();
                if (curSelIds.Length == 1)
                {
                    ObjectId curSelId = curSelIds[0];
                    if (!MelleRiaExtent.MelleRiaExtentAPI.IsMark(curSelId))
                    {
                        return;
                    }
                    // Setting DBLCLKEDIT to 0 turns off the CAD's own double-click editing before
                    // the palette is opened. m_beforeSelId is then cleared.
                    Application.SetSystemVariable("DBLCLKEDIT", 0);
                    Thread.Sleep(100);

                    PrjExploreHelper.InitAuditMarkPalette();
                    PrjExploreHelper.m_beforeSelId = ObjectId.Null;
                }
                else if (curSelIds.Length > 1)
                {
                    // The last object in the selection set is tested for being a mark. Only that
                    // object is kept as the implied selection.
                    ObjectId curSelId = curSelIds[curSel.Count - 1];
                    if (!MelleRiaExtent.MelleRiaExtentAPI.IsMark(curSelId))
                    {
                        return;
                    }
                    List<ObjectId> modifyIds = new List<ObjectId>();
                    modifyIds.Add(curSelId);
                    doc.Editor.SetImpliedSelection(modifyIds.ToArray());
                }
            }
            catch
            {
            }
        }
        #endregion
    }
}
