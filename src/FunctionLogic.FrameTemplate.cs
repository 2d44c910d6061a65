/*
 * Turns a drawing's title-frame block into a reusable frame template and keeps the related border
 * configuration and result files in order. CreateFrameDefultConfig writes a default
 * borderconfig.xml under GlobalData.g_strDesignRootPath. ResultCheck refuses result drawings that
 * are open with unsaved edits or whose size on disk differs from the recorded length.
 * GetAllChildeNodes and DelChildeNodes walk a TreeView subtree; the latter deletes checked results
 * on the server, on disk and in the tree. DrawingDealWithLogic validates the single attribute
 * block of the current drawing, has the user map tags and name the frame, then writes the block
 * into a new DWG.
 */
using MelleRia.Cad.Common;
using MelleRia.Cad.DataInteraction;
using MelleRia.Cad.ResourceDialog;
using MelleRia.Common.Base.DTO;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.GraphicsInterface;

namespace MelleRia.Cad.PlugIn
{
    public partial class FunctionLogic
    {
        #region 新建图框设计相关
        /// <summary>
        /// 创建一个默认的配置文件
        /// </summary>
        /// <returns></returns>
        public static bool CreateFrameDefultConfig()
        {
            // Any exception while building or saving the XML is shown in a message box and turned
            // into a false return, so nothing propagates to the caller.
            try {
                //1.创建一个空文档
                XmlDocument xmlDoc = new XmlDocument();
                //2.创建一个节点
                XmlDeclaration xmlDeclar = xmlDoc.CreateXmlDeclaration("1.0", "UTF-8", null);
                //3.将这个节点添加到Xml文档
                xmlDoc.AppendChild(xmlDeclar);
                //4.创建根节点
                XmlElement rootNode = xmlDoc.CreateElement("", "border", "");

                // Both orientation elements end up holding identical copies of the five size
                // subtrees built below.
                XmlElement horizCreateElement = xmlDoc.CreateElement("Horizontal");
                XmlElement vertiCreateElement = xmlDoc.CreateElement("Vertical");

                // These size elements serve only as templates: they are filled once and then
                // deep-cloned into each orientation, because an XmlNode can have just one parent.
                XmlElement A0CreateElement = xmlDoc.CreateElement("A0");
                XmlElement A1CreateElement = xmlDoc.CreateElement("A1");
                XmlElement A2CreateElement = xmlDoc.CreateElement("A2");
                XmlElement A3CreateElement = xmlDoc.CreateElement("A3");
                XmlElement A4CreateElement = xmlDoc.CreateElement("A4");

                // All attribute values are stored as text, so readers must parse them as numbers
                // themselves.
                XmlElement barCodeCreateElement = xmlDoc.CreateElement("Barcode");
                barCodeCreateElement.SetAttribute("Height", "4.00");
                barCodeCreateElement.SetAttribute("Angle", "0.00");
                barCodeCreateElement.SetAttribute("CorrectPosX", "0.00");
                barCodeCreateElement.SetAttribute("CorrectPosY", "0.00");

                XmlElement QRcodeCreateElement = xmlDoc.CreateElement("QRcode");
                QRcodeCreateElement.SetAttribute("Width", "4.00");
                QRcodeCreateElement.SetAttribute("Height", "4.00");
                QRcodeCreateElement.SetAttribute("Angle", "0.00");
                QRcodeCreateElement.SetAttribute("CorrectPosX", "0.00");
                QRcodeCreateElement.SetAttribute("CorrectPosY", "0.00");

                XmlElement signCreateElement = xmlDoc.CreateElement("Sign");
                signCreateElement.SetAttribute("SignExtWidth", "16.5");
                signCreateElement.SetAttribute("SignExtHeight", "7.00");
                signCreateElement.SetAttribute("Height", "3.00");
                signCreateElement.SetAttribute("Angle", "0.00");
                signCreateElement.SetAttribute("CorrectPosX", "0.00");
                signCreateElement.SetAttribute("CorrectPosY", "0.00");
                
                XmlElement cosignCreateElement = xmlDoc.CreateElement("CoSign");
                cosignCreateElement.SetAttribute("CoSignExtWidth", "11.2");
                cosignCreateElement.SetAttribute("CoSignExtHeight", "4.80");
                cosignCreateElement.SetAttribute("Height", "3.00");
                cosignCreateElement.SetAttribute("Angle", "90.00");
                cosignCreateElement.SetAttribute("CorrectPosX", "0.00");
                cosignCreateElement.SetAttribute("CorrectPosY", "0.00");

                XmlElement stampCreateElement = xmlDoc.CreateElement("Stamp");
                stampCreateElement.SetAttribute("StampExtWidth", "17.5");
                stampCreateElement.SetAttribute("StampExtHeight", "8.00");
                stampCreateElement.SetAttribute("Angle", "0.00");
                stampCreateElement.SetAttribute("CorrectPosX", "0.00");
                stampCreateElement.SetAttribute("CorrectPosY", "0.00");

                // ChildStamp is the only nested element, and it positions itself with
                // RelativePosX/Y rather than CorrectPosX/Y. That is why Stamp is later cloned deep
                // while the other leaf elements are cloned shallow.
                XmlElement childstampCreateElement = xmlDoc.CreateElement("ChildStamp");
                childstampCreateElement.SetAttribute("StampExtWidth", "17.5");
                childstampCreateElement.SetAttribute("StampExtHeight", "8.00");
                childstampCreateElement.SetAttribute("Angle", "0.00");
                childstampCreateElement.SetAttribute("RelativePosX", "9");
                childstampCreateElement.SetAttribute("RelativePosY", "4");
                stampCreateElement.AppendChild(childstampCreateElement);

                // CloneNode(false) on an element copies its attributes but not its children. Every
                // size therefore gets Barcode, QRcode, Sign and CoSign once, and Stamp twice, each
                // Stamp carrying its own ChildStamp copy.
                A0CreateElement.AppendChild(barCodeCreateElement.CloneNode(false));
                A0CreateElement.AppendChild(QRcodeCreateElement.CloneNode(false));
                A0CreateElement.AppendChild(signCreateElement.CloneNode(false));
                A0CreateElement.AppendChild(cosignCreateElement.CloneNode(false));
                A0CreateElement.AppendChild(stampCreateElement.CloneNode(true));
                A0CreateElement.AppendChild(stampCreateElement.CloneNode(true));

                A1CreateElement.AppendChild(barCodeCreateElement.CloneNode(false));
                A1CreateElement.AppendChild(QRcodeCreateElement.CloneNode(false));
                A1CreateElement.AppendChild(signCreateElement.CloneNode(false));
                A1CreateElement.AppendChild(cosignCreateElement.CloneNode(false));
                A1CreateElement.AppendChild(stampCreateElement.CloneNode(true));
                A1CreateElement.AppendChild(stampCreateElement.CloneNode(true));

                A2CreateElement.AppendChild(barCodeCreateElement.CloneNode(false));
                A2CreateElement.AppendChild(QRcodeCreateElement.CloneNode(false));
                A2CreateElement.AppendChild(signCreateElement.CloneNode(false));
                A2CreateElement.AppendChild(cosignCreateElement.CloneNode(false));
                A2CreateElement.AppendChild(stampCreateElement.CloneNode(true));
                A2CreateElement.AppendChild(stampCreateElement.CloneNode(true));

                A3CreateElement.AppendChild(barCodeCreateElement.CloneNode(false));
                A3CreateElement.AppendChild(QRcodeCreateElement.CloneNode(false));
                A3CreateElement.AppendChild(signCreateElement.CloneNode(false));
                A3CreateElement.AppendChild(cosignCreateElement.CloneNode(false));
                A3CreateElement.AppendChild(stampCreateElement.CloneNode(true));
                A3CreateElement.AppendChild(stampCreateElement.CloneNode(true));

                A4CreateElement.AppendChild(barCodeCreateElement.CloneNode(false));
                A4CreateElement.AppendChild(QRcodeCreateElement.CloneNode(false));
                A4CreateElement.AppendChild(signCreateElement.CloneNode(false));
                A4CreateElement.AppendChild(cosignCreateElement.CloneNode(false));
                A4CreateElement.AppendChild(stampCreateElement.CloneNode(true));
                A4CreateElement.AppendChild(stampCreateElement.CloneNode(true));

                // The resulting tree is border / Horizontal|Vertical / A0..A4 / {Barcode, QRcode,
                // Sign, CoSign, Stamp, Stamp}. The original template elements are never attached
                // to the document.
                horizCreateElement.AppendChild(A0CreateElement.CloneNode(true));
                horizCreateElement.AppendChild(A1CreateElement.CloneNode(true));
                horizCreateElement.AppendChild(A2CreateElement.CloneNode(true));
                horizCreateElement.AppendChild(A3CreateElement.CloneNode(true));
                horizCreateElement.AppendChild(A4CreateElement.CloneNode(true));

                vertiCreateElement.AppendChild(A0CreateElement.CloneNode(true));
                vertiCreateElement.AppendChild(A1CreateElement.CloneNode(true));
                vertiCreateElement.AppendChild(A2CreateElement.CloneNode(true));
                vertiCreateElement.AppendChild(A3CreateElement.CloneNode(true));
                vertiCreateElement.AppendChild(A4CreateElement.CloneNode(true));

                rootNode.AppendChild(horizCreateElement);
                rootNode.AppendChild(vertiCreateElement);

                //5.将根节点添加到文档中
                xmlDoc.AppendChild(rootNode);

                // Save overwrites any existing borderconfig.xml in the design root. The path is
                // built by plain concatenation with a backslash, so the root path must not already
                // end in one.
                xmlDoc.Save(GlobalData.g_strDesignRootPath + "\\borderconfig.xml");
            }
            catch (Exception ex) {
                MessageBox.Show("创建默认配置异常：" + ex.Message, "协同设计", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 成果校验
        /// </summary>
        /// <param name="selDWGFiles"></param>
        /// <returns></returns>
        public static bool ResultCheck(List<ResultDrawingDTO> selDWGFiles)
        {
            // The first file that fails either check ends the loop with an exception whose message
            // gets the "成果校验：" prefix. The method never returns false; a null list also surfaces
            // as a wrapped exception.
            try {
                foreach (var item in selDWGFiles) {
                    string path = item.FilePath;
                    // When the drawing is open in CAD it is activated before DBMOD is read, so the
                    // value tested belongs to the active document. Any nonzero DBMOD means unsaved
                    // changes and rejects the file.
                    Document resultDoc = CADBase.IsDwgOpen(path);
                    if (resultDoc != null) {
                        CADBase.ActiveDocment(resultDoc);
                        int dbmod = Convert.ToInt32(ZwSoft.ZwCAD.ApplicationServices.Application.GetSystemVariable("DBMOD"));
                        if (dbmod != 0) {
                            throw new Exception("检测到" + Path.GetFileName(item.FilePath) + "有修改！请先上传文件或者获取新版！");
                        }
                    }
                    // A file missing from disk is not an error here. For a file that exists, only
                    // its byte length is compared with the FileLength recorded in the DTO.
                    if (File.Exists(item.FilePath)) {
                        FileInfo fileInfo = new FileInfo(item.FilePath);
                        if (fileInfo.Length != item.FileLength) {
                            throw new Exception("检测到" + Path.GetFileName(item.FilePath) + "有修改!请先上传文件或者获取新版！");
                        }
                    }

                }
            }
            catch (Exception ex) {
                throw new Exception("成果校验：" + ex.Message);
            }
            return true;
        }

        /// <summary>
        /// 获取当前节点下的所有节点
        /// </summary>
        /// <param name="currentNode"></param>
        /// <param name="allChildeNodes"></param>
        /// <returns></returns>
        public static bool GetAllChildeNodes(TreeNode currentNode, ref List<TreeNode> allChildeNodes)
        {
            // Depth-first pre-order collection. Each child is appended before its own descendants,
            // and currentNode itself is not added. Example: a root with children A(A1, A2) and B
            // yields A, A1, A2, B. The list is appended to, never cleared.
            try {
                foreach (TreeNode item in currentNode.Nodes) {
                    allChildeNodes.Add(item);
                    // The check only skips a call; recursing into a leaf would add nothing anyway.
                    if (item.Nodes.Count > 0) {
                        FunctionLogic.GetAllChildeNodes(item, ref allChildeNodes);
                    }
                }
            }
            catch (Exception ex) {
                throw new Exception("GetAllChildeNodes：" + ex.Message);
            }
            return true;
        }

        /// <summary>
        /// 删除当前节点下所有勾选的节点
        /// </summary>
        /// <param name="currentNode"></param>
        /// <returns></returns>
        public static bool DelChildeNodes(TreeNode currentNode)
        {
            // Children are processed before their parent decides about itself. Checked descendants
            // are therefore deleted even when the parent is unchecked, and when a checked parent
            // is removed its remaining unchecked children leave the tree with it.
            try {
                for (int i = 0; i < currentNode.Nodes.Count; i++) {
                    TreeNode node = currentNode.Nodes[i];
                    if (node.Nodes.Count > 0) {
                        FunctionLogic.DelChildeNodes(node);
                    }
                    // Unchecked nodes stay; their subtree was already handled by the recursive
                    // call above.
                    if (node.Checked == false) {
                        continue;
                    }
                    var r = node.Tag as ResultDrawingDTO;
                    string strErr = string.Empty;
                    // Local deletion happens only after the server call succeeds. On failure the
                    // text in strErr is discarded and the node is kept. Nodes whose Tag is not a
                    // ResultDrawingDTO are never touched.
                    if (r != null && ServerProjectData.DeleteCreatInfToUri(r.ID, ref strErr)) {
                        string path = r.FilePath;
                        // An open copy of the drawing is closed through CADBase.CloseAndSave
                        // before the file on disk is deleted.
                        Document doc = CADBase.IsDwgOpen(path);
                        if (doc != null)
                            CADBase.CloseAndSave(doc, true);
                        if (File.Exists(path)) {
                            File.Delete(path);
                        }
                        node.Remove();
                        // Remove shifts the following siblings down one index. Stepping i back
                        // makes the next sibling land at the same index; without it, that sibling
                        // would be skipped.
                        i--;
                    }

                }
            }
            catch (Exception ex) {
                throw new Exception("DelChildeNodes：" + ex.Message);
            }
            return true;
        }

        /// <summary>
        /// 图纸处理逻辑
        /// </summary>
        /// <param name="curDoc"></param>
        /// <returns></returns>
        public static bool DrawingDealWithLogic(Document curDoc, FrameManageDlg frameManageDlg, ref string templatePath)
        {
            // Returns false when there are no inserts or when the user cancels either dialog. An
            // unsuitable block throws instead, and templatePath is set only after the new DWG has
            // been saved.
            try {
                //1.获取当前文档中的属性块
                ObjectIdCollection blockIdCollect = new ObjectIdCollection();
                // DxfCode.Start "Insert" restricts SelectAll to block references across the whole
                // drawing. A non-OK status, such as when nothing matches, ends the method with
                // false and no message.
                TypedValue[] values = new TypedValue[] { new TypedValue((int)DxfCode.Start, "Insert") };
                SelectionFilter filter = new SelectionFilter(values);
                //1.1.全选
                PromptSelectionResult res = curDoc.Editor.SelectAll(filter);
                if (res.Status != PromptStatus.OK) {
                    return false;
                }
                //1.2.遍历选择集
                using (Transaction trans = curDoc.Database.TransactionManager.StartTransaction()) {
                    //1.3.遍历当前文档内实体
                    foreach (ObjectId id in res.Value.GetObjectIds()) {
                        //将对象打开为blockReference
                        BlockReference blockRef = id.GetObject(OpenMode.ForRead) as BlockReference;
                        // Only references owned by the current space and carrying at least one
                        // attribute are counted as candidate frames.
                        if ((blockRef == null) || (blockRef.BlockId != curDoc.Database.CurrentSpaceId)) {
                            continue;
                        }
                        if (blockRef.AttributeCollection.Count == 0) {
                            continue;
                        }
                        blockIdCollect.Add(id);
                    }
                }
                //2.校验块能否满足要求
                //2.1 块数量只能1个
                if (blockIdCollect.Count == 0) {
                    throw new Exception("当前文件内的属性块个数为 0 ！");
                }
                // Exactly one candidate is accepted; zero or several are reported as errors.
                if (blockIdCollect.Count > 1) {
                    throw new Exception("当前文件内的属性块个数不止一个！");
                }
                string blockName = string.Empty;
                TemplateInfo templateInfo = null;
                //2.2 属性块比例是1 大小需要在标准图框中可以匹配得到
                using (Transaction trans = curDoc.Database.TransactionManager.StartTransaction()) {
                    //2.2.1 获取图框大小
                    templateInfo = new TemplateInfo();
                    Extents3d blockExtent = new Extents3d();
                    BlockReference blockRef = blockIdCollect[0].GetObject(OpenMode.ForRead) as BlockReference;
                    blockName = blockRef.Name;
                    // Only the X factor is tested. When it is not 1, all three factors are reset
                    // to 1 before the extents are taken, so the scale read back below is then 1.
                    if (blockRef.ScaleFactors.X != 1.0) {
                        blockRef.UpgradeOpen();
                        blockRef.ScaleFactors = new Scale3d(1.0, 1.0, 1.0);
                    }
                    TemplateInfoManager.GetInstance().GetBlockExt(blockRef, ref blockExtent);
                    double scale = blockRef.ScaleFactors.X;
                    templateInfo.scale = scale;
                    // Worked example: extents from (0,0) to (420,297) at scale 1 give width 420
                    // and height 297. BlockIsFrame matches these against the standard sizes loaded
                    // by InitTemplateInfos. templateInfo is passed by ref, and its size field is
                    // read later to build the file name.
                    templateInfo.width = (blockExtent.MaxPoint.X - blockExtent.MinPoint.X) / scale;
                    templateInfo.height = (blockExtent.MaxPoint.Y - blockExtent.MinPoint.Y) / scale;
                    //2.2.2 验证当前块能否和图框匹配
                    TemplateInfoManager.GetInstance().InitTemplateInfos();
                    if (TemplateInfoManager.GetInstance().BlockIsFrame(ref templateInfo) == false) {
                        string err = string.Format("检测出的比例为1:1情况下当前属性块的宽为{0} 高为{1} 不符合标准图框尺寸!",
                            templateInfo.width,
                            templateInfo.height);
                        throw new Exception(err);
                    }
                }
                //2.3 块内可以使用的实体类型有限制(直线  多段线  文字  填充剖面)
                DBObjectCollection ents = new DBObjectCollection();
                // GetBlockEnts explodes the reference into ents, so the type check below runs on
                // the block's contents rather than on the insert itself.
                using (Transaction trans = curDoc.Database.TransactionManager.StartTransaction()) {
                    BlockReference blockRef = blockIdCollect[0].GetObject(OpenMode.ForRead) as BlockReference;
                    GetBlockEnts(blockRef, ref ents);
                }
                // Allowed kinds are any Curve (lines, polylines, arcs and so on), points,
                // single-line and multiline text, hatches, dimensions, OLE frames and nested block
                // references. AttributeDefinition passes because it derives from DBText. A
                // non-Entity object casts to null, fails every test and is rejected.
                foreach (DBObject curEnt in ents)
                {
                    bool flag = false;
                    Entity tempEnt = curEnt as Entity;
                    if (tempEnt is Curve) {
                        flag = true;
                    }
                    if (tempEnt is DBPoint) {
                        flag = true;
                    }
                    if (tempEnt is DBText) {
                        flag = true;
                    }
                    if (tempEnt is Hatch) {
                        flag = true;
                    }
                    if (tempEnt is MText) {
                        flag = true;
                    }
                    if (tempEnt is Dimension) {
                        flag = true;
                    }
                    if (tempEnt is Ole2Frame) {
                        flag = true;
                    }
                    if (tempEnt is BlockReference) {
                        flag = true;
                    }
                    if (flag == false) {
                        string err = string.Format("当前属性块内使用了未知的实体类型!",
                            templateInfo.width,
                            templateInfo.height);
                        throw new Exception(err);
                    }
                }
                //1.3.1 将属性Block内的文字样式都保存下来
                System.Collections.Generic.List<string> styleName = new List<string>();
                using (Transaction trans = curDoc.Database.TransactionManager.StartTransaction()) {
                    BlockReference blockRef = blockIdCollect[0].GetObject(OpenMode.ForRead) as BlockReference;
                    GetBlockTextStyles(blockRef, ref styleName);
                }
                //1.3.2 校验文字标签样式是否一样
                List<string> blockTags = new List<string>();
                // Tags are taken from the insert's attribute references, in collection order.
                using (Transaction trans = curDoc.Database.TransactionManager.StartTransaction()) {
                    BlockReference blockRef = blockIdCollect[0].GetObject(OpenMode.ForRead) as BlockReference;
                    foreach (ObjectId objId in blockRef.AttributeCollection) {
                        AttributeReference attRef = objId.GetObject(OpenMode.ForRead) as AttributeReference;
                        blockTags.Add(attRef.Tag);
                    }
                }
                //2.2.2 读取图框配置文件信息
                List<string> attConfigItems = new List<string>();
                // Builds the expected tag names from the configured attribute groups. For
                // Standard, Barcode, QRcode and Stamp, a count above 1 expands to numbered tags:
                // label "X" with count 3 gives X1, X2, X3. A count of 1 or less gives the bare
                // label, even when the count is 0.
                foreach (var item in GlobalData.FrameDefaultAttMge.m_Standard) {
                    if (item.count > 1) {
                        for (int i = 0; i < item.count; i++) {
                            attConfigItems.Add(item.label + (i + 1));
                        }
                    } else {
                        attConfigItems.Add(item.label);
                    }
                }
                foreach (var item in GlobalData.FrameDefaultAttMge.m_Barcode) {
                    if (item.count > 1) {
                        for (int i = 0; i < item.count; i++) {
                            attConfigItems.Add(item.label + (i + 1));
                        }
                    } else {
                        attConfigItems.Add(item.label);
                    }
                }
                foreach (var item in GlobalData.FrameDefaultAttMge.m_QRcode) {
                    if (item.count > 1) {
                        for (int i = 0; i < item.count; i++) {
                            attConfigItems.Add(item.label + (i + 1));
                        }
                    } else {
                        attConfigItems.Add(item.label);
                    }
                }
                foreach (var item in GlobalData.FrameDefaultAttMge.m_Stamp) {
                    if (item.count > 1) {
                        for (int i = 0; i < item.count; i++) {
                            attConfigItems.Add(item.label + (i + 1));
                        }
                    } else {
                        attConfigItems.Add(item.label);
                    }
                }
                // Sign and CoSign labels are always numbered from 1, even when the count is 1, and
                // a count of 0 adds nothing. Example: label "X", count 1, with the date flag set
                // gives "X1签名" and "X1签名日期".
                foreach (var item in GlobalData.FrameDefaultAttMge.m_Sign) {
                    for (int i = 1; i <= item.count; i++) {
                        var label = item.label + (i);
                        attConfigItems.Add(label + "签名");
                        if (item.isNeedDate) {
                            attConfigItems.Add(label + "签名日期");
                        }
                        if (item.IsNeedMajor) {
                            attConfigItems.Add(label + "签名专业");
                        }
                    }
                }
                foreach (var item in GlobalData.FrameDefaultAttMge.m_Cosign) {
                    for (int i = 1; i <= item.count; i++) {
                        var label = item.label + (i);
                        attConfigItems.Add(label + "签名");
                        if (item.isNeedDate) {
                            attConfigItems.Add(label + "签名日期");
                        }
                        if (item.IsNeedMajor) {
                            attConfigItems.Add(label + "签名专业");
                        }
                    }
                }
                // Produces two lists of equal length. Position k pairs an expected tag with the
                // same tag from the block, or with an empty string when the block lacks it. Block
                // tags unknown to the configuration are then appended opposite an empty expected
                // entry. Example: config [A, B] and tags [B, Z] become config [A, B, ""] and block
                // ["", B, Z].
                List<string> toDoList = new List<string>();
                foreach (var item in attConfigItems) {
                    if (blockTags.Contains(item)) {
                        toDoList.Add(item);
                    } else {
                        toDoList.Add(string.Empty);
                    }
                }
                foreach (var item in blockTags) {
                    if (!attConfigItems.Contains(item)) {
                        attConfigItems.Add(string.Empty);
                        toDoList.Add(item);
                    }
                }
                // The frame manager window is hidden while the modal mapping dialog is up and
                // restored on both outcomes. Cancelling ends the method with false.
                PrjExploreHelper.m_FrameManage.Hide();
                var attributeContrastForm = new AttributeContrastDlg(attConfigItems, toDoList);
                if (attributeContrastForm.ShowDialog() != DialogResult.OK) {
                    PrjExploreHelper.m_FrameManage.Show();
                    return false;
                }
                PrjExploreHelper.m_FrameManage.Show();
                //2.3 弹出重命名窗口
                string frameType = string.Empty;
                // With nothing selected, the first frame type in the list is used. An empty list
                // makes Items[0] throw, and that exception is reported with the method's prefix.
                if (frameManageDlg.lv_FrameType.SelectedItems.Count != 0) {
                    frameType = frameManageDlg.lv_FrameType.SelectedItems[0].Text;
                } else {
                    frameType = frameManageDlg.lv_FrameType.Items[0].Text;
                }
                //2.3 根据模板大小种类选择
                //2.3.1 获取横竖框
                string dir = string.Empty;
                // A size containing the "<H>" marker means a horizontal frame; any other size is
                // treated as vertical.
                if (templateInfo.size.Contains("<H>")) {
                    dir = "横框";
                } else {
                    dir = "竖框";
                }
                //2.3.2 获取幅面
                string size = templateInfo.size;
                size = size.Replace("<H>", "");
                size = size.Replace("<V>", "");
                size = size.Replace("/", "-");
                var dlg = new FrameNameImport(frameType, dir, size);
                if (dlg.ShowDialog() != DialogResult.OK) {
                    return false;
                }
                //3 复制块到临时文件
                string newFrameName = frameType + "_" + dir + "_" + size + "_" + dlg.tb_FrameName.Text + ".dwg";
                string newFramePath = GlobalData.g_strDesignRootPath + "\\" + newFrameName;
                ObjectIdCollection objIds = new ObjectIdCollection();
                ObjectIdCollection styleIds = new ObjectIdCollection();
                // The block definition is looked up by the insert's name, and each collected style
                // by its name. A name missing from its table makes the indexer throw.
                using (Transaction mTrans = curDoc.Database.TransactionManager.StartTransaction()) {
                    BlockTable bt = mTrans.GetObject(curDoc.Database.BlockTableId, OpenMode.ForRead) as BlockTable;
                    BlockTableRecord modelSpace = mTrans.GetObject(bt[blockName], OpenMode.ForRead) as BlockTableRecord;
                    objIds.Add(modelSpace.Id);
                    TextStyleTable textStyles = mTrans.GetObject(curDoc.Database.TextStyleTableId, OpenMode.ForRead) as TextStyleTable;
                    foreach (var item in styleName) {
                        var textStyle = mTrans.GetObject(textStyles[item], OpenMode.ForRead) as TextStyleTableRecord;
                        styleIds.Add(textStyle.Id);
                    }
                }
                // An existing template with the same file name is replaced.
                if (File.Exists(newFramePath)) {
                    File.Delete(newFramePath);
                }
                using (Database db = new Database()) {
                    using (Transaction trans = db.TransactionManager.StartTransaction()) {
                        // The styles and the definition have different owners, so each is cloned
                        // into its own table.
                        if (styleIds.Count > 0) {
                            // DuplicateRecordCloning.Ignore keeps a record the new database
                            // already holds under the same name, instead of overwriting it with
                            // the source copy.
                            curDoc.Database.WblockCloneObjects(styleIds, db.TextStyleTableId, new IdMapping(), DuplicateRecordCloning.Ignore, false);
                        }
                        IdMapping idMap = new IdMapping();
                        // Cloning the definition into the new block table also brings over the
                        // objects it depends on. idMap records the source-to-clone pairs.
                        curDoc.Database.WblockCloneObjects(objIds,
                            db.BlockTableId,
                            idMap,
                            DuplicateRecordCloning.Ignore,
                            false);
                        // Committing here matters because the following transactions look the
                        // cloned definition up by name.
                        trans.Commit();
                    }
                    //3.2 修改block名字
                    string frameEngName = Path.GetFileNameWithoutExtension(newFrameName) + "_GW";
                    using (Transaction trans = db.TransactionManager.StartTransaction()) {
                        BlockTable bt = trans.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                        // The clone still carries the source block name, so it is found by
                        // blockName. The rename must be committed before the next transaction
                        // looks the block up by its new name.
                        BlockTableRecord modelSpace = trans.GetObject(bt[blockName], OpenMode.ForWrite) as BlockTableRecord;
                        modelSpace.Name = frameEngName;
                        trans.Commit();
                    }
                    //3.3 插入block
                    using (Transaction trans = db.TransactionManager.StartTransaction()) {
                        BlockTable bt = trans.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                        BlockTableRecord modelSpace = trans.GetObject(bt[frameEngName], OpenMode.ForRead) as BlockTableRecord;
                        Point3d point3d = Point3d.Origin;
                        // One reference to the renamed definition is placed at the origin in the
                        // new database's current space.
                        BlockReference blockReference = new BlockReference(point3d, modelSpace.Id);
                        CADBase.AddToCurrentSpace(blockReference, db);
                        //处理属性布局
                        Vector3d vec = point3d.GetAsVector();
                        // The displacement is built from the insertion point, which is the origin,
                        // so the attribute references keep the positions of their definitions.
                        Matrix3d mat = Matrix3d.Displacement(vec);
                        foreach (ObjectId objId in modelSpace) {
                            Entity attrDef = trans.GetObject(objId, OpenMode.ForRead) as Entity;
                            //1.1 找到属性块
                            if (attrDef is AttributeDefinition) {
                                var curAttr = attrDef as AttributeDefinition;
                                AttributeReference attRef = new AttributeReference();
                                attRef.SetAttributeFromBlock(curAttr, mat);
                                blockReference.AttributeCollection.AppendAttribute(attRef);
                                trans.AddNewlyCreatedDBObject(attRef, true);
                            }
                        }
                        //3.5 保存
                        trans.Commit();
                    }
                    // The template is written in the AC1021 DWG format, reusing the new database's
                    // own security parameters.
                    db.SaveAs(newFramePath, false, DwgVersion.AC1021, db.SecurityParameters);
                }
                templatePath = newFramePath;
            }
            catch (Exception ex) {
                // Every failure, including those raised by the validation steps above, is rethrown
                // with the "图纸处理：" prefix and the original message.
                throw new Exception("图纸处理：" + ex.Message);
            }
            return true;
        }
        /// <summary>
        /// Explodes the reference and inspects the pieces, recursing into nested references. Pieces
        /// that are not text leave styleName empty and are skipped. Names are added without
        /// duplicates, in the order first seen.
        /// </summary>
        private static bool GetBlockTextStyles(BlockReference blkRef, ref System.Collections.Generic.List<string> styleNames)
        {
            DBObjectCollection dBObjectCollection = new DBObjectCollection();
            blkRef.Explode(dBObjectCollection);
            for (int i = 0; i < dBObjectCollection.Count; i++)
            {
                Entity entity = dBObjectCollection[i] as Entity;
                if (entity == null)
                {
                    continue;
                }
                if (entity is BlockReference)
                {
                    GetBlockTextStyles(entity as BlockReference, ref styleNames);
                }
                else
                {
                    string styleName = string.Empty;
                    if (entity is DBText) {
                        DBText dBText = entity as DBText;
                        styleName = dBText.TextStyleName;
                    }
                    if (entity is MText) {
                        MText dBText = entity as MText;
                        styleName = dBText.TextStyleName;
                    }
                    // This test repeats the DBText branch for attribute definitions, since
                    // AttributeDefinition derives from DBText; the style name it yields is the
                    // same.
                    if (entity is AttributeDefinition) {
                        AttributeDefinition dBText = entity as AttributeDefinition;
                        styleName = dBText.TextStyleName;
                    }
                    // The comparison ignores letter case, so "Standard" and "STANDARD" both abort
                    // the whole template import.
                    if (styleName.ToUpper() == "STANDARD") {
                        throw new Exception("当前块里面使用了 Standard 文字样式！不建议使用！");
                    }
                    if (!string.IsNullOrEmpty(styleName) && !styleNames.Contains(styleName)) {
                        styleNames.Add(styleName);
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Explodes into the caller's collection, so results from nested calls accumulate in the
        /// same ents. The loop tests i against the live Count, so items appended during the walk
        /// are visited too. Nested references stay in the collection alongside their pieces.
        /// </summary>
        private static bool GetBlockEnts(BlockReference blkRef, ref DBObjectCollection ents)
        {
            blkRef.Explode(ents);
            for (int i = 0; i < ents.Count; i++)
            {
                Entity entity = ents[i] as Entity;
                if (entity == null)
                {
                    continue;
                }
                if (entity is BlockReference)
                {
                    // Recursion into a nested reference happens only when that piece has a valid
                    // ObjectId.
                    if (entity.Id.IsValid) {
                        GetBlockEnts(entity as BlockReference, ref ents);
                    }
                }
            }
            return true;
        }
        #endregion
    }
}
