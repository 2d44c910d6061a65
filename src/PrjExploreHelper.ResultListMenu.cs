/*
 * Static menu handlers for the result-drawing list of the project explorer. Each handler reads the
 * checked items of m_prjExplorer.DesignWorkFileList, takes the ResultDrawingDTO stored in each
 * item's Tag, and usually takes the ProjectFolderDTO from the selected node of PrjDesignTree. It
 * then passes the work to FunctionLogic, ServerProjectData, CADBase or local file operations. Most
 * handlers first check how many items are checked, then show a message and return when the count
 * does not fit. Handlers that change server records or local files end with UpdateListView on the
 * selected node. Plot submission shares static state with FunctionLogic and SubmitDrawingInfo,
 * which is cleared before the batch and read after it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using MelleRia.Cad.ResourceDialog;
using MelleRia.Cad.Common;
using MelleRia.Cad.Common.Common;
using MelleRia.Cad.PlugIn;
using MelleRia.Common.Base.CompareFile;
using MelleRia.Common.Base.DTO;
using MelleRia.Cad.DataInteraction;

using BaseDataCache;



namespace MelleRia.Cad.PlugIn
{
    public partial class PrjExploreHelper
    {

        /// <summary>
        /// Downloads every checked result drawing into a user-chosen folder through
        /// FunctionLogic.ResultDTOsBindDownload, passing false as the last argument, whereas the
        /// plot submission below passes true.
        /// </summary>
        public static void DesignListMenu_onBindingDownloadWithResult(object sender, EventArgs e)
        {
            try
            {
                // The target folder is asked for only after something is checked. Cancelling the
                // folder dialog ends the action, and any exception is reported in a message box.
                if (m_prjExplorer.DesignWorkFileList.CheckedItems.Count == 0)
                {
                    System.Windows.Forms.MessageBox.Show("选择图纸为空！请确认！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }

		        string strFolder = null;

                FolderDialog dialog = new FolderDialog();
                if (dialog.DisplayDialog() == System.Windows.Forms.DialogResult.OK)
                    strFolder = dialog.Path.ToString();
                else
                    return;

                List<ResultDrawingDTO> resultDTOs = new List<ResultDrawingDTO>();
                foreach (ListViewItem lsv in m_prjExplorer.DesignWorkFileList.CheckedItems)
                {
                    // Items go into the list in checked order, so the download receives them in
                    // the same order as the list view.
                    resultDTOs.Add( lsv.Tag as ResultDrawingDTO);
                }

                FunctionLogic.ResultDTOsBindDownload(resultDTOs, strFolder,false);
            }
            catch (Exception ex) 
            {            
                System.Windows.Forms.MessageBox.Show("绑定下载失败，原因:" + ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }          
        } 
        
        /// <summary>
        /// 查看版本
        /// </summary>
        public static void DesignListMenu_onViewVersion(object sender, EventArgs e)
        {           
           // Exactly one checked item is required: both zero and several items are rejected with
           // the same message, because the history belongs to a single drawing.
           if( m_prjExplorer.DesignWorkFileList.CheckedItems.Count != 1)
           {
               System.Windows.Forms.MessageBox.Show("请选择一条记录！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
               return;
           }

           ListViewItem lvw = m_prjExplorer.DesignWorkFileList.CheckedItems[0];
           // The folder context comes from the tree's selected node, not from the item, and both
           // are handed to ShowDrawingHistory.
           TreeNode node = m_prjExplorer.PrjDesignTree.SelectedNode;

           FunctionLogic.ShowDrawingHistory(node, lvw);
        }

        /// <summary>
        /// 提交打印 
        /// </summary>
        public static void DesignListMenu_onSubmitPlot(object sender, EventArgs e)
        {
            // The shared logger message is reset and filled before any validation, so even an
            // early return leaves it describing this action with an empty message.
            LoggerManager.CurLoggerMessage.Message = string.Empty;
            LoggerManager.CurLoggerMessage.FuntionName = "提交打印（原图）";
            LoggerManager.CurLoggerMessage.UserName = GlobalData.CurUserDTO.UserName;
            LoggerManager.CurLoggerMessage.PrjID = m_prjExplorer.CurPrjID;

            if (m_prjExplorer.DesignWorkFileList.CheckedItems.Count == 0)
            {
                System.Windows.Forms.MessageBox.Show("请至少选择一张图纸！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            TreeNode node = m_prjExplorer.PrjDesignTree.SelectedNode;
            string nodeId = (node.Tag as ProjectFolderDTO).ID;
		    //动态获取成果区对应的文件夹名称
            string submitPlotPath = FunctionTools.GetResultLocalPath(((ProjectFolderDTO)node.Tag).StrDirPath);

            List<ResultDrawingDTO> resultDTOs = new List<ResultDrawingDTO>();
            // This list receives exactly the same items as resultDTOs. It is the list whose local
            // copies are closed, deleted and pulled again.
            List<ResultDrawingDTO> useCurrentDTOs = new List<ResultDrawingDTO>();
            string strTitle = string.Empty;
            string strContent = string.Empty;
			
		    // This string collects the names of drawings flagged IsCosign whose CosignInfo is
		    // empty, each followed by a full-width comma. For example, drawings A and B give
		    // "A，B，", which is trimmed to "A，B" for the message.
		    string cosignDrawingSing = string.Empty;
            //一、初步校验 
            foreach (ListViewItem lsv in m_prjExplorer.DesignWorkFileList.CheckedItems)
            {
                ResultDrawingDTO resultDTO = (ResultDrawingDTO)lsv.Tag;
                // The cosign check does not stop the loop, so every checked item is scanned and
                // the message can list all offending drawings at once.
                if (resultDTO.IsCosign && string.IsNullOrEmpty(resultDTO.CosignInfo))
                {
		            cosignDrawingSing =cosignDrawingSing+ resultDTO.Name + "，";
                }

                //1.选择的ID不能重复
                if (resultDTOs.Exists(delegate(ResultDrawingDTO c) { return c.ID == resultDTO.ID; }))
                {
                    System.Windows.Forms.MessageBox.Show("成果区异常：当前选择的成果ID有重复！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                resultDTOs.Add(resultDTO);
                useCurrentDTOs.Add(resultDTO);
            }
		
		
            // A single drawing without cosign info blocks the entire batch. This is tested only
            // after the loop, so the names are collected first.
            if (!string.IsNullOrEmpty(cosignDrawingSing))
            {
                string warningStr =string.Format("图纸：{0}会签信息为空，不允许打印！",cosignDrawingSing.TrimEnd(new char[] { '，'}) );
                System.Windows.Forms.MessageBox.Show(warningStr, "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            //关闭已打开的图纸:先关闭，再删除
            CADBase.OpenDefDwg();
            // Each drawing whose local result file is open in ZwCAD is closed with changes
            // discarded, so the delete loop that follows does not meet a file still held by the
            // editor.
            foreach (ResultDrawingDTO submitDTO in useCurrentDTOs) 
            {
                string resultPath = FunctionTools.GetResultLocalPath (submitDTO.FilePath);
                ZwSoft.ZwCAD.ApplicationServices.Document document = CADBase.IsDwgOpen(resultPath);
                if (null != document) 
                {
                    document.CloseAndDiscard();
                }

            }
            //删除成果区图档，重新从服务器上获取
            foreach (ResultDrawingDTO submitDTO in useCurrentDTOs)
            { 
                string resultPath = FunctionTools.GetResultLocalPath(submitDTO.FilePath);
                // A missing local file is not an error for File.Delete. The file is fetched again
                // from the server by the bind download below.
                File.Delete(resultPath);
            }                

            //删除图档且重新拉取新的图档
            FunctionLogic.ResultDTOsBindDownload(useCurrentDTOs, submitPlotPath, true);

            //判断图框目录是否存在
            if (!Directory.Exists(GlobalData.g_strSignImageRootPath))
                Directory.CreateDirectory(GlobalData.g_strSignImageRootPath);
            
            // This static state is cleared before SumitSpiltPlotEntryPoint refills it. Otherwise
            // entries and paths left from a previous submission would be processed again.
            SubmitDrawingInfo.m_SpiltPoltFileInfos.Clear();
            FunctionLogic.needCloseFilePaths= string.Empty;

		    //遍历获取并打包图纸列表
            FunctionLogic.SumitSpiltPlotEntryPoint(nodeId, resultDTOs, submitPlotPath);
           
            // The submit processor is started only when the entry point queued at least one file.
            if (SubmitDrawingInfo.m_SpiltPoltFileInfos.Count != 0)
            {
                // 开启提交任务线程
                SubmitDrawingInfo.StartSubmitSpiltPDFProcessor();
            }

             // The prompt appears only when the entry point recorded paths of drawings it opened.
             // Short-circuit evaluation skips the dialog otherwise.
             if (!string.IsNullOrEmpty(FunctionLogic.needCloseFilePaths)  && (MessageBox.Show("是否关闭打印过程中自动打开的图档？", "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.OK))
            {
                // The trailing comma is trimmed before splitting. For example, "a.dwg,b.dwg,"
                // yields two paths instead of a third, empty one.
                FunctionLogic.needCloseFilePaths = FunctionLogic.needCloseFilePaths.TrimEnd(new char[] { ','});
                string[] closeDwgFilePaths = FunctionLogic.needCloseFilePaths.Split(new char[] { ','});
                foreach (string filePath in closeDwgFilePaths)
                {
                    // Each path has its own try block, so a failure closing one document is
                    // reported and the remaining paths are still processed.
                    try
                    {
                        ZwSoft.ZwCAD.ApplicationServices.Document document = CADBase.IsDwgOpen(filePath);
                        if (document != null)
                        {
                            // The document is activated first and then closed without saving.
                            CADBase.ActiveDocment(document);
                            document.CloseAndDiscard();
                        }
                    }
                    catch (System.Exception ex)
                    {
                        System.Windows.Forms.MessageBox.Show("图档关闭错误：" + ex.Message);
                        continue;   
                    }
                }
            }
        }

        /// <summary>
        /// 成果区——批量插入图纸目录 空白数值部分
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void DesignListMenu_onBulidDWGCatalog(object sender, EventArgs e)
        {
            try
            {
                // The catalog is inserted into the active document, so that document is required
                // before any list or dialog is built; the handler keeps this same document for the
                // insert even if the focus later changes.
                ZwSoft.ZwCAD.ApplicationServices.Document doc = ZwSoft.ZwCAD.ApplicationServices.Application.DocumentManager .MdiActiveDocument;
                if (doc == null)
                {
                    System.Windows.Forms.MessageBox.Show("当前没有激活文档!请打开一个文档!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                List<ResultDrawingDTO> resultDTOs = new List<ResultDrawingDTO>();
                foreach (ListViewItem lsv in m_prjExplorer.DesignWorkFileList.CheckedItems)
                {
                    ResultDrawingDTO resultDTO = (ResultDrawingDTO)lsv.Tag;
                    // The same duplicate-ID rule as plot submission applies here and aborts at the
                    // first repeat.
                    if (resultDTOs.Exists(delegate(ResultDrawingDTO c) { return c.ID == resultDTO.ID; }))
                    {
                        System.Windows.Forms.MessageBox.Show("成果区异常：当前选择的成果ID有重复！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }

                    resultDTOs.Add(resultDTO);
                }

                // With nothing checked, the handler leaves silently, unlike the other handlers,
                // which show a message.
                if (resultDTOs.Count == 0) //直接退出
                {
                    return;
                }

                // One row is built per drawing, each with four attributes whose tags come from
                // GlobalData.FrameDefaultAttMge.GetStandardLabel.
                List<List<FrameAtt>> filedValueList = new List<List<FrameAtt>>();

                // Index numbering starts at 1 and increments after each use, so the first checked
                // drawing gets "1" and the second gets "2", in checked order.
                int index = 1;
                foreach (var dtoItem in resultDTOs)
                {
                    var oList = new List<FrameAtt>();
                    FrameAtt att = new FrameAtt();
                    att.Tag = GlobalData.FrameDefaultAttMge.GetStandardLabel("Index");
                    att.Value = (index++).ToString();
                    oList.Add(att);

                    att = new FrameAtt();
                    att.Tag = GlobalData.FrameDefaultAttMge.GetStandardLabel("DrawingCode");
                    att.Value = dtoItem.Code;
                    oList.Add(att);

                    att = new FrameAtt();
                    att.Tag = GlobalData.FrameDefaultAttMge.GetStandardLabel("DrawingName");
                    att.Value = dtoItem.Name;
                    oList.Add(att);

                    att = new FrameAtt();
                    att.Tag = GlobalData.FrameDefaultAttMge.GetStandardLabel("Version");
                    att.Value = dtoItem.Version;
                    oList.Add(att);
                    filedValueList.Add(oList);
                }

                // The rows are shown in FrameList. The insert uses the dialog's catalogInfos and
                // catalogType, not filedValueList directly.
                FrameList frm = new FrameList(filedValueList);

                if (frm.ShowDialog() != DialogResult.OK)
                {
                    return;
                }

                InsertDrawingList idl = new InsertDrawingList();
               
                // The insert goes into the document captured at the start of the handler.
                idl.BulidDWGCatalog(frm.catalogInfos, frm.catalogType, doc);

              
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("DesignListMenu_onBulidDWGCatalog异常：" + ex.Message);
            }
        }


        /// <summary>
        /// 修改属性
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void ResultListMenu_onModifyAttribute(object sender, EventArgs e)
        {
            try
            {
                if (m_prjExplorer.DesignWorkFileList.CheckedItems.Count == 0)
                {
                    System.Windows.Forms.MessageBox.Show("请选择至少一张图纸！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }

                // Only the area name is passed here; the checked items are not handed over by this
                // handler.
                FunctionLogic.ModifyAttribute("成品原图区");
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("修改属性异常：" + ex.Message, "协同设计", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Deletes the checked result drawings after confirmation through
        /// FunctionLogic.DeleteResultDrawings, then refreshes the list for the selected node.
        /// </summary>
        public static void DesignListMenu_onSubmitSplitDeleteDrawing(object sender, EventArgs e)
        {
            if (m_prjExplorer.DesignWorkFileList.CheckedItems.Count == 0)
            {
                System.Windows.Forms.MessageBox.Show("请至少选择一张图纸！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            try
            {
                // The count check runs outside the try block, while the confirmation and deletion
                // run inside it, so only the latter are reported through the catch.
                if (MessageBox.Show("是否要进行删除操作？", "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.Question)
                         != System.Windows.Forms.DialogResult.OK)
                    return;

                TreeNode currentNode = m_prjExplorer.PrjDesignTree.SelectedNode;

                List<ResultDrawingDTO> resultDTOs = new List<ResultDrawingDTO>();
                foreach (ListViewItem lsv in m_prjExplorer.DesignWorkFileList.CheckedItems)
                {
                    ResultDrawingDTO resultDTO = (ResultDrawingDTO)lsv.Tag;
                    resultDTOs.Add(resultDTO);
                }

                FunctionLogic.DeleteResultDrawings(currentNode, resultDTOs);

                m_prjExplorer.UpdateListView(currentNode);

            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Reverts quick processing for each checked drawing with one server call per item, then
        /// refreshes the list.
        /// </summary>
        public static void DesignListMenu_onQuickProcessRevert(object sender, EventArgs e)
        {
            if (m_prjExplorer.DesignWorkFileList.CheckedItems.Count == 0)
            {
                System.Windows.Forms.MessageBox.Show("请至少选择一张图纸！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            try
            {
                if (MessageBox.Show("确认撤销吗？", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != System.Windows.Forms.DialogResult.Yes)
                { return; }

                TreeNode currentNode = m_prjExplorer.PrjDesignTree.SelectedNode;

                List<ResultDrawingDTO> resultDTOs = new List<ResultDrawingDTO>();
                foreach (ListViewItem lsv in m_prjExplorer.DesignWorkFileList.CheckedItems)
                {
                    ResultDrawingDTO resultDTO = (ResultDrawingDTO)lsv.Tag;
                    // The calls run in checked order. An exception partway stops the loop, so
                    // earlier drawings stay reverted and the list is not refreshed.
                    ServerProjectData.RevertQuickProcessProduct(resultDTO.ID);
                }

                m_prjExplorer.UpdateListView(currentNode);
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        //查看修订版
        public static void DesignListMenu_onViewVersionResult(object sender, EventArgs e)
        {
            // Exactly one item is required. The history shown comes from ShowResultDrawingHistory
            // rather than ShowDrawingHistory.
            if (m_prjExplorer.DesignWorkFileList.CheckedItems.Count != 1)
            {
                System.Windows.Forms.MessageBox.Show("请选择一条记录！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            ListViewItem lvw = m_prjExplorer.DesignWorkFileList.CheckedItems[0];
            TreeNode node = m_prjExplorer.PrjDesignTree.SelectedNode;

            FunctionLogic.ShowResultDrawingHistory(node, lvw);
        }

        //定位图纸
        public static void DesignListMenu_onResultPosDrawing(object sender, EventArgs e)
        {
            if (m_prjExplorer.DesignWorkFileList.CheckedItems.Count != 1)
            {
                System.Windows.Forms.MessageBox.Show("请选择一条记录！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            ListViewItem lvw = m_prjExplorer.DesignWorkFileList.CheckedItems[0];
            // The DTO from the single checked item is the only input the locating call receives.
            ResultDrawingDTO resultDTO = lvw.Tag as ResultDrawingDTO;

            FunctionLogic.ResultPosDrawing(resultDTO);
        }

        /// <summary>
        /// Imports one non-DWG local file as a new result drawing: it creates a server record,
        /// uploads the file, copies it into the local result area and refreshes the list.
        /// </summary>
        public static void DesignListMenu_onImportLocalFiles(object sender, EventArgs e)
        {
	        StateProgressBar bar = null;
            try
            {
                
                TreeNode currentNode = m_prjExplorer.PrjDesignTree.SelectedNode;
                ProjectFolderDTO folderDTO = currentNode.Tag as ProjectFolderDTO;
                if (folderDTO == null)
	                return;

                OpenFileDialog openFileDialog = new OpenFileDialog();
                openFileDialog.Multiselect = false;
                if (openFileDialog.ShowDialog() != DialogResult.OK)
                    return;  
                     
                //验证选择的文件是否是CAD图纸
                string extension = Path.GetExtension(openFileDialog.FileName).ToUpper();
                // The extension is upper-cased first, so ".dwg" and ".Dwg" are rejected too.
                if (extension == ".DWG")
                {
                    System.Windows.Forms.MessageBox.Show("请导入非DWG文件", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }

                //验证添加文件是否存在
		        string filename = Path.GetFileName(openFileDialog.FileName);
		        // The candidate code is the folder code, a hyphen and the file name with its
		        // extension. For example, folder code "A01" and "spec.pdf" give "A01-spec.pdf",
		        // which is compared against each existing child's Code.
		        string resultName = folderDTO.Code +"-"+ filename;		
                List<ResultDrawingDTO> childList = ServerProjectData.GetResultDrawingInfoList(folderDTO.ID);
                if (childList != null && childList.Count != 0)
                {
                    foreach (ResultDrawingDTO childDTO in childList)
                    {
                        if (childDTO.Code.Equals(resultName))
                        {
                            System.Windows.Forms.MessageBox.Show("节点下已存在同名文件，请勿重复导入", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            return;
                        }
                    }
                }

                //上传单位名称处理
                string strPrjNodeID = string.Empty;
                // Walks from the selected node toward the root and stops at the first Entrust or
                // Engineer node, whose ID becomes strPrjNodeID. DesignUnit nodes passed on the way
                // are remembered, and each one overwrites the last, so the one kept is the nearest
                // to that stopping node. If the walk ends without such a node, strPrjNodeID stays
                // empty.
                TreeNode strEntrustUnitNode = currentNode;
                TreeNode strDesignUnitNode = null;
                while (strEntrustUnitNode != null)
                {
                    ProjectFolderDTO folderDto = strEntrustUnitNode.Tag as ProjectFolderDTO;
                    if (folderDto.NodeType == NodeTypes.Entrust)
                    {
                        strPrjNodeID = folderDto.ID;
                        break;
                    }
                    else if (folderDto.NodeType == NodeTypes.Engineer)
                    {
                        strPrjNodeID = folderDto.ID;
                        break;
                    }
                    else if (folderDto.NodeType == NodeTypes.DesignUnit)
                    {
                        strDesignUnitNode = strEntrustUnitNode;
                    }
                    strEntrustUnitNode = strEntrustUnitNode.Parent;
                }

                //单体信息
                string strMonomerName = string.Empty;
                List<string> monomerNameList = null;
                // Monomer names are fetched only when GlobalData.OwnMonomer equals "是". Otherwise
                // a null list goes to the dialog. The thrown exception ends up in the catch below.
                if (GlobalData.OwnMonomer == "是")
                {
                    monomerNameList = ServerProjectData.GetMonomerNameList(strPrjNodeID);
                    if (monomerNameList == null || monomerNameList.Count == 0)
                    {
                        throw new Exception("单体名称获取失败！");
                    }
                }

                UploadResultFileForm dlg = new UploadResultFileForm(openFileDialog.FileName, monomerNameList, folderDTO.Code);
                if (dlg.ShowDialog() != DialogResult.OK)
                    return;

	            //再次验证名称
                childList = ServerProjectData.GetResultDrawingInfoList(folderDTO.ID);
                foreach (ResultDrawingDTO childDTO in childList)
                {
                    if (childDTO.Code.Equals(dlg.ResultCode))
                    {
                        System.Windows.Forms.MessageBox.Show("节点下已存在同名文件，请勿重复导入", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return;
                    }
                }
				

                // The progress steps of 10, 50, 80 and 100 mark record creation, upload, local
                // copy and list refresh.
                bar = new StateProgressBar(BarState.downloadFile);
                bar.Show();
                bar.ShowProcess(10, Path.GetFileName(openFileDialog.FileName), null);

                ResultDrawingDTO resultInfo = new ResultDrawingDTO();
                resultInfo.MonomerInfo = dlg.MonomerName;
                // Name and code pass through StringOperate.InvalidFileNameToSBC before being
                // stored, since the code later forms part of the local file path.
                resultInfo.Name = StringOperate.InvalidFileNameToSBC(dlg.ResultName);
                resultInfo.Code = StringOperate.InvalidFileNameToSBC(dlg.ResultCode);
                // MajorCode comes from the DesignUnit node remembered during the upward walk.
                resultInfo.MajorCode = (strDesignUnitNode.Tag as ProjectFolderDTO).Code;    //默认为设总专业
                resultInfo.PrjID = folderDTO.PrjID;
                resultInfo.PrjNodeID = folderDTO.ID;
                resultInfo.Designer = GlobalData.CurUserDTO.UserName;
                resultInfo.DesignerID = GlobalData.CurUserDTO.ID;
                resultInfo.ParentID = string.Empty;
                // The server record is created first, and its returned ID is then used for the
                // upload. That upload call replaces resultInfoDTO with the server's updated
                // record.
                ResultDrawingDTO resultInfoDTO =  ServerProjectData.NewResultDrawingInfo(folderDTO.ID, resultInfo);
                if (resultInfoDTO == null)
                {
                    throw new Exception("NewResultDrawingInfo 失败！");
                }

                bar.ShowProcess(50, Path.GetFileName(openFileDialog.FileName), null);
                resultInfoDTO = ServerProjectData.UploadResultMainDrawingInfo(resultInfoDTO.ID, openFileDialog.FileName);
                if (resultInfoDTO == null)
                {
                    throw new Exception("UploadResultMainDrawingInfo 失败！");
                }
                // The path is built from the folder's StrDirPath plus the server's Code and
                // Suffix. For example, "P\R", "C1" and "pdf" give "P\R\C1.pdf".
                resultInfoDTO.FilePath = folderDTO.StrDirPath + "\\" + resultInfoDTO.Code + "." + resultInfoDTO.Suffix;
                string localPath = FunctionTools.GetResultLocalPath(resultInfoDTO.FilePath);
                // The chosen file is copied over any existing local copy, so the local result area
                // matches the upload without a download.
                File.Copy(openFileDialog.FileName, localPath, true);
                bar.ShowProcess(80, Path.GetFileName(openFileDialog.FileName), null);

                m_prjExplorer.UpdateListView(currentNode);
                bar.ShowProcess(100, "完成", null);
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("导入本地文件失败，原因:" + ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
	        finally
	        {
		        // bar is still null on every return taken before the progress bar is created, so
		        // the check skips disposal there. It runs on success, on error and on late
		        // returns.
		        if(bar!=null && !bar.IsDisposed)
			        bar.Dispose();
	        }
        }

        /// <summary>
        /// Uploads a replacement file for the first checked drawing as a new server record built
        /// from the old one, then copies it locally.
        /// </summary>
        public static void DesignListMenu_onUpgradedVersion(object sender, EventArgs e)
        {
	        StateProgressBar bar = null;
            try
            {  
                //选择要导入的节点
                TreeNode currentNode = m_prjExplorer.PrjDesignTree.SelectedNode;
                ProjectFolderDTO folderDTO = currentNode.Tag as ProjectFolderDTO;
                if (folderDTO == null)
	               return;

                ListView listView = sender as ListView;
                // Only the first checked item is used. With nothing checked, the indexing throws
                // and the catch reports it as an update failure.
                ResultDrawingDTO oldDTO = m_prjExplorer.DesignWorkFileList.CheckedItems[0].Tag as ResultDrawingDTO;
                if (oldDTO == null)
                    return;
                 
                OpenFileDialog openFileDialog = new OpenFileDialog();
                openFileDialog.Multiselect = false;
                // The filter allows only the old drawing's suffix in lower case. For example,
                // Suffix "PDF" gives "文件|*.pdf".
                string filter=string.Format("文件|*.{0}", oldDTO.Suffix.ToLower());
                openFileDialog.Filter = filter;     //过滤文件类型
                if (openFileDialog.ShowDialog() != DialogResult.OK)
                    return;  

		        //验证文件名是否相同
		        string filename =Path.GetFileNameWithoutExtension(openFileDialog.FileName);
                // The names are compared without the extension and ignoring case. A different name
                // asks for confirmation rather than rejecting the file.
                if (!oldDTO.Name.Equals(filename, StringComparison.OrdinalIgnoreCase))
		        {
			        string strInformation = string.Format("选择更新文件名称‘{0}’与原始文件名称‘{1}’不同，是否继续上传？",filename,oldDTO.Name);
                    DialogResult dialogs = MessageBox.Show(strInformation, "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    if (dialogs != DialogResult.Yes)
                    {
                        return;
			        }
		        }

                bar = new StateProgressBar(BarState.downloadFile);
                bar.Show();
                bar.ShowProcess(10, Path.GetFileName(openFileDialog.FileName), null);

                // The new record is created from oldDTO itself, so its fields are carried over to
                // the new version.
                ResultDrawingDTO newResultDTO = ServerProjectData.NewResultDrawingInfo(folderDTO.ID, oldDTO);
                if (newResultDTO == null)
                {
                    throw new Exception("NewResultDrawingInfo 失败！");
                }

                bar.ShowProcess(50, Path.GetFileName(openFileDialog.FileName), null);
                newResultDTO = ServerProjectData.UploadResultMainDrawingInfo(newResultDTO.ID, openFileDialog.FileName);
                if (newResultDTO == null)
                {
                    throw new Exception("UploadResultMainDrawingInfo 失败！");
                }
                // The local path is derived the same way as on import, from the folder directory,
                // Code and Suffix.
                newResultDTO.FilePath = folderDTO.StrDirPath + "\\" + newResultDTO.Code + "." + newResultDTO.Suffix;
                string localPath = FunctionTools.GetResultLocalPath(newResultDTO.FilePath);
                File.Copy(openFileDialog.FileName, localPath, true);
                bar.ShowProcess(80, Path.GetFileName(openFileDialog.FileName), null);

                m_prjExplorer.UpdateListView(currentNode);
                bar.ShowProcess(100, "完成", null);
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("更新文件失败，原因:" + ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
	        finally
	        {
		        if (bar != null && !bar.IsDisposed)
                    bar.Dispose();
	        }
        }

        /// <summary>
        /// 按单个需要进行过提交打印图纸分别上传PDF文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void ResultMenu_onUploadPlotFile(object sender, EventArgs e)
        {
            // Exactly one checked drawing is required, because its ID receives the uploaded plot
            // file.
            if (m_prjExplorer.DesignWorkFileList.CheckedItems.Count != 1)
            {
                System.Windows.Forms.MessageBox.Show("请选择一张图纸！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            TreeNode node = m_prjExplorer.PrjDesignTree.SelectedNode;
            //动态获取成果区对应的文件夹名称
            string submitFolderPath = FunctionTools.GetResultLocalPath(((ProjectFolderDTO)node.Tag).StrDirPath);
            System.Windows.Forms.ListView.CheckedListViewItemCollection CheckItems = m_prjExplorer.DesignWorkFileList.CheckedItems;
            ResultDrawingDTO resulrDrawingDTO = CheckItems[0].Tag as ResultDrawingDTO;
            if (string.IsNullOrEmpty(resulrDrawingDTO.ID))
            {
                System.Windows.Forms.MessageBox.Show("当前选择的成果ID为空！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }          
            
	        //打开文件选择对话框
            string resultPath = FunctionTools.GetResultLocalPath(resulrDrawingDTO.FilePath);
            // The path is cut back to its directory, keeping the trailing backslash. For example,
            // "D:\R\C1.dwg" becomes "D:\R\". Without any backslash, LastIndexOf gives -1, the
            // result is empty, Directory.Exists returns false and the handler returns.
            resultPath = resultPath.Substring(0, resultPath.LastIndexOf("\\") + 1);
            if (!Directory.Exists(resultPath))
                return;

            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.InitialDirectory = resultPath;
            openFileDialog.Filter = " (*.pdf*)|*.pdf*|(*.plt*)|*.plt*|(*.dwf*)|*.dwf*|(*.*)|*.*";
            openFileDialog.RestoreDirectory = true;
            // FilterIndex is one-based, so the PDF entry is preselected.
            openFileDialog.FilterIndex = 1;
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                // resultPath is replaced with the chosen file only when the dialog returns OK.
                resultPath = openFileDialog.FileName.ToString();
            }          

		    //提交PDF文件
            string Extention = Path.GetExtension(openFileDialog.FileName);
            // Only .pdf, .plt and .dwf are uploaded, compared in lower case. Any other extension
            // only triggers the alert.
            if (Extention.ToLower().Equals(".pdf") || Extention.ToLower().Equals(".plt") || Extention.ToLower().Equals(".dwf"))
            {
                // A null return from the upload counts as failure, and any other return counts as
                // success.
                ResultDrawingDTO UploadPdfInfoDTO= ServerProjectData.UploadResultPlotFilePdfInfo(resulrDrawingDTO.ID, resultPath);
                if (null != UploadPdfInfoDTO)
                {
                    ZwSoft.ZwCAD.ApplicationServices.Application.ShowAlertDialog("上传完成");  //提示
                }
                else
                    ZwSoft.ZwCAD.ApplicationServices.Application.ShowAlertDialog("上传失败");  //提示
            }
            else
            {
                ZwSoft.ZwCAD.ApplicationServices.Application.ShowAlertDialog("请选择正确的文件");  //提示
            }
        }

    }
}
