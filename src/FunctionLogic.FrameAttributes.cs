/*
 * Static helpers for a CAD plug-in that works with ZwCAD drawings and the project explorer panes.
 * The drawing routines open transactions on a document or on a database loaded from disk and read
 * frame block references and their attributes. With these they realign attributes, pick the frame
 * nearest a point, or check frame codes and names before submission; CheckSubmitDrawing builds
 * those codes and names through GetDrawingAttValueByConfig. The UI routines walk tree controls
 * recursively by the ID of the DTO stored in each node's Tag, and ResultPosDrawing uses
 * GetNodeByFolderDTOId to select a drawing's folder and its list item. Most routines catch every
 * exception, show it in a message box and return false, but OpenShareAreaFile wraps the exception
 * and rethrows it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.Windows.Forms;
using System.IO;
using MelleRia.Cad.DataInteraction;
using MelleRia.Cad.ResourceDialog;
using MelleRia.Cad.Common;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.EditorInput;
using MelleRia.Common.Base.DTO;
using System.Diagnostics;
using System.Threading;
using MelleRia.Common.Base.Config;
using CADSystemParaInfo;
using ZwSoft.ZwCAD.ApplicationServices.Core;

namespace MelleRia.Cad.PlugIn
{
    public partial class FunctionLogic
    {
        /// <summary>
        /// Static, so one value is shared by every caller in the process for as long as the plug-in
        /// is loaded.
        /// </summary>
        public static string needCloseFilePaths = string.Empty;
        /// <summary>
        /// Plain data holder with four string properties that stay null until a caller sets them.
        /// </summary>
        public class XrefObj
        {
            /// <summary>
            /// 专业目录ID
            /// </summary>
            public string Branch { get; set; }

            /// <summary>
            /// 专业ID
            /// </summary>
            public string MajorID { get; set; }

            /// <summary>
            /// 专业
            /// </summary>
            public string Major { get; set; }


            /// <summary>
            /// 参照图纸路径
            /// </summary>
            public string XrefPath { get; set; }

            public XrefObj() { }
        }

        /// <summary>
        /// 图框内文字修正（不精确）
        /// </summary>
        /// <param name="curDoc"></param>
        /// <returns></returns>
        public static bool RepairAttributeOffset(Document curDoc)
        {
            // For each template block reference in the drawing, copies the justification of every
            // attribute from the matching definition in the block and recomputes its points from
            // that definition. Each block is committed in its own transaction, so if a later block
            // throws, the blocks already done keep their changes. Returns false when the selection
            // fails or any exception occurs.
            try
            {
                // A DxfCode.Start filter of "Insert" matches block references in every space, not
                // only the current one.
                TypedValue[] curTypes = new TypedValue[1] { new TypedValue((int)DxfCode.Start, "Insert") };
                SelectionFilter sFilter = new SelectionFilter(curTypes);
                PromptSelectionResult pR = curDoc.Editor.SelectAll(sFilter);
                if (pR == null || pR.Status != PromptStatus.OK) return false;
                foreach (ObjectId objId in pR.Value.GetObjectIds())
                {
                    if (!ToolFun.IsTemplateEntity(objId)) continue;

                    #region attribute

                    // The GetObject calls below use this transaction as the top transaction, so
                    // they must run inside it.
                    using (Transaction tr = curDoc.Database.TransactionManager.StartTransaction())
                    {
                        BlockReference blkREF = objId.GetObject(OpenMode.ForRead) as BlockReference;
                        BlockTableRecord blkDEF = blkREF.BlockTableRecord.GetObject(OpenMode.ForRead) as BlockTableRecord;
                        foreach (ObjectId id in blkREF.AttributeCollection)
                        {
                            AttributeReference attREF = id.GetObject(OpenMode.ForRead) as AttributeReference;
                            AttributeDefinition attDEF = null;
                            // Scans the entities of the definition for each reference. On a tag
                            // match the loop breaks with attDEF set. Otherwise attDEF ends as the
                            // last entity cast, which may be null or carry another tag.
                            foreach (ObjectId idattDef in blkDEF)
                            {
                                attDEF = idattDef.GetObject(OpenMode.ForRead) as AttributeDefinition;
                                if (attDEF == null) continue;
                                if (attDEF.Tag == attREF.Tag) break;
                            }
                            // A reference whose tag has no matching definition is skipped here.
                            if (attDEF == null || attDEF.Tag != attREF.Tag) continue;
                            // The reference was opened ForRead, so it must be upgraded before the
                            // justification and points can be written.
                            attREF.UpgradeOpen();
                            attREF.HorizontalMode = attDEF.HorizontalMode;
                            attREF.VerticalMode = attDEF.VerticalMode;
                            // Maps the definition's points from block space to world space. For
                            // example, with an insertion at (100,50), scale 1 and no rotation, a
                            // definition point of (10,5) becomes (110,55).
                            Point3d alignPt = attDEF.AlignmentPoint.TransformBy(blkREF.BlockTransform);
                            Point3d pos = attDEF.Position.TransformBy(blkREF.BlockTransform);
                            // With left-baseline text only Position sets the placement. With any
                            // other justification the AlignmentPoint drives the text, so both
                            // points are written.
                            if (attREF.HorizontalMode == TextHorizontalMode.TextLeft &&
                                attREF.VerticalMode == TextVerticalMode.TextBase)
                            {
                                attREF.Position = pos;
                            }
                            else
                            {
                                attREF.AlignmentPoint = alignPt;
                                attREF.Position = pos;
                            }
                        }
                        tr.Commit();
                    }
                    #endregion
                }
                return true;
            }
            catch
            {
                // Any exception stops the remaining blocks; earlier commits are not rolled back.
                MessageBox.Show("图框内属性使用对齐方式异常!建议修正！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>
        /// Collects the names of non-layout block definitions that contain "_GW" and selects every
        /// reference to them. Among those owned by the current space, it keeps the one whose
        /// extents midpoint is closest to cmpPt and writes its id to blkId.
        /// </summary>
        public static bool GetNearFrame(Document curDoc, Point3d cmpPt, ref ObjectId blkId)
        {
            try
            {
                string blkNames = string.Empty;
                using (Transaction tr = curDoc.Database.TransactionManager.StartTransaction())
                {
                    BlockTable bt = tr.GetObject(curDoc.Database.BlockTableId, OpenMode.ForRead) as BlockTable;
                    foreach (ObjectId blkDefId in bt)
                    {
                        BlockTableRecord blkdef = tr.GetObject(blkDefId, OpenMode.ForRead) as BlockTableRecord;
                        if (blkdef == null || blkdef.IsLayout) continue;
                        // LastIndexOf only tests whether "_GW" appears anywhere in the name; its
                        // position does not matter.
                        if (blkdef.Name.LastIndexOf("_GW") == -1) continue;
                        blkNames += blkdef.Name + ",";
                    }
                }

                // A BlockName filter reads commas as alternatives, so one filter matches any of
                // the collected names.
                TypedValue[] curTypes = new TypedValue[1] { new TypedValue((int)DxfCode.BlockName, blkNames) };
                SelectionFilter sFilter = new SelectionFilter(curTypes);
                PromptSelectionResult pR = curDoc.Editor.SelectAll(sFilter);
                if (pR == null || pR.Status != PromptStatus.OK) return false;
                using (Transaction tr = curDoc.Database.TransactionManager.StartTransaction())
                {
                    // The starting distance is 1e10, so a frame whose midpoint lies that far or
                    // farther from cmpPt is never picked.
                    double minDis = Math.Pow(10, 10);
                    foreach (ObjectId objId in pR.Value.GetObjectIds())
                    {
                        BlockReference blk = objId.GetObject(OpenMode.ForRead) as BlockReference;
                        // BlockId is the owner of the reference, so only frames in the active
                        // model or layout space are compared.
                        if (blk == null || blk.BlockId != curDoc.Database.CurrentSpaceId) continue;
                        Extents3d extent = blk.GeometricExtents;
                        Point3d point = CADBase.GetMidPt(extent.MinPoint, extent.MaxPoint);
                        double dis = point.DistanceTo(cmpPt);
                        // The comparison is strict, so on equal distances the frame found first is
                        // kept.
                        if (dis < minDis)
                        {
                            minDis = dis;
                            blkId = blk.Id;
                        }
                    }
                }
                // Returns true even when no frame qualified; blkId then keeps the value the caller
                // passed in.
                return true;
            }
            catch (System.Exception ex)
            {
                MessageBox.Show("获取图框异常：" + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Looks for the node whose ProjectFolderDTO has the given ID. It checks the node itself,
        /// then its direct children (with no break, so a later matching child wins), then recurses
        /// depth first and returns the first hit. It returns null if nothing matches. The node and
        /// each child it visits must carry a ProjectFolderDTO in Tag, or reading ID throws.
        /// </summary>
        public static TreeNode GetNodeByFolderDTOId(TreeNode node, string id)
        {
            TreeNode findnode = null;
            ProjectFolderDTO pNode = node.Tag as ProjectFolderDTO;
            if (pNode.ID == id)
            {
                findnode = node;
            }
            else
            {
                if (node != null && node.Nodes.Count > 0)
                {
                    foreach (TreeNode childNode in node.Nodes)
                    {
                        ProjectFolderDTO pChildNode = childNode.Tag as ProjectFolderDTO;
                        if (pChildNode.ID == id)
                        {
                            findnode = childNode;
                        }
                    }

                    if (findnode == null)
                    {
                        foreach (TreeNode childNode in node.Nodes)
                        {
                            findnode = GetNodeByFolderDTOId(childNode, id);
                            if (findnode != null)
                                break;
                        }
                    }
                }
            }

            return findnode;
        }

        /// <summary>
        /// Finds a result drawing's source in the design area. It focuses the right project,
        /// selects the folder in PrjDesignTree, then scrolls to and checks the matching item in
        /// DesignWorkFileList. The folder chain from the server is used with element 0 as the
        /// drawing's own folder and the last element as the one whose PrjID names the project.
        /// Every failure is shown and returns false.
        /// </summary>
        public static bool ResultPosDrawing(ResultDrawingDTO curDTO)
        {
            try
            {
                if (string.IsNullOrEmpty(curDTO.DesignDrawingCurrentVersionID))
                {
                    throw new Exception("成果绑定的原图ID为空！");
                }
                List<ProjectFolderDTO> folderDTOList = ServerProjectData.GetDrawingFolderPos(curDTO.DesignDrawingCurrentVersionID);
                if (folderDTOList == null || folderDTOList.Count == 0)
                {
                    throw new Exception("未找到原图在设计区所在的文件夹！");
                }

                if (string.IsNullOrEmpty(PrjExploreHelper.m_prjExplorer.CurPrjID) ||
                    PrjExploreHelper.m_prjExplorer.CurPrjID != folderDTOList[folderDTOList.Count - 1].PrjID)
                {
                    // The focus project changes only when none is set or it differs, and the
                    // explorer is then re-initialised before the tree is searched.
                    if (!ServerProjectData.SetUserFocusProjectToUri(folderDTOList[folderDTOList.Count - 1].PrjID))
                    {
                        throw new Exception("设置当前打开项目失败！");
                    }
                    PrjExploreHelper.m_prjExplorer.InitFocusProject();
                }

                ArrayList curList = PrjExploreHelper.m_prjExplorer.ccb_Prj.DataSource as ArrayList;

                string branchId = string.Empty;
                string majorId = string.Empty;
                // The PROJECT_MAJOR entry gives the branch (its ID) and the major (its ParentID).
                // If several entries qualify, the last one wins.
                foreach (ProjectFolderDTO folderDTO in folderDTOList)
                {
                    if (folderDTO.NodeType == NodeTypes.PROJECT_MAJOR)
                    {
                        branchId = folderDTO.ID;
                        majorId = folderDTO.ParentID;
                    }
                }

                if (string.IsNullOrEmpty(branchId) || string.IsNullOrEmpty(majorId))
                {
                    throw new Exception("未找到原图在设计区所在专业！");
                }

                // The major is searched from the first root node and the branch under the major.
                // If the major is not found, passing null on throws, and the catch below reports
                // it.
                TreeNode projNode = GetNodeByFolderDTOId(PrjExploreHelper.m_prjExplorer.PrjDesignTree.Nodes[0], majorId);
                TreeNode branchNode = GetNodeByFolderDTOId(projNode, branchId);
                PrjExploreHelper.m_prjExplorer.PrjDesignTree.SelectedNode = branchNode;
                branchNode.ExpandAll();
                // When element 0 is not the branch itself, the drawing sits in a custom subfolder
                // under it, and that folder is selected instead.
                if (folderDTOList[0].ID != branchId)
                {
                    TreeNode folderNode = GetNodeByFolderDTOId(branchNode, folderDTOList[0].ID);
                    if (folderNode == null)
                    {
                        throw new Exception("未找到原图在设计区所在的自定义目录！");
                    }
                    PrjExploreHelper.m_prjExplorer.PrjDesignTree.SelectedNode = folderNode;
                }

                ListViewItem curItem = null;
                // There is no break, so if several items share the ID, the last one is used.
                foreach (ListViewItem item in PrjExploreHelper.m_prjExplorer.DesignWorkFileList.Items)
                {
                    DrawingInfoDTO drawDTO = item.Tag as DrawingInfoDTO;
                    if (drawDTO != null && drawDTO.ID == curDTO.DesignDrawingCurrentVersionID)
                    {
                        curItem = item;
                    }
                }

                if (curItem == null)
                {
                    throw new Exception("未找到原图,请确认是否删除！");
                }

                PrjExploreHelper.m_prjExplorer.DesignWorkFileList.EnsureVisible(curItem.Index);
                curItem.Checked = true;

                return true;
            }
            catch (System.Exception ex)
            {
                MessageBox.Show("定位设计区原图异常：" + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 获取图框内属性值
        /// </summary>
        /// <param name="blk"></param>
        /// <param name="attParts"></param>
        /// <returns></returns>
        public static string GetDrawingAttValueByConfig(BlockReference blk, Dictionary<string, string> attParts)
        {
            // Builds a string from the frame's attributes. For each key in the dictionary's
            // enumeration order, every attribute whose tag starts with that key's standard label
            // adds its text followed by the key's separator, and empty texts add nothing. For
            // example, parts {code1:"-", code2:"-"} with texts "JS" and "01" give "JS-01-",
            // trimmed to "JS-01". Reading attributes needs an active transaction, and any
            // exception returns an empty string.
            try
            {
                string retStr = string.Empty;
                foreach (KeyValuePair<string, string> part in attParts)
                {
                    foreach (ObjectId id in blk.AttributeCollection)
                    {
                        AttributeReference attREF = id.GetObject(OpenMode.ForRead) as AttributeReference;
                        if (attREF.Tag.StartsWith(GlobalData.FrameDefaultAttMge.GetStandardLabel(part.Key)))
                        {
                            if (string.IsNullOrEmpty(attREF.TextString)) continue;
                            else retStr += attREF.TextString + part.Value;
                        }
                    }
                }

                // Trims using the first separator that the result ends with. TrimEnd removes every
                // trailing character from that separator's set, so "JS-01--" also becomes "JS-01".
                // An empty separator always matches EndsWith, and TrimEnd with an empty array
                // trims whitespace instead.
                foreach (string sep in attParts.Values)
                {
                    if (retStr.EndsWith(sep))
                    {
                        char[] sepA = sep.ToCharArray();
                        retStr = retStr.TrimEnd(sepA);
                        break;
                    }
                }

                return retStr;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 获取图框内属性值
        /// </summary>
        /// <param name="attGroup"></param>
        /// <param name="attParts"></param>
        /// <returns></returns>
        public static string GetDrawingAttValueByConfig(FrameAttributGroup attGroup, Dictionary<string, string> attParts)
        {
            // Works like the BlockReference overload but reads frameAttlst of the group. It does
            // not trim the trailing separator, so the example there yields "JS-01-".
            try
            {
                string retStr = string.Empty;
                foreach (KeyValuePair<string, string> part in attParts)
                {
                    foreach (FrameAttribute item in attGroup.frameAttlst)
                    {
                        if (item.attTag.StartsWith(GlobalData.FrameDefaultAttMge.GetStandardLabel(part.Key)))
                        {
                            if (string.IsNullOrEmpty(item.attValue)) continue;
                            else retStr += item.attValue + part.Value;
                        }
                    }
                }
                return retStr;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 检查成果提交
        /// </summary>
        /// <param name="dwgFilePath"></param>
        /// <returns></returns>
        public static bool CheckSubmitDrawing(string dwgFilePath)
        {
            // Checks a drawing before submission. It uses the database of the open document if
            // there is one, or else reads the file into a separate database. It fails when any
            // layer name contains "GW_Audit_MARK". For each layout frame it then takes a code and
            // a name from the attributes and a unit from the block name, and requires every code
            // and name to be non-empty, to hold only valid file-name characters and to have no
            // repeated codes. Each failure is shown in a message box and returns false.
            try
            {
                bool hasOpened = false;
                Database dwgDB = null;
                List<SplitDrawingInfo> dInfo = new List<SplitDrawingInfo>();
                Document dwg = CADBase.IsDwgOpen(dwgFilePath);
                if (dwg != null)
                {
                    dwgDB = dwg.Database;
                }
                else
                {
                    // A database with no default objects and no document. FileShare.ReadWrite lets
                    // it read a file that others have open, and CloseInput(true) loads everything
                    // and releases the file.
                    dwgDB = new Database(false, true);
                    dwgDB.ReadDwgFile(dwgFilePath, FileShare.ReadWrite, true, "");
                    dwgDB.CloseInput(true);
                    hasOpened = true;
                }

                string auditTags = string.Empty;
                using (Transaction tr = dwgDB.TransactionManager.StartTransaction())
                {
                    LayerTable lt = tr.GetObject(dwgDB.LayerTableId, OpenMode.ForRead) as LayerTable;
                    foreach (ObjectId ltrId in lt)
                    {
                        LayerTableRecord ltr = tr.GetObject(ltrId, OpenMode.ForRead) as LayerTableRecord;
                        string layName = ltr.Name;
                        if (layName.IndexOf("GW_Audit_MARK") != -1)
                        {
                            auditTags = auditTags + layName + ",";
                        }
                    }
                }

                if (!string.IsNullOrEmpty(auditTags))
                {
                    throw new Exception("清理批注后，再提交！");
                }

                List<ObjectId> blkIdList = CADBase.GetLayoutFrameID(dwgDB, true);
                using (Transaction tr = dwgDB.TransactionManager.StartTransaction())
                {
                    foreach (ObjectId blkId in blkIdList)
                    {
                        BlockReference blk = tr.GetObject(blkId, OpenMode.ForRead) as BlockReference;
                        if (blk == null) continue;
                        Extents3d ext;
                        // GeometricExtents can throw for some references, so the best-fit extents
                        // are used as a fallback.
                        try
                        {
                            ext = blk.GeometricExtents;
                        }
                        catch
                        {
                            ext = blk.GeometryExtentsBestFit();
                        }
                        string blkName = blk.Name;
                        // The unit is the text between the first and second underscore. For
                        // example, "A1_JS_GW" gives first=2 and last=5, so Substring(3,2) is "JS".
                        // A name with fewer than two underscores makes Substring throw, and the
                        // catch reports it.
                        int first = blkName.IndexOf('_');
                        int last = blkName.IndexOf('_', first + 1);
                        string innerSpecName = blkName.Substring(first + 1, last - first - 1);

                        SplitDrawingInfo sInfo = new SplitDrawingInfo();
                        // The values are read while this transaction is open, because
                        // GetDrawingAttValueByConfig opens attributes through the top transaction.
                        sInfo._DrawingCode = GetDrawingAttValueByConfig(blk, GlobalData.ResultCodeParts);
                        sInfo._DrawingName = GetDrawingAttValueByConfig(blk, GlobalData.ResultNameParts);
                        sInfo._DrawingUnit = innerSpecName;
                        dInfo.Add(sInfo);
                    }
                }

                // Only the database read from disk is disposed; the database of an open document
                // stays with its document.
                if (hasOpened)
                {
                    dwgDB.Dispose();
                    dwgDB = null;
                }

                // With no frames the user may still continue. Cancel becomes an exception and
                // returns false.
                if (blkIdList.Count == 0)
                {
                    DialogResult dr = MessageBox.Show("当前图纸内的图框个数为零是否继续！", "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                    if (dr != DialogResult.OK)
                    {
                        throw new Exception("人为取消！");
                    }
                }

                for (int i = 0; i < dInfo.Count; i++)
                {
                    string drawingCode = dInfo[i]._DrawingCode;
                    if (string.IsNullOrEmpty(drawingCode))
                    {
                        throw new Exception(Path.GetFileName(dwgFilePath) + " 内有带空图号的图框！");
                    }
                    // The message ties these codes and names to splitting the drawing, so they
                    // must hold only characters valid in a file name.
                    if (drawingCode.IndexOfAny(Path.GetInvalidFileNameChars()) != -1)
                    {
                        throw new Exception("<" + drawingCode + ">图号里面带有特殊字符会导致拆图异常！");
                    }
                    string drawingName = dInfo[i]._DrawingName;
                    if (string.IsNullOrEmpty(drawingName))
                    {
                        throw new Exception(Path.GetFileName(dwgFilePath) + " 内有带空图名的图框！");
                    }
                    if (drawingName.IndexOfAny(Path.GetInvalidFileNameChars()) != -1)
                    {
                        throw new Exception("<" + drawingName + ">图名里面带有特殊字符会导致拆图异常！");
                    }
                }

                string tempStr = string.Empty;
                bool flag1 = false;
                // Compares every pair, so a code that appears n times is listed once per pair. For
                // example, three frames coded "A" give the pairs (0,1), (0,2) and (1,2), which
                // produce "<A><A><A>".
                for (int i = 0; i < dInfo.Count; i++)
                {
                    string nameOne = dInfo[i]._DrawingCode;
                    for (int j = i + 1; j < dInfo.Count; j++)
                    {
                        string nameTwo = dInfo[j]._DrawingCode;
                        if (nameOne == nameTwo)
                        {
                            tempStr += "<" + nameOne + ">";
                            flag1 = true;
                        }
                    }
                }

                if (flag1)
                {
                    throw new Exception(Path.GetFileName(dwgFilePath) + "内图号：" + tempStr + "重复！");
                }

                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show("图纸校验异常！原因：" + ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }
        }

        /// <summary>
        /// Opens a shared-area item. The path is DirPath + Code + "." + Suffix, so DirPath must end
        /// with a separator; for example "C:\Share\" with "A-01" and "dwg" gives
        /// "C:\Share\A-01.dwg". Items whose Type is "节点" return at once. The local copy is always
        /// deleted and downloaded again by MainFileID before it is opened. Errors are rethrown
        /// wrapped, so callers must catch them.
        /// </summary>
        public static void OpenShareAreaFile(ListViewItem currentItem)
        {
            StateProgressBar waitBar = new StateProgressBar(BarState.Progress);
            try
            {
                if (currentItem == null)
                {
                    throw new Exception("当前选中项未空！");
                }

                currentItem.Selected = true;
                currentItem.Focused = true;

                ShareInfoDTO treeListViewItem = currentItem.Tag as ShareInfoDTO;
                if (treeListViewItem == null)
                {
                    throw new Exception("选中的列表项没有绑定 shareInfoDTO 信息！");
                }

                if (treeListViewItem.Type.Equals("节点")) return;
                waitBar.ShowProcess(10, "正在开启，请稍候...", treeListViewItem.Name); ;
                waitBar.Show();

                string filePath = treeListViewItem.DirPath;
                if (string.IsNullOrEmpty(filePath))
                {
                    throw new Exception(filePath + "路径为空！");
                }
                filePath = filePath + treeListViewItem.Code + "." + treeListViewItem.Suffix;
                Document curDoc = CADBase.IsDwgOpen(filePath);
                // If the same path is already open, the user chooses whether to close it without
                // saving before it is replaced.
                if (curDoc != null)
                {
                    DialogResult result = MessageBox.Show("当前开启了一个同名图纸是否关闭并打开当前选中图纸？", "提示", MessageBoxButtons.YesNo,
                        MessageBoxIcon.Information);
                    if (result == DialogResult.Yes)
                    {
                        curDoc.CloseAndDiscard();
                    }
                }

                Thread.Sleep(500);
                // Deleting first makes the existence check below true, so the file is always
                // downloaded fresh.
                if (System.IO.File.Exists(filePath)) System.IO.File.Delete(filePath);
                waitBar.ShowProcess(50, "正在开启，请稍候...", treeListViewItem.Name); ;
                if (!System.IO.File.Exists(filePath))
                {
                    ServerProjectData.DownloadFile(treeListViewItem.MainFileID, filePath);
                    if (!System.IO.File.Exists(filePath))
                    {
                        throw new Exception("图纸" + treeListViewItem.Name + "打印文件下载失败！");
                    }
                }

                waitBar.ShowProcess(80, "正在开启，请稍候...", treeListViewItem.Name); ;
                // DWG files open inside the CAD host; any other suffix opens through the shell's
                // default handler for that file type.
                if (treeListViewItem.Suffix.ToUpper().Equals("DWG"))
                {
                    CADBase.OpenDwg(filePath, true);
                }
                else
                    Process.Start(filePath);
                waitBar.ShowProcess(100, "开启完成", treeListViewItem.Name);
            }
            catch (Exception ex)
            {
                // The bar is set to 100 before the rethrow, so the progress display finishes even
                // on failure.
                waitBar.ShowProcess(100, "开启异常", null);
                throw new Exception("打开文件失败！原因：" + ex.Message);
            }
        }

        /// <summary>
        /// Searches the same way as GetNodeByFolderDTOId, but over TreeListViewItem.Items matched
        /// by the ShareInfoDTO ID. Every item it visits must carry a ShareInfoDTO in Tag, and it
        /// returns null when nothing matches.
        /// </summary>
        public static TreeListViewItem GetItemByShareInfoDTOId(TreeListViewItem tlvi, string id)
        {
            TreeListViewItem findnode = null;
            ShareInfoDTO curDTO = tlvi.Tag as ShareInfoDTO;
            if (curDTO.ID == id)
            {
                findnode = tlvi;
            }
            else
            {
                if (tlvi.Items.Count > 0)
                {
                    foreach (TreeListViewItem childItem in tlvi.Items)
                    {
                        ShareInfoDTO childDTO = childItem.Tag as ShareInfoDTO;
                        if (childDTO.ID == id)
                        {
                            findnode = childItem;
                        }
                    }

                    if (findnode == null)
                    {
                        foreach (TreeListViewItem childItem in tlvi.Items)
                        {
                            findnode = GetItemByShareInfoDTOId(childItem, id);
                            if (findnode != null)
                                break;
                        }
                    }
                }
            }

            return findnode;
        }
    }
}
