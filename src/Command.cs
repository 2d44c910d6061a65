/*
 * Registers the plug-in's command-line commands with the ZwCAD host. Each command is a static
 * handler that checks the active document, calls helper classes and reports errors in message
 * boxes. Initialize attaches a shared CADReactor, builds the menu, loads the native core module
 * and starts logging; Terminate detaches, unloads and empties the signature image folder. Much
 * state lives in static members of PrjExploreHelper, GlobalData, AuditMarkMgr and LoggerManager,
 * and some commands are chained: one queues the next with SendStringToExecute, or a dialog timer
 * is re-enabled so the batch continues. The split routines gather one info record and one block
 * handle per title frame, let the user edit both lists in a dialog, then cut each frame's area
 * into its own drawing file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using MelleRia.Cad.Common;
using MelleRia.Cad.DataInteraction;
using MelleRia.Common.Base.DTO;
using MelleRia.Common.Base.Tools;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.Runtime;
using Application = ZwSoft.ZwCAD.ApplicationServices.Application;
using Exception = System.Exception;
using DTO = MelleRia.Common.Base.DTO;

namespace MelleRia.Cad.PlugIn
{
    /// <summary>
    /// The host calls Initialize when it loads the plug-in and Terminate when it unloads it. Each
    /// CommandMethod attribute below binds a command name to the static or instance method under
    /// it, so renaming an attribute string changes what users type and what SendStringToExecute
    /// calls in this class must send.
    /// </summary>
    public class Command : IExtensionApplication
    {
        private static KeyBordHook myKeyHook;

        /// <summary>
        /// CAD的反应器对象
        /// </summary>
        private static CADReactor m_reactor;

        /// <summary>
        ///     比较
        /// </summary>
        [System.Runtime.InteropServices.DllImport("GWCompareZW21X64.zrx", EntryPoint = "CompareEntry")]
        public static extern void Compare(string strFileName1, string strFileName2);

        //批量替换图框管理类的实例
        private static BatchReplaceFrameManage m_BatchReplaceFrameManage;

        #region IExtensionApplication 成员

        /// <summary>
        /// ARX插件加载
        /// </summary>
        public void Initialize()
        {
            // One try covers every start-up step, so a failure in any step skips the rest. For
            // example, a failed menu build also skips the toolbar, the core module load and
            // LoggerStart. The error is only shown as a message box, and the finally still turns
            // the menu bar on.
            try
            {
                // 加载工作区
                if (m_reactor == null)
                {
                    // The null check keeps a single static reactor, so a second Initialize call in
                    // the same process does not attach another one. Terminate detaches this same
                    // object.
                    m_reactor = new CADReactor();
                    m_reactor.Attach();
                }

                // The menu is built on every load. The same routine is also bound to the CoGwMenu
                // command, so the user can rebuild it by hand.
                AddMenu();

                // The audit mark toolbar is only added automatically for the CMC product type.
                // Other product types can still load it through the CoGwAuditMarkToolBar command.
                if (GlobalData.CoSignProductType == ProductType.CMC)
                {
                    AddAuditMarkToolBar();
                }

                var coreArxName = "MelleRiaExtent.Core08.arx";
                coreArxName = "MelleRiaExtent.CoreZW21X64.zrx";
                // The module path is RunEnviRootPath with the file name appended directly, so
                // RunEnviRootPath needs a trailing separator. Terminate builds the identical path
                // to unload the module, so both places must keep the same name.
                var coreArxPath = GlobalData.RunEnviRootPath + coreArxName;

                MelleRiaExtent.MelleRiaExtentAPI.LoadArx(coreArxPath);

                // Logging starts only after the native module has loaded. An exception in any
                // earlier step means LoggerStart is never reached in this session.
                LoggerManager.LoggerStart();
                
            }
            catch (Exception ex)
            {
                // Start-up errors are reported but do not stop the host from finishing its load.
                MessageBox.Show(ex.Message);
            }
            finally
            {
                //解决菜单栏没有显示CO3D批注XXX菜单
                Application.SetSystemVariable("MENUBAR", 1);
            }
        }

        /// <summary>
        /// ARX插件卸载
        /// </summary>
        public void Terminate()
        {
            // On unload the contents of the signature image folder are removed but the folder
            // itself is kept. Nothing happens when the folder does not exist.
            if (System.IO.Directory.Exists(GlobalData.g_strSignImageRootPath))
            {
                var di = new System.IO.DirectoryInfo(GlobalData.g_strSignImageRootPath);
                var files = di.GetFileSystemInfos(); //获取子文件和子目录(包括隐藏文件和子目录）
                foreach (var fileSystem in files)
                {
                    // Each entry has its own try with an empty catch, so a file that cannot be
                    // deleted, for example one still in use, is skipped silently and the loop goes
                    // on with the next entry.
                    try
                    {
                        // Subdirectories are removed recursively with Delete(true); plain files go
                        // through File.Delete.
                        if (fileSystem is System.IO.DirectoryInfo)
                        {
                            var tmpdi = new System.IO.DirectoryInfo(fileSystem.FullName);
                            tmpdi.Delete(true);
                        }
                        else
                        {
                            System.IO.File.Delete(fileSystem.FullName);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            // 释放工作区
            if (m_reactor != null)
            {
                // Undoes the Attach done in Initialize.
                m_reactor.Detach();
            }

            var coreArxName = "MelleRiaExtent.Core08.arx";
            coreArxName = "MelleRiaExtent.CoreZW21X64.zrx";
            var coreArxPath = GlobalData.RunEnviRootPath + coreArxName;

            // Unloads the native core module from the same path Initialize loaded it from.
            MelleRiaExtent.MelleRiaExtentAPI.UnloadArx(coreArxPath);
        }

        #endregion

        #region 面板

        /// <summary>
        /// </summary>
        [CommandMethod("CoGwPalette")]
        public static void ShowPalette()
        {
            // Three outcomes. With no palette and no logged-in user, the login dialog opens, and
            // its OK handler builds the palette. With no palette but a user, the palette is built
            // directly. With an existing palette, it is rebuilt when the current user differs from
            // the one it was built for; otherwise its visibility is switched.
            try
            {
                if (PrjExploreHelper.m_paletteset == null)
                {
                    if (GlobalData.CurUserDTO == null)
                    {
                        PersonUserLogin(); //用户登录窗体 
                    }
                    else
                    {
                        PrjExploreHelper.IniPalette();
                    }
                }
                else
                {
                    // m_userID records which user the palette was built for. A different current
                    // user makes IniPalette run again instead of just switching the palette.
                    if (PrjExploreHelper.m_userID != GlobalData.CurUserDTO.ID)
                    {
                        PrjExploreHelper.IniPalette();
                    }
                    else
                        PrjExploreHelper.PaletteSwitch(false);
                }
            }
            catch (Exception)
            {
                // Any failure, including one in the login dialog or the palette build, ends in the
                // same generic message; the exception text is not shown.
                MessageBox.Show("加载面板失败，请联系系统管理员！", "提示", MessageBoxButtons.OK,
               MessageBoxIcon.Information);


            }
        }

        #endregion 面板

        #region 工具条

        /// <summary>
        /// </summary>
        [CommandMethod("CoGwHXToolBar")]
        public static void ShowAuditMarkToolbar()
        {
            try
            {
                // MenuManager decides whether the toolbar is currently shown and switches it.
                MenuManager.ShowOrHideToolbar();
            }
            catch (System.Exception ex)
            {
                MessageBox.Show("加载工具条异常：" + ex.Message);
            }
        }

        #endregion 工具条

        #region 菜单

        /// <summary>
        ///     导入菜单并关联按钮
        /// </summary>
        [CommandMethod("CoGwMenu")]
        public static void AddMenu()
        {
            MenuManager.AddMenu();
        }

        #endregion 菜单

        #region 设置

        /// <summary>
        /// </summary>
        [CommandMethod("CoGwConfig")]
        public static void GwConfig()
        {
            var local = new MelleRia.Cad.ResourceDialog.LocalConfig();
            // ShowDialog blocks until the configuration dialog closes.
            local.ShowDialog();
        }

        #endregion

        #region 帮助关于

        /// <summary>
        /// </summary>
        [CommandMethod("CoGwAbout")]
        public static void ShowAbout()
        {
            var about = new MelleRia.Cad.ResourceDialog.AboutBox();
            about.ShowDialog();
        }

        #endregion

        #region 帮助 自动更新

        [CommandMethod("CoGwUpdate")]
        public static void AutoUpdate()
        {
            // The command passes isAuto false, which skips the version comparison in Update and
            // goes straight to the close-CAD confirmation.
            Update(false);
        }

        /// <summary>
        /// 手动更新
        /// </summary>
        /// <param name="isAuto"></param>
        /// <returns></returns>
        public static bool Update(bool isAuto)
        {
            // Removes any setup.inf left in the temp folder by an earlier run, so the file read
            // after the download is the one just fetched.
            var tempPath = System.IO.Path.GetTempPath(); //get temp path
            var filePath = tempPath + "setup.inf";
            if (System.IO.File.Exists(filePath))
            {
                System.IO.File.Delete(filePath);
            }
            // The local setup.inf sits next to the plug-in assembly. It supplies both the server
            // address (DownloadUrl) and the installed AdvancedINF value; the remote file is
            // DownloadUrl plus "/setup.inf".
            var fPath = ToolFun.GetAssemblyPath() + "setup.inf";
            var iniFile = new MelleRia.Cad.Common.IniFile(fPath);
            var url = iniFile.IniReadValue("Version", "DownloadUrl") + "/" + "setup.inf";
            var retStr = iniFile.IniReadValue("Version", "AdvancedINF");

            //得到该服务中的setup文件
            if (ToolFun.DownloadFile(filePath, url) == false)
            {
                // A failed download returns false. PersonUserLogin treats false as a reason to
                // abandon the login.
                return false;
            }
            var inifileDownload = new MelleRia.Cad.Common.IniFile(filePath);
            // The remote AdvancedINF value is compared with the local one as a plain string, so
            // any difference, not only a higher number, counts as an update.
            var ret = inifileDownload.IniReadValue("Version", "AdvancedINF");
            //如果按钮自动更新并且三方的inf配置文件没有需要强制更新的项目

            if (isAuto)
            {
                // Automatic mode with different values. If IsForceUpdate is "否", the user is asked
                // first, and declining returns true so the caller carries on as if there were no
                // update. Any other IsForceUpdate value skips this question and goes straight to
                // the close-CAD prompt below.
                if (ret != retStr)
                {
                    if (GlobalData.IsForceUpdate == "否")
                    {
                        if (MessageBox.Show("服务器有更新的版本是否更新？", "提示", MessageBoxButtons.YesNo,
                            MessageBoxIcon.Question) != DialogResult.Yes)
                            return true;
                    }
                }
                else
                {
                    // Same value on both sides means nothing to update. True is returned with no
                    // prompt, so login proceeds.
                    return true;
                }
            }

            //如果按钮自动更新并且三方的inf配置文件需要强制更新
            if (MessageBox.Show("即将启动更新，更新会自动关闭CAD，确定没有需要保存的图档？", "提示", MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question) != DialogResult.Yes)
                return false;

            #region 运行EXE下载到本地

            // Reached after the user confirms closing CAD, either in manual mode or for a newer
            // version in automatic mode. Updater.exe is started from the assembly folder with "
            // -auto", then the current CAD process is killed at once. That is why the prompt above
            // warns that unsaved drawings must be saved first.
            try
            {
                System.Diagnostics.Process.Start(ToolFun.GetAssemblyPath() + "Updater.exe", " -auto");
                System.Diagnostics.Process.GetCurrentProcess().Kill();
            }
            catch (Exception ex)
            {
                // Only a failure to start the updater or end the process shows an alert and
                // returns false.
                ZwSoft.ZwCAD.ApplicationServices.Application.ShowAlertDialog("启动更新EXE异常：" + ex.Message);
                return false;
            }

            #endregion

            return true;
        }

        #endregion

        #region 配置

        /// <summary>
        /// </summary>
        [CommandMethod("CoGwLogin")]
        public static void PersonUserLogin()
        {
            
                // The update check runs only while FirstLogin is still false, and only when
                // IsUseUpdate is "是". FirstLogin becomes true once the login dialog returns OK, so
                // later logins in the same session skip it. A false result from Update stops the
                // login entirely.
                if (!GlobalData.FirstLogin)
                {
                    if (GlobalData.IsUseUpdate == "是")
                    {
                        if (!Update(true))
                        {
                            return;
                        }
                    }
                }
            // The login work sits in the OK button's Click handler rather than after ShowDialog. A
            // failed server login therefore returns from the handler and leaves the dialog open
            // for another attempt.
            var logDlg = new MelleRia.Cad.ResourceDialog.UserLogin();
            //btn_Ok
            logDlg.btn_Ok.Click += (obj, args) =>
            {
                var userName = logDlg.UserName.Text;
                var passWord = logDlg.Token.Text;

                // A null result from the server leaves the dialog open and writes nothing to the
                // configuration file.
                var user = DataInteraction.ServerProjectData.UserLoginToServer(userName, passWord);
                if (user == null) return;
                        //登录成功后把用户名和密码写入配置文件
                var inifile = GlobalData.IniFile;
                // The user name is always stored. The password is stored only when the remember
                // box is ticked; otherwise the stored value is overwritten with an empty string,
                // so an earlier saved password does not remain in the file.
                inifile.IniWriteValue("Account", "UserName", userName);
                if (logDlg.checkBox_RememberPd.Checked)
                {
                    inifile.IniWriteValue("Account", "IsSavePassword", "是");
                    inifile.IniWriteValue("Account", "Password", passWord);
                }
                else
                {
                    inifile.IniWriteValue("Account", "IsSavePassword", "否");
                    inifile.IniWriteValue("Account", "Password", "");
                }
                // DialogResult is set before Close, so the ShowDialog call below returns OK and
                // FirstLogin gets set.
                logDlg.DialogResult = DialogResult.OK;

                // Palette handling matches ShowPalette: build the palette when it is missing,
                // rebuild it when it belongs to a different user.
                if (PrjExploreHelper.m_paletteset == null)
                {
                    PrjExploreHelper.IniPalette();
                }
                else
                {
                    if (PrjExploreHelper.m_userID != GlobalData.CurUserDTO.ID)
                    {
                        // On a user switch the drawing cache is cleared and AuditMarkMgr's split
                        // and loading file lists are emptied. Files registered as having loaded
                        // marks for the previous user are then checked against the server again by
                        // the add-mark commands.
                        CacheTool.ClearByUserChange();
                        PrjExploreHelper.IniPalette();
                        AuditMarkMgr.SpiltingFileNames.Clear();
                        AuditMarkMgr.LoadingFileNames.Clear();
                    }
                }
                logDlg.Close();
            };



            // Blocks until the OK handler closes the dialog or the user cancels it.
            var res = logDlg.ShowDialog();
            if (res == DialogResult.OK)
            {
                GlobalData.FirstLogin = true;
            }
            // Stamps the query time as a 14-digit yyyyMMddHHmmss string, whether or not the login
            // succeeded.
            PrjExploreHelper.m_QueryTime = DateTime.Now.ToString("yyyyMMddHHmmss");
        }

        #endregion

        #region 模板设计

        /// <summary>
        /// </summary>
        [CommandMethod("CoGwComboTemplate")]
        public static void GwComboTemplate()
        {
          
                try
                {
                    //获得当前打开的图纸
                    var doc = Application.DocumentManager.MdiActiveDocument;

                    // The open drawing's full path is looked up in both the design drawing cache
                    // and the result drawing cache. A file in neither cache is treated as outside
                    // the collaboration system and needs the user's OK before a frame is inserted.
                    var dto = CacheTool.DrawingGetByFilePath(doc.Name);
                    var resultDwg = CacheTool.ResultGetByFilePath(doc.Name);


                    if (dto == null && resultDwg == null)
                    {
                        if (MessageBox.Show("当前打开的图纸不是协同中文件,是否继续插入图框？", "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) !=
                            DialogResult.OK)
                            return;
                    }
                    // The project and major ids start empty. Empty strings are what
                    // InsertFrameProcess receives for a file outside the system.
                    var prjId = string.Empty;
                    var majorId = string.Empty;
                    if (dto != null)
                    {
                        // A design drawing only supplies ids when it is on the Major branch; other
                        // branches leave both ids empty.
                        if (dto.Branch == BranchTypes.Major)
                        {
                            prjId = dto.PrjID;
                            majorId = dto.MajorID;
                        }
                    }
                    // A cached result drawing overrides the design drawing's ids when both match,
                    // and its PrjNodeID is used as the major id.
                    if (resultDwg != null)
                    {
                        prjId = resultDwg.PrjID;
                        majorId = resultDwg.PrjNodeID;
                    }

                    FunctionLogic.InsertFrameProcess(prjId, majorId);
                }
                catch (System.Exception ex)
                {
                    Application.ShowAlertDialog(ex.Message);
                }

        }

        /// <summary>
        /// </summary>
        [CommandMethod("CoGwEdit", CommandFlags.UsePickSet)]
        public static void GwEdit()
        {

                try
                {
                    // CommandFlags.UsePickSet on this command lets EditAttributeProcess see
                    // objects the user selected before starting it.
                    FunctionLogic.EditAttributeProcess();
                }
                catch (System.Exception ex)
                {
                    Application.ShowAlertDialog(ex.Message);
                }

        }

        /// <summary>
        ///     批量编辑
        /// </summary>
        [CommandMethod("CoGwBatchEdit", CommandFlags.UsePickSet)]
        public static void GwBatchEdit()
        {
                try
                {
                    // One batch-edit manager is kept in PrjExploreHelper. If it exists and its
                    // form object is non-null, the dialog counts as open and nothing happens. If
                    // its form object is null, the existing manager's dialog is shown again.
                    if (PrjExploreHelper.m_BatchAttburiteModefiyManage != null)
                    {
                        if (PrjExploreHelper.m_BatchAttburiteModefiyManage.m_BatchAttModefiy == null)
                        {
                            PrjExploreHelper.m_BatchAttburiteModefiyManage.ShowDialog();
                        }
                    }
                    else
                    {
                        // First use creates the manager and stores it, so later runs reuse the
                        // same instance.
                        PrjExploreHelper.m_BatchAttburiteModefiyManage = new BatchAttburiteModefiyManage();
                        PrjExploreHelper.m_BatchAttburiteModefiyManage.ShowDialog();
                    }
                }
                catch (System.Exception ex)
                {
                    Application.ShowAlertDialog(ex.Message);
                }

        }

        #endregion

        #region 帮助

        /// <summary>
        /// </summary>
        [CommandMethod("CoGwLayerMatch")]
        public static void GwLayerMatch()
        {
            LayerMatch.GwLayerMatchComd();
        }

        /// <summary>
        ///     图层管理维护界面
        /// </summary>
        [CommandMethod("CoGwLayerManager")]
        public static void GwLayerManagement()
        {
            var obj = new StandLayerManagement();
            obj.StandLayerManagementCmd();
        }

        /// <summary>
        ///     图层管理维护界面
        /// </summary>
        [CommandMethod("CoGwLayerXrefManager")]
        public static void GwLayerXrefManagement()
        {
            var obj = new XrefLayerManagement();
            obj.XrefLayerManagementCmd();
        }

        /// <summary>
        ///     XRef图纸所有图框块 显示 关闭图层
        /// </summary>
        [CommandMethod("CoGwXRefHideLayerShow", CommandFlags.Session)]
        public static void GwXRefHideLayerShow()
        {
     
                try
                {
                    // CommandFlags.Session runs this handler in the application context rather
                    // than inside one document's command.
                    FunctionLogic.XRefHideLayerShow();
                }
                catch (System.Exception ex)
                {
                    Application.ShowAlertDialog(ex.Message);
                }

        }

        /// <summary>
        /// 图层批量处理
        /// </summary>
        [CommandMethod("CoGwlayerBatchOperation")]
        public static void GwlayerBatchOperation()
        {
            var obj = new LayerXrefSearch();
            obj.LayerXrefSearchCmd();
        }

        /// <summary>
        /// </summary>
        [CommandMethod("CoGwLayerTrans")]
        public static void GwLayerTrans()
        {
            var drawingLayerTrans = new DrawingLayerTrans();
            drawingLayerTrans.DrawingLayerTransProcss();
        }

        #endregion

        #region 打印

        /// <summary>
        /// </summary>
        [CommandMethod("CoGwBatchTempDwgingPlot")]
        public static void GwBatchTempDwgingPlot()
        {
            try
            {
                // Same single-instance pattern as batch edit. The plot manager is stored in
                // PrjExploreHelper and shown again only while its form object is null.
                if (PrjExploreHelper.m_BatchTempDwgingPlotManage != null)
                {
                    if (PrjExploreHelper.m_BatchTempDwgingPlotManage.m_BatchTempDwgingPlot == null)
                    {
                        PrjExploreHelper.m_BatchTempDwgingPlotManage.ShowDialog();
                    }
                }
                else
                {
                    PrjExploreHelper.m_BatchTempDwgingPlotManage = new BatchTempDwgingPlotManage();
                    PrjExploreHelper.m_BatchTempDwgingPlotManage.ShowDialog();
                }
            }
            catch (System.Exception ex)
            {
                MessageBox.Show("CoGwBatchTempDwgingPlot 异常：" + ex.Message);
            }
        }


        /// <summary>
        /// </summary>
        [CommandMethod("CoGwDwgingPlotByMachine")]
        public static void GwDwgingPlotByMachine()
        {
            try
            {
                //获取激活文档
                var curDoc = Application.DocumentManager.MdiActiveDocument;

                //若激活文档为空，则提示未打开文档
                if (curDoc == null)
                    throw new Exception("当前激活的文档为空！");

                //层分割符
                var spiltChars = new[] { '@' };

                //层句柄集
                var handleOfLayers = GlobalData.SpiltHandleLayer.Split(spiltChars);

                //显示标签划分工作层
                foreach (var layer in handleOfLayers)
                {
                    // SpiltHandleLayer holds layer identifiers joined by '@'; for example "A@B"
                    // splits into A and B. Each one is switched on before plotting and switched
                    // off again after the plot, so these layers are visible only while the plot
                    // runs.
                    CADBase.SetLayerIsoff(layer, false, curDoc.Database);
                }

                //批量打印
                var dp = new DrawingPlot();
                // Plots frames in the active document while the split layers are on.
                dp.DrawingSelectPlotByMachineProcess(curDoc);

                //隐藏标签划分工作层
                foreach (var layer in handleOfLayers)
                {
                    CADBase.SetLayerIsoff(layer, true, curDoc.Database);
                }
            }
            catch (System.Exception ex)
            {

                MessageBox.Show("GwDwgingPlotByMachine 异常：" + ex.Message);
            }
        }

        /// <summary>
        /// </summary>
        [CommandMethod("CoGwPlotConfig")]
        public static void GwPlotConfig()
        {
         
                try
                {
                    var pop = new PrintOperate();
                    pop.ShowDlg();

                }
                catch (System.Exception ex)
                {
                    Application.ShowAlertDialog(ex.Message);
                }

        }

        #endregion

        #region 生成目录

        /// <summary>
        /// </summary>
        [CommandMethod("CoGwInsertDrawList", CommandFlags.UsePickSet)]
        public static void GwInsertDrawList()
        {
            try
            {
                var doc = Application.DocumentManager.MdiActiveDocument;
                if (doc == null)
                {
                    MessageBox.Show("当前没有激活文档!请打开一个文档!", "提示", MessageBoxButtons.OK,
                        MessageBoxIcon.Information);
                    return;
                }
                // Uses the pick-first selection when there is one. Otherwise the user is prompted
                // for a new selection, and any non-OK status ends the command quietly.
                PromptSelectionResult acSSPrompt = ToolFun.GetSelectionedResult();
                if (acSSPrompt == null || acSSPrompt.Status != PromptStatus.OK)
                {
                    acSSPrompt = ToolFun.GetSelectionResult();
                    if (acSSPrompt == null || acSSPrompt.Status != PromptStatus.OK)
                    {
                        return;
                    }
                }
                var acSSet = acSSPrompt.Value;

                // One inner list of tag/value pairs per title frame, in selection order; this is
                // the data FrameList displays.
                var listResult = new List<List<MelleRia.Cad.Common.Common.FrameAtt>>();
                // Running number for frames that have no Index attribute; it advances only for
                // those frames. With three frames where only the second has an Index, the first
                // gets 1 and the third gets 2.
                var Index = 1;
                foreach (var id in acSSet.GetObjectIds())
                {
                    // Objects in the selection that are not title frames are skipped.
                    if (!CADBase.IsTemplateEntity(id, null))
                    {
                        continue;
                    }
                    //模板中所有块集合
                    var listFrameAtt = new List<MelleRia.Cad.Common.Common.FrameAtt>();

                    // Objects are only opened for read, so the transaction is disposed without
                    // Commit.
                    using (var tran = doc.Database.TransactionManager.StartTransaction())
                    {
                        var bRIndexNum = false;

                        var br = id.GetObject(ZwSoft.ZwCAD.DatabaseServices.OpenMode.ForRead) as BlockReference;

                        // Attributes are collected in the order the block reference holds them.
                        foreach (ObjectId aID in br.AttributeCollection)
                        {
                            var frameAtt = new MelleRia.Cad.Common.Common.FrameAtt();
                            var attRef = aID.GetObject(ZwSoft.ZwCAD.DatabaseServices.OpenMode.ForRead) as AttributeReference;


                            frameAtt.Tag = attRef.Tag;
                            frameAtt.Value = attRef.TextString;

                            listFrameAtt.Add(frameAtt);

                            // Culture-sensitive comparison with the configured standard Index
                            // label; a tag counts only when CompareTo returns 0.
                            if (attRef.Tag.CompareTo(
                                    GlobalData.FrameDefaultAttMge.GetStandardLabel("Index")) == 0)
                            {
                                bRIndexNum = true;
                            }
                        }

                        // A frame without its own Index attribute gets a synthetic one taken from
                        // the running counter.
                        if (bRIndexNum == false)
                        {
                            var frameTmp = new MelleRia.Cad.Common.Common.FrameAtt();
                            frameTmp.Tag = GlobalData.FrameDefaultAttMge.GetStandardLabel("Index");
                            frameTmp.Value = Index.ToString();
                            listFrameAtt.Add(frameTmp);
                            Index = Index + 1;
                        }

                        var frameAttA1 = new MelleRia.Cad.Common.Common.FrameAtt();
                        frameAttA1.Tag = GlobalData.FrameDefaultAttMge.GetOtherLabel("ToA1");
                        // The scale text is the third '_'-separated part of the block name; for
                        // example "A_B_C_D" gives "C". A name with fewer than three parts throws,
                        // and the outer catch shows the error and abandons the whole list.
                        var splitAttName = br.Name.Split('_');
                        var rateStr = splitAttName[2];
                        // GetA1Count converts that scale text into the value stored under the ToA1
                        // label.
                        frameAttA1.Value = CADBase.GetA1Count(rateStr).ToString();

                        listFrameAtt.Add(frameAttA1);
                    }
                    listResult.Add(listFrameAtt);
                }

                // The user reviews the collected attributes and sets the catalog options. Anything
                // other than OK ends the command without changes.
                var listFrame = new MelleRia.Cad.ResourceDialog.FrameList(listResult);
                var result = listFrame.ShowDialog();

                if (result != DialogResult.OK)
                {
                    return;
                }
                var InsertDrawingList = new InsertDrawingList();

                // Builds the catalog in the current document from the dialog's catalogInfos and
                // catalogType.
                InsertDrawingList.BulidDWGCatalog(listFrame.catalogInfos, listFrame.catalogType, doc);
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        #endregion


        #region 图框管理

        /// <summary>
        /// </summary>
        [CommandMethod("CoGwFrameManage")]
        public static void GwFrameManage()
        {
            try
            {
                var doc = Application.DocumentManager.MdiActiveDocument;
                if (doc == null)
                {
                    MessageBox.Show("当前没有激活文档!请打开一个文档!", "提示", MessageBoxButtons.OK,
                        MessageBoxIcon.Information);
                    return;
                }
                // Without a logged-in user the command queues CoGwLogin (the trailing space ends
                // the command string) and stops. The user has to run this command again after
                // logging in.
                if (GlobalData.CurUserDTO == null)
                {
                    MessageBox.Show("请先登录!", "提示", MessageBoxButtons.OK,
                        MessageBoxIcon.Information);
                    doc.SendStringToExecute("CoGwLogin ", true, false, false);
                    return;

                }


                //查询图框类型数量
                var frameTypeList = ServerProjectData.GetFrameManageTypeInfos();

                // Frames are fetched only for the first type in the list. An empty type list
                // leaves the frame list empty.
                var frameList = new List<DTO.FrameManageInfoDTO>();
                //GetFrameManageInfos
                if (frameTypeList.Count > 0)
                {
                    frameList = ServerProjectData.GetFrameManageInfos(frameTypeList[0].ID);
                }

                // Every run creates a new dialog and stores it in PrjExploreHelper.m_FrameManage.
                // The two add-frame commands below read this field, so they act on the most
                // recently opened dialog.
                PrjExploreHelper.m_FrameManage = new MelleRia.Cad.ResourceDialog.FrameManageDlg(frameTypeList, frameList);

                // All list and menu events are handled by static methods on PrjExploreHelper. The
                // round-robin timer wired here is stopped by FileClose once m_FrameFiles is empty.
                PrjExploreHelper.m_FrameManage.lv_FrameType.SelectedIndexChanged += PrjExploreHelper.lv_FrameType_SelectedIndexChanged;
                PrjExploreHelper.m_FrameManage.lv_FrameType.MouseUp += PrjExploreHelper.lv_FrameType_MouseUp;
                PrjExploreHelper.m_FrameManage.lv_FrameName.MouseUp += PrjExploreHelper.lv_FrameName_MouseUp;
                PrjExploreHelper.m_FrameManage.lv_FrameName.DoubleClick += PrjExploreHelper.lv_FrameName_DoubleClick;

                PrjExploreHelper.m_FrameManage.mi_FrameAdd.Click += PrjExploreHelper.mi_FrameAdd_Click;
                PrjExploreHelper.m_FrameManage.mi_FrameDel.Click += PrjExploreHelper.mi_FrameDel_Click;
                PrjExploreHelper.m_FrameManage.mi_ModifyConfig.Click += PrjExploreHelper.mi_ModifyConfig_Click;
                PrjExploreHelper.m_FrameManage.mi_DownToLocal.Click += PrjExploreHelper.mi_DownToLocal_Click;

                PrjExploreHelper.m_FrameManage.mi_NameAdd.Click += PrjExploreHelper.mi_NameAdd_Click;
                PrjExploreHelper.m_FrameManage.mi_NameImports.Click += PrjExploreHelper.mi_NameImports_Click;
                PrjExploreHelper.m_FrameManage.timer_BatchRoundRobin.Tick += PrjExploreHelper.timerBatchRoundRobin_Tick;
                PrjExploreHelper.m_FrameManage.mi_NameDel.Click += PrjExploreHelper.mi_NameDel_Click;
                // Shown modeless so drawing commands can run while the dialog stays open; focus is
                // then handed back to the drawing window.
                Application.ShowModelessDialog(PrjExploreHelper.m_FrameManage);
                CADBase.SetFocus(doc.Window.Handle);
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        [CommandMethod("CoGwFrameManageAddFrameInfo")]
        public static void GwFrameManageAddFrameInfo()
        {

                try
                {
                    var mdiDoc = Application.DocumentManager.MdiActiveDocument;
                    if (mdiDoc == null)
                    {
                        MessageBox.Show("当前没有激活文档!请打开一个文档!", "提示", MessageBoxButtons.OK,
                            MessageBoxIcon.Information);
                        return;
                    }
                    var iniPathCode = mdiDoc.Name;
                    // A document name that is not a rooted path is treated as an unsaved drawing,
                    // which cannot be uploaded, so the user is asked to save first.
                    if (!Path.IsPathRooted(iniPathCode))
                    {
                        throw new Exception("请先保存当前图纸！");
                    }

                    // Does nothing while the frame manager dialog is hidden. This reads
                    // m_FrameManage, so GwFrameManage must have run earlier in the session.
                    if (!PrjExploreHelper.m_FrameManage.Visible)
                    {
                        return;
                    }

                    var fileName = mdiDoc.Name;

                    // Uploads the whole drawing file. The returned string becomes the FileID of
                    // the new frame record, and an empty result stops without any message.
                    var strNewFileName =
                        DataInteraction.DTOInfoMethod.UploadFileToFileStore(fileName); //图框上传文件服务器 

                    if (string.IsNullOrEmpty(strNewFileName))
                    {
                        return;
                    }
                    //添加图框信息
                    DTO.FrameManageTypeInfoDTO frameTypeDTO = null;

                    // Uses the selected frame type, or the first type when none is selected. An
                    // empty type list makes Items[0] throw, which lands in the catch.
                    if (PrjExploreHelper.m_FrameManage.lv_FrameType.SelectedItems.Count != 0)
                    {
                        frameTypeDTO = PrjExploreHelper.m_FrameManage.lv_FrameType.SelectedItems[0].Tag as DTO.FrameManageTypeInfoDTO;
                    }
                    else
                    {
                        frameTypeDTO = PrjExploreHelper.m_FrameManage.lv_FrameType.Items[0].Tag as DTO.FrameManageTypeInfoDTO;
                    }

                    var newFrameInfo = new DTO.FrameManageInfoDTO();

                    newFrameInfo.FrameTypeID = frameTypeDTO.ID;
                    newFrameInfo.FrameType = frameTypeDTO.FrameTypeName;
                    // The template name is the file name without extension; the list entry below
                    // adds ".dwg" back for display.
                    newFrameInfo.TemplateName = System.IO.Path.GetFileNameWithoutExtension(fileName);
                    newFrameInfo.FileID = strNewFileName;
                    newFrameInfo.Designer = GlobalData.CurUserDTO.UserName;
                    newFrameInfo.DesignerID = GlobalData.CurUserDTO.ID;

                    // The server returns the stored record. A null result means nothing is added
                    // to the list.
                    newFrameInfo = ServerProjectData.AddFrameManageInfo(frameTypeDTO.ID, newFrameInfo);

                    if (newFrameInfo != null)
                    {
                        // The list text shows the template name with ".dwg", and the item's Tag
                        // keeps the full server record.
                        var listViewItem = new ListViewItem(newFrameInfo.TemplateName + ".dwg");
                        listViewItem.ImageIndex = 0;
                        listViewItem.Tag = newFrameInfo;
                        // BeginUpdate and EndUpdate suspend list repainting around the insert.
                        PrjExploreHelper.m_FrameManage.lv_FrameName.BeginUpdate();
                        PrjExploreHelper.m_FrameManage.lv_FrameName.Items.Add(listViewItem);
                        PrjExploreHelper.m_FrameManage.lv_FrameName.EndUpdate();
                    }
                }
                catch (System.Exception ex)
                {
                    // A failure also clears the pending frame file list and stops the batch timer,
                    // which ends any batch import in progress.
                    MessageBox.Show("图框信息增加失败：" + ex.Message);
                    PrjExploreHelper.m_FrameFiles.Clear();
                    PrjExploreHelper.m_FrameManage.timer_BatchRoundRobin.Stop();
                }

        }

        [CommandMethod("CoGwFrameManageAddFrameInfoAndClose")]
        public static void GwFrameManageAddFrameInfoAndClose()
        {
            // The progress bar is hidden while this file is processed and shown again in the
            // finally, just before the close command is queued.
            PrjExploreHelper.m_ImportProgressBar.Hide();

            var mdiDoc = Application.DocumentManager.MdiActiveDocument;
            if (mdiDoc == null)
            {
                MessageBox.Show("当前没有激活文档!请打开一个文档!", "提示", MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
                return;
            }
            // The null-document return above is outside this try. Only paths from here on reach
            // the finally that closes the file.
            try
            {

                var iniPathCode = mdiDoc.Name;
                if (!Path.IsPathRooted(iniPathCode))
                {
                    throw new Exception("请先保存当前图纸！");
                }

                // Early returns inside the try still run the finally, so the document is closed
                // even when no frame record was added.
                if (!PrjExploreHelper.m_FrameManage.Visible)
                {
                    return;
                }

                var fileName = mdiDoc.Name;

                var strNewFileName =
                    DataInteraction.DTOInfoMethod.UploadFileToFileStore(fileName); //图框上传文件服务器 
                if (string.IsNullOrEmpty(strNewFileName))
                {
                    return;
                }
                //添加图框信息
                DTO.FrameManageTypeInfoDTO frameTypeDTO = null;

                if (PrjExploreHelper.m_FrameManage.lv_FrameType.SelectedItems.Count != 0)
                {
                    frameTypeDTO = PrjExploreHelper.m_FrameManage.lv_FrameType.SelectedItems[0].Tag as DTO.FrameManageTypeInfoDTO;
                }
                else
                {
                    frameTypeDTO = PrjExploreHelper.m_FrameManage.lv_FrameType.Items[0].Tag as DTO.FrameManageTypeInfoDTO;
                }

                var newFrameInfo = new DTO.FrameManageInfoDTO();

                newFrameInfo.FrameTypeID = frameTypeDTO.ID;
                newFrameInfo.FrameType = frameTypeDTO.FrameTypeName;
                newFrameInfo.TemplateName = System.IO.Path.GetFileNameWithoutExtension(fileName);
                newFrameInfo.FileID = strNewFileName;
                newFrameInfo.Designer = GlobalData.CurUserDTO.UserName;
                newFrameInfo.DesignerID = GlobalData.CurUserDTO.ID;

                newFrameInfo = ServerProjectData.AddFrameManageInfo(frameTypeDTO.ID, newFrameInfo);

                if (newFrameInfo != null)
                {
                    var listViewItem = new ListViewItem(newFrameInfo.TemplateName + ".dwg");
                    listViewItem.ImageIndex = 0;
                    listViewItem.Tag = newFrameInfo;
                    PrjExploreHelper.m_FrameManage.lv_FrameName.BeginUpdate();
                    PrjExploreHelper.m_FrameManage.lv_FrameName.Items.Add(listViewItem);
                    PrjExploreHelper.m_FrameManage.lv_FrameName.EndUpdate();
                }
            }
            catch (System.Exception)
            {
                // On failure the file list is emptied and the timer stopped. FileClose then finds
                // the list empty and hides the progress bar that the finally has just shown.
                PrjExploreHelper.m_FrameFiles.Clear();
                PrjExploreHelper.m_FrameManage.timer_BatchRoundRobin.Stop();
                PrjExploreHelper.m_ImportProgressBar.Hide();
            }
            finally
            {
                PrjExploreHelper.m_ImportProgressBar.Show();
                if (mdiDoc != null)
                {
                    // Queues FileClose, which is declared with CommandFlags.Session so it can
                    // close the document from the application context.
                    mdiDoc.SendStringToExecute("FileClose ", true, false, false);
                }
            }
        }

        [CommandMethod("FileClose", CommandFlags.Session)]
        public static void GwFileClose()
        {

            // CloseAndDiscard closes the active document without saving.
            var mdiDoc = Application.DocumentManager.MdiActiveDocument;
            if (mdiDoc != null)
            {
                mdiDoc.CloseAndDiscard();
            }

            
            // m_FrameFiles is used as a queue whose head is the file just handled. The head is
            // removed here and isLock cleared so the next file can start.
            if (PrjExploreHelper.m_FrameFiles.Count > 0)
            {
                PrjExploreHelper.m_FrameFiles.RemoveAt(0);
                PrjExploreHelper.isLock = false;
            }
            // An empty queue ends the batch: the timer is stopped and the progress bar hidden.
            if (PrjExploreHelper.m_FrameFiles.Count == 0)
            {
                PrjExploreHelper.m_FrameManage.timer_BatchRoundRobin.Stop();
                PrjExploreHelper.m_ImportProgressBar.Hide();
            }

        }

        #endregion

        #region 图框替换

        /// <summary>
        /// </summary>
        [CommandMethod("CoGwFrameReplace")]
        public static void GwFrameReplace()
        {
            try
            {

                // Frame replacement requires a logged-in user.
                if (GlobalData.CurUserDTO == null)
                {
                    MessageBox.Show("请先登录系统!", "提示", MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                    return;
                }

                // A fresh manager is created on each run and kept in m_BatchReplaceFrameManage.
                // CoGwFrameReplaceInitFile and CoGwFrameReplaceProcess read this field, so they
                // depend on this command having run first.
                m_BatchReplaceFrameManage = new BatchReplaceFrameManage();

                m_BatchReplaceFrameManage.ShowDialog();
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message, "提示", MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// </summary>
        [CommandMethod("CoGwFrameReplaceInitFile")]
        public static void GwFrameReplaceInitFile()
        {
            try
            {
                var doc = Application.DocumentManager.MdiActiveDocument;
                if (doc == null)
                {
                    throw new Exception("当前未开启任何文件！");
                }
                // Host commands here go through CppImport.AcedCmd with a ResultBuffer that holds
                // the command name followed by its answers.
                ResultBuffer rb = null;
                using (var tran = doc.Database.TransactionManager.StartTransaction())
                {
                    rb = new ResultBuffer();  //执行命令
                    // Runs the drawing audit and answers Y so that the errors it finds are fixed.
                    rb.Add(new TypedValue(5005, "_audit"));

                    rb.Add(new TypedValue(5005, "Y"));

                    CppImport.AcedCmd(rb);

                    tran.Commit();
                }

                //若为全部替换,加判

                if (m_BatchReplaceFrameManage.m_BatchReplaceFrame.m_AllLayout) //全部选中
                {
                    // All-layout mode collects the name of every block table record flagged as a
                    // layout, model space included, and remembers the current layout so it can be
                    // restored afterwards.
                    var layoutNames = new List<string>();
                    var strCurLayoutName = string.Empty;
                    using (var tran = doc.Database.TransactionManager.StartTransaction())
                    {
                        // The current layout is found through the current space record's LayoutId.
                        var space = doc.Database.CurrentSpaceId.GetObject(ZwSoft.ZwCAD.DatabaseServices.OpenMode.ForRead) as BlockTableRecord;
                        var layout = space.LayoutId.GetObject(ZwSoft.ZwCAD.DatabaseServices.OpenMode.ForRead) as Layout;
                        strCurLayoutName = layout.LayoutName;

                        var layouts = doc.Database.BlockTableId.GetObject(ZwSoft.ZwCAD.DatabaseServices.OpenMode.ForRead) as BlockTable;
                        foreach (ObjectId id in layouts)
                        {
                            var getSpace = id.GetObject(ZwSoft.ZwCAD.DatabaseServices.OpenMode.ForRead) as BlockTableRecord;
                            if (getSpace.IsLayout == false)
                            {
                                continue;
                            }

                            layout = getSpace.LayoutId.GetObject(ZwSoft.ZwCAD.DatabaseServices.OpenMode.ForRead) as Layout;

                            var curLayoutName = layout.LayoutName;

                            layoutNames.Add(curLayoutName);
                        }
                    }

                    using (doc.LockDocument())
                    {
                        using (var tran = doc.Database.TransactionManager.StartTransaction())
                        {
                            // Visits layouts in reverse collection order. Each one is made current
                            // through CTAB, then the world UCS and zoom extents are applied there.
                            // For example, names [Model, A, B] are visited B, A, Model.
                            for (var i = layoutNames.Count - 1; i >= 0; i--)
                            {
                                ZwSoft.ZwCAD.ApplicationServices.Application.SetSystemVariable("CTAB", layoutNames[i]);
                                {
                                    rb = new ResultBuffer();  //执行命令
                                    rb.Add(new TypedValue(5005, "_Ucs"));
                                    rb.Add(new TypedValue(5005, "_w"));
                                    CppImport.AcedCmd(rb);
                                }
                                rb = new ResultBuffer();  //执行命令
                                rb.Add(new TypedValue(5005, "_Zoom"));
                                rb.Add(new TypedValue(5005, "_e"));

                                CppImport.AcedCmd(rb);
                            }
                            tran.Commit();
                        }
                    }

                    using (doc.LockDocument())
                    {
                        var layoutName = string.Empty;
                        using (var tran = doc.Database.TransactionManager.StartTransaction())
                        {
                            var space = doc.Database.CurrentSpaceId.GetObject(ZwSoft.ZwCAD.DatabaseServices.OpenMode.ForRead) as BlockTableRecord;
                            var layout = space.LayoutId.GetObject(ZwSoft.ZwCAD.DatabaseServices.OpenMode.ForRead) as Layout;
                            layoutName = layout.LayoutName;

                            // After the loop, the last layout visited is current. CTAB is set back
                            // only when that layout differs from the one active before the loop.
                            if (layoutName != strCurLayoutName)
                            {
                                ZwSoft.ZwCAD.ApplicationServices.Application.SetSystemVariable("CTAB", strCurLayoutName);
                            }

                            tran.Commit();
                        }
                    }
                }
                else
                {
                    // Single-layout mode applies the world UCS and zoom extents to the current
                    // layout only.
                    using (var tran = doc.Database.TransactionManager.StartTransaction())
                    {
                        rb = new ResultBuffer();  //执行命令
                        rb.Add(new TypedValue(5005, "_Ucs"));

                        rb.Add(new TypedValue(5005, "_w"));

                        CppImport.AcedCmd(rb);

                        rb = new ResultBuffer();  //执行命令
                        rb.Add(new TypedValue(5005, "_Zoom"));

                        rb.Add(new TypedValue(5005, "_e"));

                        CppImport.AcedCmd(rb);
                        tran.Commit();
                    }
                }

                // Quick-saves the drawing once the audit, UCS and zoom steps are done.
                using (var tran = doc.Database.TransactionManager.StartTransaction())
                {
                    rb = new ResultBuffer();  //执行命令
                    rb.Add(new TypedValue(5005, "_qsave"));

                    CppImport.AcedCmd(rb);

                    tran.Commit();
                }

                // Re-enabling the dialog's init timer lets the batch continue. The catch does the
                // same, so a failure in this step does not stop the loop.
                m_BatchReplaceFrameManage.m_BatchReplaceFrame.timer_FileInitLoop.Enabled = true;
            }
            catch (Exception ex)
            {
                m_BatchReplaceFrameManage.m_BatchReplaceFrame.timer_FileInitLoop.Enabled = true;
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// </summary>
        [CommandMethod("CoGwFrameReplaceProcess")]
        public static void GwFrameReplaceProcess()
        {
            try
            {
                var doc = Application.DocumentManager.MdiActiveDocument;
                if (doc == null)
                {
                    throw new Exception("当前未开启任何文件！");
                }
                // fileIndex selects the current row in the dialog's file list; that row's Tag
                // carries the import info for the file.
                var fileInfo = m_BatchReplaceFrameManage.m_BatchReplaceFrame.lv_Files.Items[m_BatchReplaceFrameManage.fileIndex].Tag as FrameReplaceImportFileInfo;


                // The frame replacement itself is done by the manager; this command only saves
                // afterwards and advances the batch.
                m_BatchReplaceFrameManage.FrameReplaceProcess(fileInfo);

                using (var tran = doc.Database.TransactionManager.StartTransaction())
                {
                    var rb = new ResultBuffer();  //执行命令
                    rb.Add(new TypedValue(5005, "_qsave"));
                    CppImport.AcedCmd(rb);

                    tran.Commit();
                }

                // Success and failure both re-enable the file timer and advance fileIndex, so a
                // failing file is skipped rather than retried.
                m_BatchReplaceFrameManage.m_BatchReplaceFrame.timer_FileLoop.Enabled = true;
                m_BatchReplaceFrameManage.fileIndex++;
            }
            catch (Exception ex)
            {
                m_BatchReplaceFrameManage.m_BatchReplaceFrame.timer_FileLoop.Enabled = true;
                m_BatchReplaceFrameManage.fileIndex++;
                MessageBox.Show(ex.Message);
            }
        }

        #endregion

        #region 图框插入与拆分

        /// <summary>
        ///     自动插入图框
        /// </summary>
        [CommandMethod("CoGwAutoInsertTemplte")]
        public static void GwAutoInsertTemplte()
        {
            try
            {
                // The frame area state is cleared before automatic insertion, and again when
                // insertion fails.
                TemplateInfoManager.GetInstance().DelFrameArea();
                TemplateInfoManager.GetInstance().AutoInsertTemplteProcess();
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message, "提示", MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
                TemplateInfoManager.GetInstance().DelFrameArea();
            }
        }

        /// <summary>
        ///     属性拾取方案
        /// </summary>
        [CommandMethod("CoGwAttPickupPlan")]
        public static void GwAttPickupPlan()
        {
            try
            {
                if (GlobalData.CurUserDTO == null)
                {
                    MessageBox.Show("请先登录系统!", "提示", MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                    return;
                }

                // Opens the attribute pickup plan dialog after the login check.
                AttPickupPlanManage.ShowDialog();
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message, "提示", MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
            }
        }

        /// <summary>
        ///     拆分当前图纸
        /// </summary>
        [CommandMethod("CoGwSplit")]
        public static void GwSplit()
        {
            var doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null)
            {
                MessageBox.Show("当前没有打开的图！", "提示", MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
                return;
            }

            // The cache is keyed here by the path relative to the design root. The root plus a
            // backslash is stripped from the full name, so root\P1\a.dwg becomes P1\a.dwg. A
            // drawing outside the root keeps its full path for the lookup.
            var relativePath = doc.Name.Replace(GlobalData.g_strDesignRootPath + "\\", "");
            var dwgDTO = CacheTool.DrawingGetByFilePath(relativePath);
            if (dwgDTO == null)
            {
                MessageBox.Show("当前打开的图纸不是协同中文件,不能拆分！", "提示", MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
                return;
            }

            if (MessageBox.Show("将对当前图纸进行拆分，请选择拆分后图纸存放路径！", "提示", MessageBoxButtons.OKCancel,
                    MessageBoxIcon.Question) != DialogResult.OK)
            {
                return;
            }

            var folderDlg = new FolderDialog();
            if (folderDlg.DisplayDialog() != DialogResult.OK)
            {
                return;
            }

            // Drops the last character of the chosen folder path. Split files are later saved as
            // this folder plus a backslash plus the file name.
            var packagePath = folderDlg.Path.Substring(0, folderDlg.Path.Length - 1);
            var filePaths = new Dictionary<string, string>();
            // A single entry mapping the drawing code to the full path of the open file; the code
            // later appears in parentheses in each split file name.
            filePaths.Add(dwgDTO.Code, doc.Name);
            var results = new List<DTO.SplitDrawingInfo>();
            // Passed through as an empty string.
            var strGuid = string.Empty;

            // SplitDrawingsEntryPoint shows its own error messages and returns false on failure or
            // cancel, so this command only reports the overall outcome.
            if (SplitDrawingsEntryPoint(filePaths, packagePath, strGuid, ref results))
            {
                MessageBox.Show("拆分成功！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                MessageBox.Show("拆分失败！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        ///     按图层插入外部图纸
        /// </summary>
        [CommandMethod("InserObjectByLayer")]
        public static void InserObjectByLayer()
        {
            // The progress bar is created before the try so the catch can report the interruption
            // on it.
            var sbProcess = new ResourceDialog.StateProgressBar(ResourceDialog.BarState.Process);
            try
            {
                var doc = Application.DocumentManager.MdiActiveDocument;
                if (doc == null)
                {
                    throw new Exception("当前未开启任何dwg!");
                }

                var fileName = string.Empty;
                var ofd = new OpenFileDialog();
                ofd.Filter = "(*.dwg*)|*.dwg*|(*.*)|*.*";
                ofd.RestoreDirectory = true;
                ofd.FilterIndex = 1;
                if (ofd.ShowDialog() != DialogResult.OK)
                {
                    return;
                }

                fileName = ofd.FileName;
                sbProcess.Show();
                sbProcess.ShowProcess(ResourceDialog.BarState.Process, 10, "开始处理....", null);

                var dir = Path.GetDirectoryName(fileName);
                var name = Path.GetFileNameWithoutExtension(fileName);
                // Works on a copy next to the chosen file, so plan.dwg becomes plan_Copy.dwg in
                // the same folder, overwriting any earlier copy. The chosen file itself is not
                // modified.
                var copyPath = Path.Combine(dir, name + "_Copy.dwg");
                File.Copy(fileName, copyPath, true);

                //读取所有图层
                var layerNames = new List<string>();
                // The drawing is read into a side database without opening a document window.
                // CloseInput(true) loads all objects so the file can be rewritten later in the
                // command.
                using (var database = new Database(false, true))
                {
                    database.ReadDwgFile(copyPath, FileShare.ReadWrite, true, "");
                    database.CloseInput(true);
                    using (var tran = database.TransactionManager.StartTransaction())
                    {
                        var layerTable = tran.GetObject(database.LayerTableId, ZwSoft.ZwCAD.DatabaseServices.OpenMode.ForRead) as LayerTable;
                        foreach (ObjectId id in layerTable)
                        {
                            var layer = tran.GetObject(id, ZwSoft.ZwCAD.DatabaseServices.OpenMode.ForRead) as LayerTableRecord;
                            layerNames.Add(layer.Name);
                        }
                        tran.Commit();
                    }
                }

                sbProcess.ShowProcess(ResourceDialog.BarState.Process, 40, "开始处理....", null);
                // The progress bar is hidden while the layer picker is open.
                sbProcess.Hide();

                var layerDlg = new ResourceDialog.LayerSelectDlg(layerNames);
                if (layerDlg.ShowDialog() != DialogResult.OK)
                {
                    return;
                }

                layerNames = layerDlg.GetSelLayerNames();
                // Choosing no layers is treated as an error, not as a cancel.
                if (layerNames.Count == 0)
                {
                    throw new Exception("未选择任何图层!");
                }

                sbProcess.Show();
                sbProcess.ShowProcess(ResourceDialog.BarState.Process, 60, "处理中....", null);

                //未选中的图层冻结、锁定并关闭
                using (var database = new Database(false, true))
                {
                    database.ReadDwgFile(copyPath, FileShare.ReadWrite, true, "");
                    database.CloseInput(true);
                    using (var tran = database.TransactionManager.StartTransaction())
                    {
                        var layerTable = tran.GetObject(database.LayerTableId, ZwSoft.ZwCAD.DatabaseServices.OpenMode.ForRead) as LayerTable;
                        foreach (ObjectId id in layerTable)
                        {
                            var layer = tran.GetObject(id, ZwSoft.ZwCAD.DatabaseServices.OpenMode.ForWrite) as LayerTableRecord;
                            var layerName = layer.Name;
                            // Every layer not in the selection is frozen, locked and turned off in
                            // the copy; selected layers keep their current state.
                            var selName = layerNames.Find(c => c.Equals(layerName));
                            if (string.IsNullOrEmpty(selName))
                            {
                                layer.IsFrozen = true;
                                layer.IsLocked = true;
                                layer.IsOff = true;
                            }
                        }
                        tran.Commit();
                    }
                    // The modified copy is saved over itself in the AC1027 format, then reopened
                    // for the insert.
                    database.SaveAs(copyPath, false, DwgVersion.AC1027, database.SecurityParameters);
                }

                using (var database = new Database(false, true))
                {
                    database.ReadDwgFile(copyPath, FileShare.ReadWrite, true, "");
                    database.CloseInput(true);
                    // Inserts the copy's contents into the active drawing with the identity
                    // matrix, so objects keep their original coordinates. preserveSourceDatabase
                    // is false because the side database is discarded right after.
                    doc.Database.Insert(Matrix3d.Identity, database, false);
                }

                sbProcess.ShowProcess(ResourceDialog.BarState.Process, 60, "处理中....", null);
                // The temporary copy is removed once its contents have been inserted.
                File.Delete(copyPath);
                sbProcess.ShowProcess(100, "已完成", null);
                // Zoom extents is queued to run after this command ends, bringing the inserted
                // objects into view.
                doc.SendStringToExecute("Zoom e ", true, false, false);
            }
            catch (System.Exception ex)
            {
                sbProcess.ShowProcess(100, "异常中断", null);
                Application.ShowAlertDialog(ex.Message);
            }
        }

        /// <summary>
        ///     图框制作面板
        /// </summary>
        [CommandMethod("CoGwMakingFrameShow")]
        public static void MakingFrameShow()
        {
            try
            {
                var doc = Application.DocumentManager.MdiActiveDocument;
                if (doc == null)
                {
                    MessageBox.Show("当前未开启任何文档！", "信息", MessageBoxButtons.OK,
                        MessageBoxIcon.Information);
                    return;
                }

                // Builds or shows the frame-making palette, which needs an open document.
                PrjExploreHelper.InitMakingFramePalette();
            }
            catch (System.Exception)
            {
                MessageBox.Show("加载面板失败，请联系系统管理员！", "提示", MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
            }
        }

        #endregion

        #region 批注

        /// <summary>
        ///     加载批注工具栏
        /// </summary>
        [CommandMethod("CoGwAuditMarkToolBar")]
        public static void AddAuditMarkToolBar()
        {
            try
            {
                MenuManager.AddToolBar();
            }
            catch (System.Exception)
            {
                // A toolbar failure is written to the active document's command line instead of a
                // message box.
                var editor = Application.DocumentManager.MdiActiveDocument.Editor;
                editor.WriteMessage("加载工具栏出错……");
            }
        }

        /// <summary>
        ///     添加框选批注
        /// </summary>
        [CommandMethod("CoGwAddAuditMark")]
        public static void AddAuditMark()
        {
            try
            {
                var doc = Application.DocumentManager.MdiActiveDocument;
                if (doc == null)
                {
                    throw new Exception("当前未开启任何文档！");
                }

                // Marks are allowed only on files in the audit result cache. A file in neither
                // cache, a design-area drawing, or a result that is not an audit to-do each throw
                // with a message.
                var dwgDTO = CacheTool.DrawingGetByFilePath(doc.Name);
                var resultDTO = CacheTool.AuditResultGetByFilePath(doc.Name);
                if (dwgDTO == null && resultDTO == null)
                {
                    throw new Exception("当前打开的图纸！不支持加批注！只有校审区代办任务中的打开的图纸才支持！");
                }

                if (dwgDTO != null)
                {
                    throw new Exception("设计区文件暂时不允许增加批注！");
                }

                // Log fields are filled in as the command proceeds. The finally always writes the
                // entry with whatever was set, including the failure text set in the catch.
                LoggerManager.CurLoggerMessage.Message = string.Empty;
                LoggerManager.CurLoggerMessage.FuntionName = "添加框选批注";
                LoggerManager.CurLoggerMessage.UserName = GlobalData.CurUserDTO.UserName;

                if (!resultDTO.IsAuditTodo)
                {
                    throw new Exception("当前打开的图纸！不支持加批注！只有校审区代办任务中的打开的图纸才支持！");
                }

                // For the first mark on a file this session, the server is checked for existing
                // marks. A null list returns silently; a non-empty list means the user must load
                // those marks first. An empty list registers the file so later marks skip this
                // check.
                if (!AuditMarkMgr.LoadingFileNames.Contains(doc.Name))
                {
                    var marks = ServerProjectData.GetResultRevises(resultDTO.ID);
                    if (marks == null)
                    {
                        return;
                    }

                    if (marks.Count != 0)
                    {
                        throw new Exception("当前文件在数据库中存在批注！请先加载相关批注！");
                    }

                    AuditMarkMgr.LoadingFileNames.Add(doc.Name);
                    LoggerManager.CurLoggerMessage.PrjID = resultDTO.PrjID;
                    LoggerManager.CurLoggerMessage.ResultID = resultDTO.ID;
                    LoggerManager.CurLoggerMessage.FileID = resultDTO.MainFileID;
                    LoggerManager.CurLoggerMessage.FileLocalPath = resultDTO.FilePath;
                }

                var layoutName = CADBase.GetCurLayoutName(doc);
                // Object snap is turned off (OSMODE 0) for the picks. The saved value is restored
                // on every exit path below, including cancelled prompts.
                var osMode = Convert.ToInt32(Application.GetSystemVariable("OSMODE"));
                Application.SetSystemVariable("OSMODE", 0);

                var firstResult = doc.Editor.GetPoint("指定第一个角点\n");
                if (firstResult.Status != PromptStatus.OK)
                {
                    Application.SetSystemVariable("OSMODE", osMode);
                    return;
                }

                var firstPt = firstResult.Value;
                var cornerOpts = new PromptCornerOptions("指定另一个角点\n", firstPt);
                var cornerResult = doc.Editor.GetCorner(cornerOpts);
                if (cornerResult.Status != PromptStatus.OK)
                {
                    Application.SetSystemVariable("OSMODE", osMode);
                    return;
                }

                var secondPt = cornerResult.Value;
                Application.SetSystemVariable("OSMODE", osMode);

                // Orders the two picked corners into min and max; for example (10,50) and (4,80)
                // give min (4,50) and max (10,80).
                double minX, minY, maxX, maxY;
                if (secondPt.X > firstPt.X)
                {
                    maxX = secondPt.X;
                    minX = firstPt.X;
                }
                else
                {
                    minX = secondPt.X;
                    maxX = firstPt.X;
                }

                if (secondPt.Y > firstPt.Y)
                {
                    maxY = secondPt.Y;
                    minY = firstPt.Y;
                }
                else
                {
                    minY = secondPt.Y;
                    maxY = firstPt.Y;
                }

                var minPt = new Point3d(minX, minY, 0);
                var maxPt = new Point3d(maxX, maxY, 0);

                // The mark dialog is placed at the main window's top-left corner and stretched to
                // the main window's width.
                var width = (int)Application.MainWindow.DeviceIndependentSize.Width;
                var markDlg = new ResourceDialog.ImportMarkDlg();
                markDlg.StartPosition = FormStartPosition.Manual;
                markDlg.Location = new System.Drawing.Point((int)Application.MainWindow.DeviceIndependentLocation.X,
                    (int)Application.MainWindow.DeviceIndependentLocation.Y);
                markDlg.Width = width;
                // Shown through CADBase.ShowModalDialog; any result other than OK ends the command
                // before anything is written to the server.
                if (CADBase.ShowModalDialog(markDlg) != DialogResult.OK)
                {
                    return;
                }

                var scale = 1.0;
                // The frame nearest the rectangle's midpoint supplies the scale (its X scale
                // factor), the drawing code and the drawing name. If no frame is found, scale
                // stays 1.0 and both texts stay empty.
                var midPt = CADBase.GetMidPt(minPt, maxPt);
                var frameId = ObjectId.Null;
                FunctionLogic.GetNearFrame(doc, midPt, ref frameId);
                var drawingCode = string.Empty;
                var drawingName = string.Empty;
                if (!frameId.IsNull && frameId.IsValid)
                {
                    using (doc.Database.TransactionManager.StartTransaction())
                    {
                        var br = frameId.GetObject(ZwSoft.ZwCAD.DatabaseServices.OpenMode.ForRead) as BlockReference;
                        scale = br.ScaleFactors.X;
                        drawingCode = FunctionLogic.GetDrawingAttValueByConfig(br, GlobalData.ResultCodeParts);
                        drawingName = FunctionLogic.GetDrawingAttValueByConfig(br, GlobalData.ResultNameParts);
                    }
                }

                var errorType = markDlg.m_AuditErrorType;
                var content = markDlg.m_AuditContent;
                var markType = markDlg.m_AuditType;

                // The server record combines the dialog's answers with the drawing and user
                // identity and starts in the 未处理 state.
                var markInfo = new DTO.AuditMarkInfoDTO();
                markInfo.DrawingCode = drawingCode;
                markInfo.DrawingName = drawingName;
                markInfo.MarkType = markType;
                markInfo.Code = resultDTO.Code;
                markInfo.ReviseUserID = GlobalData.CurUserDTO.ID;
                markInfo.ReviseUserName = GlobalData.CurUserDTO.UserName;
                markInfo.AuditMistakeType = markDlg.GetEnum(errorType).ToString();
                markInfo.AuditContent = content;
                markInfo.AuditContentResponse = string.Empty;
                markInfo.OpinionState = "未处理";
                markInfo.QuestionTime = DateTime.Now;
                markInfo.DrawingID = resultDTO.ID;

                // Geometry is stored as JSON under the 标准批注 type; CopyAuditMark reads this type to
                // decide how to shift a copy.
                var markEnt = new DTO.AuditMarkEntDTO();
                markEnt.Type = "标准批注";
                markEnt.Scale = scale;
                markEnt.RectMinPtX = minPt.X;
                markEnt.RectMinPtY = minPt.Y;
                markEnt.RectMaxPtX = maxPt.X;
                markEnt.RectMaxPtY = maxPt.Y;
                markEnt.LayoutName = layoutName;

                // PushNotifications comes from the global settings and is sent with the record.
                markInfo.EntityInfoJosn = DTOInfoMethod.GetJsonString(markEnt);
                markInfo.PushNotifications = GlobalData.PushNotifications;
                // The server record is created first so that its ID and Index can be stored in the
                // drawing entity. A null response aborts before anything is drawn.
                markInfo = ServerProjectData.AddNewRevise(resultDTO.ID, resultDTO.FlowID, markInfo);
                if (markInfo == null)
                {
                    throw new Exception("添加批注失败！");
                }

                // If the drawing entity cannot be created, the server record is deleted again, so
                // no server mark is left without a matching entity.
                try
                {
                    var markId = markInfo.ID;
                    MelleRiaExtent.MelleRiaExtentAPI.AddMark(markType, minPt, maxPt, scale, errorType, content,
                        GlobalData.CurUserDTO.UserName, DateTime.Now.ToShortDateString(), markInfo.Index,
                        markInfo.OpinionState, markId, string.Empty);
                }
                catch
                {
                    ServerProjectData.DeleteRevise(resultDTO.ID, markInfo.ID);
                    throw new Exception("创建批注失败！");
                }

                // With the mark palette open, the palette's selection index is set one past the
                // current item count and a refresh is forced.
                if (PrjExploreHelper.m_AuditMarkPalettesetStateShow)
                {
                    PrjExploreHelper.m_DefAuditMarkSelIndex = PrjExploreHelper.m_AuditMarkEdit.lv_AuditMark.Items.Count + 1;
                    PrjExploreHelper.m_IsForceUpdate = true;
                }
            }
            catch (System.Exception ex)
            {
                LoggerManager.CurLoggerMessage.Message = "添加框选批注失败！原因：" + ex.Message;
                MessageBox.Show("添加框选批注失败！原因：" + ex.Message, "信息", MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
            }
            finally
            {
                LoggerManager.AddLogger();
            }
        }

        /// <summary>
        ///     添加引线批注
        /// </summary>
        [CommandMethod("CoGwAddLeaderAuditMark")]
        public static void AddLeaderAuditMark()
        {
            try
            {
                var doc = Application.DocumentManager.MdiActiveDocument;
                if (doc == null)
                {
                    throw new Exception("当前未开启任何文档！");
                }

                var dwgDTO = CacheTool.DrawingGetByFilePath(doc.Name);
                var resultDTO = CacheTool.AuditResultGetByFilePath(doc.Name);
                if (dwgDTO == null && resultDTO == null)
                {
                    throw new Exception("当前打开的图纸！不支持加批注！只有校审区代办任务中的打开的图纸才支持！");
                }

                if (dwgDTO != null)
                {
                    throw new Exception("设计区文件暂时不允许增加批注！");
                }

                LoggerManager.CurLoggerMessage.Message = string.Empty;
                LoggerManager.CurLoggerMessage.FuntionName = "添加引线批注";
                LoggerManager.CurLoggerMessage.UserName = GlobalData.CurUserDTO.UserName;

                if (!resultDTO.IsAuditTodo)
                {
                    throw new Exception("当前打开的图纸！不支持加批注！只有校审区代办任务中的打开的图纸才支持！");
                }

                if (!AuditMarkMgr.LoadingFileNames.Contains(doc.Name))
                {
                    var marks = ServerProjectData.GetResultRevises(resultDTO.ID);
                    if (marks == null)
                    {
                        return;
                    }

                    if (marks.Count != 0)
                    {
                        throw new Exception("当前文件在数据库中存在批注！请先加载相关批注！");
                    }

                    AuditMarkMgr.LoadingFileNames.Add(doc.Name);
                    LoggerManager.CurLoggerMessage.PrjID = resultDTO.PrjID;
                    LoggerManager.CurLoggerMessage.ResultID = resultDTO.ID;
                    LoggerManager.CurLoggerMessage.FileID = resultDTO.MainFileID;
                    LoggerManager.CurLoggerMessage.FileLocalPath = resultDTO.FilePath;
                }

                var layoutName = CADBase.GetCurLayoutName(doc);
                var osMode = Convert.ToInt32(Application.GetSystemVariable("OSMODE"));
                Application.SetSystemVariable("OSMODE", 0);

                var startResult = doc.Editor.GetPoint("指定引线起始点\n");
                if (startResult.Status != PromptStatus.OK)
                {
                    Application.SetSystemVariable("OSMODE", osMode);
                    return;
                }

                var startPt = startResult.Value;
                // The end-point prompt draws a rubber-band line from the start point because
                // UseBasePoint is set.
                var endOpts = new PromptPointOptions("指定引线结束点\n");
                endOpts.UseBasePoint = true;
                endOpts.BasePoint = startPt;
                var endResult = doc.Editor.GetPoint(endOpts);
                if (endResult.Status != PromptStatus.OK)
                {
                    Application.SetSystemVariable("OSMODE", osMode);
                    return;
                }

                var endPt = endResult.Value;
                Application.SetSystemVariable("OSMODE", osMode);

                var width = (int)Application.MainWindow.DeviceIndependentSize.Width;
                var markDlg = new ResourceDialog.ImportMarkDlg();
                markDlg.StartPosition = FormStartPosition.Manual;
                markDlg.Location = new System.Drawing.Point((int)Application.MainWindow.DeviceIndependentLocation.X,
                    (int)Application.MainWindow.DeviceIndependentLocation.Y);
                markDlg.Width = width;
                // Unlike the rectangle command, this dialog is shown with Form.ShowDialog
                // directly.
                if (markDlg.ShowDialog() != DialogResult.OK)
                {
                    return;
                }

                var scale = 1.0;
                var frameId = ObjectId.Null;
                // The nearest frame is found from the leader's start point rather than from a
                // midpoint.
                FunctionLogic.GetNearFrame(doc, startPt, ref frameId);
                var drawingCode = string.Empty;
                var drawingName = string.Empty;
                if (!frameId.IsNull && frameId.IsValid)
                {
                    using (doc.Database.TransactionManager.StartTransaction())
                    {
                        var br = frameId.GetObject(ZwSoft.ZwCAD.DatabaseServices.OpenMode.ForRead) as BlockReference;
                        scale = br.ScaleFactors.X;
                        drawingCode = FunctionLogic.GetDrawingAttValueByConfig(br, GlobalData.ResultCodeParts);
                        drawingName = FunctionLogic.GetDrawingAttValueByConfig(br, GlobalData.ResultNameParts);
                    }
                }

                var errorType = markDlg.m_AuditErrorType;
                var content = markDlg.m_AuditContent;
                var markType = markDlg.m_AuditType;

                var markInfo = new DTO.AuditMarkInfoDTO();
                markInfo.DrawingCode = drawingCode;
                markInfo.DrawingName = drawingName;
                markInfo.MarkType = markType;
                markInfo.Code = resultDTO.Code;
                markInfo.ReviseUserID = GlobalData.CurUserDTO.ID;
                markInfo.ReviseUserName = GlobalData.CurUserDTO.UserName;
                markInfo.AuditMistakeType = markDlg.GetEnum(errorType).ToString();
                markInfo.AuditContent = content;
                markInfo.AuditContentResponse = string.Empty;
                markInfo.OpinionState = "未处理";
                markInfo.QuestionTime = DateTime.Now;
                markInfo.DrawingID = resultDTO.ID;

                var markEnt = new DTO.AuditMarkEntDTO();
                // Stored as 引线批注 with only the leader coordinates filled in; the rectangle fields
                // keep their defaults.
                markEnt.Type = "引线批注";
                markEnt.Scale = scale;
                markEnt.LeadLineStartPtX = startPt.X;
                markEnt.LeadLineStartPtY = startPt.Y;
                markEnt.LeadLineEndPtX = endPt.X;
                markEnt.LeadLineEndPtY = endPt.Y;
                markEnt.LayoutName = layoutName;

                markInfo.EntityInfoJosn = DTOInfoMethod.GetJsonString(markEnt);
                markInfo.PushNotifications = GlobalData.PushNotifications;
                markInfo = ServerProjectData.AddNewRevise(resultDTO.ID, resultDTO.FlowID, markInfo);
                if (markInfo == null)
                {
                    throw new Exception("添加批注失败！");
                }

                try
                {
                    MelleRiaExtent.MelleRiaExtentAPI.AddLeaderMark(markType, startPt, endPt, scale, errorType, content,
                        GlobalData.CurUserDTO.UserName, DateTime.Now.ToShortDateString(), markInfo.Index,
                        markInfo.OpinionState, markInfo.ID, string.Empty);
                }
                catch
                {
                    ServerProjectData.DeleteRevise(resultDTO.ID, markInfo.ID);
                    throw new Exception("创建批注失败！");
                }

                if (PrjExploreHelper.m_AuditMarkPalettesetStateShow)
                {
                    PrjExploreHelper.m_DefAuditMarkSelIndex = PrjExploreHelper.m_AuditMarkEdit.lv_AuditMark.Items.Count + 1;
                    PrjExploreHelper.m_IsForceUpdate = true;
                }
            }
            catch (System.Exception ex)
            {
                LoggerManager.CurLoggerMessage.Message = "添加引线批注失败！原因：" + ex.Message;
                MessageBox.Show("添加引线批注失败！原因：" + ex.Message, "信息", MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
            }
            finally
            {
                LoggerManager.AddLogger();
            }
        }

        /// <summary>
        ///     添加框选引线批注
        /// </summary>
        [CommandMethod("CoGwAddFrameLeaderAuditMark")]
        public static void AddFrameLeaderAuditMark()
        {
            // The temporary entity ids and the document are declared outside the try so the catch
            // can delete the preview entities.
            var leaderId = ObjectId.Null;
            var rectId = ObjectId.Null;
            var doc = Application.DocumentManager.MdiActiveDocument;
            try
            {
                if (doc == null)
                {
                    throw new Exception("当前未开启任何文档！");
                }

                var dwgDTO = CacheTool.DrawingGetByFilePath(doc.Name);
                var resultDTO = CacheTool.AuditResultGetByFilePath(doc.Name);
                if (dwgDTO == null && resultDTO == null)
                {
                    throw new Exception("当前打开的图纸！不支持加批注！只有校审区代办任务中的打开的图纸才支持！");
                }

                if (dwgDTO != null)
                {
                    throw new Exception("设计区文件暂时不允许增加批注！");
                }

                LoggerManager.CurLoggerMessage.Message = string.Empty;
                LoggerManager.CurLoggerMessage.FuntionName = "添加框选引线批注";
                LoggerManager.CurLoggerMessage.UserName = GlobalData.CurUserDTO.UserName;

                if (!resultDTO.IsAuditTodo)
                {
                    throw new Exception("当前打开的图纸！不支持加批注！只有校审区代办任务中的打开的图纸才支持！");
                }

                // Log ids are filled whether or not the file was already registered as loaded.
                if (!AuditMarkMgr.LoadingFileNames.Contains(doc.Name))
                {
                    var marks = ServerProjectData.GetResultRevises(resultDTO.ID);
                    if (marks.Count != 0)
                    {
                        throw new Exception("当前文件在数据库中存在批注！请先加载相关批注！");
                    }

                    AuditMarkMgr.LoadingFileNames.Add(doc.Name);
                }

                LoggerManager.CurLoggerMessage.PrjID = resultDTO.PrjID;
                LoggerManager.CurLoggerMessage.ResultID = resultDTO.ID;
                LoggerManager.CurLoggerMessage.FileID = resultDTO.MainFileID;
                LoggerManager.CurLoggerMessage.FileLocalPath = resultDTO.FilePath;

                var layoutName = CADBase.GetCurLayoutName(doc);
                var osMode = Convert.ToInt32(Application.GetSystemVariable("OSMODE"));
                Application.SetSystemVariable("OSMODE", 0);

                var pointResult = doc.Editor.GetPoint("指定第一个角点\n");
                if (pointResult.Status != PromptStatus.OK)
                {
                    Application.SetSystemVariable("OSMODE", osMode);
                    return;
                }

                var minPt = pointResult.Value;
                var cornerOpts = new PromptCornerOptions("指定另一个角点\n", minPt);
                pointResult = doc.Editor.GetCorner(cornerOpts);
                if (pointResult.Status != PromptStatus.OK)
                {
                    Application.SetSystemVariable("OSMODE", osMode);
                    return;
                }

                var maxPt = pointResult.Value;

                //临时矩形框
                var rect = new Polyline();
                // A preview rectangle (colour index 3, width 1) is added to the current space so
                // the user can see the box while picking the leader. It is deleted on every
                // cancel, after the dialog, and in the catch.
                var extents = new Extents2d(new Point2d(minPt.X, minPt.Y), new Point2d(maxPt.X, maxPt.Y));
                rect.AddVertexAt(0, extents.MinPoint, 0, 0, 0);
                rect.AddVertexAt(1, new Point2d(extents.MinPoint.X, extents.MaxPoint.Y), 0, 0, 0);
                rect.AddVertexAt(2, extents.MaxPoint, 0, 0, 0);
                rect.AddVertexAt(3, new Point2d(extents.MaxPoint.X, extents.MinPoint.Y), 0, 0, 0);
                rect.ColorIndex = 3;
                rect.ConstantWidth = 1;
                rect.Closed = true;
                rectId = CADBase.AddToCurrentSpace(rect);
                // Min and max are taken again from the polyline's geometric extents, which puts
                // corners picked in any direction into min/max order.
                minPt = new Point3d(rect.GeometricExtents.MinPoint.X, rect.GeometricExtents.MinPoint.Y, 0);
                maxPt = new Point3d(rect.GeometricExtents.MaxPoint.X, rect.GeometricExtents.MaxPoint.Y, 0);

                var startResult = doc.Editor.GetPoint("指定引线起始点\n");
                if (startResult.Status != PromptStatus.OK)
                {
                    Application.SetSystemVariable("OSMODE", osMode);
                    CADBase.DelEnt(rectId, doc.Database);
                    return;
                }

                var startPt = startResult.Value;
                var endOpts = new PromptPointOptions("指定引线结束点\n");
                endOpts.UseBasePoint = true;
                endOpts.BasePoint = startPt;
                var endResult = doc.Editor.GetPoint(endOpts);
                if (endResult.Status != PromptStatus.OK)
                {
                    Application.SetSystemVariable("OSMODE", osMode);
                    CADBase.DelEnt(rectId, doc.Database);
                    return;
                }

                var endPt = endResult.Value;
                Application.SetSystemVariable("OSMODE", osMode);

                //临时引线
                var leader = new Polyline();
                // The preview leader line is also temporary; UpdateScreen makes both previews
                // visible before the modal dialog opens.
                leader.AddVertexAt(0, new Point2d(startPt.X, startPt.Y), 0, 0, 0);
                leader.AddVertexAt(1, new Point2d(endPt.X, endPt.Y), 0, 0, 0);
                leader.ColorIndex = 3;
                leader.ConstantWidth = 1;
                leaderId = CADBase.AddToCurrentSpace(leader);
                doc.Editor.UpdateScreen();

                var width = (int)Application.MainWindow.DeviceIndependentSize.Width;
                var markDlg = new ResourceDialog.ImportMarkDlg();
                markDlg.StartPosition = FormStartPosition.Manual;
                markDlg.Location = new System.Drawing.Point((int)Application.MainWindow.DeviceIndependentLocation.X,
                    (int)Application.MainWindow.DeviceIndependentLocation.Y);
                markDlg.Width = width;
                if (markDlg.ShowDialog() != DialogResult.OK)
                {
                    CADBase.DelEnt(rectId, doc.Database);
                    CADBase.DelEnt(leaderId, doc.Database);
                    return;
                }

                // Both previews are deleted before the permanent mark entity is created from the
                // stored coordinates.
                CADBase.DelEnt(rectId, doc.Database);
                CADBase.DelEnt(leaderId, doc.Database);

                var scale = 1.0;
                var drawingCode = string.Empty;
                var drawingName = string.Empty;
                var frameId = ObjectId.Null;
                FunctionLogic.GetNearFrame(doc, startPt, ref frameId);
                if (!frameId.IsNull && frameId.IsValid)
                {
                    using (doc.Database.TransactionManager.StartTransaction())
                    {
                        var br = frameId.GetObject(ZwSoft.ZwCAD.DatabaseServices.OpenMode.ForRead) as BlockReference;
                        scale = br.ScaleFactors.X;
                        drawingCode = FunctionLogic.GetDrawingAttValueByConfig(br, GlobalData.ResultCodeParts);
                        drawingName = FunctionLogic.GetDrawingAttValueByConfig(br, GlobalData.ResultNameParts);
                    }
                }

                var errorType = markDlg.m_AuditErrorType;
                var content = markDlg.m_AuditContent;
                var markType = markDlg.m_AuditType;

                var markInfo = new DTO.AuditMarkInfoDTO();
                markInfo.DrawingCode = drawingCode;
                markInfo.DrawingName = drawingName;
                markInfo.MarkType = markType;
                markInfo.Code = resultDTO.Code;
                markInfo.ReviseUserID = GlobalData.CurUserDTO.ID;
                markInfo.ReviseUserName = GlobalData.CurUserDTO.UserName;
                markInfo.AuditMistakeType = markDlg.GetEnum(errorType).ToString();
                markInfo.AuditContent = content;
                markInfo.AuditContentResponse = string.Empty;
                markInfo.OpinionState = "未处理";
                markInfo.QuestionTime = DateTime.Now;
                markInfo.DrawingID = resultDTO.ID;

                var markEnt = new DTO.AuditMarkEntDTO();
                // Stored as 框选引线批注 with both the rectangle and the leader coordinates.
                markEnt.Type = "框选引线批注";
                markEnt.Scale = scale;
                markEnt.RectMinPtX = minPt.X;
                markEnt.RectMinPtY = minPt.Y;
                markEnt.RectMaxPtX = maxPt.X;
                markEnt.RectMaxPtY = maxPt.Y;
                markEnt.LeadLineStartPtX = startPt.X;
                markEnt.LeadLineStartPtY = startPt.Y;
                markEnt.LeadLineEndPtX = endPt.X;
                markEnt.LeadLineEndPtY = endPt.Y;
                markEnt.LayoutName = layoutName;

                markInfo.EntityInfoJosn = DTOInfoMethod.GetJsonString(markEnt);
                markInfo.PushNotifications = GlobalData.PushNotifications;
                markInfo = ServerProjectData.AddNewRevise(resultDTO.ID, resultDTO.FlowID, markInfo);
                if (markInfo == null)
                {
                    throw new Exception("添加批注失败！");
                }

                try
                {
                    MelleRiaExtent.MelleRiaExtentAPI.AddRectLeaderMark(markType, minPt, maxPt, startPt, endPt, scale,
                        errorType, content, GlobalData.CurUserDTO.UserName, DateTime.Now.ToShortDateString(),
                        markInfo.Index, markInfo.OpinionState, markInfo.ID, string.Empty);
                }
                catch
                {
                    ServerProjectData.DeleteRevise(resultDTO.ID, markInfo.ID);
                    throw new Exception("创建批注失败！");
                }

                if (PrjExploreHelper.m_AuditMarkPalettesetStateShow)
                {
                    PrjExploreHelper.m_DefAuditMarkSelIndex = PrjExploreHelper.m_AuditMarkEdit.lv_AuditMark.Items.Count + 1;
                    PrjExploreHelper.m_IsForceUpdate = true;
                }
            }
            catch (System.Exception ex)
            {
                CADBase.DelEnt(rectId, doc.Database);
                CADBase.DelEnt(leaderId, doc.Database);
                LoggerManager.CurLoggerMessage.Message = "添加框选引线批注失败！原因：" + ex.Message;
                MessageBox.Show("添加框选引线批注失败！原因：" + ex.Message, "信息", MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
            }
            finally
            {
                LoggerManager.AddLogger();
            }
        }

        /// <summary>
        ///     复制批注
        /// </summary>
        [CommandMethod("CoGwCopyAuditMark", CommandFlags.UsePickSet)]
        public static void CopyAuditMark()
        {
            try
            {
                var doc = Application.DocumentManager.MdiActiveDocument;
                if (doc == null)
                {
                    throw new Exception("当前未开启任何文档！");
                }

                // The same cache checks as the add commands: design drawings and files in neither
                // cache are rejected. IsAuditTodo is not checked here.
                var dwgDTO = CacheTool.DrawingGetByFilePath(doc.Name);
                var resultDTO = CacheTool.AuditResultGetByFilePath(doc.Name);
                if (dwgDTO == null && resultDTO == null)
                {
                    throw new Exception("当前打开的图纸！不支持加批注！只有校审区代办任务中的打开的图纸才支持！");
                }

                if (dwgDTO != null)
                {
                    throw new Exception("设计区文件暂时不允许增加批注！");
                }

                var markId = ObjectId.Null;
                // Uses the pick-first set. Exactly one object must be selected and
                // MelleRiaExtentAPI.IsMark must accept it; otherwise the command throws.
                var selResult = doc.Editor.SelectImplied();
                if (selResult.Status == PromptStatus.OK)
                {
                    var selSet = selResult.Value;
                    if (selSet.GetObjectIds().Length == 1)
                    {
                        var selId = selSet.GetObjectIds()[0];
                        if (MelleRiaExtent.MelleRiaExtentAPI.IsMark(selId))
                        {
                            markId = selId;
                        }
                    }
                }

                if (markId.IsNull)
                {
                    throw new Exception("当前选中的物体不是批注！");
                }

                // The entity's Guid is matched against the IDs of the server marks for this
                // document. If several match, the last one wins; if none matches, the command
                // throws.
                var auditMark = new MelleRiaExtent.CEMAuditMark(markId);
                DTO.AuditMarkInfoDTO srcMark = null;
                var marks = FunctionLogic.GetAuditMark(doc);
                foreach (var mark in marks)
                {
                    if (auditMark.Guid.Equals(mark.ID))
                    {
                        srcMark = mark;
                    }
                }

                if (srcMark == null)
                {
                    throw new Exception("当前选中的批注未在数据库内查询到！有可能出现数据异常！");
                }

                LoggerManager.CurLoggerMessage.Message = string.Empty;
                LoggerManager.CurLoggerMessage.FuntionName = "复制批注";
                LoggerManager.CurLoggerMessage.UserName = GlobalData.CurUserDTO.UserName;
                LoggerManager.CurLoggerMessage.DrawingID = srcMark.DrawingID;
                LoggerManager.CurLoggerMessage.AuditMarkID = srcMark.ID;

                // Each picked point creates one more copy. Esc or any other non-OK point result
                // ends the loop without error.
                while (true)
                {
                    var ptResult = doc.Editor.GetPoint("\n------请指定批注的插入点------\n");
                    if (ptResult.Status != PromptStatus.OK)
                    {
                        break;
                    }

                    var insertPt = ptResult.Value;
                    // Default offset, used only when the stored type matches none of the three
                    // known names.
                    var offset = new Vector3d(1, 1, 1);
                    var scale = 1.0;
                    var frameId = ObjectId.Null;
                    // The frame nearest the insertion point gives each copy its own scale, drawing
                    // code and drawing name.
                    FunctionLogic.GetNearFrame(doc, insertPt, ref frameId);
                    var drawingCode = string.Empty;
                    var drawingName = string.Empty;
                    if (!frameId.IsNull && frameId.IsValid)
                    {
                        using (doc.Database.TransactionManager.StartTransaction())
                        {
                            var br = frameId.GetObject(ZwSoft.ZwCAD.DatabaseServices.OpenMode.ForRead) as BlockReference;
                            scale = br.ScaleFactors.X;
                            drawingCode = FunctionLogic.GetDrawingAttValueByConfig(br, GlobalData.ResultCodeParts);
                            drawingName = FunctionLogic.GetDrawingAttValueByConfig(br, GlobalData.ResultNameParts);
                        }
                    }

                    // Clone keeps the source's type, content, error type and state. Drawing code,
                    // name, time and user are then set for the new position.
                    var newMark = srcMark.Clone() as DTO.AuditMarkInfoDTO;
                    newMark.DrawingCode = drawingCode;
                    newMark.DrawingName = drawingName;
                    newMark.QuestionTime = DateTime.Now;
                    newMark.ReviseUserID = GlobalData.CurUserDTO.ID;
                    newMark.ReviseUserName = GlobalData.CurUserDTO.UserName;

                    var markEnt = DTOInfoMethod.GetAuditMarkEntDTOJsonObject(newMark.EntityInfoJosn);
                    var rectMin = new Point3d(markEnt.RectMinPtX, markEnt.RectMinPtY, 0);
                    var rectMax = new Point3d(markEnt.RectMaxPtX, markEnt.RectMaxPtY, 0);
                    var leadStart = new Point3d(markEnt.LeadLineStartPtX, markEnt.LeadLineStartPtY, 0);
                    var leadEnd = new Point3d(markEnt.LeadLineEndPtX, markEnt.LeadLineEndPtY, 0);

                    // Anchor point per type: standard marks and frame-leader marks place their
                    // rectangle's min corner on the picked point, and leader marks place the
                    // leader start there. For example, a rectangle (0,0)-(5,3) picked at (10,10)
                    // gets offset (10,10) and becomes (10,10)-(15,13).
                    if (markEnt.Type.Equals("标准批注"))
                    {
                        offset = insertPt - rectMin;
                    }
                    if (markEnt.Type.Equals("引线批注"))
                    {
                        offset = insertPt - leadStart;
                    }
                    if (markEnt.Type.Equals("框选引线批注"))
                    {
                        offset = insertPt - rectMin;
                    }

                    // All four points move by the same offset, including fields the mark type does
                    // not use.
                    rectMin += offset;
                    rectMax += offset;
                    leadStart += offset;
                    leadEnd += offset;

                    markEnt.RectMinPtX = rectMin.X;
                    markEnt.RectMinPtY = rectMin.Y;
                    markEnt.RectMaxPtX = rectMax.X;
                    markEnt.RectMaxPtY = rectMax.Y;
                    markEnt.LeadLineStartPtX = leadStart.X;
                    markEnt.LeadLineStartPtY = leadStart.Y;
                    markEnt.LeadLineEndPtX = leadEnd.X;
                    markEnt.LeadLineEndPtY = leadEnd.Y;

                    newMark.EntityInfoJosn = DTOInfoMethod.GetJsonString(markEnt);
                    newMark.PushNotifications = GlobalData.PushNotifications;
                    // As in the add commands, the server record is created first and deleted again
                    // if the drawing entity cannot be created.
                    var addedMark = ServerProjectData.AddNewRevise(resultDTO.ID, resultDTO.FlowID, newMark);
                    if (addedMark == null)
                    {
                        throw new Exception("添加批注失败！");
                    }

                    if (markEnt.Type.Equals("标准批注"))
                    {
                        try
                        {
                            MelleRiaExtent.MelleRiaExtentAPI.AddMark(newMark.MarkType, rectMin, rectMax, scale,
                                newMark.AuditMistakeType, newMark.AuditContent, GlobalData.CurUserDTO.UserName,
                                DateTime.Now.ToShortDateString(), addedMark.Index, newMark.OpinionState, addedMark.ID,
                                string.Empty);
                        }
                        catch
                        {
                            ServerProjectData.DeleteRevise(resultDTO.ID, addedMark.ID);
                            throw new Exception("创建批注失败！");
                        }
                    }

                    if (markEnt.Type.Equals("引线批注"))
                    {
                        try
                        {
                            MelleRiaExtent.MelleRiaExtentAPI.AddLeaderMark(newMark.MarkType, leadStart, leadEnd, scale,
                                newMark.AuditMistakeType, newMark.AuditContent, GlobalData.CurUserDTO.UserName,
                                DateTime.Now.ToShortDateString(), addedMark.Index, newMark.OpinionState, addedMark.ID,
                                string.Empty);
                        }
                        catch
                        {
                            ServerProjectData.DeleteRevise(resultDTO.ID, addedMark.ID);
                            throw new Exception("创建批注失败！");
                        }
                    }

                    if (markEnt.Type.Equals("框选引线批注"))
                    {
                        try
                        {
                            MelleRiaExtent.MelleRiaExtentAPI.AddRectLeaderMark(newMark.MarkType, rectMin, rectMax,
                                leadStart, leadEnd, scale, newMark.AuditMistakeType, newMark.AuditContent,
                                GlobalData.CurUserDTO.UserName, DateTime.Now.ToShortDateString(), addedMark.Index,
                                newMark.OpinionState, addedMark.ID, string.Empty);
                        }
                        catch
                        {
                            ServerProjectData.DeleteRevise(resultDTO.ID, addedMark.ID);
                            throw new Exception("创建批注失败！");
                        }
                    }

                    // Only forces a palette refresh; unlike the add commands it does not change
                    // the palette's selection index.
                    if (PrjExploreHelper.m_AuditMarkPalettesetStateShow)
                    {
                        PrjExploreHelper.m_IsForceUpdate = true;
                    }
                }
            }
            catch (System.Exception ex)
            {
                LoggerManager.CurLoggerMessage.Message = "复制批注失败！原因：" + ex.Message;
                MessageBox.Show("复制批注失败！原因：" + ex.Message, "信息", MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
            }
            finally
            {
                LoggerManager.AddLogger();
            }
        }

        /// <summary>
        ///     加载流程批注
        /// </summary>
        [CommandMethod("CoGwLoadAuditMark")]
        public static void LoadAuditMark()
        {
            var doc = Application.DocumentManager.MdiActiveDocument;
            try
            {
                if (doc == null)
                {
                    throw new Exception("当前未开启任何文档！");
                }

                LoggerManager.CurLoggerMessage.Message = string.Empty;
                LoggerManager.CurLoggerMessage.FuntionName = "加载流程批注";
                LoggerManager.CurLoggerMessage.UserName = GlobalData.CurUserDTO.UserName;

                // Marks come from FunctionLogic.GetAuditMark. When there is at least one, the
                // document is locked while they are drawn.
                var marks = FunctionLogic.GetAuditMark(doc);
                if (marks != null && marks.Count != 0)
                {
                    using (doc.LockDocument())
                    {
                        FunctionLogic.LoadAuidtMark(marks);
                    }
                }

                // The file is registered as loaded even when it had no marks, so the add-mark
                // commands skip their server check for it.
                AuditMarkMgr.AddLoadingFileName(doc.Name);
            }
            catch (System.Exception ex)
            {
                LoggerManager.CurLoggerMessage.Message = "批注加载失败！原因：" + ex.Message;
                MessageBox.Show(ex.Message, "信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            finally
            {
                LoggerManager.AddLogger();
            }
        }

        /// <summary>
        ///     移除批注
        /// </summary>
        [CommandMethod("CoGwRemoveAuditMark")]
        public static void RemoveAuditMark()
        {
            try
            {
                var doc = Application.DocumentManager.MdiActiveDocument;
                if (doc == null)
                {
                    throw new Exception("当前未开启任何文档！");
                }

                LoggerManager.CurLoggerMessage.Message = string.Empty;
                LoggerManager.CurLoggerMessage.FuntionName = "移除批注";
                LoggerManager.CurLoggerMessage.UserName = GlobalData.CurUserDTO.UserName;

                // A file found in the audit result cache is treated as a result file; every other
                // file is treated as a design file.
                var isDesignFile = true;
                var resultDTO = CacheTool.AuditResultGetByFilePath(doc.Name);
                if (resultDTO != null)
                {
                    isDesignFile = false;
                }

                using (doc.LockDocument())
                {
                    // The document is locked while marks are removed.
                    FunctionLogic.RemoveAuditMark(isDesignFile);
                }
            }
            catch (System.Exception ex)
            {
                LoggerManager.CurLoggerMessage.Message = "移除批注失败！原因：" + ex.Message;
                MessageBox.Show("移除批注失败！原因：" + ex.Message, "信息", MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
            }
            finally
            {
                LoggerManager.AddLogger();
            }
        }

        /// <summary>
        ///     批注面板
        /// </summary>
        [CommandMethod("CoGwMarkInfoShow")]
        public static void MarkInfoShow()
        {
            try
            {
                var doc = Application.DocumentManager.MdiActiveDocument;
                if (doc == null)
                {
                    MessageBox.Show("当前未开启任何文档！", "信息", MessageBoxButtons.OK,
                        MessageBoxIcon.Information);
                    return;
                }

                // Clears the palette's record of the previous file, the forced-refresh flag and
                // the last selected entity before the palette is built again.
                PrjExploreHelper.m_BeforeFilePath = string.Empty;
                PrjExploreHelper.m_IsForceUpdate = false;
                PrjExploreHelper.m_beforeSelId = ObjectId.Null;
                PrjExploreHelper.InitAuditMarkPalette();
            }
            catch (System.Exception ex)
            {
                MessageBox.Show("加载批注面板失败！原因：" + ex.Message, "提示", MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
            }
        }

        #endregion

        #region 一键改图

        /// <summary>
        ///     一键改图(当前布局)
        /// </summary>
        [CommandMethod("CoGwConvenientModifyDrawingSingleLayout")]
        public static void ConvenientModifyDrawingSingleLayout()
        {
            try
            {
                var doc = Application.DocumentManager.MdiActiveDocument;
                if (doc == null)
                {
                    throw new Exception("当前未开启任何文档！");
                }

                // This command only accepts drawings from the design area.
                var dwgDTO = CacheTool.DrawingGetByFilePath(doc.Name);
                if (dwgDTO == null)
                {
                    throw new Exception("当前图纸不是设计区中的图纸！");
                }

                // When the server returns a list, it must contain at least one entry that is
                // Rejected and has the current user as designer. A null list skips this check.
                var audits = ServerProjectData.GetMyToDoAudits(GlobalData.CurUserDTO.ID);
                if (audits != null)
                {
                    var rejectAudits = new List<DTO.AuditListInfoDTO>();
                    foreach (var audit in audits)
                    {
                        if (audit.AuditCurrent == PackageStateTypes.Rejected && audit.DesignerID == GlobalData.CurUserDTO.ID)
                        {
                            rejectAudits.Add(audit);
                        }
                    }

                    if (rejectAudits.Count == 0)
                    {
                        throw new Exception("未获取到当前登录人的驳回流程！");
                    }
                }

                var submitManage = new OneKeySubmitDrawingManage();
                submitManage.m_CurDoc = doc;
                submitManage.m_CurDTO = dwgDTO;
                // isAllLayout false limits the change to the current layout; the all-layout
                // command sets it to true.
                submitManage.isAllLayout = false;
                // Passes the node currently selected in the project explorer's design tree.
                submitManage.m_CurNode = PrjExploreHelper.m_prjExplorer.PrjDesignTree.SelectedNode;
                submitManage.ShowDialog();
            }
            catch (System.Exception ex)
            {
                MessageBox.Show("一键改图失败！原因：" + ex.Message, "错误", MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
        }

        /// <summary>
        ///     一键改图(全部布局)
        /// </summary>
        [CommandMethod("CoGwConvenientModifyDrawingMultipleLayout")]
        public static void ConvenientModifyDrawingMultipleLayout()
        {
            try
            {
                var doc = Application.DocumentManager.MdiActiveDocument;
                if (doc == null)
                {
                    throw new Exception("当前未开启任何文档！");
                }

                var dwgDTO = CacheTool.DrawingGetByFilePath(doc.Name);
                if (dwgDTO == null)
                {
                    throw new Exception("当前图纸不是设计区中的图纸！");
                }

                var audits = ServerProjectData.GetMyToDoAudits(GlobalData.CurUserDTO.ID);
                if (audits != null)
                {
                    var rejectAudits = new List<DTO.AuditListInfoDTO>();
                    foreach (var audit in audits)
                    {
                        if (audit.AuditCurrent == PackageStateTypes.Rejected && audit.DesignerID == GlobalData.CurUserDTO.ID)
                        {
                            rejectAudits.Add(audit);
                        }
                    }

                    if (rejectAudits.Count == 0)
                    {
                        throw new Exception("未获取到当前登录人的驳回流程！");
                    }
                }

                // Same as the single-layout command, except that isAllLayout is true.
                var submitManage = new OneKeySubmitDrawingManage();
                submitManage.m_CurDoc = doc;
                submitManage.m_CurDTO = dwgDTO;
                submitManage.m_CurNode = PrjExploreHelper.m_prjExplorer.PrjDesignTree.SelectedNode;
                submitManage.isAllLayout = true;
                submitManage.ShowDialog();
            }
            catch (System.Exception ex)
            {
                MessageBox.Show("一键改图失败！原因：" + ex.Message, "错误", MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
        }

        #endregion

        #region 扩展数据

        /// <summary>
        ///     为块或新建的多段线设置扩展数据
        /// </summary>
        [CommandMethod("DefLine")]
        public static void DefLine()
        {
            var editor = Application.DocumentManager.MdiActiveDocument.Editor;
            var db = HostApplicationServices.WorkingDatabase;
            // One transaction covers both branches. It is committed only at the end of the try and
            // disposed in the finally, so any exception discards all XData and polyline changes.
            var tran = db.TransactionManager.StartTransaction();
            try
            {
                // Parses the prompt result's text form: the part between "(" and the first "," is
                // the status, and the part from there up to the first ")" is the value. For
                // example "(OK,ABC)" gives status OK and value ABC. Any status other than OK
                // prints a message and stops.
                var input = editor.GetString("请输入扩展数据").ToString();
                var start = input.IndexOf("(");
                var comma = input.IndexOf(",");
                var end = input.IndexOf(")");
                var status = input.Substring(start + 1, comma - start - 1);
                var xdataValue = input.Substring(comma + 1, end - comma - 1);
                if (status != "OK")
                {
                    editor.WriteMessage("\n输入的字符为空\n");
                    return;
                }

                // The DXF code 0 filter limits the selection to block references (INSERT).
                var selResult = editor.GetSelection(new SelectionFilter(new[] { new TypedValue(0, "INSERT") }));
                if (selResult.Status == PromptStatus.OK)
                {
                    foreach (var id in selResult.Value.GetObjectIds())
                    {
                        var ent = tran.GetObject(id, ZwSoft.ZwCAD.DatabaseServices.OpenMode.ForWrite) as Entity;
                        // The GW_SIGN_KEY application is registered before XData naming it is
                        // attached. The 1001 entry names the application and the 1000 entry holds
                        // the value string.
                        ToolFun.AddRegAppTableRecord("GW_SIGN_KEY");
                        var rb = new ResultBuffer(new TypedValue(1001, "GW_SIGN_KEY"), new TypedValue(1000, xdataValue));
                        ent.XData = rb;
                    }
                }
                else
                {
                    // Without a block selection, four picked points form a closed polyline in the
                    // current space, which gets the same XData.
                    var pt1 = editor.GetPoint("第一点\n").Value;
                    var pt2 = editor.GetPoint("第二点\n").Value;
                    var pt3 = editor.GetPoint("第三点\n").Value;
                    var pt4 = editor.GetPoint("第四点\n").Value;
                    var pline = new Polyline();
                    pline.AddVertexAt(0, new Point2d(pt1.X, pt1.Y), 0, 0, 0);
                    pline.AddVertexAt(1, new Point2d(pt2.X, pt2.Y), 0, 0, 0);
                    pline.AddVertexAt(2, new Point2d(pt3.X, pt3.Y), 0, 0, 0);
                    pline.AddVertexAt(3, new Point2d(pt4.X, pt4.Y), 0, 0, 0);
                    pline.Closed = true;

                    var btr = (BlockTableRecord)tran.GetObject(db.CurrentSpaceId, ZwSoft.ZwCAD.DatabaseServices.OpenMode.ForWrite);
                    btr.AppendEntity(pline);
                    // The new polyline is appended and registered with the transaction before its
                    // XData is set.
                    tran.AddNewlyCreatedDBObject(pline, true);

                    ToolFun.AddRegAppTableRecord("GW_SIGN_KEY");
                    var rb = new ResultBuffer(new TypedValue(1001, "GW_SIGN_KEY"), new TypedValue(1000, xdataValue));
                    pline.XData = rb;
                    rb.Dispose();
                }

                tran.Commit();
            }
            catch
            {
                editor.WriteMessage("set xdata error");
            }
            finally
            {
                tran.Dispose();
            }
        }

        #endregion

        #region 上传预处理

        /// <summary>
        ///     上传前预处理当前图纸
        /// </summary>
        [CommandMethod("CoGwPretreatmentDWG")]
        public static void PretreatmentDWG()
        {
            // The progress bar is shown before the try and closed on both the success path and the
            // failure path.
            var sbProcess = new ResourceDialog.StateProgressBar(ResourceDialog.BarState.Upload);
            sbProcess.Show();
            try
            {
                var doc = Application.DocumentManager.MdiActiveDocument;
                if (doc == null)
                {
                    throw new Exception("当前未开启任何文件！");
                }

                sbProcess.ShowProcess(ResourceDialog.BarState.Process, 30, doc.Name + ".dwg", null);

                // In paper space, a current space whose layout has tab order 0 (the model layout)
                // means model space is active through a viewport. The command refuses to continue
                // in that state.
                if (!doc.Database.TileMode)
                {
                    using (var tran = doc.Database.TransactionManager.StartTransaction())
                    {
                        var space = doc.Database.CurrentSpaceId.GetObject(ZwSoft.ZwCAD.DatabaseServices.OpenMode.ForRead) as BlockTableRecord;
                        var layout = tran.GetObject(space.LayoutId, ZwSoft.ZwCAD.DatabaseServices.OpenMode.ForRead) as Layout;
                        if (layout.TabOrder == 0)
                        {
                            throw new Exception("当前激活的视口没有释放！");
                        }
                    }
                }

                ZWCAD.ZcadApplication cadApp = CADBase.CadApp;
                // Purges unused items through the COM application object, then sends UCS and W to
                // set the world coordinate system.
                cadApp.ActiveDocument.PurgeAll();
                sbProcess.ShowProcess(ResourceDialog.BarState.Process, 50, doc.Name + ".dwg", null);

                cadApp.ActiveDocument.SendCommand("Ucs ");
                cadApp.ActiveDocument.SendCommand("W ");

                var filterValues = new[] { new TypedValue(0, "Insert") };
                var filter = new SelectionFilter(filterValues);
                // All block references are selected. Only title frames owned by the current space
                // are counted, and their extents are merged; if GeometricExtents throws for a
                // frame, GeometryExtentsBestFit is used instead.
                var selResult = doc.Editor.SelectAll(filter);
                using (var tran = doc.Database.TransactionManager.StartTransaction())
                {
                    if (selResult.Status == PromptStatus.OK)
                    {
                        var frameCount = 0;
                        var extents = default(Extents3d);
                        foreach (var id in selResult.Value.GetObjectIds())
                        {
                            if (CADBase.IsTemplateEntity(id, null))
                            {
                                var br = tran.GetObject(id, ZwSoft.ZwCAD.DatabaseServices.OpenMode.ForRead) as BlockReference;
                                if (br == null)
                                {
                                    continue;
                                }

                                // Frames owned by any other space, such as another layout, do not
                                // affect the zoom window.
                                if (br.OwnerId.Equals(doc.Database.CurrentSpaceId))
                                {
                                    try
                                    {
                                        extents.AddExtents(br.GeometricExtents);
                                    }
                                    catch
                                    {
                                        extents.AddExtents(br.GeometryExtentsBestFit());
                                    }
                                    frameCount++;
                                }
                            }
                        }

                        //缩放到所有图框范围
                        if (frameCount > 0)
                        {
                            // The zoom window is the merged extents grown on each side by 20% of
                            // the diagonal. Min (0,0) and max (100,50) give a window from
                            // (-20,-10) to (120,60).
                            var minPt = extents.MinPoint;
                            var maxPt = extents.MaxPoint;
                            var diagonal = maxPt - minPt;
                            var reverseDiagonal = minPt - maxPt;
                            var zoomMin = maxPt + reverseDiagonal * 1.2;
                            var zoomMax = minPt + diagonal * 1.2;
                            var zoomCmd = string.Format("Zoom w {0},{1},{2} {3},{4},{5} ", zoomMin.X, zoomMin.Y, 0,
                                zoomMax.X, zoomMax.Y, 0);
                            cadApp.ActiveDocument.SendCommand(zoomCmd);
                        }
                    }
                }

                // After zooming, attribute offsets are repaired and marks are removed in
                // design-file mode before the quick-save.
                FunctionLogic.RepairAttributeOffset(doc);
                FunctionLogic.RemoveAuditMark(true);
                sbProcess.Close();
                // Qsave is sent last so the saved file contains the purge, zoom and repairs.
                cadApp.ActiveDocument.SendCommand("Qsave ");
            }
            catch (System.Exception ex)
            {
                sbProcess.Close();
                MessageBox.Show("警告：" + ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // On failure, these flags tell the batch upload manager to stop uploading and
                // record that pretreatment failed.
                BatchUploadFileManage.m_IsUploading = false;
                BatchUploadFileManage.m_IsPretreatmentError = true;
            }
        }

        /// <summary>
        ///     上传当前节点图纸
        /// </summary>
        [CommandMethod("CoGwUploadDWG")]
        public static void UploadDWG()
        {
            var sbProcess = new ResourceDialog.StateProgressBar(ResourceDialog.BarState.Upload);
            try
            {
                // Works on the node selected in the electricity project tree: the parent node's
                // Tag must be the folder and the node's own Tag the result drawing.
                var node = PrjExploreHelper.m_prjExplorerElectricity.PrjDesignTree.SelectedNode;
                var folderDTO = node.Parent.Tag as DTO.ProjectFolderDTO;
                var resultDTO = node.Tag as DTO.ResultDrawingDTO;
                if (resultDTO == null)
                {
                    throw new Exception("节点绑定的DTO为空！");
                }

                var filePath = resultDTO.FilePath;

                // Audits with fixes, sets the world UCS and quick-saves the active drawing before
                // the file at resultDTO.FilePath is uploaded.
                var audit = new ResultBuffer();
                audit.Add(new TypedValue(5005, "_audit"));
                audit.Add(new TypedValue(5005, "Y"));
                CppImport.AcedCmd(audit);

                var rb = new ResultBuffer();
                rb.Add(new TypedValue(5005, "_Ucs"));
                rb.Add(new TypedValue(5005, "_w"));
                CppImport.AcedCmd(rb);

                rb = new ResultBuffer();
                rb.Add(new TypedValue(5005, "_qsave"));
                CppImport.AcedCmd(rb);

                sbProcess.Show();
                sbProcess.ShowProcess(ResourceDialog.BarState.Upload, 50, resultDTO.Name + ".dwg", null);

                // Two server steps: create the result record in the folder, then upload the main
                // file under that new record's ID. A null from either step throws.
                var newResult = ServerProjectData.NewResultDrawingInfo(folderDTO.ID, resultDTO);
                if (newResult == null)
                {
                    throw new Exception("NewResultDrawingInfo 失败！");
                }

                sbProcess.ShowProcess(ResourceDialog.BarState.Upload, 90, resultDTO.Name + ".dwg", null);

                newResult = ServerProjectData.UploadResultMainDrawingInfo(newResult.ID, filePath);
                if (newResult == null)
                {
                    throw new Exception("UploadResultMainDrawingInfo 失败！");
                }

                // The local path and the dwg suffix are copied onto the server record before it
                // replaces the node's Tag and is added to the cache.
                newResult.FilePath = resultDTO.FilePath;
                newResult.Suffix = "dwg";
                node.Tag = newResult;
                CacheTool.ResultAdd(newResult);

                // AddResultTreeNode returns the node used from here on; its icon is set to image
                // index 4 and its child nodes are cleared.
                node = PrjExploreHelper.m_prjExplorerElectricity.AddResultTreeNode(newResult, node);
                node.ImageIndex = 4;
                node.SelectedImageIndex = 4;
                node.Nodes.Clear();

                sbProcess.ShowProcess(100, "完成", null);
            }
            catch (System.Exception ex)
            {
                sbProcess.ShowProcess(100, "异常中断", null);
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        ///     图框制作检查
        /// </summary>
        [CommandMethod("CoGwFrameMakingCheck")]
        public static void FrameMakingCheck()
        {
            try
            {
                var doc = Application.DocumentManager.MdiActiveDocument;
                if (doc == null)
                {
                    throw new Exception("当前未开启任何文件！");
                }

                // Audit with fixes, world UCS and zoom extents run directly through AcedCmd.
                var audit = new ResultBuffer();
                audit.Add(new TypedValue(5005, "_audit"));
                audit.Add(new TypedValue(5005, "Y"));
                CppImport.AcedCmd(audit);

                var rb = new ResultBuffer();
                rb.Add(new TypedValue(5005, "_Ucs"));
                rb.Add(new TypedValue(5005, "_w"));
                CppImport.AcedCmd(rb);

                rb = new ResultBuffer();
                rb.Add(new TypedValue(5005, "_Zoom"));
                rb.Add(new TypedValue(5005, "_e"));
                CppImport.AcedCmd(rb);

                // PURGE is queued to run after this command, with echo on, so the user works
                // through the purge step.
                Application.DocumentManager.MdiActiveDocument.SendStringToExecute("PURGE ", true, false, true);
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        #endregion

        #region 孤立点

        private static Point3dCollection pointsOnCircle(Point3d center, double radius, int n)
        {
            // Divides the full circle into n equal angles starting at angle 0 on the +X axis. For
            // n = 4, radius 2, centred on the origin, the points are (2,0), (0,2), (-2,0), (0,-2)
            // up to rounding. Every point keeps the centre's Z, and n = 0 returns an empty
            // collection.
            var angStep = 2 * Math.PI / n;

            var points = new Point3dCollection();

            for (var i = 0; i < n; i++)
            {
                var ang = angStep * i;

                var pt = new Point3d
                (
                    center.X + Math.Cos(ang) * radius,
                    center.Y + Math.Sin(ang) * radius,
                    center.Z
                );

                points.Add(pt);
            }

            return points;
        }

        [CommandMethod("CSCIR")]
        public void CreateLinesBetweenPoints()
        {
            var doc = Application.DocumentManager.MdiActiveDocument;

            var db = doc.Database;

            var ed = doc.Editor;

            try

            {
                var peo = new PromptEntityOptions(

                    "\nSelect a circle to decorate:");

                peo.SetRejectMessage("\nPlease only select a circle:");

                // Only Circle entities are accepted; the true argument also accepts classes
                // derived from Circle.
                peo.AddAllowedClass(typeof(Circle), true);

                var per = ed.GetEntity(peo);

                // A cancelled pick leaves a null ObjectId, so nothing is drawn.
                if (per.ObjectId.IsValid)
                {
                    using (var tr = db.TransactionManager.StartTransaction())
                    {
                        using (var btr = (BlockTableRecord)tr.GetObject(db.CurrentSpaceId, ZwSoft.ZwCAD.DatabaseServices.OpenMode.ForWrite))
                        {
                            using (var c = (Circle)tr.GetObject(per.ObjectId, ZwSoft.ZwCAD.DatabaseServices.OpenMode.ForRead))
                            {
                                // Joins every pair of the 19 points with a line in the current
                                // space, which gives 19 × 18 / 2 = 171 lines.
                                var vertices = 19;

                                var points = pointsOnCircle(c.Center, c.Radius, vertices);

                                for (var i = 0; i < vertices; i++)

                                {
                                    for (var j = i + 1; j < vertices; j++)

                                    {
                                        using (var line = new Line(points[i], points[j]))
                                        {
                                            btr.AppendEntity(line);

                                            tr.AddNewlyCreatedDBObject(

                                                line, true
                                            );
                                        }
                                    }
                                }
                            }
                        }

                        tr.Commit();
                    }
                }
            }
            catch (Exception)
            {

                // Exceptions are rethrown unchanged to the host.
                throw;
            }
        }
        #endregion

        #region IE修复

        /// <summary>
        /// </summary>
        [CommandMethod("CoGwRepairIE")]
        public static void RepairIE()
        {
            var STR_REG_PATH =
                "SOFTWARE\\Microsoft\\Internet Explorer\\MAIN\\FeatureControl\\FEATURE_BROWSER_EMULATION";

            var reg = new MelleRia.Cad.Common.RegistryHelper(STR_REG_PATH, MelleRia.Cad.Common.RegDomain.HKEY_LOCAL_MACHINE);
            var regValue = 0;
            // "0x1F40" parsed in base 16 is 8000. It is written as a DWORD value named acad.exe
            // under the browser emulation key in HKEY_LOCAL_MACHINE, a hive that normally needs
            // administrator rights to write.
            regValue = Convert.ToInt32("0x1F40", 16); //使用IE Edge
            reg.WriteRegeditKey("acad.exe", regValue, MelleRia.Cad.Common.RegValueKind.REG_DWORD);
        }

        #endregion

        /// <summary>
        ///     坐标输出
        /// </summary>
        public static void MyPointMonitor(object sender, PointMonitorEventArgs e)
        {
            var doc = Application.DocumentManager.MdiActiveDocument;

            if (doc == null)
            {
                return;
            }

            // Writes the computed cursor point's X and Y on a new command line each time it runs;
            // the method has the PointMonitor event handler signature.
            var p = string.Format("\n{0},{1}", e.Context.ComputedPoint.X, e.Context.ComputedPoint.Y);

            doc.Editor.WriteMessage(p);
        }

        [CommandMethod("SS")]
        public static void SS_Funtion()
        {
        }

        [CommandMethod("STT", CommandFlags.Session)]
        public static void TTT()
        {
            // Downloads the remote setup.inf into the temp folder, using the same URL that Update
            // builds, without comparing versions.
            var path = System.IO.Path.GetTempPath() + "setup.inf";
            var remotePath = new MelleRia.Cad.Common.IniFile(ToolFun.GetAssemblyPath() + "setup.inf").IniReadValue("Version", "DownloadUrl") + "/setup.inf";

            using (var client = new System.Net.WebClient())
                client.DownloadFile(remotePath, path);
        }

        public static void OpenEvt(object obj)
        {
            var curDoc = Application.DocumentManager.MdiActiveDocument;
            // Expects the argument to be a LayoutManager. With the document locked, it makes the
            // layout named 图纸1 current.
            using (curDoc.LockDocument())
            {
                var manager = (LayoutManager)obj;
                //新建布局
                manager.CurrentLayout = "图纸1";


            }
        }

        [CommandMethod("DTT")]
        public static void TT()
        {
            try
            {
                // Runs drawing verification on a fixed file path with the flag set to true; errors
                // are shown in a message box.
                var path = "F:\\test.dwg";
                var dv = new DrawingVerification();
                dv.DrawingVerificationProcess(path, true);
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        #region GwSplitDrawings.cs

        /// <summary>
        /// Splits the title frames of every layout in the given files. The dictionary maps a
        /// drawing code to a file path, and the code appears in each output name. results and
        /// handles stay index-aligned: entry i of results describes the frame whose handle is entry
        /// i of handles.
        /// </summary>
        public static bool SplitAllDrawingsEntryPoint(Dictionary<string, string> strFilePaths, string strPackagePath,
                   string strGuid, ref List<DTO.SplitDrawingInfo> results)
        {


            try
            {
                // Frames are identified by Handle rather than ObjectId because handles stay valid
                // when a file is reopened; they are resolved again in the split loop below.
                var handles = new List<Handle>();

                foreach (var b in strFilePaths)
                {
                    // An already open file is reused; otherwise CADBase opens it.
                    var doc = CADBase.IsDwgOpen(b.Value);
                    if (doc == null)
                    {
                        doc = CADBase.OpenDwg(b.Value, false);
                    }
                    var localDatabase = doc.Database;
                    // Frames are grouped by layout name, and each frame is read in its own
                    // transaction.
                    var allLayoutDics = CADBase.GetAllLayoutFrameID(doc.Database);
                    foreach (var layoutDic in allLayoutDics)
                    {
                        var curLayoutName = layoutDic.Key;
                        foreach (var id in layoutDic.Value)
                        {
                            using (var tran = localDatabase.TransactionManager.StartTransaction())
                            {
                                var br =
                                    id.GetObject(ZwSoft.ZwCAD.DatabaseServices.OpenMode.ForRead) as
                                        BlockReference;

                                if (null == br)
                                {
                                    continue;
                                }

                                // The third '_' part of the block name is kept as _DrawingUnit and
                                // converted into _ToA1.
                                var splitAttName = br.Name.Split('_');

                                var rateStr = splitAttName[2];

                                var spInfo = new DTO.SplitDrawingInfo();

                                spInfo._ToA1 = CADBase.GetA1Count(rateStr);

                                spInfo._MainDrawingName = System.IO.Path.GetFileNameWithoutExtension(b.Value);

                                spInfo._MainDrawingPath = b.Value;

                                foreach (ObjectId attId in br.AttributeCollection)
                                {
                                    var attRef =
                                        attId.GetObject(ZwSoft.ZwCAD.DatabaseServices.OpenMode.ForRead) as AttributeReference;

                                    // The version is the text of the first attribute whose tag
                                    // contains the standard Version label; later matches are
                                    // ignored.
                                    if (attRef.Tag.Contains(GlobalData.FrameDefaultAttMge.GetStandardLabel("Version")))
                                    {
                                        spInfo._DrawingVersion = attRef.TextString;
                                        break;
                                    }

                                }
                                spInfo._DrawingCode =
                                       FunctionLogic.GetDrawingAttValueByConfig(br, GlobalData.ResultCodeParts);

                                spInfo._DrawingName =
                                    FunctionLogic.GetDrawingAttValueByConfig(br, GlobalData.ResultNameParts);


                                // Every attribute of the frame is also kept as a JSON list of
                                // tag/value pairs.
                                var attList = new List<DTO.AttburiteColInfo>();
                                foreach (ObjectId attId in br.AttributeCollection)
                                {
                                    var attRef =
                                        attId.GetObject(ZwSoft.ZwCAD.DatabaseServices.OpenMode.ForRead) as
                                            AttributeReference;

                                    var attInfo = new DTO.AttburiteColInfo();
                                    attInfo.Name = attRef.Tag;
                                    attInfo.Value = attRef.TextString;
                                    attList.Add(attInfo);
                                }

                                spInfo._AllAttInfo = DataInteraction.DTOInfoMethod.GetJsonString(attList);

                                // The output name is the drawing code followed by the dictionary
                                // key in parentheses, so code D01 with key K gives "D01(K)";
                                // ".dwg" is added when the file is saved.
                                spInfo._SplitDrawingFileName = spInfo._DrawingCode + "(" + b.Key + ")"; //保存文件名

                                spInfo._LayoutName = curLayoutName;

                                spInfo._DrawingUnit = rateStr;

                                results.Add(spInfo);

                                // The handle is added at the same index as the result just added.
                                handles.Add(br.Handle);

                            }
                        }
                    }
                    allLayoutDics.Clear();
                }


                // The dialog receives both lists and may change them. The edited lists are read
                // back, so the split below only handles what the user kept.
                var resultForm = new MelleRia.Cad.ResourceDialog.SplitDrawing();
                resultForm.SpResults = results;
                var handlesLong = new List<long>();
                foreach (var handle in handles)
                {
                    handlesLong.Add(handle.Value);
                }
                resultForm.SpResultsHandles = handlesLong; //对应blockreference
                resultForm.ShowDialog();
                // Cancel empties both lists, which makes the method return false below.
                if (resultForm.DialogResult != DialogResult.OK)
                {
                    resultForm.SpResults.Clear();
                    resultForm.SpResultsHandles.Clear();
                }
                results = resultForm.SpResults;
                // The dialog works with handle values as longs; they are turned back into Handle
                // objects in the same order.
                var list = new List<Handle>();
                foreach (var handlel in resultForm.SpResultsHandles)
                {
                    list.Add(new Handle(handlel));
                }
                handles = list;


                //获取去重主图集合
                if (results.Count == 0 || handles.Count == 0)
                {
                    // Nothing left after the dialog means there is nothing to split.
                    return false;
                }

                var listPath = new List<string>();

                var strPath = string.Empty;

                // Builds the list of source files, skipping any path equal to the previous
                // entry's. Results are appended file by file, so each file's entries start out
                // adjacent; for example A, A, B gives A, B.
                for (var iresult = 0; iresult < results.Count; iresult++)
                {
                    if (results[iresult]._MainDrawingPath != strPath)
                    {

                    }
                    else
                    {
                        continue;
                    }

                    listPath.Add(results[iresult]._MainDrawingPath);
                    strPath = results[iresult]._MainDrawingPath;
                }

                for (var iListCount = 0; iListCount < listPath.Count; iListCount++)
                {
                    var paths = listPath[iListCount];
                    // Each source file is activated if already open, or opened otherwise. A failed
                    // open alerts and returns false.
                    var doc = CADBase.IsDwgOpen(paths);
                    if (doc != null)
                    {
                        CADBase.ActiveDocment(doc);
                    }
                    else
                    {
                        doc = CADBase.OpenDwg(paths, false);
                        if (doc == null)
                        {
                            Application.ShowAlertDialog("打开待拆分的主图失败！");
                            return false;
                        }
                    }

                    for (var iresult = 0; iresult < results.Count; iresult++)
                    {
                        if (results[iresult]._MainDrawingPath != paths)
                        {
                            continue;
                        }
                        // With GlobalData.IsSpiltDWG false every result is skipped, and the method
                        // still returns true.
                        if (MelleRia.Cad.Common.GlobalData.IsSpiltDWG == false)
                        {
                            continue;
                        }
                        // The output path is strPackagePath, a backslash, the split file name and
                        // ".dwg".
                        var save = strPackagePath + "\\" + results[iresult]._SplitDrawingFileName + ".dwg";

                        LayoutManager lm = LayoutManager.Current;
                        // When the frame is on another layout, CTAB is switched and the drawing
                        // saved, and the loop waits until CADReactor reports that the save has
                        // finished.
                        if (lm.CurrentLayout != results[iresult]._LayoutName)
                        {

                            using (doc.LockDocument())
                            {
                                ZwSoft.ZwCAD.ApplicationServices.Application.SetSystemVariable("CTAB", results[iresult]._LayoutName);
                            }

                            //切换布局后保存，等待保存完成
                            CADReactor.m_SaveComplete = false;
                            ZWCAD.ZcadApplication thiszwapp = CADBase.CadApp;
                            thiszwapp.ActiveDocument.Save();
                            // Polls every 200 ms. The counter starts at 10, so the first timeout
                            // prompt comes after 291 polls, about 58 s. Choosing to wait resets
                            // the counter to 0, which gives about 60 s until the next prompt.
                            // Cancel stops waiting and continues with the split.
                            var tmpStatus = 10;
                            do
                            {
                                System.Threading.Thread.Sleep(200);
                                tmpStatus++;
                                if (tmpStatus > 300)
                                {
                                    if (MessageBox.Show("切换布局保存超时！是否继续等待？", "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) !=
                                                 DialogResult.OK)
                                        break;
                                    else
                                        tmpStatus = 0;
                                }
                            } while (CADReactor.m_SaveComplete == false);
                        }
                        bool bSpiltOk = false;
                        using (doc.LockDocument())
                        {
                            ZwSoft.ZwCAD.Geometry.Point3d min = new ZwSoft.ZwCAD.Geometry.Point3d(); ZwSoft.ZwCAD.Geometry.Point3d max = new ZwSoft.ZwCAD.Geometry.Point3d();
                            using (var tran = doc.Database.TransactionManager.StartTransaction())
                            {
                                // The stored handle is resolved in the now-active document to read
                                // the frame's extents.
                                var blk =
                                    doc.Database.GetObjectId(false, handles[iresult], 0).GetObject(ZwSoft.ZwCAD.DatabaseServices.OpenMode.ForRead)
                                        as BlockReference;
                                min = blk.GeometricExtents.MinPoint;
                                max = blk.GeometricExtents.MaxPoint;

                            }
                            // SpiltLayoutNew writes the area between min and max to the save path;
                            // 0.5 is passed through unchanged.
                            bSpiltOk = FunctionLogic.SpiltLayoutNew(save, min, max, 0.5);

                        }

                        // The first failed split alerts with the drawing and layout name and
                        // returns false, so remaining frames are not processed.
                        if (bSpiltOk == false)
                        {
                            Application.ShowAlertDialog(results[iresult]._MainDrawingName + "布局：" + results[iresult]._LayoutName + "拆分失败！");
                            return false;
                        }

                    }
                }
                return true;
            }
            catch (System.Exception ex)
            {

                // Any exception is rethrown with the method name as a prefix, so callers must
                // handle it.
                throw new System.Exception("SplitAllDrawingsEntryPoint异常：" + ex.Message);
            }
        }

        //打开原图获取模型空间拆分信息
        public static bool SplitDrawingsEntryPoint(Dictionary<string, string> strFilePaths, string strPackagePath, string strGuid, ref List<DTO.SplitDrawingInfo> results)
        {
            // Model-space variant. Frames come from GetLayoutFrameID(db, false), results carry no
            // layout name, and every error ends in a message box and false rather than an
            // exception.
            var handles = new List<Handle>();
            MelleRia.Cad.ResourceDialog.StateProgressBar sbProcess;
            try
            {
                foreach (var b in strFilePaths)
                {
                    var doc = CADBase.IsDwgOpen(b.Value);
                    if (doc == null)
                    {
                        doc = CADBase.OpenDwg(b.Value, false);
                    }
                    var localDatabase = doc.Database;

                    var idCollection = CADBase.GetLayoutFrameID(localDatabase, false);
                    // One transaction covers all frames of a file; it is not committed because
                    // nothing is written.
                    using (var tran = localDatabase.TransactionManager.StartTransaction())
                    {
                        //遍历

                        foreach (var id in idCollection)
                        {
                            var br =
                                id.GetObject(ZwSoft.ZwCAD.DatabaseServices.OpenMode.ForRead) as
                                    BlockReference;

                            if (null == br)
                            {
                                continue;
                            }
                            // The third '_' part of the block name is the scale text, stored as
                            // _DrawingUnit and converted into _ToA1.
                            var splitAttName = br.Name.Split('_');

                            var rateStr = splitAttName[2];

                            var spInfo = new DTO.SplitDrawingInfo();

                            spInfo._ToA1 = CADBase.GetA1Count(rateStr);
                            spInfo._DrawingUnit = rateStr;
                            spInfo._MainDrawingName = System.IO.Path.GetFileNameWithoutExtension(b.Value);

                            spInfo._MainDrawingPath = b.Value;
                            foreach (ObjectId attId in br.AttributeCollection)
                            {
                                var attRef =
                                    attId.GetObject(ZwSoft.ZwCAD.DatabaseServices.OpenMode.ForRead) as AttributeReference;

                                if (attRef.Tag.Contains(GlobalData.FrameDefaultAttMge.GetStandardLabel("Version")))
                                {
                                    spInfo._DrawingVersion = attRef.TextString;
                                    break;
                                }

                            }
                            spInfo._DrawingCode =
                                   FunctionLogic.GetDrawingAttValueByConfig(br, GlobalData.ResultCodeParts);

                            spInfo._DrawingName =
                                FunctionLogic.GetDrawingAttValueByConfig(br, GlobalData.ResultNameParts);


                            var attList = new List<DTO.AttburiteColInfo>();
                            foreach (ObjectId attId in br.AttributeCollection)
                            {
                                var attRef =
                                    attId.GetObject(ZwSoft.ZwCAD.DatabaseServices.OpenMode.ForRead) as
                                        AttributeReference;

                                var attInfo = new DTO.AttburiteColInfo();
                                attInfo.Name = attRef.Tag;
                                attInfo.Value = attRef.TextString;
                                attList.Add(attInfo);
                            }

                            spInfo._AllAttInfo = DataInteraction.DTOInfoMethod.GetJsonString(attList);

                            // The output name is the code plus the dictionary key in parentheses,
                            // as in SplitAllDrawingsEntryPoint.
                            spInfo._SplitDrawingFileName = spInfo._DrawingCode + "(" + b.Key + ")"; //保存文件名

                            results.Add(spInfo);

                            handles.Add(br.Handle);
                        }
                    }

                }
                //弹出SplitDrawing
                var resultForm = new MelleRia.Cad.ResourceDialog.SplitDrawing();
                resultForm.SpResults = results;
                var handlesLong = new List<long>();
                foreach (var handle in handles)
                {
                    handlesLong.Add(handle.Value);
                }
                resultForm.SpResultsHandles = handlesLong; //对应blockreference
                // Cancelling the dialog is turned into an exception, so the catch shows it and
                // returns false.
                if (resultForm.ShowDialog() != DialogResult.OK)
                {
                    throw new Exception("用户取消！");
                }
                results = resultForm.SpResults;
                var list = new List<Handle>();
                foreach (var handlel in resultForm.SpResultsHandles)
                {
                    list.Add(new Handle(handlel));
                }
                handles = list;
            }
            catch (Exception ex)
            {
                MessageBox.Show("拆分前处理失败：" + ex.Message, "提示", MessageBoxButtons.OK,
                   MessageBoxIcon.Information);
                return false;
            }

            // The split phase has its own progress bar, starting at 10; the gathering phase above
            // shows none.
            sbProcess = new ResourceDialog.StateProgressBar(ResourceDialog.BarState.Analysis);
            sbProcess.ShowProcess(ResourceDialog.BarState.Analysis, 10, "开始拆分", null);
            sbProcess.Show();
            try
            {

                var listPath = new List<string>();

                var strPath = string.Empty;

                // Same adjacent-duplicate collapse of source paths as in
                // SplitAllDrawingsEntryPoint.
                for (var iresult = 0; iresult < results.Count; iresult++)
                {
                    if (results[iresult]._MainDrawingPath != strPath)
                    {

                    }
                    else
                    {
                        continue;
                    }

                    listPath.Add(results[iresult]._MainDrawingPath);
                    strPath = results[iresult]._MainDrawingPath;
                }
                var x = 1;
                // The progress step uses integer division over the result count. With 3 results
                // the step is 26, and the bar shows 26 × x when the x-th source file is reached.
                // Zero results make this division throw, and the catch turns that into a message
                // and false.
                var startSecond = 80 / results.Count;
                for (var iListCount = 0; iListCount < listPath.Count; iListCount++)
                {
                    var paths = listPath[iListCount];
                    var doc = CADBase.IsDwgOpen(paths);
                    if (doc != null)
                    {
                        CADBase.ActiveDocment(doc);
                    }
                    else
                    {
                        doc = CADBase.OpenDwg(paths, false);
                        if (doc == null)
                        {
                            throw new System.Exception("打开待拆分的主图失败！");
                        }
                    }
                    // The progress text is the source drawing's file name.
                    sbProcess.ShowProcess(ResourceDialog.BarState.Analysis, Convert.ToInt16(startSecond * x), System.IO.Path.GetFileName(paths), null);
                    for (var iresult = 0; iresult < results.Count; iresult++)
                    {
                        if (results[iresult]._MainDrawingPath != paths)
                        {
                            continue;
                        }

                        if (MelleRia.Cad.Common.GlobalData.IsSpiltDWG == false)
                        {
                            continue;
                        }
                        var save = strPackagePath + "\\" + results[iresult]._SplitDrawingFileName + ".dwg";


                        var minPoint = new ZwSoft.ZwCAD.Geometry.Point3d();
                        var maxPoint = new ZwSoft.ZwCAD.Geometry.Point3d();
                        using (var tran = doc.Database.TransactionManager.StartTransaction())
                        {
                            var blk =
                                doc.Database.GetObjectId(false, handles[iresult], 0).GetObject(ZwSoft.ZwCAD.DatabaseServices.OpenMode.ForRead)
                                    as BlockReference;
                            // Extents are padded on each side by half the frame's X and Y scale; a
                            // scale of 100 adds 50 units around the frame.
                            var move = new ZwSoft.ZwCAD.Geometry.Vector3d(0.5 * blk.ScaleFactors.X, 0.5 * blk.ScaleFactors.Y, 0);
                            minPoint = blk.GeometricExtents.MinPoint - move;
                            maxPoint = blk.GeometricExtents.MaxPoint + move;
                            tran.Commit();
                        }

                        var bSpiltOk = false;
                        using (doc.LockDocument())
                        {
                            // With TILEMODE on (model space), SpiltModel is tried first and
                            // SpiltLayoutNew is the fallback. In paper space only SpiltLayoutNew
                            // is used.
                            if (doc.Database.TileMode == true)
                            {
                                bSpiltOk = FunctionLogic.SpiltModel(save, minPoint, maxPoint, 0.5);
                                if (bSpiltOk == false)
                                {
                                    bSpiltOk = FunctionLogic.SpiltLayoutNew(save, minPoint, maxPoint, 0.5);

                                }
                            }
                            else
                            {
                                bSpiltOk = FunctionLogic.SpiltLayoutNew(save, minPoint, maxPoint, 0.5);
                            }
                        }

                        // A failed split asks whether to continue. OK moves on to the next result;
                        // Cancel throws, and the whole run ends with false.
                        if (bSpiltOk == false)
                        {
                            if (System.Windows.Forms.MessageBox.Show(
                                    save + " 拆分失败！是否继续？",
                                    "提示", System.Windows.Forms.MessageBoxButtons.OKCancel,
                                    System.Windows.Forms.MessageBoxIcon.Information) ==
                                System.Windows.Forms.DialogResult
                                    .OK)
                            {
                                continue;

                            }
                            else
                                throw new System.Exception("用户选择中断！");
                        }

                    }
                    x++;
                }
                sbProcess.ShowProcess(ResourceDialog.BarState.Analysis, 100, "完成", null);
            }
            catch (System.Exception ex)
            {
                // The bar is driven to 100 even on failure, before the failure message is shown.
                sbProcess.ShowProcess(ResourceDialog.BarState.Analysis, 100, "完成", null);
                MessageBox.Show("拆分失败：" + ex.Message, "提示", MessageBoxButtons.OK,
                   MessageBoxIcon.Information);
                return false;
            }

            return true;

        }

        //直接打开主图包获取信息
        public static bool SplitDrawingsEntryPointFetch(List<string> strFilePaths, string strPackagePath,
                    string strMappingFetchFolderID, string strGuid, ref List<DTO.SplitDrawingInfo> results)
        {
            // Reads each package file into a side database and builds one result per title frame
            // in its current space, asking the server for the next version number. It then opens
            // each file as a document, cuts out each frame and passes every written file to
            // FetchSpiltDealWith.
            var handles = new List<Handle>();

            foreach (var paths in strFilePaths)
            {
                // Side database read without a document window; FileShare.ReadWrite lets other
                // processes keep the file open, and CloseInput(true) loads everything before the
                // transaction starts.
                using (var database = new Database(false, true))
                {

                    database.ReadDwgFile(paths, System.IO.FileShare.ReadWrite, true, string.Empty);
                    database.CloseInput(true);
                    using (var tran = database.TransactionManager.StartTransaction())
                    {
                        var btr =
                            database.CurrentSpaceId.GetObject(ZwSoft.ZwCAD.DatabaseServices.OpenMode.ForRead) as
                                BlockTableRecord;
                        foreach (ObjectId idmap in btr)
                        {
                            if (CADBase.IsTemplateEntity(idmap, database) == false)
                                continue;

                            var br = idmap.GetObject(ZwSoft.ZwCAD.DatabaseServices.OpenMode.ForRead) as BlockReference;

                            if (br == null)
                            {
                                continue;
                            }

                            var strBrName = br.Name;
                            // The unit text is the part between the first and second '_' of the
                            // block name, so "AA_BB_CC" gives "BB". A name with fewer than two
                            // underscores makes Substring throw, and the exception leaves this
                            // method.
                            var indexStart = strBrName.IndexOf('_');
                            var indexEnd = strBrName.IndexOf('_', indexStart + 1);
                            var strUnit = strBrName.Substring(indexStart + 1, indexEnd - indexStart - 1);
                            var spInfo = new DTO.SplitDrawingInfo();
                            spInfo._DrawingUnit = strUnit;
                            // The main drawing name keeps its extension here, while
                            // SplitAllDrawingsEntryPoint and SplitDrawingsEntryPoint strip it.
                            spInfo._MainDrawingName = System.IO.Path.GetFileName(paths);
                            spInfo._MainDrawingPath = paths;

                            foreach (ObjectId attId in br.AttributeCollection)
                            {
                                var attRef =
                                    attId.GetObject(ZwSoft.ZwCAD.DatabaseServices.OpenMode.ForRead) as
                                        AttributeReference;
                                //图号
                                if (attRef.Tag.CompareTo(GlobalData.FrameDefaultAttMge.GetStandardLabel("DrawingCode")) == 0)
                                {
                                    spInfo._DrawingCode = attRef.TextString;
                                }

                                // Code and page index need an exact tag match. Name pieces come
                                // from every tag that contains the DrawingName label and are
                                // joined in attribute order; tags holding "Plan" and " A" give
                                // "Plan A".
                                if (attRef.Tag.Contains(GlobalData.FrameDefaultAttMge.GetStandardLabel("DrawingName")))
                                {
                                    spInfo._DrawingName = spInfo._DrawingName + attRef.TextString;
                                }

                                if (attRef.Tag.CompareTo(GlobalData.FrameDefaultAttMge.GetStandardLabel("WhichPage")) == 0)
                                {
                                    spInfo._Index = attRef.TextString;
                                }
                            }

                            // A page index is appended to the code with a dash, so code D01 and
                            // page 2 give D01-2.
                            if (string.IsNullOrEmpty(spInfo._Index) == false)
                            {
                                spInfo._DrawingCode = spInfo._DrawingCode + "-" + spInfo._Index;
                            }

                            // A frame missing either code or name stops the whole method with a
                            // message, before any dialog or split.
                            if (string.IsNullOrEmpty(spInfo._DrawingCode) || string.IsNullOrEmpty(spInfo._DrawingName))
                            {
                                System.Windows.Forms.MessageBox.Show("当前DWG内有未填写图名图号的图框！");
                                return false;
                            }

                            // The name becomes name[code], for example Plan[D01-2]; this full
                            // string is also the name sent to the server version lookup.
                            spInfo._DrawingName = spInfo._DrawingName + "[" + spInfo._DrawingCode + "]";

                            //获取拆分后的文件名称   图名[图号] [所在文件夹下xxxxxxx-xx.dwg															
                            var strVersion = string.Empty;//版本号
                            // The version is one above the highest server version for that name in
                            // the mapping folder's Backstage branch, or 0 when the server has
                            // none. A highest version of 3 gives Plan[D01-2]_4.dwg.
                            var hightVersionDrawInfo = DataInteraction.ServerProjectData.GetHighVersionDrawingInfo(strMappingFetchFolderID, spInfo._DrawingName, BranchTypes.Backstage);
                            if (hightVersionDrawInfo == null)
                                strVersion = "0";
                            else
                                strVersion = (hightVersionDrawInfo.Version + 1).ToString();
                            spInfo._SplitDrawingFileName = spInfo._DrawingName + "_" + strVersion + ".dwg";

                            results.Add(spInfo);

                            handles.Add(br.Handle);
                        }
                    }
                }
            }
            //弹出SplitDrawing
            var resultForm = new MelleRia.Cad.ResourceDialog.SplitDrawing();
            resultForm.SpResults = results;
            var handlesLong = new List<long>();
            foreach (var handle in handles)
            {
                handlesLong.Add(handle.Value);
            }
            resultForm.SpResultsHandles = handlesLong; //对应blockreference
            if (resultForm.ShowDialog() != DialogResult.OK)
            {
                return false;
            }
            results = resultForm.SpResults;
            var list = new List<Handle>();
            foreach (var handlel in resultForm.SpResultsHandles)
            {
                list.Add(new Handle(handlel));
            }
            handles = list;

            // An empty list after the dialog counts as success with nothing to split.
            if (handles.Count == 0)
            {
                return true;
            }
            var sbProcess = new ResourceDialog.StateProgressBar(ResourceDialog.BarState.Analysis);
            sbProcess.ShowProcess(ResourceDialog.BarState.Analysis, 10, "开始拆分", null);
            sbProcess.Show();
            try
            {
                var listPath = new List<string>();


                var strPath = string.Empty;
                for (var iresult = 0; iresult < results.Count; iresult++)
                {
                    if (results[iresult]._MainDrawingPath != strPath)
                    {

                    }
                    else
                    {
                        continue;
                    }

                    listPath.Add(results[iresult]._MainDrawingPath);
                    strPath = results[iresult]._MainDrawingPath;
                }
                var x = 1;
                // Same integer-division progress step as in SplitDrawingsEntryPoint, with the same
                // behaviour when there are no results.
                var startSecond = 80 / results.Count;

                for (var i = 0; i < listPath.Count; i++)
                {
                    var mainDrawPath = listPath[i];
                    var doc = CADBase.IsDwgOpen(mainDrawPath);
                    if (doc != null)
                    {
                        CADBase.ActiveDocment(doc);
                    }
                    else
                    {
                        doc = CADBase.OpenDwg(mainDrawPath, false);
                        if (doc == null)
                        {
                            throw new System.Exception("打开待拆分的主图失败！");
                        }
                    }
                    sbProcess.ShowProcess(ResourceDialog.BarState.Analysis, Convert.ToInt16(startSecond * x), System.IO.Path.GetFileName(mainDrawPath), null);
                    for (var j = 0; j < results.Count; j++)
                    {
                        if (results[j]._MainDrawingPath != listPath[i])
                        {
                            continue;
                        }

                        // The split file name already ends with .dwg here, so nothing is appended.
                        var save = strPackagePath + "\\" + results[j]._SplitDrawingFileName;

                        var allMinPoint = new ZwSoft.ZwCAD.Geometry.Point3d();
                        var allMaxPoint = new ZwSoft.ZwCAD.Geometry.Point3d();

                        using (var tran = doc.Database.TransactionManager.StartTransaction())
                        {
                            var blk =
                                doc.Database.GetObjectId(false, handles[j], 0).GetObject(
                                    ZwSoft.ZwCAD.DatabaseServices.OpenMode.ForRead) as BlockReference;
                            var move = new ZwSoft.ZwCAD.Geometry.Vector3d(0.5 * blk.ScaleFactors.X, 0.5 * blk.ScaleFactors.Y, 0);
                            allMinPoint = blk.GeometricExtents.MinPoint - move;
                            allMaxPoint = blk.GeometricExtents.MaxPoint + move;
                            tran.Commit();
                        }

                        var bSpiltOk = false;

                        using (doc.LockDocument())
                        {
                            // SpiltLayout is used whatever the tile mode, and each output written
                            // successfully then goes through FetchSpiltDealWith.
                            bSpiltOk = FunctionLogic.SpiltLayout(save, allMinPoint, allMaxPoint, 0.5);
                        }

                        if (bSpiltOk == false)
                        {
                            if (System.Windows.Forms.MessageBox.Show(
                                    save + " 拆分失败！是否继续？",
                                    "提示", System.Windows.Forms.MessageBoxButtons.OKCancel,
                                    System.Windows.Forms.MessageBoxIcon.Information) ==
                                System.Windows.Forms.DialogResult
                                    .OK)
                            {
                                continue;

                            }
                            else
                                throw new System.Exception("中断！");
                        }
                        else
                        {
                            //拆分处理
                            FunctionLogic.FetchSpiltDealWith(save);
                        }
                    }
                    x++;
                }
                sbProcess.ShowProcess(ResourceDialog.BarState.Analysis, 100, "完成", null);
            }
            catch (System.Exception ex)
            {
                sbProcess.ShowProcess(ResourceDialog.BarState.Analysis, 100, "完成", null);
                // Any exception, including Cancel on the continue prompt, shows an alert and
                // returns false.
                Application.ShowAlertDialog("SplitDrawingsEntryPointFetch 异常" + ex.Message);
                return false;
            }
            return true;
        }

        //直接打开主图包获取信息 后台
        public static bool SplitDrawingsEntryPointForBackstage(List<string> strFilePaths, string strPackagePath,
             string strGuid, ref List<DTO.SplitDrawingInfo> results)
        {
            // Variant that opens no documents. Every file is read into side databases, output
            // names are just code.dwg, and the path-based SpiltModel and SpiltLayout overloads do
            // the splitting, with no progress bar.
            var handles = new List<Handle>();

            foreach (var paths in strFilePaths)
            {
                using (var database = new Database(false, true))
                {

                    database.ReadDwgFile(paths, System.IO.FileShare.ReadWrite, true, string.Empty);
                    database.CloseInput(true);
                    using (var tran = database.TransactionManager.StartTransaction())
                    {
                        var btr =
                            database.CurrentSpaceId.GetObject(ZwSoft.ZwCAD.DatabaseServices.OpenMode.ForRead) as
                                BlockTableRecord;
                        foreach (ObjectId idmap in btr)
                        {
                            if (CADBase.IsTemplateEntity(idmap, database) == false)
                                continue;

                            var br = idmap.GetObject(ZwSoft.ZwCAD.DatabaseServices.OpenMode.ForRead) as BlockReference;

                            if (br == null)
                            {
                                continue;
                            }

                            var strBrName = br.Name;
                            var indexStart = strBrName.IndexOf('_');
                            var indexEnd = strBrName.IndexOf('_', indexStart + 1);
                            var strUnit = strBrName.Substring(indexStart + 1, indexEnd - indexStart - 1);
                            var spInfo = new DTO.SplitDrawingInfo();
                            spInfo._DrawingUnit = strUnit;
                            spInfo._MainDrawingName = System.IO.Path.GetFileName(paths);
                            spInfo._MainDrawingPath = paths;

                            foreach (ObjectId attId in br.AttributeCollection)
                            {
                                var attRef =
                                    attId.GetObject(ZwSoft.ZwCAD.DatabaseServices.OpenMode.ForRead) as
                                        AttributeReference;
                                //图号
                                if (attRef.Tag.CompareTo(
                                        GlobalData.FrameDefaultAttMge.GetStandardLabel("DrawingCode")) == 0)
                                {
                                    spInfo._DrawingCode = attRef.TextString;
                                }

                                // The name needs an exact tag match here, and a later match
                                // overwrites an earlier one; the Fetch variant joins the pieces
                                // instead.
                                if (attRef.Tag.CompareTo(
                                        GlobalData.FrameDefaultAttMge.GetStandardLabel("DrawingName")) == 0)
                                {
                                    spInfo._DrawingName = attRef.TextString;
                                }

                                if (attRef.Tag.CompareTo(
                                        GlobalData.FrameDefaultAttMge.GetStandardLabel("WhichPage")) == 0)
                                {
                                    spInfo._Index = attRef.TextString;
                                }
                            }

                            if (string.IsNullOrEmpty(spInfo._Index) == false)
                            {
                                spInfo._DrawingCode = spInfo._DrawingCode + "-" + spInfo._Index;
                            }
                            // The output name is the code, with any page suffix, plus ".dwg". A
                            // frame with no code and no page gives just ".dwg".
                            spInfo._SplitDrawingFileName = spInfo._DrawingCode + ".dwg";
                            results.Add(spInfo);

                            handles.Add(br.Handle);
                        }
                    }
                }
            }
            //弹出SplitDrawing
            var resultForm = new MelleRia.Cad.ResourceDialog.SplitDrawing();
            resultForm.SpResults = results;
            var handlesLong = new List<long>();
            foreach (var handle in handles)
            {
                handlesLong.Add(handle.Value);
            }
            resultForm.SpResultsHandles = handlesLong; //对应blockreference
            if (resultForm.ShowDialog() != DialogResult.OK)
            {
                return false;
            }
            results = resultForm.SpResults;
            var list = new List<Handle>();
            foreach (var handlel in resultForm.SpResultsHandles)
            {
                list.Add(new Handle(handlel));
            }
            handles = list;

            var listPath = new List<string>();

            var strPath = string.Empty;
            for (var iresult = 0; iresult < results.Count; iresult++)
            {
                if (results[iresult]._MainDrawingPath != strPath)
                {

                }
                else
                {
                    continue;
                }

                listPath.Add(results[iresult]._MainDrawingPath);
                strPath = results[iresult]._MainDrawingPath;
            }


            // No document is opened in this loop; each result is handled straight from the file on
            // disk.
            for (var i = 0; i < listPath.Count; i++)
            {
                for (var j = 0; j < results.Count; j++)
                {

                    if (results[j]._MainDrawingPath != listPath[i])
                    {
                        continue;
                    }

                    var save = strPackagePath + "\\" + results[j]._SplitDrawingFileName;


                    var bTile = true;

                    var allMinPoint = new ZwSoft.ZwCAD.Geometry.Point3d();
                    var allMaxPoint = new ZwSoft.ZwCAD.Geometry.Point3d();


                    // Each result reopens its source file in a fresh side database to read the
                    // tile mode and the frame's extents. The stored handle is therefore resolved
                    // against the file as saved on disk.
                    using (var database = new Database(false, true))
                    {
                        database.ReadDwgFile(listPath[i], System.IO.FileShare.ReadWrite, true, string.Empty);
                        database.CloseInput(true);

                        // bTile is set false when TILEMODE is on. That case tries SpiltModel first
                        // and falls back to SpiltLayout, while paper-space files go straight to
                        // SpiltLayout.
                        if (database.TileMode == true)
                        {
                            bTile = false;
                        }

                        using (var tran = database.TransactionManager.StartTransaction())
                        {
                            var blk =
                                database.GetObjectId(false, handles[j], 0).GetObject(
                                    ZwSoft.ZwCAD.DatabaseServices.OpenMode.ForRead) as BlockReference;
                            var move = new ZwSoft.ZwCAD.Geometry.Vector3d(0.5 * blk.ScaleFactors.X, 0.5 * blk.ScaleFactors.Y, 0);
                            allMinPoint = blk.GeometricExtents.MinPoint - move;
                            allMaxPoint = blk.GeometricExtents.MaxPoint + move;
                            tran.Commit();
                        }
                    }

                    var bSpiltOk = false;

                    if (bTile == false)
                    {
                        bSpiltOk = FunctionLogic.SpiltModel(listPath[i], save, allMinPoint, allMaxPoint);

                        //失败后再用图纸空间去拆
                        if (bSpiltOk == false)
                        {
                            bSpiltOk = FunctionLogic.SpiltLayout(listPath[i], save, allMinPoint, allMaxPoint);

                        }
                    }

                    else
                    {
                        bSpiltOk = FunctionLogic.SpiltLayout(listPath[i], save, allMinPoint, allMaxPoint);
                    }
                    // Cancel on the failure prompt returns false. Exceptions are not caught in
                    // this method and reach the caller.
                    if (bSpiltOk == false)
                    {
                        if (System.Windows.Forms.MessageBox.Show(
                                save + " 拆分失败！是否继续？",
                                "提示", System.Windows.Forms.MessageBoxButtons.OKCancel,
                                System.Windows.Forms.MessageBoxIcon.Information) ==
                            System.Windows.Forms.DialogResult
                                .OK)
                        {
                            continue;

                        }
                        else
                            return false;
                    }
                }
            }


            return true;

        }
        #endregion

        #region PDF合并
        [CommandMethod("CoGwPdfMerge")]
        public static void PdfMerge()
        {
            string[] strabc = null;
            var ofd = new OpenFileDialog();
            ofd.Title = "请选择要合并的PDF文件";
            ofd.Filter = "图纸|*.pdf;";
            ofd.Multiselect = true;//属性，检索是否选择了多个文件
            // Only a dialog closed with OK continues; its selected file names become the merge
            // input.
            if (ofd.ShowDialog() == DialogResult.OK)
            {
                strabc = ofd.FileNames;
            }
            else
            {
                return;
            }
            if (strabc.Length == 0)
            {
                return;
            }
            else
            {
                var ListStr = new List<string>();
                ListStr.AddRange(strabc);
                if (ListStr.Count == 0)
                {
                    return;
                }
                // Files are sorted by name without extension using string comparison, so "10"
                // comes before "2". The merged file goes into the folder of the first file after
                // sorting.
                ListStr.Sort((a, b) => Path.GetFileNameWithoutExtension(a).CompareTo(Path.GetFileNameWithoutExtension(b)));
                var fullName = ListStr[0];
                var dir = Path.GetDirectoryName(fullName);
                //另存为
                var sf = new ResourceDialog.UserImport();
                sf.Text = "请输入合并后的PDF文件名称";
                // The output name is asked for in a modal dialog parented to the main CAD window.
                var result = Application.ShowModalDialog(Application.MainWindow.Handle, sf, false);
                if (result != DialogResult.OK)
                {
                    return;
                }
                try
                {
                    var stringInput = sf.textBox1.Text;
                    // The typed name is passed through InvalidFileNameToSBC; an empty result
                    // cancels the merge without a message.
                    stringInput = MelleRia.Cad.Common.StringOperate.InvalidFileNameToSBC(stringInput);
                    if (string.IsNullOrEmpty(stringInput))
                    {
                        return;
                    }
                    var inputStrFic = stringInput.ToUpper();
                    // ".pdf" is appended unless the upper-cased name already contains ".PDF"
                    // anywhere, so "merged" becomes "merged.pdf" while "A.PDF" is kept as is.
                    if (!inputStrFic.Contains(".PDF")) //如果文件名不包含pdf字符串  就补全
                    {
                        stringInput = stringInput + ".pdf";
                    }
                    var outPath = dir + "\\" + stringInput;

                    MelleRia.Cad.Common.PdfOperate merge = new MelleRia.Cad.Common.PdfOperate();
                    // Merges the files in the sorted order into outPath.
                    merge.MergePDFFilesToMultiple(ListStr, outPath);
                    System.Windows.Forms.MessageBox.Show("PDF合并完成！", "提示", System.Windows.Forms.MessageBoxButtons.OK,
                           System.Windows.Forms.MessageBoxIcon.Information);
                }
                catch (System.Exception ex)
                {
                    System.Windows.Forms.MessageBox.Show("合并PDF异常：" + ex.Message, "提示", System.Windows.Forms.MessageBoxButtons.OK,
                          System.Windows.Forms.MessageBoxIcon.Warning);
                }
            }
        }
        #endregion

        #region 快捷流程
        [CommandMethod("CoGwQuickSubmitProcess")]
        public static void QuickSubmitProcess()
        {
            try
            {
                var doc = Application.DocumentManager.MdiActiveDocument;
                if (doc == null)
                {
                    MessageBox.Show("当前未打开任何文档！", "提示", MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                    return;
                }
                // Preconditions, each with its own warning: an open design-area drawing, the
                // current user as its designer, at least one homologous result, and the root
                // result (null or empty ParentID) in the Finished state.
                var dwgDTO = CacheTool.DrawingGetByFilePath(doc.Name);
                if (dwgDTO == null)
                {
                    MessageBox.Show("请打开设计区图纸发起快捷流程！", "提示", MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                    return;
                }

                if (dwgDTO.DesignerID != GlobalData.CurUserDTO.ID)
                {
                    MessageBox.Show("当前登录人员不是当前打开的图纸设计人！不允许发起快捷流程！", "提示", MessageBoxButtons.OK,
                      MessageBoxIcon.Warning);
                    return;
                }
                var homoData = DataInteraction.ServerProjectData.GetHomologousResultDwgDTO(dwgDTO.ID);
                if (homoData == null || homoData.Count == 0)
                {
                    MessageBox.Show("当前图纸未提交过成品，不允许发起快捷流程！", "提示", MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                    return;
                }
                // Find returns null when no entry has an empty ParentID; the next line then
                // throws, and the catch reports the failure.
                var resultDTO = homoData.Find(r => r.ParentID == null || r.ParentID == string.Empty);
                if (resultDTO.State != PackageStateTypes.Finished)
                {
                    MessageBox.Show("当前图纸对应成品区的成果校审未通过，不允许发起快捷流程！", "提示", MessageBoxButtons.OK,
                   MessageBoxIcon.Warning);
                    return;
                }

                //dwgDTO
                var qspm = new QuickSubmitProcessManager(doc, dwgDTO, homoData);
                qspm.ShowDialog();
            }
            catch (Exception ex)
            {
                MessageBox.Show("发起快捷流程失败！原因：" + ex.Message, "提示", MessageBoxButtons.OK,
                  MessageBoxIcon.Information);
            }
        }
        #endregion
    }
}
