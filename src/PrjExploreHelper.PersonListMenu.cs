/*
 * Handles the context-menu commands of a project explorer's three panes: the split products list,
 * the personal design list and the audit to-do tree. Each handler reads the checked (or selected)
 * rows of a list on the shared static m_prjExplorer, checks how many there are, and turns each
 * row's Tag into a DTO. Most of the work is then handed to FunctionLogic together with the node
 * selected in PrjDesignTree. The catalog and submit commands also run modal dialogs, and the audit
 * commands build a server URL from the ServerInfo section of GlobalData.SvrFile and open it in a
 * web form. On OK, the audit commands reload the user's to-do audits.
 */
using MelleRia.Cad.Common;
using MelleRia.Cad.Common.Common;
using MelleRia.Cad.DataInteraction;
using MelleRia.Cad.ResourceDialog;
using MelleRia.Common.Base.DTO;
using MelleRia.Common.Base.Tools;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.Runtime;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.PlottingServices;

using PubRes = MelleRia.Cad.ResourceDialog;

namespace MelleRia.Cad.PlugIn
{
    public partial class PrjExploreHelper
    {
        #region 成品拆分区

        #region 目录打印

        /// <summary>
        /// Builds a drawing catalog from the checked rows of SpiltWorkFileList. It makes one
        /// attribute row per drawing, lets the user confirm in FrameList, then has
        /// InsertDrawingList draw the catalog into the active document. That is why an open
        /// document is required first.
        /// </summary>
        public static void SpiltListMenu_onBulidDWGCatalog(object sender, EventArgs e)
        {
            try
            {
                //检查当前有没有打开的图
                Document acDoc = ZwSoft.ZwCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
                // Checked before anything is collected, because the same document object is passed
                // to BulidDWGCatalog at the end.
                if (acDoc == null)
                {
                    MessageBox.Show("当前没有激活文档!请打开一个文档!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                #region 查找要生成目录的图纸

                //查找要生成目录的图纸列表
                List<ResultDrawingDTO> resultDTOlist = new List<ResultDrawingDTO>();
                // Each checked row's Tag must hold a ResultDrawingDTO. A direct cast of any other
                // type throws, and the outer catch reports it.
                foreach (ListViewItem item in m_prjExplorer.SpiltWorkFileList.CheckedItems)//利用CheckedItems属性
                {
                    ResultDrawingDTO resultDTO = (ResultDrawingDTO)item.Tag;
                    // A duplicate ID stops the whole command with an error instead of being
                    // skipped, so no partial catalog is built. For example, checked IDs 7, 9, 7
                    // fail on the third row and nothing is generated.
                    if (resultDTOlist.Exists(c => c.ID == resultDTO.ID))
                    {
                        MessageBox.Show("成果区异常：当前选择的成果ID有重复！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                    resultDTOlist.Add(resultDTO);
                }
                // With nothing checked there is nothing to catalog, and the handler returns
                // without a message.
                if (resultDTOlist.Count == 0)
                {
                    return;
                }

                #endregion

                #region 按照图纸列表生成目录列表

                // The outer list has one entry per drawing. Each inner list holds four cells in a
                // fixed order: index, drawing code, drawing name, version.
                List<List<FrameAtt>> catalogInfos = new List<List<FrameAtt>>();
                // Sequence numbers start at 1 and follow the order of the checked items, so the
                // third checked drawing gets "3".
                int index = 1;
                foreach (ResultDrawingDTO resultDTO in resultDTOlist)
                {
                    #region 设置目录的图幅属性

                    List<FrameAtt> catalogInfo = new List<FrameAtt>();
                    //序号
                    FrameAtt catalogInfoIndex = new FrameAtt();
                    // The cell tag comes from GetStandardLabel, so the label follows the
                    // configured standard for the "Index" key rather than the literal key text.
                    catalogInfoIndex.Tag = GlobalData.FrameDefaultAttMge.GetStandardLabel("Index");
                    catalogInfoIndex.Value = index.ToString();
                    index++;
                    catalogInfo.Add(catalogInfoIndex);

                    //图纸代号
                    catalogInfoIndex = new FrameAtt();
                    catalogInfoIndex.Tag = GlobalData.FrameDefaultAttMge.GetStandardLabel("DrawingCode");
                    string strCode = resultDTO.Code;
                    // strCode is a local copy passed by ref, so whatever this call does with the
                    // text between "(" and ")" changes only the catalog value. resultDTO.Code
                    // keeps its original string.
                    ToolFun.RemovePartBetweenFindRight(ref strCode, "(", ")");
                    catalogInfoIndex.Value = strCode;
                    catalogInfo.Add(catalogInfoIndex);

                    //图号名称
                    catalogInfoIndex = new FrameAtt();
                    catalogInfoIndex.Tag = GlobalData.FrameDefaultAttMge.GetStandardLabel("DrawingName");
                    catalogInfoIndex.Value = resultDTO.Name;
                    catalogInfo.Add(catalogInfoIndex);

                    //版本信息
                    catalogInfoIndex = new FrameAtt();
                    catalogInfoIndex.Tag = GlobalData.FrameDefaultAttMge.GetStandardLabel("Version");
                    catalogInfoIndex.Value = resultDTO.Version;
                    catalogInfo.Add(catalogInfoIndex);

                    //图纸信息附加到外面的集合
                    catalogInfos.Add(catalogInfo);

                    #endregion
                }

                #endregion

                #region 弹框选择为目录的图纸的属性

                // The dialog receives the built rows. After OK, the rows and the catalog type are
                // read back from the dialog's fields rather than from the local list.
                FrameList frme = new FrameList(catalogInfos);

                DialogResult res = frme.ShowDialog();
                // Cancel or closing the dialog ends the command before anything is drawn.
                if (res != DialogResult.OK)
                {
                    return;
                }
                #endregion

                #region 生成目录图纸

                InsertDrawingList insertList = new InsertDrawingList();
                insertList.BulidDWGCatalog(frme.catalogInfos, frme.catalogType, acDoc);

                #endregion

            }
            catch (Exception ex)
            {
                // Exceptions from collecting rows, the dialog or the drawing step all land here,
                // and only their message is shown.
                MessageBox.Show("DesignListMenu_onBulidDWGCatalog异常：" + ex.Message);
            }
        }

        #endregion

        #region 修改属性

        /// <summary>
        /// Requires at least one checked split row, then delegates. Only the area label is passed;
        /// the checked rows themselves are not handed over.
        /// </summary>
        public static void SpiltListMenu_onModifyAttribute(object sender, EventArgs e)
        {
            try
            {
                if (m_prjExplorer.SpiltWorkFileList.CheckedItems.Count == 0)
                {
                    System.Windows.Forms.MessageBox.Show("请选择至少一张图纸！", "信息",
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                // The string names the list area being edited. The design-area handler makes the
                // same call with its own label.
                FunctionLogic.ModifyAttribute("成品拆分区");
            }
            catch (Exception ex)
            {
                //失败消息
                System.Windows.Forms.MessageBox.Show("修改属性异常：" + ex.Message,
                    "协同设计", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }
        #endregion

        #region 拆分区下载图纸成果

        /// <summary>
        /// Downloads the checked results into the folder node currently selected in PrjDesignTree.
        /// The empty-selection check runs outside the try.
        /// </summary>
        public static void SpiltListMenu_DownloadWithResult(object sender, EventArgs e)
        {
            if (m_prjExplorer.SpiltWorkFileList.CheckedItems.Count == 0)
            {
                System.Windows.Forms.MessageBox.Show("请至少选择一张图纸！", "信息",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                // Exceptions from the cast or the download are caught and ignored, and the handler
                // returns normally.
                try
                {
                    //当前目录
                    TreeNode parentNode = m_prjExplorer.PrjDesignTree.SelectedNode;

                    //取得选择的文件列表
                    List<ResultDrawingDTO> resultDTOList = new List<ResultDrawingDTO>();
                    foreach (ListViewItem item in m_prjExplorer.SpiltWorkFileList.CheckedItems)//利用CheckedItems属性
                    {
                        ResultDrawingDTO resultDTO = (ResultDrawingDTO)item.Tag;
                        resultDTOList.Add(resultDTO);
                    }
                    //下载成果
                    FunctionLogic.DownloadDrawingsResult(parentNode, resultDTOList);
                }
                catch
                {

                }
            }
        }
        #endregion
        #region 绑定下载成果

        //拆分区绑定下载成果
        public static void SpiltListMenu_onBindingDownloadWithResult(object sender, EventArgs e)
        {
            // Asks for a target folder, then gives the checked result DTOs to the bind-download
            // routine.
            try
            {
                if (m_prjExplorer.SpiltWorkFileList.CheckedItems.Count == 0)
                {
                    MessageBox.Show("选择图纸为空！请确认！", "信息",
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                else
                {
                    #region 拆分区绑定下载
                    // A cancelled folder dialog returns before any rows are read, so nothing is
                    // downloaded.
                    string saveDir = null;
                    FolderDialog dlg = new FolderDialog();
                    if (dlg.DisplayDialog() == System.Windows.Forms.DialogResult.OK)
                        saveDir = dlg.Path.ToString();
                    else
                        return;
                    List<ResultDrawingDTO> resultDTOList = new List<ResultDrawingDTO>();
                    foreach (ListViewItem item in m_prjExplorer.SpiltWorkFileList.CheckedItems)
                    {
                        // The as-cast adds null for a row whose Tag is not a ResultDrawingDTO,
                        // instead of throwing here.
                        resultDTOList.Add(item.Tag as ResultDrawingDTO);
                    }
                    // The third argument is false, the same value the design area passes to
                    // DesignDTOsBindDownload.
                    FunctionLogic.ResultDTOsBindDownload(resultDTOList, saveDir, false);
                    #endregion
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region 拆分区 提交区图纸删除
        //拆分区提交区图纸删除
        public static void SpiltListMenu_onSubmitSplitDeleteDrawing(object sender, EventArgs e)
        {
            // Deletes the checked results under the selected tree node, then refreshes that node's
            // list view so the removed rows disappear.
            if (m_prjExplorer.SpiltWorkFileList.CheckedItems.Count == 0)
            {
                System.Windows.Forms.MessageBox.Show("请至少选择一张图纸！", "信息",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                try
                {
                    // Confirmation comes first; anything other than OK returns before the rows are
                    // read or anything is deleted.
                    if (MessageBox.Show("是否要进行删除操作？", "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK)
                    {
                        return;
                    }
                    //当前目录
                    TreeNode parentNode = m_prjExplorer.PrjDesignTree.SelectedNode;

                    //取得选择的文件列表
                    List<ResultDrawingDTO> resultDTOList = new List<ResultDrawingDTO>();
                    foreach (ListViewItem item in m_prjExplorer.SpiltWorkFileList.CheckedItems)//利用CheckedItems属性
                    {
                        ResultDrawingDTO resultDTO = (ResultDrawingDTO)item.Tag;
                        resultDTOList.Add(resultDTO);
                    }
                    //提交区图纸删除
                    FunctionLogic.DeleteResultDrawings(parentNode, resultDTOList);
                    //刷新
                    m_prjExplorer.UpdateListView(parentNode);
                }
                catch (Exception ex)
                {
                    // Exceptions from the deletion or the refresh are shown as their raw message.
                    MessageBox.Show(ex.Message);
                }
            }
        }
        #endregion

        #region 查看图纸版本成果
        //查看图纸版本成果
        public static void SpiltListMenu_onViewVersionResult(object sender, EventArgs e)
        {
            // Exactly one checked row is allowed; zero or two rows give the same prompt.
            if (m_prjExplorer.SpiltWorkFileList.CheckedItems.Count != 1)
            {
                MessageBox.Show("请选择一条记录！", "信息",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                ListViewItem curFileItem = m_prjExplorer.SpiltWorkFileList.CheckedItems[0];
                TreeNode parentNode = m_prjExplorer.PrjDesignTree.SelectedNode;
                // The whole ListViewItem is passed rather than its DTO, together with the selected
                // tree node.
                FunctionLogic.ShowResultDrawingHistory(parentNode, curFileItem);

            }
        }
        #endregion
        
        #region 定位图纸
        //定位图纸;
        public static void SpiltListMenu_onResultPosDrawing(object sender, EventArgs e)
        {
            // Same one-row rule as the version view, and the result is located from its DTO alone.
            if (m_prjExplorer.SpiltWorkFileList.CheckedItems.Count != 1)
            {
                MessageBox.Show("请选择一条记录！", "信息",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                ListViewItem item = m_prjExplorer.SpiltWorkFileList.CheckedItems[0];
                // With the as-cast, a Tag of another type passes null to ResultPosDrawing.
                ResultDrawingDTO resultDTO = item.Tag as ResultDrawingDTO;
                FunctionLogic.ResultPosDrawing(resultDTO);

            }
        }
        #endregion
        #endregion
        #region 设计区

        #region 设计区提资

        /// <summary>
        /// The live CheckedListViewItemCollection is passed, not a copy, so the callee sees the
        /// check state at the time it reads it.
        /// </summary>
        public static void PersonDesignListMenu_onFetch(object sender, EventArgs e)
        {
            ListView.CheckedListViewItemCollection checkedFileItem = m_prjExplorer.PersonWorkFileList.CheckedItems;
            if (checkedFileItem.Count == 0)
            {
                System.Windows.Forms.MessageBox.Show("请选择要提资的图纸！", "信息",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                TreeNode parentNode = m_prjExplorer.PrjDesignTree.SelectedNode;
                FunctionLogic.StartFetchReference(parentNode, checkedFileItem);
            }
        }
        #endregion

        #region 设计区全部提交

        /// <summary>
        /// Submits all checked design drawings. A pretreatment step fills selectedDrawing. If that
        /// list is non-empty, the batch upload dialog runs; otherwise StartResult runs against an
        /// open document.
        /// </summary>
        public static void PersonDesignListMenu_onAllSubmit(object sender, EventArgs e)
        {
            ListView.CheckedListViewItemCollection checkedFileItem = m_prjExplorer.PersonWorkFileList.CheckedItems;
            if (checkedFileItem.Count == 0)
            {
                MessageBox.Show("请勾选要提交成品的图纸！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                TreeNode parentNode = m_prjExplorer.PrjDesignTree.SelectedNode;

                #region 提交成果的保存预处理
                List<DrawingInfoDTO> selectedDrawing = new List<DrawingInfoDTO>();

                // The list is passed by ref, so the count tested below is whatever list the
                // pretreatment leaves behind. A false result aborts with an error before any
                // upload.
                bool flag = FunctionLogic.SubmitResultSavePretreatment(parentNode, checkedFileItem, ref selectedDrawing);
                if (flag == false)
                {
                    MessageBox.Show("提交预处理，未通过！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                #endregion

                //提交触发进度条
                if (selectedDrawing.Count > 0)
                {
                    // The batch dialog is set up only through public fields, and they are all set
                    // before ShowDialog, which blocks until the dialog closes. m_IsAllSubmit is
                    // true here and false in PersonDesignListMenu_onSubmit.
                    BatchUploadFileManage res = new BatchUploadFileManage();
                    res.m_IsPersonDesign = true;
                    res.m_IsAllSubmit = true;
                    res.m_IsSelfStarting = true;
                    res.m_SelDrawing = selectedDrawing;//提交成果列表
                    res.m_CurrentNode = parentNode;
                    res.m_CurListView = m_prjExplorer.DesignWorkFileList;
                    res.ShowDialog();
                }

                else
                {
                    // When pretreatment leaves no drawings to upload, a default drawing is opened
                    // if no document is active. Then StartResult runs with its third argument
                    // true, which is the all-submit case.
                    Document acDoc = ZwSoft.ZwCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
                    if (null == acDoc)
                    {
                        CADBase.OpenDefDwg();
                    }
                    FunctionLogic.StartResult(parentNode, checkedFileItem, true, false);
                }
            }
        }
        #endregion

        #region 设计区修改图号

        /// <summary>
        /// Passes the checked rows and the selected node to ModifyNumber with both flags false.
        /// </summary>
        public static void PersonDesignListMenu_onModifyNumber(object sender, EventArgs e)
        {
            ListView.CheckedListViewItemCollection checkedFileItem = m_prjExplorer.PersonWorkFileList.CheckedItems;
            if (checkedFileItem.Count == 0)
            {
                System.Windows.Forms.MessageBox.Show("请选择要提交图号的图纸！", "信息",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                TreeNode parentNode = m_prjExplorer.PrjDesignTree.SelectedNode;
                FunctionLogic.ModifyNumber(parentNode, checkedFileItem, false, false);
            }
        }
        #endregion

        #region 提交设计成果到提交区

        /// <summary>
        /// Same flow as the submit-all handler but with the all-submit flags false. The upload list
        /// is PersonWorkFileList.
        /// </summary>
        public static void PersonDesignListMenu_onSubmit(object sender, EventArgs e)
        {
            ListView.CheckedListViewItemCollection checkedFileItem = m_prjExplorer.PersonWorkFileList.CheckedItems;
            if (checkedFileItem.Count == 0)
            {
                MessageBox.Show("请勾选要提交成品的图纸！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                TreeNode parentNode = m_prjExplorer.PrjDesignTree.SelectedNode;

                #region 提交成果的保存预处理
                List<DrawingInfoDTO> selectedDrawing = new List<DrawingInfoDTO>();

                bool flag = FunctionLogic.SubmitResultSavePretreatment(parentNode, checkedFileItem, ref selectedDrawing);
                // The failure branch does not return. Because the upload and fallback branches are
                // else-ifs of this test, a failed pretreatment skips both of them anyway.
                if (flag == false)
                {
                    MessageBox.Show("提交成果保存预处理失败！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                #endregion

                //提交触发进度条
                else if (selectedDrawing.Count > 0)
                {
                    BatchUploadFileManage res = new BatchUploadFileManage();
                    res.m_IsPersonDesign = true;
                    res.m_IsAllSubmit = false;
                    res.m_IsSelfStarting = true;
                    res.m_SelDrawing = selectedDrawing;//提交成果列表
                    res.m_CurrentNode = parentNode;
                    res.m_CurListView = m_prjExplorer.PersonWorkFileList;
                    res.ShowDialog();
                }
                else
                {
                    Document acDoc = ZwSoft.ZwCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
                    if (null == acDoc)
                    {
                        CADBase.OpenDefDwg();
                    }
                    // A third argument of false marks a partial submit, matching m_IsAllSubmit =
                    // false on the batch path above.
                    FunctionLogic.StartResult(parentNode, checkedFileItem, false, false);
                }
            }
        }
        #endregion

        #region 设计区修改属性

        /// <summary>
        /// Same check as the split-area handler, but with the personal-drawing label, so the callee
        /// edits that area.
        /// </summary>
        public static void PersonDesignListMenu_onModifyAttribute(object sender, EventArgs e)
        {
            try
            {
                if (m_prjExplorer.PersonWorkFileList.CheckedItems.Count == 0)
                {
                    System.Windows.Forms.MessageBox.Show("请选择至少一张图纸！", "信息",
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                FunctionLogic.ModifyAttribute("个人图纸");
            }
            catch (Exception ex)
            {
                //失败消息
                System.Windows.Forms.MessageBox.Show("修改属性异常：" + ex.Message,
                    "协同设计", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }
        #endregion

        #region 引用图纸

        /// <summary>
        /// Requires exactly one checked drawing and a selected tree node before referencing the
        /// drawing.
        /// </summary>
        public static void PersonDesignListMenu_onRef(object sender, EventArgs e)
        {
            if (m_prjExplorer.PersonWorkFileList.CheckedItems.Count != 1)
            {
                System.Windows.Forms.MessageBox.Show("请确认选择一张引用图纸！", "信息",
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
            }
            else
            {
                ListViewItem item = m_prjExplorer.PersonWorkFileList.CheckedItems[0];

                TreeNode node = m_prjExplorer.PrjDesignTree.SelectedNode;
                if (node == null || item == null)
                {
                    System.Windows.Forms.MessageBox.Show("请选择要引用的目录和图纸！", "提示", System.Windows.Forms.MessageBoxButtons.OK,
                        System.Windows.Forms.MessageBoxIcon.Information);
                    return;
                }
                // The false argument is passed unchanged to DoRefDrawing.
                FunctionLogic.DoRefDrawing(node, item, false);
            }
        }
        #endregion

        #region 打开图纸

        /// <summary>
        /// Walks up from the selected tree node to the nearest node, itself included, whose
        /// ProjectFolderDTO has NodeType PluginSpace. That node's text decides the second
        /// OpenDrawing flag.
        /// </summary>
        public static void PersonDesignListMenu_onOpen(object sender, EventArgs e)
        {
            try
            {
                if (m_prjExplorer.PersonWorkFileList.CheckedItems.Count != 1)
                {
                    System.Windows.Forms.MessageBox.Show("请确认选择一条记录！", "信息",
                        System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                    return;
                }

                ListViewItem curFileItem = m_prjExplorer.PersonWorkFileList.CheckedItems[0];
                TreeNode node = m_prjExplorer.PrjDesignTree.SelectedNode;
                // If no node on the path is a PluginSpace, node eventually becomes null and
                // reading its Tag throws. The empty catch below then ends the command silently.
                while (((ProjectFolderDTO)node.Tag).NodeType != NodeTypes.PluginSpace)
                {
                    node = node.Parent;
                }
                // Only this exact area text sets the flag to true. For example, a drawing listed
                // under that space opens with true, while any other space opens with false.
                if (node.Text.Equals("成品区"))
                    FunctionLogic.OpenDrawing(curFileItem, true, false, false, false);
                else
                    FunctionLogic.OpenDrawing(curFileItem, false, false, false, false);

            }
            catch (Exception)
            {
            }

        }
        #endregion

        #region 新建图纸

        /// <summary>
        /// This and the following handlers are thin wrappers: each passes the selected tree node
        /// and PersonWorkFileList to FunctionLogic, which reads the rows from the list itself.
        /// </summary>
        public static void PersonDesignListMenu_onCreateFile(object sender, EventArgs e)
        {
            TreeNode parent = m_prjExplorer.PrjDesignTree.SelectedNode;
            FunctionLogic.AddDwgFile(parent, m_prjExplorer.PersonWorkFileList, null);
        }

        #endregion

        #region 删除图纸

        /// <summary>
        /// Deletion gets the whole list rather than a prepared selection, so which rows are deleted
        /// is decided inside DelDwgFiles.
        /// </summary>
        public static void PersonDesignListMenu_onDelete(object sender, EventArgs e)
        {
            TreeNode parent = m_prjExplorer.PrjDesignTree.SelectedNode;
            FunctionLogic.DelDwgFiles(parent, m_prjExplorer.PersonWorkFileList);
        }

        #endregion

        #region 图纸改名

        /// <summary>
        /// Renaming also works on the list control, with no count check here.
        /// </summary>
        public static void PersonDesignListMenu_onReName(object sender, EventArgs e)
        {
            TreeNode parent = m_prjExplorer.PrjDesignTree.SelectedNode;
            FunctionLogic.RenameDwgFile(parent, m_prjExplorer.PersonWorkFileList);
        }

        #endregion

        #region 图纸比较

        /// <summary>
        /// Comparison with history uses the same node and list pair as the other wrappers.
        /// </summary>
        public static void PersonDesignListMenu_DrawingCompare(object sender, EventArgs e)
        {
            TreeNode parent = m_prjExplorer.PrjDesignTree.SelectedNode;
            FunctionLogic.CompareWithHistory(parent, m_prjExplorer.PersonWorkFileList);
        }

        #endregion

        #region 上传图纸

        /// <summary>
        /// Upload passes the list; no confirmation is asked here.
        /// </summary>
        public static void PersonDesignListMenu_Upload(object sender, EventArgs e)
        {
            TreeNode parent = m_prjExplorer.PrjDesignTree.SelectedNode;
            FunctionLogic.UploadFile(parent, m_prjExplorer.PersonWorkFileList);
        }

        #endregion

        #region  释放图纸

        /// <summary>
        /// The release-edit command maps to ChangeDrawingsRight.
        /// </summary>
        public static void PersonDesignListMenu_onReleaseEdit(object sender, EventArgs e)
        {
            TreeNode parent = m_prjExplorer.PrjDesignTree.SelectedNode;
            FunctionLogic.ChangeDrawingsRight(parent, m_prjExplorer.PersonWorkFileList);
        }

        #endregion

        #region 获取最新图纸

        /// <summary>
        /// Fetching the newest version maps to GetHighestFile.
        /// </summary>
        public static void PersonDesignListMenu_onGetNewVersion(object sender, EventArgs e)
        {
            TreeNode parent = m_prjExplorer.PrjDesignTree.SelectedNode;
            FunctionLogic.GetHighestFile(parent, m_prjExplorer.PersonWorkFileList);
        }

        #endregion

        #region 升级图纸

        /// <summary>
        /// The upgrade command maps to ImportFile.
        /// </summary>
        public static void PersonDesignListMenu_onUpVersion(object sender, EventArgs e)
        {
            TreeNode parent = m_prjExplorer.PrjDesignTree.SelectedNode;
            FunctionLogic.ImportFile(parent, m_prjExplorer.PersonWorkFileList);
        }

        #endregion

        #region 下载图纸

        /// <summary>
        /// Unlike the other handlers, this one reads the highlighted SelectedItems rather than the
        /// checked rows, for both the count check and the loop.
        /// </summary>
        public static void PersonDesignListMenu_Download(object sender, EventArgs e)
        {
            if (m_prjExplorer.PersonWorkFileList.SelectedItems.Count == 0)
            {
                System.Windows.Forms.MessageBox.Show("请至少选择一张图纸！", "提示", MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
            }
            else
            {
                try
                {
                    //当前目录
                    TreeNode parentNode = m_prjExplorer.PrjDesignTree.SelectedNode;

                    //取得选择的文件列表
                    List<DrawingInfoDTO> drawingList = new List<DrawingInfoDTO>();
                    foreach (ListViewItem item in m_prjExplorer.PersonWorkFileList.SelectedItems)
                    {
                        // Each row is reloaded from CacheTool by its DrawingInfoDTO ID, so the
                        // download uses the cached record rather than the Tag object. A Tag of
                        // another type throws here, and the empty catch ends the command.
                        drawingList.Add(CacheTool.DrawingGet((item.Tag as DrawingInfoDTO).ID));
                    }
                    FunctionLogic.DownloadDrawings(parentNode, drawingList);
                }
                catch (Exception)
                {
                }
            }
        }
        #endregion

        #region 绑定下载

        /// <summary>
        /// Asks for a folder, then passes the CheckedItems collection itself. The split area
        /// instead converts its rows into a DTO list first.
        /// </summary>
        public static void PersonDesignListMenu_onBindingDownload(object sender, EventArgs e)
        {
            try
            {
                if (m_prjExplorer.PersonWorkFileList.CheckedItems.Count == 0)
                {
                    MessageBox.Show("绑定图纸为空！请选择图纸！", "信息",
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                #region 设计区下载绑定增加创建目录页面
                string saveDir = null;
                FolderDialog dlg = new FolderDialog();
                // Cancelling the folder dialog returns before anything is downloaded.
                if (dlg.DisplayDialog() == System.Windows.Forms.DialogResult.OK)
                    saveDir = dlg.Path.ToString();
                else
                    return;
                FunctionLogic.DesignDTOsBindDownload(m_prjExplorer.PersonWorkFileList.CheckedItems, saveDir, false);
                #endregion
            }

            catch (Exception)
            {
            }
        }
        #endregion

        #region 查看图纸版本

        /// <summary>
        /// One checked row is required. Its history is shown with ShowDrawingHistory, the
        /// design-area counterpart of ShowResultDrawingHistory.
        /// </summary>
        public static void PersonDesignListMenu_onViewVersion(object sender, EventArgs e)
        {
            if (m_prjExplorer.PersonWorkFileList.CheckedItems.Count != 1)
            {
                MessageBox.Show("请选择一条记录！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                ListViewItem curFileItem = m_prjExplorer.PersonWorkFileList.CheckedItems[0];
                TreeNode parentNode = m_prjExplorer.PrjDesignTree.SelectedNode;
                FunctionLogic.ShowDrawingHistory(parentNode, curFileItem);

            }
        }

        #endregion
        #endregion

        #region 审核管理区
        #region 审核提交

        /// <summary>
        /// Opens the selected audit task in a web form for submission. If the form returns OK, the
        /// user's to-do audits are reloaded into the audit view.
        /// </summary>
        public static void AuditListMenu_onAuditSubmit(object sender, EventArgs e)
        {
            try
            {
                // A node without a parent is a top-level node in TvAuditList, and it is ignored
                // just like having no selection.
                if (m_prjExplorer.TvAuditList.SelectedNode == null ||
                    m_prjExplorer.TvAuditList.SelectedNode.Parent == null)
                {
                    return;
                }

                IniFile svrFile = GlobalData.SvrFile;
                string url = string.Empty;
                // The Tag is read with as, so a node holding another type leaves listInfoDTO null,
                // and the first property access throws into the catch.
                AuditListInfoDTO listInfoDTO = m_prjExplorer.TvAuditList.SelectedNode.Tag as AuditListInfoDTO;
                //如果是设计变更 
                if (listInfoDTO.AuditType == AuditType.DESIGN_CHANGE)
                {
                    // The base URL is read from the ServerInfo section, with the key chosen by
                    // audit type. A type not listed leaves url empty, and then only the query
                    // string built below is used.
                    url = svrFile.IniReadValue("ServerInfo", "MelleRiaUrl");
                }
                else if (listInfoDTO.AuditType == AuditType.PLAN)
                {
                    //根据计划节点 判断
                    ProjectInfoDTO fullProjectInfo = ServerProjectData.GetFullProjectInfo(listInfoDTO.PrjId);
                    // For plan audits, the project is fetched from the server and the key depends
                    // on its ProjectType. Only the two exact strings tested select a URL; any
                    // other type leaves url empty.
                    if (fullProjectInfo.ProjectType == "常规")
                    {
                        url = svrFile.IniReadValue("ServerInfo", "RoutineAuditListUrl");
                    }
                    else if (fullProjectInfo.ProjectType == "综合")
                    {
                        url = svrFile.IniReadValue("ServerInfo", "SyntheticalAuditListUrl");
                    }
                }
                else if (listInfoDTO.AuditType == AuditType.FETCH)
                {
                    url = svrFile.IniReadValue("ServerInfo", "FetchListUrl");
                }
                else if (listInfoDTO.AuditType == AuditType.DCN)
                {
                    url = svrFile.IniReadValue("ServerInfo", "DesignChangeNoticeUrl");
                }
                else if (listInfoDTO.AuditType == AuditType.QUICKCHANGE)
                {
                    url = svrFile.IniReadValue("ServerInfo", "QuickChangeUrl");
                }

                // Parameters are appended starting with "&". Without a JWT, the account and
                // password are URL-encoded and sent as separate parameters. With a JWT, the token
                // goes under the parameter name held in JWTTokenKey. Both forms end with T set to
                // the current time.
                if (string.IsNullOrEmpty(GlobalData.CurUserDTO.JWTToken))
                {
                    url = url + "&TaskExecID=" + listInfoDTO.TaskExecID + "&ID=" + listInfoDTO.ID + "&SystemName=" + System.Web.HttpUtility.UrlEncode(GlobalData.CurUserDTO.Account) + "&IsDomain=False" + "&PWD=" + System.Web.HttpUtility.UrlEncode(GlobalData.CurUserDTO.Password) + "&T=" + DateTime.Now;
                }
                else
                {
                    url = url + "&TaskExecID=" + listInfoDTO.TaskExecID + "&ID=" + listInfoDTO.ID + "&IsDomain=False" + "&" + GlobalData.CurUserDTO.JWTTokenKey + "=" + GlobalData.CurUserDTO.JWTToken + "&T=" + DateTime.Now;
                }
                // The form is modal. Only an OK result triggers the to-do refresh, and any other
                // result leaves the audit view as it was.
                PubRes.webhtp webForm = new PubRes.webhtp(url);
                if (webForm.ShowDialog() == DialogResult.OK)
                {
                    //刷新代办区
                    List<AuditListInfoDTO> dtoList = ServerProjectData.GetMyToDoAudits(GlobalData.CurUserDTO.ID);
                    m_prjExplorer.UpdateLvAudit(dtoList);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        #endregion

        #region 审核查看

        /// <summary>
        /// Mirrors the submit handler with two differences: the query starts with Trace=True, and
        /// DCN audits read the DesignChangeUrl key instead of DesignChangeNoticeUrl.
        /// </summary>
        public static void AuditListMenu_onAuditView(object sender, EventArgs e)
        {
            // The progress dialog is created before the try, and this handler uses it only in the
            // catch.
            StateProgressBar loadingDlg = new StateProgressBar(BarState.OpenProject);
            try
            {
                // Same selection rule as the submit handler: a top-level or missing node returns
                // at once.
                if (m_prjExplorer.TvAuditList.SelectedNode == null ||
                        m_prjExplorer.TvAuditList.SelectedNode.Parent == null)
                {
                    return;
                }

                string url = string.Empty;
                IniFile svrFile = GlobalData.SvrFile;
                AuditListInfoDTO listInfoDTO = m_prjExplorer.TvAuditList.SelectedNode.Tag as AuditListInfoDTO;
                //如果是设计变更 
                if (listInfoDTO.AuditType == AuditType.DESIGN_CHANGE)
                {
                    url = svrFile.IniReadValue("ServerInfo", "MelleRiaUrl");
                }
                else if (listInfoDTO.AuditType == AuditType.PLAN)
                {
                    // Plan audits again take their URL key from the project type fetched from the
                    // server.
                    ProjectInfoDTO fullProjectInfo = ServerProjectData.GetFullProjectInfo(listInfoDTO.PrjId);
                    if (fullProjectInfo.ProjectType == "常规")
                    {
                        url = svrFile.IniReadValue("ServerInfo", "RoutineAuditListUrl");
                    }
                    else if (fullProjectInfo.ProjectType == "综合")
                    {
                        url = svrFile.IniReadValue("ServerInfo", "SyntheticalAuditListUrl");
                    }
                }
                else if (listInfoDTO.AuditType == AuditType.FETCH)
                {
                    url = svrFile.IniReadValue("ServerInfo", "FetchListUrl");
                }
                else if (listInfoDTO.AuditType == AuditType.DCN)
                {
                    url = svrFile.IniReadValue("ServerInfo", "DesignChangeUrl");
                }
                else if (listInfoDTO.AuditType == AuditType.QUICKCHANGE)
                {
                    url = svrFile.IniReadValue("ServerInfo", "QuickChangeUrl");
                }

                // The authentication parameters are built exactly as in the submit handler, after
                // the Trace flag.
                if (string.IsNullOrEmpty(GlobalData.CurUserDTO.JWTToken))
                {
                    url = url + "&Trace=True" + "&TaskExecID=" + listInfoDTO.TaskExecID + "&ID=" + listInfoDTO.ID + "&SystemName=" + System.Web.HttpUtility.UrlEncode(GlobalData.CurUserDTO.Account) + "&IsDomain=False" + "&PWD=" + System.Web.HttpUtility.UrlEncode(GlobalData.CurUserDTO.Password) + "&T=" + DateTime.Now;
                }
                else
                {
                    url = url + "&Trace=True" + "&TaskExecID=" + listInfoDTO.TaskExecID + "&ID=" + listInfoDTO.ID + "&IsDomain=False" + "&" + GlobalData.CurUserDTO.JWTTokenKey + "=" + GlobalData.CurUserDTO.JWTToken + "&T=" + DateTime.Now;
                }
                PubRes.webhtp webForm = new PubRes.webhtp(url);
                // An OK result reloads the current user's to-do audits, as in the submit handler.
                if (webForm.ShowDialog() == DialogResult.OK)
                {
                    //刷新代办区
                    List<AuditListInfoDTO> dtoList = ServerProjectData.GetMyToDoAudits(GlobalData.CurUserDTO.ID);
                    m_prjExplorer.UpdateLvAudit(dtoList);
                }
            }
            catch (Exception ex)
            {
                // On failure, the progress dialog is set to 100 with a done message before the
                // error text is shown.
                loadingDlg.ShowProcess(100, "已完成", null);
                MessageBox.Show(ex.Message);
            }
        }
        #endregion
        #endregion

    }
}
