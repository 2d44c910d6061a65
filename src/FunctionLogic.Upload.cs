/*
 * Works on drawings in the project: it sums the A1-equivalent sheet count of template frames,
 * collects drawing numbers and names for batch editing, deletes result drawings on the server and
 * on disk, checks result states, and uploads drawings together with their external-reference data.
 * Most methods follow one pattern: CADBase.IsDwgOpen decides whether to use the open document's
 * database or to read the file into a new side database, and only a database created here is
 * disposed. After an upload, the cached DTO is replaced by the server's returned DTO (delete by
 * the old ID, then add). UploadFile either uploads directly or, for an open drawing, hands off to
 * a CAD command through static CADReactor fields.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Collections;
using System.Collections.Generic;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.Runtime;
using MelleRia.Common.Base.DTO;
using MelleRia.Common.Base.Tools;
using MelleRia.Cad.Common;
using MelleRia.Cad.ResourceDialog;
using MelleRia.Cad.ResourceDialog.RegForm.Global;
using MelleRia.Cad.DataInteraction;
using Application = ZwSoft.ZwCAD.ApplicationServices.Application;
using Exception = System.Exception;

namespace MelleRia.Cad.PlugIn
{
    public partial class FunctionLogic
    {
        /// <summary>
        /// 首先判断将要提交的图纸是否为主图，若是则提取对应图幅，根据文件大小判断获取内存和权重
        /// </summary>
        /// <param name="mainDrawingPath">图纸本地绝对路径</param>
        public static decimal GetMainDwgA1(string mainDrawingPath)
        {
            // Set either to an open document's database, which is never disposed here, or to a
            // side database read from the file, which is disposed before returning.
            Database m_DataBase = null;

            // An open drawing's database is reused instead of reading the file a second time.
            Document doc = CADBase.IsDwgOpen(mainDrawingPath);
            if (doc != null)
                m_DataBase = doc.Database;
            else
            {
                bool bFalg = true;
                try
                {
                    // A database with no default drawing content and no document attached, used
                    // only to read the file.
                    m_DataBase = new Database(false, true);
                    // FileShare.ReadWrite lets the file be read even when another process has it
                    // open; the empty string is the password argument.
                    m_DataBase.ReadDwgFile(mainDrawingPath, FileShare.ReadWrite, true, "");
                    // CloseInput(true) loads every object into memory and releases the file, so
                    // the database no longer depends on it.
                    m_DataBase.CloseInput(true);
                }
                catch (Exception)
                {
                    // On a read failure the partly built database is disposed, and bFalg switches
                    // to the fallback of opening the drawing as a document.
                    if (m_DataBase != null)
                        m_DataBase.Dispose();
                    bFalg = false;
                }

                if (bFalg == false)
                {
                    // Fallback path: because doc is non-null afterwards, the database it yields is
                    // left open and is not disposed at the end of this method.
                    doc = CADBase.OpenDwg(mainDrawingPath, false);
                    if (doc == null)
                    {
                        throw new Exception("文件读取失败！");
                    }

                    m_DataBase = doc.Database;
                }
            }

            // Running total of A1-equivalent sheets; frames that are not templates add nothing, so
            // a drawing without template frames gives 0.
            decimal dA1Count = 0;
            //获取图框集合
            List<ObjectId> LayoutFrameIDList = CADBase.GetLayoutFrameID(m_DataBase, true);

            // The transaction is never committed; it only gives GetObject below a top transaction
            // to open objects for reading.
            using (m_DataBase.TransactionManager.StartTransaction())
            {
                foreach (ObjectId LayoutFrameId in LayoutFrameIDList)
                {
                    //验证是否是模板
                    if (CADBase.IsTemplateEntity(LayoutFrameId, m_DataBase) == false)
                    {
                        continue;
                    }
                    BlockReference br = LayoutFrameId.GetObject(OpenMode.ForRead) as BlockReference;
                    // The frame standard is the third underscore-separated part of the block name,
                    // e.g. "a_b_c" gives "c". A name with fewer than two underscores throws here,
                    // and the exception reaches the caller because this method has no catch.
                    string[] strTemp = br.Name.Split('_'); //分割出图框类型
                    string pszXZCPCStandard = strTemp[2]; //提取当中类型
                    dA1Count += CADBase.GetA1Count(pszXZCPCStandard);
                }
            }
            // Only the side database read in this method is disposed; an open document's database
            // stays in use by the editor.
            if (doc == null)
                m_DataBase.Dispose();
            return dA1Count;
        }

        /// <summary>
        /// 获取界面控件信息，生成一个任务
        /// </summary>
        public static void ModifyNumber(TreeNode currentNode, IList checkedLVICollection, bool isAllResult = false, bool isBackstage = false)
        {
            List<string> updatingList = new List<string>();

            // Every failure, including the user cancelling, ends in the single alert at the
            // bottom; no exception reaches the caller.
            try
            {
                // First pass: all checked items are validated before any drawing is read, so one
                // item with no DTO or no local file aborts the whole operation.
                List<string> listPath = new List<string>();
                foreach (ListViewItem lvItem in checkedLVICollection)
                {
                    DrawingInfoDTO dwgDTO = lvItem.Tag as DrawingInfoDTO;
                    if (dwgDTO == null || string.IsNullOrEmpty(dwgDTO.FilePath))
                    {
                        throw new Exception("获取DTO失败!");
                    }

                    // The DTO's server path is mapped to its local co-design copy, which is the
                    // file actually read below.
                    string drawingPath = FunctionTools.GetCoDesginLocalPath(dwgDTO.FilePath);
                    if (!File.Exists(drawingPath))
                    {
                        throw new Exception("图纸" + dwgDTO.Name + ".dwg不存在");
                    }

                    listPath.Add(drawingPath);
                }

                // n counts every template block reference across all layouts of all drawings,
                // numbered or not; it is used only for the zero-frame prompt.
                int n = 0;
                List<NumberDataInf> modifiList = new List<NumberDataInf>();
                foreach (string path in listPath)
                {
                    // Checked again because the file could be removed between the two passes; a
                    // missing file is skipped rather than treated as an error.
                    if (File.Exists(path) == false)
                        continue;

                    // Each drawing is read from disk into its own side database, disposed at the
                    // end of the using block; open documents are not consulted, so saved file
                    // content is used.
                    using (Database currentDatabase = new Database(false, true))
                    {
                        currentDatabase.ReadDwgFile(path, FileShare.ReadWrite, true, string.Empty);
                        currentDatabase.CloseInput(true);

                        // Read-only transaction; it is never committed.
                        using (Transaction trans = currentDatabase.TransactionManager.StartTransaction())
                        {
                            BlockTable bt = currentDatabase.BlockTableId.GetObject(OpenMode.ForRead) as BlockTable;
                            // Walking the block table and keeping only layout blocks visits the
                            // entities of model space and of every paper-space layout, so each
                            // frame can be tagged with its layout name.
                            foreach (ObjectId objId in bt)
                            {
                                BlockTableRecord bltRcd = objId.GetObject(OpenMode.ForRead) as BlockTableRecord;
                                if (bltRcd.IsLayout == false)
                                    continue;

                                Layout layout = bltRcd.LayoutId.GetObject(OpenMode.ForRead) as Layout;
                                string currentLayoutName = layout.LayoutName;

                                foreach (var pEnt in bltRcd)
                                {
                                    // Non-template entities are skipped before they are opened.
                                    if (CADBase.IsTemplateEntity(pEnt, currentDatabase) == false)
                                        continue;

                                    DBObject pObj = trans.GetObject(pEnt, OpenMode.ForRead);
                                    if (!(pObj is BlockReference))
                                        continue;

                                    BlockReference pBlock = pObj as BlockReference;
                                    Dictionary<string, string> dictionary = new Dictionary<string, string>();
                                    NumberDataInf modifiInfo = new NumberDataInf();
                                    modifiInfo.Path = path;
                                    modifiInfo.Layout = currentLayoutName;
                                    // Number is overwritten by each matching tag, so when several
                                    // tags match, the last attribute in the collection wins.
                                    foreach (ObjectId attId in pBlock.AttributeCollection)
                                    {
                                        AttributeReference pAtt = attId.GetObject(OpenMode.ForRead) as AttributeReference;

                                        if (pAtt.Tag.CompareTo("图号") == 0 || pAtt.Tag.Contains("图纸目录号"))
                                        {
                                            modifiInfo.Number = pAtt.TextString;
                                        }

                                        // "图纸名称一" and "图纸名称二" are kept out of the "图纸名称"
                                        // key. The ContainsKey guard keeps only the first tag
                                        // seen under each key, so attribute order decides which
                                        // text is kept.
                                        if (pAtt.Tag.Contains("图纸名称") && !pAtt.Tag.Contains("图纸名称一") && !pAtt.Tag.Contains("图纸名称二") && !dictionary.ContainsKey("图纸名称"))
                                            dictionary.Add("图纸名称", pAtt.TextString);
                                        if (pAtt.Tag.Contains("图纸名称一") && !dictionary.ContainsKey("图纸名称一"))
                                            dictionary.Add("图纸名称一", pAtt.TextString);
                                        if (pAtt.Tag.Contains("图纸名称二") && !dictionary.ContainsKey("图纸名称二"))
                                            dictionary.Add("图纸名称二", pAtt.TextString);
                                        if (pAtt.Tag.Contains("级别") && !dictionary.ContainsKey("级别"))
                                            dictionary.Add("级别", pAtt.TextString);
                                        if (pAtt.Tag.Contains("段号") && !dictionary.ContainsKey("段号"))
                                            dictionary.Add("段号", pAtt.TextString);

                                    }
                                    // Missing tags are filled in as empty strings.
                                    foreach (string key in new[] { "图纸名称", "图纸名称一", "图纸名称二", "级别", "段号" })
                                        if (!dictionary.ContainsKey(key))
                                            dictionary.Add(key, string.Empty);
                                    // Frames without a number are still counted in n but are not
                                    // offered for editing.
                                    if (!string.IsNullOrEmpty(modifiInfo.Number))
                                    {
                                        // Missing attributes are stored as empty strings above,
                                        // so the dictionary indexer finds every key.
                                        if (string.IsNullOrEmpty(dictionary["图纸名称"]))
                                        {
                                            // Without a "图纸名称" value, MapName is built from the
                                            // other parts, e.g. 名称一 "A", 名称二 "B", 级别 "C", 段号 "2"
                                            // gives "ABC!2"; when 段号 is empty, the "!" separator
                                            // is left out as well.
                                            modifiInfo.MapName += dictionary["图纸名称一"];
                                            modifiInfo.MapName += dictionary["图纸名称二"];
                                            modifiInfo.MapName += dictionary["级别"];
                                            if (!string.IsNullOrEmpty(dictionary["段号"]))
                                            {
                                                modifiInfo.MapName += "!";
                                                modifiInfo.MapName += dictionary["段号"];
                                            }
                                        }
                                        else
                                        {
                                            modifiInfo.MapName = dictionary["图纸名称"];
                                        }
                                        modifiList.Add(modifiInfo);
                                    }
                                    n++;
                                }

                            }
                        }
                    }
                }
                // With no template frames found, the user is asked to confirm; anything but OK
                // throws, and the catch shows it as a failure.
                if (n == 0)
                {
                    DialogResult dresult = MessageBox.Show("当前图纸内的图框个数为零是否继续！", "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                    if (dresult != DialogResult.OK)
                    {
                        throw new Exception("人为取消！");
                    }

                }

                // The dialog opens only if at least one frame had a number; frames found with no
                // numbers end the method silently.
                if (modifiList.Count > 0)
                {
                    //弹窗子界面展示批量修改
                    BatchModifyManage modifyManage = new BatchModifyManage(modifiList);
                    // Modal; the method returns only after the batch edit dialog closes.
                    modifyManage.ShowDialog();
                }

            }
            catch (Exception ex)
            {
                Application.ShowAlertDialog("修改图号失败: " + ex.Message);
            }
        }

        /// <summary>
        /// 执行删除结果文件操作.
        /// </summary>
        /// <param name="currentNode">树结点</param>
        /// <param name="resultDrawingList">要删除的结果文件列表</param>
        public static void DeleteResultDrawings(TreeNode currentNode, List<ResultDrawingDTO> resultDrawingList)
        {
            // Null arguments make this a no-op; currentNode is not otherwise used.
            if (currentNode == null || resultDrawingList == null)
            {
                return;
            }
            string preDeleteMessage = string.Empty;
            string strMessage = string.Empty;
            List<ResultDrawingDTO> failedList = new List<ResultDrawingDTO>();

            foreach (var DTO in resultDrawingList)
            {
                // First pass: a non-empty reply is a pre-delete notice to show the user; an empty
                // or null reply marks the item as failed so the second pass skips it.
                string preDeleteResultDTO = ServerProjectData.PreDeleteResult(DTO.ID);
                if (!string.IsNullOrEmpty(preDeleteResultDTO))
                {
                    preDeleteMessage += preDeleteResultDTO + "\r\n";
                }
                else
                {
                    strMessage += DTO.Code + "删除失败！\r\n";
                    failedList.Add(DTO);
                }
            }
            // Items whose pre-delete check failed are reported and skipped by the second pass.
            if (!string.IsNullOrEmpty(strMessage))
            {
                MessageBox.Show(strMessage, "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            //预删除提示
            if (!string.IsNullOrEmpty(preDeleteMessage))
            {
                // Declining the combined notices cancels every deletion. If no notice was
                // returned, for example because all items failed, the second pass runs without
                // asking.
                if (MessageBox.Show(preDeleteMessage + "\r\n是否继续", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                    return;
            }
            string iscomMessage = string.Empty;
            string nocomMessage = string.Empty;
            foreach (var DTO in resultDrawingList)
            {
                // Matches by the same DTO instances taken from resultDrawingList in the first
                // pass.
                if (failedList.Contains(DTO))
                    continue;
                string endDeleteMessage = string.Empty;
                // The local file is touched only after the server confirms deletion; the server's
                // message comes back through endDeleteMessage.
                if (ServerProjectData.DeleteCreatInfToUri(DTO.ID, ref endDeleteMessage))
                {
                    string locaPath = FunctionTools.GetResultLocalPath(DTO.FilePath);
                    // An open copy of the result drawing is closed (CloseAndSave with true) before
                    // File.Delete, so the editor does not hold it when it is deleted.
                    Document doc = CADBase.IsDwgOpen(locaPath);
                    if (doc != null)
                        CADBase.CloseAndSave(doc, true);
                    File.Delete(locaPath);
                    iscomMessage += endDeleteMessage + "\r\n";
                }
                else
                {
                    nocomMessage += DTO.Code + "删除失败！\r\n";
                }
            }
            // Successes and failures are reported in two separate boxes, each only when non-empty.
            if (!string.IsNullOrEmpty(iscomMessage))
            {
                MessageBox.Show(iscomMessage, "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            if (!string.IsNullOrEmpty(nocomMessage))
            {
                MessageBox.Show(nocomMessage, "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// 检查文件状态
        /// </summary>
        public static bool CheckState(List<ResultDrawingDTO> listResults, PackageStateTypes type)
        {
            // Returns true only when every result has the given state, so an empty list gives
            // true; the first mismatch returns false. A null list or null element throws inside
            // the try and also gives false.
            try
            {
                foreach (var result in listResults)
                {
                    if (result.State != type)
                        return false;
                    else continue;
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 提交图纸的引用图纸
        /// </summary>
        public static void UploadXrefs(TreeNode currentNode, DrawingInfoDTO curDwgDTO)
        {
            List<XrefDrawingDTO> xrefsDTOs = new List<XrefDrawingDTO>();
            DrawingInfoDTO newDwgDTO = null;

            // A null node returns at once; a null curDwgDTO throws inside the try and is shown by
            // the catch.
            if (currentNode == null)
                return;

            try
            {
                // The server path is kept so it can be restored on the DTO the server returns.
                string dwgServerPath = curDwgDTO.FilePath;
                string filePath = FunctionTools.GetCoDesginLocalPath(dwgServerPath);
                // A missing local file ends the method without a message.
                if (!File.Exists(filePath))
                { return; }

                //获取引用图纸集合
                Dictionary<string, XrefObj> fileXrefDict = GetXrefPath(dwgServerPath);
                // Each key is an external-reference file path, looked up in the drawing cache.
                foreach (var xrefFile in fileXrefDict)
                {
                    DrawingInfoDTO xrefDTO = CacheTool.DrawingGetByFilePath(xrefFile.Key);
                    // A reference with no cached DTO is passed as null to
                    // DrawingDTOToXrefDrawingDTO. Any resulting exception, like every other
                    // failure here, is shown by the catch below.
                    xrefsDTOs.Add(DrawingDTOToXrefDrawingDTO(xrefDTO));
                }

                //先上传文件
                newDwgDTO = ServerProjectData.UploadDrawingInfoToUri(curDwgDTO.ID, filePath);
                // The file is uploaded before the reference relations so the relations can be
                // attached to the new drawing ID.
                if (newDwgDTO == null)
                {
                    MessageBox.Show("上传失败！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    // The upload failure is shown to the user, and the return leaves the cache
                    // as it was.
                    return;
                }

                //上传引用关系
                if (xrefsDTOs.Count != 0)
                    newDwgDTO.XRefs = ServerProjectData.AppendXrefs(newDwgDTO.ID, xrefsDTOs);

                // The cached entry is swapped: the old ID is removed and the new DTO, carrying the
                // server path, is added. Both steps run only after a successful upload.
                newDwgDTO.FilePath = dwgServerPath;
                CacheTool.DrawingDelete(curDwgDTO.ID);
                CacheTool.DrawingAdd(newDwgDTO);
            }
            catch (Exception ex)
            {
                MessageBox.Show("上传失败！" + ex.Message, "信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// 上传碰撞过的文件
        /// </summary>
        public static void UploadFile(TreeNode currentNode, ListView currentList)
        {
            // Null arguments do nothing, and no remark dialog is shown.
            if (currentNode == null || currentList == null)
                return;

            // The remark is asked for first and stored in GlobalData.drawing_remark however the
            // dialog was closed; the single-file path reads it back when uploading the remark.
            RemarkDialog remarkDlg = new RemarkDialog();
            remarkDlg.ShowDialog();
            GlobalData.drawing_remark = remarkDlg.textBoxRemark.Text.ToString();

            // Any count other than one, including zero, goes to the batch dialog; with nothing
            // checked it opens with an empty selection.
            if (currentList.CheckedItems.Count != 1)
            {
                BatchUploadFileManage batManage = new BatchUploadFileManage();
                batManage.m_SelDrawing = new List<DrawingInfoDTO>();
                foreach (ListViewItem item in currentList.CheckedItems)
                {
                    DrawingInfoDTO drawingInfoDTO = item.Tag as DrawingInfoDTO;
                    if (drawingInfoDTO == null)
                        continue;

                    batManage.m_SelDrawing.Add(drawingInfoDTO);
                }

                batManage.m_CurrentNode = currentNode;
                batManage.m_CurListView = currentList;
                batManage.ShowDialog();
            }
            else
            {
                try
                {
                    //非凑图的上传
                    DrawingInfoDTO currentDrawDTO = currentList.CheckedItems[0].Tag as DrawingInfoDTO;
                    // The thrown message appends ".dwg" to the full local path.
                    string filePath = FunctionTools.GetCoDesginLocalPath(currentDrawDTO.FilePath);
                    if (!File.Exists(filePath))
                    {
                        throw new Exception("图纸\"" + filePath + ".dwg\"在本地不存在！");
                    }

                    // A closed drawing is uploaded here directly; an open one is handed to a CAD
                    // command in the else branch.
                    Document doc = CADBase.IsDwgOpen(filePath);
                    //没有进天正环境情况下提交
                    if (doc == null)
                    {
                        // Progress goes to 50 at the start, 70 after reading, a per-reference
                        // value while references are handled, 90 after the server calls and 100 at
                        // the end.
                        StateProgressBar stateProgressBar = new StateProgressBar(BarState.UPLOAD);
                        stateProgressBar.Show();
                        stateProgressBar.ShowProcess(BarState.UPLOAD, 50, currentDrawDTO.Name + ".dwg", null);
                        Database db = new Database(false, true);
                        db.ReadDwgFile(filePath, FileShare.ReadWrite, true, "");
                        db.CloseInput(true);

                        stateProgressBar.ShowProcess(BarState.UPLOAD, 70, currentDrawDTO.Name + ".dwg", null);

                        //获取所有引用图纸
                        string xrefInfoJson = string.Empty;
                        // The reference ID-to-handle map is turned into JSON only when non-empty;
                        // otherwise xrefInfoJson stays empty and the current DTO keeps its old
                        // value.
                        Dictionary<long, string> xrefsIDHandle = CADBase.GetAllXrefInfo(db);
                        if (xrefsIDHandle.Count != 0)
                        {
                            xrefInfoJson = DTOInfoMethod.GetJsonString(xrefsIDHandle);
                            currentDrawDTO.XrefInfoJson = xrefInfoJson;
                        }

                        List<XrefDrawingDTO> xrefsDTOs = new List<XrefDrawingDTO>();
                        // Reference relations are collected only when the global IsFetchArea
                        // setting is "是"; otherwise xrefsDTOs stays empty and no relations are
                        // sent.
                        if (GlobalData.IsFetchArea == "是")
                        {
                            // The parent of the 提资 major node holds the major nodes that are
                            // searched by text below.
                            TreeNode xrefRoot = GetMajorNode(currentNode, BranchTypes.提资, null).Parent;
                            //处理每个引用
                            Dictionary<string, XrefObj> fileXrefDict = GetXrefPath(db, filePath);
                            int j = 1;
                            foreach (var xrefFile in fileXrefDict)
                            {
                                // Integer division: with 3 references, 40 / 3 = 13, giving 33, 46
                                // and 59; with one reference the value is 60.
                                stateProgressBar.ShowProcess(BarState.UPLOAD, 20 + (40 / fileXrefDict.Count) * (j++), currentDrawDTO.Name + ".dwg", xrefFile.Key);
                                DrawingInfoDTO xrefDrawDTO = CacheTool.DrawingGetByFilePath(xrefFile.Key);
                                //如果引用图纸不存在刷新
                                if (xrefDrawDTO == null)
                                {
                                    // A missing reference from the design branch is an error at
                                    // once; any other missing reference gets one cache refresh of
                                    // its major's 提资 folder and one more lookup before failing.
                                    if (xrefFile.Value.Branch == BranchTypes.设计.ToString())
                                    {
                                        throw new Exception("引用的设计区图纸: \"" + xrefFile.Key + ".dwg\"找不到！\r\n请确认引用参照是否正确！");
                                    }

                                    TreeNode majorNode = null;
                                    foreach (TreeNode majorNd in xrefRoot.Nodes)
                                    {
                                        if (majorNd.Text.Equals(xrefFile.Value.Major))
                                        {
                                            majorNode = majorNd;
                                            break;
                                        }
                                    }

                                    if (majorNode == null)
                                    {
                                        throw new Exception("提资专业\"" + xrefFile.Value.Major + "\"找不到！\r\n请确认引用参照是否正确！");
                                    }

                                    RefreshDrawingsAndFolders(majorNode, BranchTypes.提资, false);
                                    xrefDrawDTO = CacheTool.DrawingGetByFilePath(xrefFile.Key);
                                    if (xrefDrawDTO == null)
                                    {
                                        throw new Exception("引用的提资区图纸\"" + xrefFile.Key + ".dwg\"找不到！\r\n请确认引用参照是否正确！");
                                    }
                                }
                                xrefsDTOs.Add(DrawingDTOToXrefDrawingDTO(xrefDrawDTO));
                            }
                        }

                        // The side database is released before the upload; the upload sends the
                        // file by its path.
                        db.Dispose();
                        db = null;
                        //提交服务器
                        DrawingInfoDTO newDrawInfoDTO = ServerProjectData.UploadDrawingInfoToUri(currentDrawDTO.ID, filePath);
                        // A failed upload moves the bar to 100 and throws, so the catch reports it
                        // and nothing is cached.
                        if (newDrawInfoDTO == null)
                        {
                            stateProgressBar.ShowProcess(100, "完成", null);
                            throw new Exception("UploadDrawingInfoToUri 调用失败！");
                        }
                        //提交备注
                        if (!string.IsNullOrEmpty(GlobalData.drawing_remark) || xrefsIDHandle.Count != 0)
                        {
                            // The remark call also carries the reference JSON, so it is made
                            // whenever there is a remark or any reference. A failure only warns,
                            // and the upload still counts as done.
                            if (!ServerProjectData.UploadDrawingRemark(newDrawInfoDTO.ID, GlobalData.drawing_remark, xrefInfoJson))
                            {
                                MessageBox.Show("保存备注失败！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            }
                            // The new DTO gets the JSON even if saving the remark failed.
                            newDrawInfoDTO.XrefInfoJson = xrefInfoJson;
                        }

                        //提交服务器引用关系
                        if (xrefsDTOs.Count != 0)
                        {
                            // A null result from AppendXrefs is treated as failure, but only a
                            // warning is shown.
                            newDrawInfoDTO.XRefs = ServerProjectData.AppendXrefs(newDrawInfoDTO.ID, xrefsDTOs);
                            if (newDrawInfoDTO.XRefs == null)
                            {
                                MessageBox.Show("提交服务器引用关系失败！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            }
                        }

                        stateProgressBar.ShowProcess(BarState.UPLOAD, 90, currentDrawDTO.Name + ".dwg", null);

                        //更新本地缓存
                        CacheTool.DrawingDelete(currentDrawDTO.ID);
                        // Unlike UploadXrefs, the cached DTO here carries the local path, not the
                        // server path.
                        newDrawInfoDTO.FilePath = filePath;
                        CacheTool.DrawingAdd(newDrawInfoDTO);

                        // 回调更新界面状态
                        PrjExploreWindow prjExpWin =  PrjExploreHelper.m_prjExplorer;
                        // In both explorer lists, the first item tagged with the old ID is given
                        // the new DTO and image 12; BeginUpdate and EndUpdate hold back redrawing
                        // while the lists change.
                        prjExpWin.DesignWorkFileList.BeginUpdate();
                        foreach (ListViewItem item in prjExpWin.DesignWorkFileList.Items)
                        {
                            DrawingInfoDTO tagDTO = item.Tag as DrawingInfoDTO;
                            if (!tagDTO.ID.Equals(currentDrawDTO.ID))
                                continue;
                            item.Tag = newDrawInfoDTO;
                            item.ImageIndex = 12;
                            break;
                        }
                        prjExpWin.DesignWorkFileList.EndUpdate();

                        prjExpWin.PersonWorkFileList.BeginUpdate();
                        foreach (ListViewItem item in prjExpWin.PersonWorkFileList.Items)
                        {
                            DrawingInfoDTO tagDTO = item.Tag as DrawingInfoDTO;
                            if (!tagDTO.ID.Equals(currentDrawDTO.ID))
                                continue;
                            item.Tag = newDrawInfoDTO;
                            item.ImageIndex = 12;
                            break;
                        }
                        prjExpWin.PersonWorkFileList.EndUpdate();

                        // 进度条关闭
                        stateProgressBar.ShowProcess(100, "完成", null);
                    }
                    else
                    {
                        // 标记用户上传
                        CADReactor.m_IsUserUpload = true;
                        // The upload context is left in static CADReactor fields before the
                        // command is sent; the catch below resets m_IsUserUpload on failure.
                        CADReactor.m_CurTreeNode = currentNode;
                        CADReactor.m_CurListView = currentList;

                        // The drawing is made active and locked before SendStringToExecute, which
                        // queues the command on the now active document; the trailing space ends
                        // the command input, and the command runs after this method returns.
                        Document activedoc = CADBase.IsDwgOpen(filePath);
                        if (activedoc != null)
                        {
                            CADBase.ActiveDocment(activedoc);
                            using (activedoc.LockDocument())
                            {
                                //自定义提示栏命令执行
                                Application.DocumentManager.MdiActiveDocument.SendStringToExecute("CoGwPretreatmentDWG ", true, false, true);
                            }
                        }

                    }
                }
                catch (Exception ex)
                {
                    // Any failure on the single-file path clears the user-upload flag so that a
                    // later command run does not see it as set.
                    CADReactor.m_IsUserUpload = false;
                    MessageBox.Show("上传文件失败：" + ex.Message);
                }
            }
        }

        /// <summary>
		/// 获取图纸引用信息
		/// </summary>
        public static string GetDrawingXrefJson(DrawingInfoDTO dwgDTO)
        {
            // Returns the reference JSON, an empty string when the drawing has no references, or
            // null on any failure, including a missing local file. dwgDTO.XrefInfoJson is updated
            // only when references exist.
            if (dwgDTO == null)
                return null;

            Database db = null;
            // Marks db as created here, so the finally block disposes only a side database, never
            // an open document's; the normal path has already disposed it, so the finally matters
            // when an exception occurs before that.
            bool isNewState = false;
            try
            {
                //获取局部路径
                string filePath = FunctionTools.GetCoDesginLocalPath(dwgDTO.FilePath);
                if (!File.Exists(filePath))
                {
                    throw new Exception("图纸\"" + filePath + ".dwg\"在本地不存在！");
                }
                
                string xrefInfoJson = string.Empty;
                Document doc = CADBase.IsDwgOpen(filePath);
                // A closed drawing is read from disk into a side database, while an open one is
                // read through the document's in-memory database.
                if (doc == null)
                {
                    db = new Database(false, true);
                    db.ReadDwgFile(filePath, FileShare.ReadWrite, true, "");
                    db.CloseInput(true);

                    //更新图纸引用
                    Dictionary<long, string> xrefsIDHandle = CADBase.GetAllXrefInfo(db);
                    if (xrefsIDHandle.Count != 0)
                    {
                        xrefInfoJson = DTOInfoMethod.GetJsonString(xrefsIDHandle);
                        dwgDTO.XrefInfoJson = xrefInfoJson;
                    }
                    db.Dispose();
                    db = null;

                    isNewState = true;
                }
                else
                {
                    //获取当前打开图的db
                    db = doc.Database;
                    //更新图纸引用
                    Dictionary<long, string> xrefsIDHandle = CADBase.GetAllXrefInfo(db);
                    if (xrefsIDHandle.Count != 0)
                    {
                        xrefInfoJson = DTOInfoMethod.GetJsonString(xrefsIDHandle);
                        dwgDTO.XrefInfoJson = xrefInfoJson;
                    }
                }

                return xrefInfoJson;
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                if (isNewState && db != null)
                {
                    db.Dispose();
                    db = null;
                }
            }
        }

    }

}
