/*
 * Manages audit-mark annotations in the active ZwCAD drawing: it checks whether any exist, copies
 * new ones in from a side DWG file, reads them out of a file, switches their layers on or off, and
 * deletes them along with their layers. Marks are found in two ways: by the custom entity type
 * GWAUDITMARK through Editor.SelectAll, or by any layer whose name contains GW_Audit_MARK.
 * AttchAuditMark uses the GUIDs from MelleRiaExtentAPI.GetGuid to skip marks the drawing already
 * holds. The mark methods that read the active document return false or an empty list when none is
 * open. ElectricityResultAddDwgFile shows a dialog whose OK handler creates the file, then
 * registers it on the server through ElectricityCreateResultAreaFile and opens it.
 */
using MelleRia.Cad.Common;
using MelleRia.Cad.DataInteraction;
using MelleRia.Common.Base.DTO;
using MelleRia.Common.Base.Tools;
using MelleRiaExtent;
using MelleRiaExtent.CecapMark.MelleRiaMultilineEXT;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.Geometry;
using Application = ZwSoft.ZwCAD.ApplicationServices.Application;

namespace MelleRia.Cad.PlugIn
{
    public partial class FunctionLogic
    {
        /// <summary>
        /// 判断是否存在批注
        /// </summary>
        /// <returns></returns>
        public static bool IsClearAllAuditMark()
        {
            // Returns true only when the drawing has no GWAUDITMARK entities, or when the
            // selection does not succeed. It returns false when at least one exists, when no
            // document is open, or when any exception is thrown.
            try
            {
                // 获取当前文档
                Document acDoc = Application.DocumentManager.MdiActiveDocument;
                if (acDoc == null)
                {
                    return false;
                }
                Editor acEd = acDoc.Editor;
                // The transaction is never committed, so disposing it aborts it. Nothing here
                // writes to the database.
                using (acDoc.Database.TransactionManager.StartTransaction())
                {
                    // DXF group code 0 filters on entity type name, so only the custom mark
                    // entities are selected, whatever layer they are on.
                    TypedValue[] acTypValAr = new TypedValue[] { new TypedValue(0, "GWAUDITMARK") };
                    SelectionFilter acSelFtr = new SelectionFilter(acTypValAr);

                    PromptSelectionResult acSSPrompt = acEd.SelectAll(acSelFtr);
                    // A SelectAll that finds nothing normally reports a status other than OK,
                    // which the else branch also treats as "no marks".
                    if (acSSPrompt.Status == PromptStatus.OK)
                    {
                        if (acSSPrompt.Value.GetObjectIds().Length == 0)
                        {
                            return true;
                        }
                    }
                    else
                    {
                        return true;
                    }
                }
                // Reached only when the selection returned one or more ids, meaning marks are
                // present.
                return false;
            }
            catch (Exception)
            {
                //不处理
                return false;
            }
        }

        /// <summary>
        /// 附加批注
        /// </summary>
        /// <returns></returns>
        public static bool AttchAuditMark(string spiltFilePath)
        {
            // Copies mark entities from the DWG at spiltFilePath into the current space of the
            // active drawing. Only entities on GW_Audit_MARK layers whose GUID is not already held
            // by a mark in the active drawing are copied.
            try
            {
                #region 附加批注

                // 获取当前文档
                Document curDocument = Application.DocumentManager.MdiActiveDocument;
                if (curDocument == null)
                {
                    return false;
                }

                // GUIDs of the marks already in the active drawing. Source entities with a GUID in
                // this list are skipped, so running the method twice does not duplicate marks.
                List<string> auditMarkID = new List<string>();

                Editor acEd = Application.DocumentManager.MdiActiveDocument.Editor;
                using (curDocument.Database.TransactionManager.StartTransaction())
                {
                    TypedValue[] acTypValAr = new TypedValue[] { new TypedValue(0, "GWAUDITMARK") };
                    SelectionFilter acSelFtr = new SelectionFilter(acTypValAr);

                    PromptSelectionResult acSSPrompt = acEd.SelectAll(acSelFtr);
                    if (acSSPrompt.Status == PromptStatus.OK)
                    {
                        foreach (ObjectId id in acSSPrompt.Value.GetObjectIds())
                        {
                            string guid = MelleRiaExtentAPI.GetGuid(id);
                            auditMarkID.Add(guid);
                        }
                    }
                }


                //根据真实路径打开DWG文件

                List<string> Layers = new List<string>();

                // The side database is built without a default drawing and without a document.
                // CloseInput(true) loads it fully into memory and releases the file, so the DWG is
                // not held open while cloning.
                using (Database database = new Database(false, true))
                {
                    database.ReadDwgFile(spiltFilePath, FileShare.ReadWrite, true, "");
                    database.CloseInput(true);

                    ObjectIdCollection ids = new ObjectIdCollection();


                    using (database.TransactionManager.StartTransaction())
                    {
                        TextStyleTable ST = database.TextStyleTableId.GetObject(OpenMode.ForRead) as TextStyleTable;
                        // The text style GW_HXPZ is added to the clone set so the copied marks
                        // keep their text style. If the source file lacks this style, the indexer
                        // throws and the outer catch wraps the error.
                        TextStyleTableRecord STRec = ST["GW_HXPZ"].GetObject(OpenMode.ForRead) as TextStyleTableRecord;
                        ids.Add(STRec.Id);


                        BlockTableRecord btr = database.CurrentSpaceId.GetObject(OpenMode.ForRead) as BlockTableRecord;
                        // Walks only the source file's current space, so marks stored in other
                        // layouts or blocks are not picked up.
                        foreach (ObjectId id in btr)
                        {
                            // Any object whose GUID lookup fails, or that is not an Entity (the
                            // cast yields null and reading Layer throws), is silently skipped
                            // instead of aborting the whole copy.
                            try
                            {
                                string guid = MelleRiaExtentAPI.GetGuid(id);
                                Entity ent = id.GetObject(OpenMode.ForRead) as Entity;
                                // The layer test is a substring match, so any layer name
                                // containing GW_Audit_MARK qualifies, for example a name with a
                                // user prefix before it.
                                if (ent.Layer.IndexOf("GW_Audit_MARK") != -1)
                                {
                                    // Entities with no GUID are ignored. Only marks not already in
                                    // auditMarkID are queued, together with their layer name for
                                    // unlocking.
                                    if (!string.IsNullOrEmpty(guid) && !auditMarkID.Contains(guid))
                                    {
                                        ids.Add(id);
                                        Layers.Add(ent.Layer);
                                    }
                                }
                            }
                            catch (Exception) { }
                        }
                    }

                    if (ids.Count == 0)
                    {
                        //无批注可附加
                        return false;
                    }

                    //解锁图层
                    using (Transaction transaction = curDocument.Database.TransactionManager.StartTransaction())
                    {
                        LayerTable lyrTbl = curDocument.Database.LayerTableId.GetObject(OpenMode.ForRead) as LayerTable;
                        // Layers may hold the same name many times. Unlocking it again is
                        // harmless, and names missing from the active drawing are skipped because
                        // cloning creates those layers.
                        foreach (string name in Layers)
                        {
                            if (lyrTbl.Has(name))
                            {
                                LayerTableRecord ltr1 = lyrTbl[name].GetObject(OpenMode.ForWrite) as LayerTableRecord;
                                ltr1.IsLocked = false;
                            }
                        }
                        // Unlocking is committed in its own transaction before the clone, so the
                        // copied entities land on layers that are not locked.
                        transaction.Commit();
                    }

                    using (Transaction transaction = curDocument.Database.TransactionManager.StartTransaction())
                    {
                        //粘贴批注
                        IdMapping map = new IdMapping();
                        // WblockCloneObjects copies the ids across databases into the active
                        // current space. DuplicateRecordCloning.Ignore keeps any existing
                        // symbol-table record with the same name, such as the GW_HXPZ style or a
                        // layer, instead of overwriting it.
                        database.WblockCloneObjects(ids, curDocument.Database.CurrentSpaceId, map, DuplicateRecordCloning.Ignore, false);
                        //提交
                        transaction.Commit();
                    }

                }

                #endregion
            }
            catch (Exception ex)
            {
                // Every failure, including a missing file or missing text style, is rethrown with
                // the method name as a prefix.
                throw new Exception("AttchAuditMark异常：" + ex.Message);
            }
            // True means the clone step ran. The early returns give false when there is no
            // document or nothing was queued.
            return true;
        }

        /// <summary>
        /// 获取批注信息
        /// </summary>
        /// <param name="spiltFilePath"></param>
        /// <returns></returns>
        public static List<MelleRiaExtent.CEMAuditMark> GetAuditMarkInfo(string spiltFilePath)
        {
            // Reads a DWG at spiltFilePath without opening it in the editor, and builds a
            // CEMAuditMark for each current-space entity that is on a GW_Audit_MARK layer and that
            // MelleRiaExtentAPI.IsMark accepts.
            try
            {
                //存储所有批注集合
                List<MelleRiaExtent.CEMAuditMark> list = new List<MelleRiaExtent.CEMAuditMark>();

                //根据真实路径打开DWG文件
                using (Database database = new Database(false, true))
                {
                    // The file is loaded fully and closed before the walk. The list is returned
                    // after the database is disposed, so each CEMAuditMark must have taken what it
                    // needs in its constructor.
                    database.ReadDwgFile(spiltFilePath, FileShare.ReadWrite, true, "");
                    database.CloseInput(true);

                    ObjectIdCollection ids = new ObjectIdCollection();

                    using (database.TransactionManager.StartTransaction())
                    {
                        BlockTableRecord btr = database.CurrentSpaceId.GetObject(OpenMode.ForRead) as BlockTableRecord;
                        foreach (ObjectId id in btr)
                        {
                            // Unlike AttchAuditMark there is no per-entity try. An object that is
                            // not an Entity, or a failing IsMark or constructor, aborts the whole
                            // read through the outer catch.
                            Entity ent = id.GetObject(OpenMode.ForRead) as Entity;
                            if (ent.Layer.IndexOf("GW_Audit_MARK") != -1)
                            {
                                if (MelleRiaExtentAPI.IsMark(id))
                                {
                                    MelleRiaExtent.CEMAuditMark auditMark = new MelleRiaExtent.CEMAuditMark(id);
                                    list.Add(auditMark);
                                }
                            }
                        }
                    }
                }
                return list;
            }
            catch (Exception ex)
            {
                throw new Exception("GetAuditMarkInfo异常：" + ex.Message);
            }
        }

        /// <summary>
        /// 附加并刷新批注
        /// </summary>
        /// <returns></returns>
        public static bool AuidtMarkAddReactorAndRedraw()
        {
            // Selects every GWAUDITMARK entity in the active drawing and builds a CEMAuditMark for
            // each one. It returns false when the selection is not OK, which includes a drawing
            // with no marks, and true once the transaction commits.
            try
            {
                Document curDocument = Application.DocumentManager.MdiActiveDocument;
                if (curDocument == null)
                {
                    return false;
                }
                using (Transaction trans = curDocument.Database.TransactionManager.StartTransaction())
                {
                    TypedValue[] acTypValAr = new TypedValue[] { new TypedValue(0, "GWAUDITMARK") };
                    SelectionFilter acSelFtr = new SelectionFilter(acTypValAr);

                    PromptSelectionResult acSSPrompt = curDocument.Editor.SelectAll(acSelFtr);
                    if (acSSPrompt.Status != PromptStatus.OK)
                    {
                        return false;
                    }

                    string json = string.Empty;
                    foreach (ObjectId objectId in acSSPrompt.Value.GetObjectIds())
                    {
                        CEMAuditMark auditMark = new CEMAuditMark(objectId);
                        // Collects the mark GUIDs into one comma-separated string. For example,
                        // GUIDs a and b give "a,b," before the trailing comma is trimmed.
                        json += auditMark.Guid + ",";
                    }
                    json = json.TrimEnd(',');

                    List<AuditMarkInfoDTO> getMarksList = null;
                    if (getMarksList != null && getMarksList.Count > 0)
                    {
                        foreach (ObjectId objectId in acSSPrompt.Value.GetObjectIds())
                        {
                            CEMAuditMark auditMark = new CEMAuditMark(objectId);
                            bool isNeedReDraw = false;
                            foreach (AuditMarkInfoDTO item in getMarksList)
                            {
                            }
                            if (isNeedReDraw)
                            {
                                auditMark.ReDraw(auditMark.ID);
                            }
                        }
                    }
                    //提交
                    trans.Commit();
                }
            }
            catch (Exception ex)
            {
                throw new Exception("AuidtMarkAddReactorAndRedraw异常：" + ex.Message);
            }
            return true;
        }

        /// <summary>
        /// 隐藏全部批注
        /// </summary>
        /// <returns></returns>
        public static List<string> SetAuidtMarkAllHide()
        {
            // Turns off every layer in the active drawing whose name contains GW_Audit_MARK.
            // Setting IsOff only changes visibility: the entities stay in the drawing and are not
            // frozen or erased.
            try
            {
                List<string> hideLayers = new List<string>();
                Document curDocument = Application.DocumentManager.MdiActiveDocument;
                if (curDocument == null)
                {
                    return hideLayers;
                }
                using (Transaction trans = curDocument.Database.TransactionManager.StartTransaction())
                {
                    //Getting layer table.
                    LayerTable layerTable = trans.GetObject(curDocument.Database.LayerTableId,
                                                            OpenMode.ForRead) as LayerTable;
                    foreach (var item in layerTable)
                    {
                        // Every layer is opened ForWrite, even those that end up unchanged,
                        // because the name test happens after the open.
                        LayerTableRecord layerTableRecord = trans.GetObject(item,
                                                                                OpenMode.ForWrite)
                                                                                as LayerTableRecord;
                        if (layerTableRecord.Name.IndexOf("GW_Audit_MARK") != -1)
                        {
                            layerTableRecord.IsOff = true;
                        }
                    }
                    trans.Commit();
                }
                return hideLayers;
            }
            catch (Exception ex)
            {
                throw new Exception("SetAuidtMarkAllHide异常：" + ex.Message);
            }
        }

        /// <summary>
        /// 设置批注显示与隐藏
        /// </summary>
        /// <returns></returns>
        public static List<string> SetAuidtMarkIsShow(string nodeText, bool isShow)
        {
            // Shows or hides the mark layers that belong to the users named in nodeText. Layers
            // without GW_Audit_MARK in their name are never touched.
            try
            {
                List<string> hideLayers = new List<string>();
                Document curDocument = Application.DocumentManager.MdiActiveDocument;
                if (curDocument == null)
                {
                    return hideLayers;
                }
                using (Transaction trans = curDocument.Database.TransactionManager.StartTransaction())
                {
                    //Getting layer table.
                    LayerTable layerTable = trans.GetObject(curDocument.Database.LayerTableId,
                                                            OpenMode.ForRead) as LayerTable;
                    foreach (var item in layerTable)
                    {
                        LayerTableRecord layerTableRecord = trans.GetObject(item,
                                                                                OpenMode.ForWrite)
                                                                                as LayerTableRecord;
                        if (layerTableRecord.Name.IndexOf("GW_Audit_MARK") == -1)
                        {
                            continue;
                        }

                        // The user part is the text before the first underscore. For example, a
                        // layer named "abc_GW_Audit_MARK" gives "abc". A name that starts with
                        // GW_Audit_MARK gives "GW", which matches whenever nodeText contains "GW".
                        string userName = layerTableRecord.Name.Split(new char[1] { '_' })[0];
                        // The match is a plain substring test on nodeText, so the user "ab" also
                        // matches a nodeText that contains "abc".
                        if (nodeText.IndexOf(userName) != -1)
                        {
                            // IsOff receives the inverse of isShow, so passing true turns the matching
                            // layers on and passing false turns them off.
                            layerTableRecord.IsOff = !isShow;
                        }
                       
                    }
                    trans.Commit();
                }
                return hideLayers;
            }
            catch (Exception ex)
            {
                // The wrapped message carries the prefix GetAuidtMarkLayers rather than this
                // method's name.
                throw new Exception("GetAuidtMarkLayers异常：" + ex.Message);
            }
        }

        /// <summary>
        /// 清理批注
        /// </summary>
        /// <param name="isDelLayer"></param>
        /// <returns></returns>
        public static bool RemoveAuditMark(bool isDelLayer)
        {
            // Deletes every entity on any GW_Audit_MARK layer in the active drawing. When
            // isDelLayer is true it also erases those layers after making layer 0 current. Any
            // failure shows an error box and returns false instead of throwing.
            try
            {
                Document curDocument = Application.DocumentManager.MdiActiveDocument;
                if (curDocument == null)
                {
                    return false;
                }
                // Ids of the mark layers found, kept for the optional layer erase at the end.
                List<ObjectId> noDelLayers = new List<ObjectId>();
                string json = string.Empty;
                using (Transaction transaction = curDocument.Database.TransactionManager.StartTransaction())
                {
                    //Getting layer table.
                    LayerTable layerTable = transaction.GetObject(curDocument.Database.LayerTableId,
                                                        OpenMode.ForRead) as LayerTable;
                    foreach (var item in layerTable)
                    {
                        LayerTableRecord layerTableRecord = transaction.GetObject(item,
                                                                                OpenMode.ForWrite)
                                                                                as LayerTableRecord;

                        string layerName = layerTableRecord.Name;
                        if ((layerName.IndexOf("GW_Audit_MARK")) != -1)
                        {
                            // Locked layers are unlocked first, because entities on a locked layer
                            // cannot be opened for write or erased in the later transaction.
                            if (layerTableRecord.IsLocked == true)
                            {
                                layerTableRecord.IsLocked = false;
                            }
                            // Layer names are joined with commas to build a single layer filter.
                            json += layerName + ",";
                            noDelLayers.Add(item);
                        }
                    }

                    // The unlock is committed before the selection below, so the erase transaction
                    // sees the layers as unlocked.
                    transaction.Commit();
                }
                json = json.TrimEnd(',');
                ObjectIdCollection collection = new ObjectIdCollection();
                // DXF group code 8 filters on layer name, and a comma separates alternative names,
                // so one SelectAll covers all the collected layers. For example,
                // "a_GW_Audit_MARK,b_GW_Audit_MARK" selects entities on either layer.
                TypedValue[] acTypValAr = new TypedValue[] { new TypedValue(8, json) };
                SelectionFilter acSelFtr = new SelectionFilter(acTypValAr);

                PromptSelectionResult acSSPrompt = curDocument.Editor.SelectAll(acSelFtr);
                if (acSSPrompt.Status == PromptStatus.OK)
                {
                    foreach (ObjectId id in acSSPrompt.Value.GetObjectIds())
                    {
                        collection.Add(id);
                    }
                }

                using (Transaction trans = curDocument.Database.TransactionManager.StartTransaction())
                {
                    foreach (ObjectId objectId in collection)
                    {
                        // Mark entities go through DelMark. Any other entity on these layers is
                        // simply erased.
                        if (MelleRiaExtentAPI.IsMark(objectId))
                        {
                            MelleRiaExtentAPI.DelMark(objectId);//批注删除磁盘文件和记录
                        }
                        else
                        {
                            Entity entity = objectId.GetObject(OpenMode.ForWrite) as Entity;
                            entity.Erase(true);
                        }
                    }
                    trans.Commit();
                }

                #region  //清除空图层
                if (noDelLayers.Count != 0)
                {

                    if (isDelLayer)
                    {
                        using (Transaction trans = curDocument.Database.TransactionManager.StartTransaction())
                        {
                            LayerTable dlt = (LayerTable)trans.GetObject(curDocument.Database.LayerTableId, OpenMode.ForRead);
                            // Layer 0 is made current in its own committed transaction first,
                            // because the current layer cannot be erased. If a mark layer were
                            // current, the erase below would fail.
                            curDocument.Database.Clayer = dlt["0"];//将0层置为当前层
                            trans.Commit();
                        }

                        using (Transaction trans = curDocument.Database.TransactionManager.StartTransaction())
                        {
                            foreach (ObjectId id in noDelLayers)
                            {
                                // The layers are erased only after their entities were erased and
                                // committed, so no live entity still refers to them.
                                LayerTableRecord ltr1 = trans.GetObject(id, OpenMode.ForWrite) as LayerTableRecord;
                                ltr1.Erase(true);
                            }
                            trans.Commit();
                        }
                    }

                }
                #endregion
            }
            catch 
            {
                MessageBox.Show("清理批注异常失败！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 成品区新建图纸
        /// </summary>
        /// <param name="currentNode"></param>
        /// <returns></returns>
        public static bool ElectricityResultAddDwgFile(TreeNode currentNode, ref ResultDrawingDTO resDTO)
        {
            // Creates a new drawing file under the folder tied to currentNode, registers it as a
            // result-area record on the server, and opens it. It returns false when the node is
            // null or the dialog is cancelled, and wraps any other failure in an exception.
            try
            {
                if (currentNode == null)
                {
                    return false;
                }

                TreeNode tempNode = currentNode;
                // Climbs to the nearest MajorFolder ancestor, or the node itself, to get the major
                // name and code for the dialog. The node must sit at or below such a folder,
                // otherwise Parent eventually becomes null and the loop throws.
                while ((tempNode.Tag as ProjectFolderDTO).NodeType != NodeTypes.MajorFolder)
                {
                    tempNode = tempNode.Parent;
                }

                List<string> childNodeTexts = new List<string>();
                foreach (TreeNode node in currentNode.Nodes)
                {
                    // Existing child file names are upper-cased and stripped of their extension,
                    // to reject a code that is already used in this folder.
                    childNodeTexts.Add(Path.GetFileNameWithoutExtension(node.Text.ToUpper()));
                }

                string ModelName = string.Empty;
                Document acDoc = Application.DocumentManager.MdiActiveDocument;
                if (acDoc != null)
                {
                    // The active drawing's file name is passed to the dialog. It is empty when no
                    // document is open.
                    ModelName = Path.GetFileNameWithoutExtension(acDoc.Name);//填充当前的文件名称
                }

                ProjectFolderDTO dro = tempNode.Tag as ProjectFolderDTO;
                MelleRia.Cad.ResourceDialog.CreateDwgFile dlg = new ResourceDialog.CreateDwgFile(currentNode, dro.Name, dro.Code, currentNode, ModelName);
                // The OK handler runs while the dialog is open. It returns early, leaving the
                // dialog up, when dlg.isClose is false or the code is already taken. Otherwise it
                // creates the file and closes the dialog with OK.
                dlg.btn_Ok.Click += (object sender, EventArgs e) =>
                {
                    if (!dlg.isClose)
                        return;

                    if (childNodeTexts.Contains(dlg.FileCode))
                    {
                        MessageBox.Show("该编号已被使用！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return;
                    }

                    string newFile = (currentNode.Tag as ProjectFolderDTO).StrDirPath + "\\" + dlg.FileCode + ".dwg";

                    // An existing file at the target path is deleted first, so File.Copy, which
                    // would fail on an existing file, can write the new one.
                    if (File.Exists(newFile))
                    {
                        File.Delete(newFile);
                    }
                    switch (dlg.CreateType)
                    {
                        case "New":
                            File.Copy(dlg.strTemplatePath, newFile);
                            break;
                        // Saves the active drawing under the new path. The shared
                        // CADReactor.m_SaveComplete flag is cleared before SaveAs and then polled
                        // every 200 ms until it is set.
                        case "Current":
                            Document curDoc = Application.DocumentManager.MdiActiveDocument;
                            using (var curLock = curDoc.LockDocument())
                            {
                                CADReactor.m_SaveComplete = false;
                                curDoc.Database.SaveAs(newFile, true, DwgVersion.AC1021, curDoc.Database.SecurityParameters);
                                // The counter starts at 10 and the prompt appears once it exceeds
                                // 300: 291 sleeps of 200 ms, about 58 seconds. Choosing OK resets
                                // it to 0, so later prompts come after 301 sleeps, about 60
                                // seconds. Cancel stops waiting without checking that the save
                                // finished.
                                int loop = 10;
                                do
                                {
                                    System.Threading.Thread.Sleep(200);
                                    loop++;
                                    if (loop > 300)//大于1分钟
                                    {
                                        if (MessageBox.Show("当前DWG保存超时！是否继续等待？", "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                                        {
                                            loop = 0;
                                        }
                                        else
                                        {
                                            break;
                                        }
                                    }
                                } while (CADReactor.m_SaveComplete == false);
                            }
                            break;
                        case "File":
                            File.Copy(dlg.ChooseFile, newFile);
                            break;
                    }

                    // The path is stored on the dialog so the code after ShowDialog can read it
                    // once the dialog is closed.
                    dlg.m_NewFullPath = newFile;
                    dlg.DialogResult = DialogResult.OK;
                    dlg.Close();
                };
                DialogResult result = dlg.ShowDialog();
                if (result != DialogResult.OK)
                {
                    return false;
                }

                // The server record is created only after the file exists on disk. A null result
                // becomes an exception, although ElectricityCreateResultAreaFile has already shown
                // its own message box.
                resDTO = ElectricityCreateResultAreaFile(currentNode, dlg.FileName, dlg.FileCode);
                if (resDTO == null)
                {
                    throw new Exception("添加成品区记录失败！");
                }
                resDTO.FilePath = dlg.m_NewFullPath;
                resDTO.Suffix = "dwg";

                // Drawings made from a template or a chosen file are opened here. In the "Current"
                // case the active drawing was saved under the new name, so nothing is opened.
                if (dlg.CreateType == "File" || dlg.CreateType == "New")
                {
                    if (!string.IsNullOrEmpty(dlg.m_NewFullPath))
                    {
                        if (File.Exists(dlg.m_NewFullPath))
                        {
                            // If the file is already open, that document is just activated.
                            // CacheTool.ResultAdd runs only when the file is newly opened.
                            Document curDoc = CADBase.IsDwgOpen(dlg.m_NewFullPath);
                            if (curDoc == null)
                            {
                                Document doc = CADBase.OpenDwg(dlg.m_NewFullPath, false);
                                if (doc == null)
                                {
                                    throw new Exception("打开新建图纸是失败！");
                                }
                                CacheTool.ResultAdd(resDTO);
                            }
                            else
                            {
                                CADBase.ActiveDocment(curDoc);
                            }
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception("新建文件异常：" + ex.Message);
            }
        }

        /// <summary>
        /// 成品区新建成品区记录
        /// </summary>
        /// <param name="currentNode"></param>
        /// <returns></returns>
        private static ResultDrawingDTO ElectricityCreateResultAreaFile(TreeNode currentNode, string strFileName, string strFileCode)
        {
            // Builds a ResultDrawingDTO for the new file and sends it to
            // ServerProjectData.NewResultDrawingInfo, returning the server's result. On any
            // failure it shows the error and returns null instead of throwing.
            try
            {
                ResultDrawingDTO dto = new ResultDrawingDTO();
                dto.MonomerInfo = string.Empty;
                ProjectFolderDTO dirDTO = currentNode.Tag as ProjectFolderDTO;
                dto.Name = strFileName;
                dto.Code = strFileCode;
                // The major code comes from the node itself when it is a MajorFolder. Otherwise it
                // comes from the node GetNodeByTpye returns for that type. If none is returned,
                // MajorCode is left unset.
                if (dirDTO.NodeType != NodeTypes.MajorFolder)
                {
                    //判断属性是不是继承自专业文件夹
                    TreeNode pNode = GetNodeByTpye(currentNode, NodeTypes.MajorFolder);
                    if (pNode != null)
                    {
                        dto.MajorCode = (pNode.Tag as ProjectFolderDTO).Code;
                    }
                }
                else
                {
                    dto.MajorCode = dirDTO.Code;
                }
                dto.PrjID = dirDTO.PrjID;
                dto.PrjNodeID = dirDTO.ID;
                // The designer name and id are taken from the logged-in user held in
                // GlobalData.CurUserDTO.
                dto.Designer = GlobalData.CurUserDTO.UserName;
                dto.DesignerID = GlobalData.CurUserDTO.ID;
                ProjectFolderDTO folderDTO = currentNode.Tag as ProjectFolderDTO;
                ResultDrawingDTO result = ServerProjectData.NewResultDrawingInfo(folderDTO.ID, dto);
                if (result == null)
                {
                    throw new Exception("NewResultDrawingInfo 失败！");
                }
                return result;
            }
            catch (Exception ex)
            {
                MessageBox.Show("CreateResultAreaFile异常：" + ex.Message);
                return null;
            }
        }

    }
}
