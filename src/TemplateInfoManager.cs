/*
 * Recognises drawing frames in the active ZwCAD drawing by their size, marks each one with a
 * frame-area object, and manages named attribute areas inside those frames.
 * AutoInsertTemplteProcess loads frame sizes through InitTemplateInfos. RunLogic then matches
 * block references, straight polylines and chained axis-aligned lines against those sizes.
 * Finally, each frame's attribute-area text is read into a replacement template block placed
 * beside it. The matchers share the singleton's m_TemplateInfos and m_AutoScales, so
 * InitTemplateInfos must run first. Frames and attribute areas store serialized TemplateInfo or
 * TemplateAttInfo, and attribute offsets are unscaled and measured from the frame's lower-right
 * corner.
 */
namespace MelleRia.Cad.PlugIn
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using MelleRia.Cad.Common;
    using MelleRia.Cad.DataInteraction;
    using MelleRia.Cad.ResourceDialog;
    using MelleRia.Common.Base.DTO;
    using MelleRiaExtent;
    using ZwSoft.ZwCAD.ApplicationServices;
    using ZwSoft.ZwCAD.DatabaseServices;
    using ZwSoft.ZwCAD.EditorInput;
    using ZwSoft.ZwCAD.Geometry;
    using LispDataType = ZwSoft.ZwCAD.Runtime.LispDataType;

    /// <summary>
    /// Singleton that holds the frame sizes and the detection state. The private constructor forces
    /// every caller through GetInstance, so BlockIsFrame and PolylineIsFrame, which read
    /// GetInstance().m_TemplateInfos, see the same list that InitTemplateInfos filled.
    /// </summary>
    public class TemplateInfoManager
    {
        /// <summary>
        /// Scale of each frame matched by BlockIsFrame or PolylineIsFrame, in detection order.
        /// AutoInsertTemplteProcess clears it at the start of each run, so it holds only that run's
        /// scales.
        /// </summary>
        public List<double> m_AutoScales = new List<double>();
        public ObjectId m_TxtStyleId;
        /// <summary>
        /// Single instance, created lazily by GetInstance.
        /// </summary>
        private static TemplateInfoManager m_Instans;
        /// <summary>
        /// Frame sizes read from the FRAMESIZE INI section, each with a size name, height and width
        /// but no scale or insertion point. Until InitTemplateInfos runs the list is empty, and
        /// every frame matcher returns false.
        /// </summary>
        public List<TemplateInfo> m_TemplateInfos = new List<TemplateInfo>();
        public ZwSoft.ZwCAD.Runtime.ProgressMeter m_ProgressMeter;
        /// <summary>
        /// Angle tolerance of 1e-10 radians, which RunLogic uses to accept only lines that are
        /// exactly horizontal or vertical.
        /// </summary>
        public double tolMin = Math.Pow(10.0, -10.0);
        public double tolMax = Math.Pow(10.0, 10.0);

        private TemplateInfoManager()
        {
        }

        /// <summary>
        /// Creates the instance on the first call and returns that same object on every later call.
        /// </summary>
        public static TemplateInfoManager GetInstance()
        {
            if (m_Instans == null)
            {
                m_Instans = new TemplateInfoManager();
            }

            return m_Instans;
        }

        /// <summary>
        /// The steps run in this order: reload frame sizes, run AUDIT, switch to the World UCS,
        /// zoom to extents, and clear the GW_MARK and GW_TEMPLATE layers. Frames are then detected
        /// with RunLogic. For each detected frame the method harvests text from the checked
        /// template's attribute areas and inserts the matching replacement block with attributes.
        /// It returns true once the loop over frames has finished.
        /// </summary>
        public bool AutoInsertTemplteProcess()
        {
            // Wait-style progress form shown for the whole run; ShowProcess reports 10, 40, 50, 80
            // and 100 percent as the stages complete.
            StateProgressBar formTip = new StateProgressBar(BarState.Wait);
            formTip.Show();

            try
            {
                Document doc = Application.DocumentManager.MdiActiveDocument;

                m_AutoScales.Clear();

                // The frame-size list is reloaded before RunLogic because BlockIsFrame and
                // PolylineIsFrame compare against m_TemplateInfos.
                formTip.ShowProcess(10, "自动识别开始，请稍候...", doc.Name);
                //将模板信息保存到框体信息读取对象
                InitTemplateInfos();

                //Audit
                ResultBuffer resBuf = new ResultBuffer();
                // Each ResultBuffer holds one command name and its answers and is sent through
                // CppImport.AcedCmd. AUDIT with "Y" fixes drawing errors before the entities are
                // opened and exploded below.
                resBuf.Add(new TypedValue((int)LispDataType.Text, "_audit"));
                resBuf.Add(new TypedValue((int)LispDataType.Text, "Y"));
                CppImport.AcedCmd(resBuf);

                resBuf = new ResultBuffer();
                // Switching to the World UCS keeps picked points and selection windows in the same
                // world system as the entity extents used below.
                resBuf.Add(new TypedValue((int)LispDataType.Text, "_Ucs"));
                resBuf.Add(new TypedValue((int)LispDataType.Text, "_w"));
                CppImport.AcedCmd(resBuf);

                //Zoom
                resBuf = new ResultBuffer();
                // Zoom Extents brings the whole drawing into view. The editor window and crossing
                // selections used later only find objects that are visible on screen.
                resBuf.Add(new TypedValue((int)LispDataType.Text, "_Zoom"));
                resBuf.Add(new TypedValue((int)LispDataType.Text, "_e"));
                CppImport.AcedCmd(resBuf);

                // Erases every entity on both layers before detection, so only entities created by
                // this run remain on them.
                DeleteEntityOnLayer("GW_MARK");
                DeleteEntityOnLayer("GW_TEMPLATE");

                // Makes sure the GW_TEMPLATE layer exists before any frame is created on it.
                CADBase.AddLayer(doc.Database, "GW_TEMPLATE", "");

                formTip.ShowProcess(40, "初始化信息完毕", doc.Name);

                // Entities are gathered after the purge. RunLogic removes ids from this collection
                // as detected frames claim them.
                ObjectIdCollection curSpaceEntIds = CADBase.GetCurSpaceAllEnt(doc.Database);

                formTip.ShowProcess(50, "开始计算，请稍候...", doc.Name);

                List<ObjectId> frameAreaIds = new List<ObjectId>();
                // RunLogic appends one frame-area id per detected frame. The message below reports
                // that count and points the user to manual recognition for frames that were
                // missed.
                RunLogic(curSpaceEntIds, doc.Database, ref frameAreaIds);

                string info = string.Format("当前程序自动检测出的图框个数为：<{0}>个! \n未检测出来的图框，请使用手动识别功能，\n进行处理再导出相关文件！", frameAreaIds.Count);

                doc.Editor.WriteMessage(info);

                formTip.ShowProcess(80, "计算完毕,开始替换...", doc.Name);

                // Replacement templates come from the Block folder under the first comma-separated
                // entry of FrameType. Only that first entry is used.
                string templateRoot = GlobalData.g_strDrawingTemplatePath + "local\\图框目录\\" + GlobalData.FrameType.Split(',')[0] + "\\Block\\";

                DirectoryInfo TheFolder = new DirectoryInfo(templateRoot);
                // Only .dwg files directly inside that folder are candidates. An empty folder
                // aborts the run with an exception, and a missing folder makes GetFiles throw.
                FileInfo[] fiList = TheFolder.GetFiles("*.dwg");
                if (fiList.Length == 0)
                {
                    throw new Exception("模板目录下的模板文件为空！");
                }

                // Takes the first checked entry in the template list of the attribute pickup
                // dialog. The dialog must exist and have at least one item checked, otherwise
                // indexing CheckedItems[0] throws.
                System.Windows.Forms.ListViewItem templates = AttPickupPlanManage.m_AttPickupPlanDlg.lv_Templates.CheckedItems[0];
                BackstageTemplateDTO backTemplate = templates.Tag as BackstageTemplateDTO;

                foreach (ObjectId ids in frameAreaIds)
                {
                    // The frame's own TemplateInfo (insertion point, unscaled width and height,
                    // scale, size name) is read back from the text that CreateFrameArea stored on
                    // the frame-area object.
                    TemplateInfo templateInfo = TemplateInfo.DeserializeObject(MelleRiaExtentAPI.GetFrameTemplateInfo(ids));
                    // ptNew is the frame's lower-right corner: the insertion point, which is the
                    // lower-left corner of the detected extents, plus width × scale along X.
                    // Example: insertion point (100, 200), width 841, scale 2 gives (1782, 200).
                    Point3d ptNew = new Point3d(templateInfo.insertPtX, templateInfo.insertPtY, 0) + new Vector3d(templateInfo.width * templateInfo.scale, 0, 0);
                    // The checked template's attribute areas are parsed from its Info text. A null
                    // result skips this frame entirely, including the block replacement.
                    List<BackstageTemplateAttDTO> bataDtos = DTOInfoMethod.GetBackstageTemplateAttJsonObject(backTemplate.Info);
                    if (bataDtos == null) { continue; }
                    // Maps an attribute-area name or a block attribute tag to its collected text.
                    // The map is later joined into the frame's stored attribute string and used to
                    // fill the replacement block.
                    Dictionary<string, string> keyValues = new Dictionary<string, string>();

                    foreach (BackstageTemplateAttDTO areaAttDTO in bataDtos)
                    {
                        // An area whose name is already a key, for example as the tag of a block
                        // attribute found for an earlier area, is not read again.
                        if (keyValues.ContainsKey(areaAttDTO.Name)) { continue; }
                        // Converts the area to world coordinates. Template offsets and sizes are
                        // unscaled, so both are multiplied by the frame scale and offset from
                        // ptNew. Example: scale 2, ptNew (1782, 200), position (-141, 5) and size
                        // 100 × 20 give pt1 (1500, 210) and pt2 (1700, 250).
                        Point3d pt1 = new Point3d(areaAttDTO.PositionX * templateInfo.scale, areaAttDTO.PositionY * templateInfo.scale, 0) + ptNew.GetAsVector();
                        Point3d pt2 = pt1 + new Vector3d(areaAttDTO.Width * templateInfo.scale, areaAttDTO.Height * templateInfo.scale, 0);

                        TypedValue[] filList = new TypedValue[] { new TypedValue((int)DxfCode.Start, "Insert") };
                        SelectionFilter filter = new SelectionFilter(filList);
                        // The crossing window returns every kind of object that touches or lies
                        // inside the area; the loop below only reads the block references among
                        // them.
                        PromptSelectionResult res = doc.Editor.SelectCrossingWindow(pt1, pt2);
                        // If nothing crosses the area, no value is recorded for it.
                        if (res.Status != PromptStatus.OK || res.Value.Count == 0)
                        {
                            continue;
                        }

                        foreach (ObjectId id in res.Value.GetObjectIds())
                        {
                            #region 解析Att属性字段定义区
                            // Each object is opened read-only in its own short transaction, which
                            // is disposed without a commit.
                            using (Transaction transaction2 = doc.Database.TransactionManager.StartTransaction())
                            {
                                Entity ent = transaction2.GetObject(id, OpenMode.ForRead) as Entity;
                                if (ent is BlockReference)
                                {
                                    BlockReference bref = ent as BlockReference;
                                    // A reference without an attribute collection moves on to the
                                    // next selected object.
                                    if (bref.AttributeCollection == null) { continue; }
                                    foreach (ObjectId idAtt in bref.AttributeCollection)
                                    {
                                        AttributeReference attRef = transaction2.GetObject(idAtt, OpenMode.ForRead) as AttributeReference;
                                        // All attribute tags of every block found are recorded,
                                        // not only the area's own name. A tag that is already
                                        // present keeps its first value.
                                        if (!keyValues.ContainsKey(attRef.Tag)) keyValues.Add(attRef.Tag, attRef.TextString);
                                    }
                                }
                            }
                            #endregion
                        }

                        // If a block attribute carries the area's own name, its value wins and
                        // loose text is not read for this area.
                        if (keyValues.ContainsKey(areaAttDTO.Name)) { continue; }

                        filList = new TypedValue[] { new TypedValue((int)DxfCode.Start, "Text") };
                        filter = new SelectionFilter(filList);
                        // Unlike the crossing selection above, a window selection only takes
                        // objects lying completely inside the area, so neighbouring text that
                        // merely overlaps it is excluded.
                        res = doc.Editor.SelectWindow(pt1, pt2);
                        if (res.Status != PromptStatus.OK || res.Value.Count == 0)
                        {
                            continue;
                        }

                        #region 解析散落文字
                        // Single-line texts in the window are concatenated, in selection order,
                        // into the area's value. Objects that fail the DBText cast are skipped.
                        foreach (ObjectId strId in res.Value.GetObjectIds())
                        {
                            using (Transaction transaction2 = doc.Database.TransactionManager.StartTransaction())
                            {
                                DBText entTxt = transaction2.GetObject(strId, OpenMode.ForRead) as DBText;

                                if (entTxt == null)
                                {
                                    continue;
                                }

                                if (!keyValues.ContainsKey(areaAttDTO.Name))
                                {
                                    keyValues.Add(areaAttDTO.Name, entTxt.TextString);
                                }
                                else
                                {
                                    keyValues[areaAttDTO.Name] += entTxt.TextString;
                                }
                            }
                        }
                        #endregion

                        #region 解析多行文字
                        // The same selection is scanned again for MText. Its Contents, which can
                        // include inline formatting codes, is appended after all single-line text.
                        foreach (ObjectId strId in res.Value.GetObjectIds())
                        {
                            using (Transaction transaction2 = doc.Database.TransactionManager.StartTransaction())
                            {
                                MText multiText = transaction2.GetObject(strId, OpenMode.ForRead) as MText;

                                if (multiText == null)
                                {
                                    continue;
                                }

                                if (!keyValues.ContainsKey(areaAttDTO.Name))
                                {
                                    keyValues.Add(areaAttDTO.Name, multiText.Contents);
                                }
                                else
                                {
                                    keyValues[areaAttDTO.Name] += multiText.Contents;
                                }
                            }
                        }
                        #endregion
                    }
                    // Serializes every collected pair as key, "<->", value and "^". For example,
                    // {Title: Plan, No: 3} becomes "Title<->Plan^No<->3^", which is then stored on
                    // the frame-area object.
                    string dicStr = string.Empty;
                    foreach (KeyValuePair<string, string> pair in keyValues)
                    {
                        string oneInfo = pair.Key + "<->" + pair.Value;
                        dicStr += oneInfo + "^";
                    }
                    dicStr = dicStr.TrimEnd(',');
                    MelleRiaExtentAPI.SetFrameAreaAtt(ids, dicStr);
                    // Turns the frame's size name into a file-name fragment: the "<H>" and "<V>"
                    // markers become the horizontal-frame and vertical-frame labels, "/" becomes
                    // "-", and "_" is appended. Example: "A1/2" becomes "A1-2_".
                    string frameSize = templateInfo.size;
                    frameSize = frameSize.Replace("<H>", "_横框_");
                    frameSize = frameSize.Replace("<V>", "_竖框_");
                    frameSize = frameSize.Replace("/", "-");

                    frameSize = frameSize + "_";
                    string dwgName = string.Empty;
                    // The first file, in GetFiles order, whose name contains the fragment is used.
                    // Thanks to the trailing underscore, the fragment "A1_" does not match a name
                    // such as "A10_x.dwg".
                    foreach (FileInfo item in fiList)
                    {
                        string name = item.Name;
                        if (name.Contains(frameSize))
                        {
                            dwgName = templateRoot + name;
                            break;
                        }
                    }

                    // When no template file fits this size, a message box names the size and the
                    // frame keeps no replacement; the loop continues with the next frame.
                    if (string.IsNullOrEmpty(dwgName))
                    {
                        System.Windows.Forms.MessageBox.Show("未找到图幅为《 " + frameSize + " 》的替换模板！", "提示", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                        continue;
                    }

                    // Writing to the database from here needs the document lock. The lock and the
                    // transaction cover a single frame, so each frame's replacement is committed
                    // on its own.
                    using (doc.LockDocument())
                    {
                        using (Transaction transaction1 = doc.Database.TransactionManager.StartTransaction())
                        {
                            string blkName = Path.GetFileNameWithoutExtension(dwgName);

                            BlockTable bt = (BlockTable)transaction1.GetObject(doc.Database.BlockTableId, OpenMode.ForRead);

                            // A template drawing is imported only once per block name; later
                            // frames of the same size reuse the definition already in the block
                            // table.
                            if (!bt.Has(blkName))
                            {
                                // The template is read into a side database that has no document.
                                // CloseInput(true) loads the file fully before Insert copies it
                                // into the drawing as block definition blkName.
                                using (Database bDb = new Database(false, true))
                                {
                                    bDb.ReadDwgFile(dwgName, FileShare.Read, true, "");
                                    bDb.CloseInput(true);
                                    doc.Database.Insert(blkName, bDb, true);
                                }
                            }

                            // The reference uses the block named blkName plus "_GW", which must
                            // exist in the block table after the import, otherwise the indexer
                            // throws. It is placed at the frame's lower-right corner, so it sits
                            // beside the frame on the right, and it is scaled in X and Y by the
                            // frame scale.
                            BlockReference blkRef1 = new BlockReference(new Point3d(templateInfo.insertPtX + templateInfo.width * templateInfo.scale, templateInfo.insertPtY, 0), bt[blkName + "_GW"]);
                            blkRef1.ScaleFactors = new Scale3d(templateInfo.scale, templateInfo.scale, 1);

                            // The returned id is reopened for write so that attribute references
                            // can be appended to the new block reference.
                            ObjectId idNew = CADBase.AddToCurrentSpace(blkRef1);

                            BlockReference bref = (BlockReference)transaction1.GetObject(idNew, OpenMode.ForWrite);

                            BlockTableRecord myBlockDef = (BlockTableRecord)transaction1.GetObject(bt[blkName + "_GW"], OpenMode.ForRead);

                            // A new block reference gets no attributes on its own. Each
                            // AttributeDefinition in the definition is copied into a new
                            // AttributeReference, positioned through the reference's
                            // BlockTransform, and registered with the transaction.
                            foreach (ObjectId id in myBlockDef)
                            {
                                Entity ent = (Entity)transaction1.GetObject(id, OpenMode.ForRead);
                                if (ent is AttributeDefinition)
                                {
                                    AttributeDefinition attDef = (AttributeDefinition)ent;

                                    AttributeReference newAttRef = new AttributeReference();

                                    newAttRef.SetAttributeFromBlock(attDef, bref.BlockTransform);

                                    bref.AttributeCollection.AppendAttribute(newAttRef);

                                    transaction1.AddNewlyCreatedDBObject(newAttRef, true);
                                }
                            }

                            // Compares each attribute of the new reference, by tag and
                            // case-sensitively, with the collected keys and stops at the first key
                            // that is equal.
                            foreach (ObjectId id in bref.AttributeCollection)
                            {
                                AttributeReference attRef = (AttributeReference)id.GetObject(OpenMode.ForRead);

                                foreach (KeyValuePair<string, string> pair in keyValues)
                                {


                                    if (attRef.Tag == pair.Key)
                                    {
                                        attRef.TextString = pair.Value;
                                        break;
                                    }
                                }
                            }
                            // The imported definition, the reference and its attributes are
                            // committed together; an exception before this point abandons this
                            // frame's changes.
                            transaction1.Commit();
                        }
                    }
                }

                formTip.ShowProcess(100, "图框替换完毕", doc.Name);

                return true;
            }
            catch (Exception ex)
            {
                // Closes the wait form before rethrowing. The new exception carries the original
                // message text, prefixed with the method name, but not the original exception
                // object.
                formTip.Close();
                throw new Exception("AutoInsertTemplteProcess 异常：" + ex.Message);
            }
        }

        /// <summary>
        /// Rebuilds m_TemplateInfos from the FRAMESIZE INI section. Each key becomes the size name
        /// and each value is read as "height*width"; for example, "A1=594*841" gives height 594 and
        /// width 841. A value without '*' or with non-numeric parts throws.
        /// </summary>
        public void InitTemplateInfos()
        {
            m_TemplateInfos.Clear();

            string[] strs;
            string[] vals;
            GlobalData.IniFile.GetAllKeyValues("FRAMESIZE", out strs, out vals);

            for (int i = 0; i < strs.Length; i++)
            {
                TemplateInfo info = new TemplateInfo();
                info.size = strs[i];
                info.height = Convert.ToDouble(vals[i].Split('*')[0]);
                info.width = Convert.ToDouble(vals[i].Split('*')[1]);

                m_TemplateInfos.Add(info);
            }
        }

        /// <summary>
        /// Creates the frame-area object for a frame that has already been measured, with no user
        /// input; RunLogic calls it for every match. It first ensures the GW_TEMPLATE layer and the
        /// GW_TKSX text style exist. It returns false only when there is no active document.
        /// </summary>
        public bool CreateFrameArea(TemplateInfo templateInfo, ref ObjectId frameAreaId)
        {
            try
            {
                Document doc = Application.DocumentManager.MdiActiveDocument;
                if (doc == null)
                {
                    return false;
                }

                using (doc.LockDocument())
                {
                    ObjectId layerId = CADBase.AddLayer(doc.Database, "GW_TEMPLATE", "");
                    ObjectId textId = CADBase.AddTextStyle(doc.Database, "GW_TKSX", "txt.shx", "hztxt.shx");
                    // Passes the lower-left insertion point, the unscaled width and height, the
                    // scale, the size name, the serialized TemplateInfo and a fresh GUID string.
                    frameAreaId = MelleRiaExtentAPI.AddFrameArea(new Point3d(templateInfo.insertPtX, templateInfo.insertPtY, 0), templateInfo.width, templateInfo.height, 0, templateInfo.scale, templateInfo.size, TemplateInfo.SerializeObject(templateInfo), string.Empty, string.Empty, Guid.NewGuid().ToString());
                }

                return true;
            }
            catch (Exception ex)
            {
                throw new Exception("CreateFrameArea 异常：" + ex.Message);
            }
        }

        /// <summary>
        /// Manual recognition: the user picks two corners and the rectangle's width-to-height ratio
        /// is compared with each frame size. When no ratio matches, SelectTemplateDlg lets the user
        /// choose a size. Returns false when there is no document or the dialog is cancelled; a
        /// failed pick throws instead.
        /// </summary>
        public bool CreateFrameArea(ref ObjectId frameAreaId)
        {
            try
            {
                Document doc = Application.DocumentManager.MdiActiveDocument;
                if (doc == null)
                {
                    return false;
                }

                CADBase.SetFocus(doc.Window.Handle);

                // OSMODE 33 + 64 turns on the endpoint (1), intersection (32) and insertion (64)
                // object snaps for the two picks. The previous value is restored when a pick
                // fails.
                int oldOsmode = Convert.ToInt32(Application.GetSystemVariable("OSMODE"));
                Application.SetSystemVariable("OSMODE", 33 + 64);
                Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
                PromptPointResult pr1 = ed.GetPoint("\n请选择左下角");
                if (pr1.Status != PromptStatus.OK)
                {
                    Application.SetSystemVariable("OSMODE", oldOsmode);
                    { throw new Exception("左下角选取失败！"); }
                }

                Point3d pt = pr1.Value;
                Point3d pt2 = new Point3d();

                // GetCorner rubber-bands a rectangle from the first point, so the second pick can
                // be any opposite corner.
                PromptCornerOptions cornerOptions = new PromptCornerOptions("\n请选择右上角", pt);
                PromptPointResult pr2 = ed.GetCorner(cornerOptions);
                if (pr2.Status != PromptStatus.OK)
                {
                    Application.SetSystemVariable("OSMODE", oldOsmode);
                    { throw new Exception("\n右上角选取失败！"); }
                }

                pt2 = pr2.Value;
                // Extents3d orders the two picks, so width and height are positive whichever
                // diagonal was drawn.
                Extents3d revExt = new Extents3d();
                revExt.AddPoint(pt2);
                revExt.AddPoint(pt);
                double width = revExt.MaxPoint.X - revExt.MinPoint.X;
                double height = revExt.MaxPoint.Y - revExt.MinPoint.Y;

                // Parses the INI section the same way as InitTemplateInfos, but into a local list,
                // so m_TemplateInfos is left untouched.
                List<TemplateInfo> infos = new List<TemplateInfo>();

                string[] strs;
                string[] vals;
                GlobalData.IniFile.GetAllKeyValues("FRAMESIZE", out strs, out vals);

                for (int i = 0; i < strs.Length; i++)
                {
                    TemplateInfo info = new TemplateInfo();
                    info.size = strs[i];
                    info.height = Convert.ToDouble(vals[i].Split('*')[0]);
                    info.width = Convert.ToDouble(vals[i].Split('*')[1]);

                    infos.Add(info);
                }

                TemplateInfo selInfo = null;
                // Uses the same ratio test as PolylineIsFrame, but without a break, so the last
                // matching size wins. Example: a pick spanning 1682 × 1188 matches "594*841"
                // (ratio about 1.4158) and gives scale 1682 / 841 = 2.
                foreach (TemplateInfo info in infos)
                {
                    double tempScale = width / height;
                    double tempScale2 = info.width / info.height;

                    if (Math.Abs(tempScale - tempScale2) < 0.00001)
                    {
                        selInfo = info;

                        selInfo.scale = width / info.width;
                    }
                }

                // When no ratio matches, the dialog receives the rectangle's lower-left point and
                // size, and on OK its m_SelInfo supplies the TemplateInfo.
                if (selInfo == null)
                {
                    SelectTemplateDlg dlg = new SelectTemplateDlg();
                    dlg.m_insertPtX = revExt.MinPoint.X;
                    dlg.m_insertPtY = revExt.MinPoint.Y;
                    dlg.m_ExtWidth = width;
                    dlg.m_ExtHeight = height;

                    System.Windows.Forms.DialogResult result = Application.ShowModalDialog(dlg);
                    if (result == System.Windows.Forms.DialogResult.OK)
                    {
                        selInfo = dlg.m_SelInfo;
                    }
                    else
                    {
                        return false;
                    }
                }

                // Whichever TemplateInfo was chosen, its insertion point is set to the rectangle's
                // lower-left corner before it is serialized into the frame area.
                selInfo.insertPtX = revExt.MinPoint.X;
                selInfo.insertPtY = revExt.MinPoint.Y;

                using (doc.LockDocument())
                {
                    ObjectId layerId = CADBase.AddLayer(doc.Database, "GW_TEMPLATE", "");
                    ObjectId textId = CADBase.AddTextStyle(doc.Database, "GW_TKSX", "txt.shx", "hztxt.shx");
                    frameAreaId = MelleRiaExtentAPI.AddFrameArea(new Point3d(selInfo.insertPtX, selInfo.insertPtY, 0), selInfo.width, selInfo.height, 0, selInfo.scale, selInfo.size, TemplateInfo.SerializeObject(selInfo), string.Empty, string.Empty, Guid.NewGuid().ToString());
                }

                return true;
            }
            catch (Exception ex)
            {
                throw new Exception("CreateFrameArea 异常：" + ex.Message);
            }
        }

        /// <summary>
        /// Deletes every object whose DXF type name is GWFRAMEATT or GWFRAMEAREA, anywhere in the
        /// drawing. The GW_TEMPLATE layer is unlocked first, since objects on a locked layer cannot
        /// be erased. Returns true even when nothing is found.
        /// </summary>
        public bool DelFrameArea()
        {
            try
            {
                Document doc = Application.DocumentManager.MdiActiveDocument;

                using (doc.LockDocument())
                {
                    CADBase.SetLayerIsLock("GW_TEMPLATE", false, doc.Database);
                }

                // A comma in a DXF type filter value lists alternatives, so one SelectAll finds
                // both types.
                TypedValue[] list = new TypedValue[]{
                    new TypedValue((int)DxfCode.Start, "GWFRAMEATT,GWFRAMEAREA")
                };
                SelectionFilter filter = new SelectionFilter(list);

                PromptSelectionResult res = doc.Editor.SelectAll(filter);
                if (res.Status == PromptStatus.OK)
                {
                    foreach (ObjectId id in res.Value.GetObjectIds())
                    {
                        // Each erase takes its own document lock.
                        using (doc.LockDocument())
                        {
                            CADBase.DelEnt(id, doc.Database);
                        }
                    }
                }

                using (doc.LockDocument())
                {
                }

                return true;
            }
            catch (Exception ex)
            {
                throw new Exception("DelFrameArea 异常：" + ex.Message);
            }
        }

        /// <summary>
        /// Adds one named attribute area to a frame from a rectangle the user picks. Coordinates
        /// are converted into the frame's unscaled system, relative to its lower-right corner,
        /// which is the convention AutoInsertTemplteProcess uses to turn offsets back into world
        /// points. A missing document, missing frame data or a failed pick throws.
        /// </summary>
        public TemplateAttInfo CreateFrameAtt(ObjectId frameAreaId, string name)
        {
            try
            {
                Document doc = Application.DocumentManager.MdiActiveDocument;
                if (doc == null)
                {
                    throw new Exception("当前未开启任何文档！");
                }

                CADBase.SetFocus(doc.Window.Handle);

                // The frame must carry the TemplateInfo text written by CreateFrameArea; an empty
                // result aborts.
                string tempInfo = MelleRiaExtentAPI.GetFrameTemplateInfo(frameAreaId);

                if (string.IsNullOrEmpty(tempInfo))
                {
                    throw new Exception("获取图框信息失败！");
                }

                TemplateInfo info = TemplateInfo.DeserializeObject(tempInfo);

                double scale = info.scale;

                int oldOsmode = Convert.ToInt32(Application.GetSystemVariable("OSMODE"));
                // Only the endpoint and intersection snaps (33) are turned on here, without the
                // insertion snap used when picking frames.
                Application.SetSystemVariable("OSMODE", 33);
                Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
                PromptPointResult pr1 = ed.GetPoint("\n请选择左下角");
                if (pr1.Status != PromptStatus.OK)
                {
                    Application.SetSystemVariable("OSMODE", oldOsmode);
                    { throw new Exception("左下角选取失败！"); }
                }

                Point3d pt = pr1.Value;
                Point3d pt2 = new Point3d();

                PromptCornerOptions cornerOptions = new PromptCornerOptions("\n请选择右上角", pt);
                PromptPointResult pr2 = ed.GetCorner(cornerOptions);
                if (pr2.Status != PromptStatus.OK)
                {
                    Application.SetSystemVariable("OSMODE", oldOsmode);
                    { throw new Exception("\n右上角选取失败！"); }
                }

                pt2 = pr2.Value;
                Extents3d revExt = new Extents3d();
                revExt.AddPoint(pt2);
                revExt.AddPoint(pt);
                double width = revExt.MaxPoint.X - revExt.MinPoint.X;
                double height = revExt.MaxPoint.Y - revExt.MinPoint.Y;

                // pointRT is the frame's insertion point plus width × scale along X, which is its
                // lower-right corner.
                Point3d pointRT = new Point3d(info.insertPtX, info.insertPtY, 0) + new Vector3d(info.width * info.scale, 0, 0);

                TemplateAttInfo attInfo = new TemplateAttInfo();
                // Offsets and size are divided by the frame scale. Example: a frame at (100, 200)
                // with width 841 and scale 2 gives pointRT (1782, 200). A rectangle from (1500,
                // 210) to (1700, 250) is then stored with offset (-141, 5) and size 100 × 20.
                attInfo.insertPtX = (revExt.MinPoint.X - pointRT.X) / scale;
                attInfo.insertPtY = (revExt.MinPoint.Y - pointRT.Y) / scale;
                attInfo.width = width / scale;
                attInfo.height = height / scale;
                attInfo.scale = scale;
                attInfo.name = name;

                using (doc.LockDocument())
                {
                    // The frame corner, the unscaled offset, size and scale, the name, the
                    // serialized info and a new GUID are passed separately.
                    MelleRiaExtentAPI.AddFrameAtt(pointRT, new Point3d(attInfo.insertPtX, attInfo.insertPtY, 0), attInfo.width, attInfo.height, attInfo.scale, attInfo.name, TemplateAttInfo.SerializeObject(attInfo), Guid.NewGuid().ToString());
                }

                return attInfo;
            }
            catch (Exception ex)
            {
                throw new Exception("CreateFrameAtt 异常：" + ex.Message);
            }
        }

        /// <summary>
        /// Creates one attribute area per DTO with no user input, all under one document lock. Each
        /// DTO's position and size are used as given, as unscaled offsets from the frame's
        /// lower-right corner, together with the frame's scale. Duplicate names produce separate
        /// areas.
        /// </summary>
        public bool CreateFrameAllAtt(ObjectId frameAreaId, List<BackstageTemplateAttDTO> btAtts)
        {
            try
            {
                Document doc = Application.DocumentManager.MdiActiveDocument;
                if (doc == null)
                {
                    throw new Exception("当前未开启任何文档！");
                }

                CADBase.SetFocus(doc.Window.Handle);

                string tempInfo = MelleRiaExtentAPI.GetFrameTemplateInfo(frameAreaId);

                if (string.IsNullOrEmpty(tempInfo))
                {
                    throw new Exception("获取图框信息失败！");
                }

                TemplateInfo info = TemplateInfo.DeserializeObject(tempInfo);

                double scale = info.scale;

                Point3d pointRT = new Point3d(info.insertPtX, info.insertPtY, 0) + new Vector3d(info.width * info.scale, 0, 0);

                using (doc.LockDocument())
                {
                    foreach (BackstageTemplateAttDTO btDto in btAtts)
                    {
                        TemplateAttInfo attInfo = new TemplateAttInfo();
                        attInfo.name = btDto.Name;
                        attInfo.insertPtX = btDto.PositionX;
                        attInfo.insertPtY = btDto.PositionY;
                        attInfo.scale = scale;
                        attInfo.width = btDto.Width;
                        attInfo.height = btDto.Height;
                        // Each DTO's position is passed directly as the corner-relative offset,
                        // just like the offsets CreateFrameAtt computes.
                        Point3d pointLD = new Point3d(btDto.PositionX, btDto.PositionY, 0);
                        MelleRiaExtentAPI.AddFrameAtt(pointRT, pointLD, btDto.Width, btDto.Height, scale, btDto.Name, TemplateAttInfo.SerializeObject(attInfo), Guid.NewGuid().ToString());
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                throw new Exception("CreateFrameAllAtt 异常：" + ex.Message);
            }
        }

        /// <summary>
        /// Deletes every attribute area in the drawing whose stored name equals name, whatever
        /// frame it belongs to. String.CompareTo is culture-sensitive, so equality follows the
        /// current culture's comparison rules. Returns true even when nothing matches.
        /// </summary>
        public bool DelFrameAtt(string name)
        {
            try
            {
                Document doc = Application.DocumentManager.MdiActiveDocument;
                if (doc == null)
                {
                    throw new Exception("当前未开启任何文档！");
                }

                using (doc.LockDocument())
                {
                    CADBase.SetLayerIsLock("GW_TEMPLATE", false, doc.Database);
                }

                TypedValue[] list = new TypedValue[]{
                    new TypedValue((int)DxfCode.Start, "GWFRAMEATT")
                };
                SelectionFilter filter = new SelectionFilter(list);

                PromptSelectionResult res = doc.Editor.SelectAll(filter);
                if (res.Status == PromptStatus.OK)
                {
                    foreach (ObjectId id in res.Value.GetObjectIds())
                    {
                        // Each area's stored TemplateAttInfo is deserialized only to read its
                        // name.
                        TemplateAttInfo attInfo = TemplateAttInfo.DeserializeObject(MelleRiaExtentAPI.GetFrameAttInfo(id));

                        if (attInfo.name.CompareTo(name) == 0)
                        {
                            using (doc.LockDocument())
                            {
                                CADBase.DelEnt(id, doc.Database);
                            }
                        }
                    }
                }

                using (doc.LockDocument())
                {
                }

                return true;
            }
            catch (Exception ex)
            {
                throw new Exception("DelFrameAtt 异常：" + ex.Message);
            }
        }

        /// <summary>
        /// Deletes every GWFRAMEATT object, whatever its name or owning frame, and leaves
        /// GWFRAMEAREA objects in place.
        /// </summary>
        public bool DelFrameAllAtt()
        {
            try
            {
                Document doc = Application.DocumentManager.MdiActiveDocument;
                if (doc == null)
                {
                    throw new Exception("当前未开启任何文档！");
                }

                using (doc.LockDocument())
                {
                    CADBase.SetLayerIsLock("GW_TEMPLATE", false, doc.Database);
                }

                TypedValue[] list = new TypedValue[]{
                    new TypedValue((int)DxfCode.Start, "GWFRAMEATT")
                };
                SelectionFilter filter = new SelectionFilter(list);

                PromptSelectionResult res = doc.Editor.SelectAll(filter);
                if (res.Status == PromptStatus.OK)
                {
                    foreach (ObjectId id in res.Value.GetObjectIds())
                    {
                        using (doc.LockDocument())
                        {
                            CADBase.DelEnt(id, doc.Database);
                        }
                    }
                }

                using (doc.LockDocument())
                {
                }

                return true;
            }
            catch (Exception ex)
            {
                throw new Exception("DelFrameArea 异常：" + ex.Message);
            }
        }

        /// <summary>
        /// Appends the stored TemplateAttInfo of every GWFRAMEATT object to the caller's list
        /// without clearing it, so two calls with the same list duplicate entries. The list must
        /// not be null. Returns true even when nothing is found.
        /// </summary>
        public bool GetAllAttInfo(ref List<TemplateAttInfo> templateAttInfos)
        {
            try
            {
                Document doc = Application.DocumentManager.MdiActiveDocument;
                if (doc == null)
                {
                    throw new Exception("当前未开启任何文档！");
                }

                TypedValue[] list = new TypedValue[]{
                    new TypedValue((int)DxfCode.Start, "GWFRAMEATT")
                };
                SelectionFilter filter = new SelectionFilter(list);

                PromptSelectionResult res = doc.Editor.SelectAll(filter);
                if (res.Status == PromptStatus.OK)
                {
                    foreach (ObjectId id in res.Value.GetObjectIds())
                    {
                        templateAttInfos.Add(TemplateAttInfo.DeserializeObject(MelleRiaExtentAPI.GetFrameAttInfo(id)));
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                throw new Exception("DelFrameArea 异常：" + ex.Message);
            }
        }

        /// <summary>
        /// Widens revExt by the extents of the lines and polylines a block reference consists of,
        /// recursing through nested references; text, arcs, circles and other geometry are ignored.
        /// Exploding yields transformed copies outside the database, so the extents are in world
        /// placement. Any other failure returns false, leaving whatever was added so far.
        /// </summary>
        public bool GetBlockExt(BlockReference blkRef, ref Extents3d revExt)
        {
            try
            {
                DBObjectCollection exCollection = new DBObjectCollection();
                blkRef.Explode(exCollection);

                for (int i = 0; i < exCollection.Count; i++)
                {
                    Entity ent = exCollection[i] as Entity;
                    if (ent == null)
                    {
                        continue;
                    }

                    // Nested references are exploded in turn, so only their own lines and
                    // polylines count as well.
                    if (ent is BlockReference)
                    {
                        GetBlockExt(ent as BlockReference, ref revExt);
                        continue;
                    }

                    try
                    {
                        // An entity whose extents cannot be computed is skipped by the inner catch
                        // rather than ending the whole scan.
                        if (ent is Line || ent is Polyline || ent is Polyline2d || ent is Polyline3d)
                        {
                            Extents3d ext = ent.GeometricExtents;
                            revExt.AddExtents(ext);
                        }
                    }
                    catch (Exception)
                    {
                        continue;
                    }
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 识别当前空间中的图框（块、多段线、直线围成的框）并创建图框区域
        /// </summary>
        /// <param name="curSpaceEntIds"></param>
        /// <param name="db"></param>
        /// <param name="frameAreaIds"></param>
        /// <returns></returns>
        private bool RunLogic(ObjectIdCollection curSpaceEntIds, Database db, ref List<ObjectId> frameAreaIds)
        {
            // Three passes run in turn, each over entities not claimed by earlier passes: block
            // references matched by exact unscaled size, straight-segment polylines with at most
            // four vertices matched by ratio, and chains of long horizontal or vertical lines
            // matched by ratio. When a frame is found, everything crossing its extents leaves the
            // candidate lists, so its border lines and inner boxes are not reported again.
            try
            {
                #region 第1步、处理底层块中包含的图块，这样的图块通常是图框

                // References are grouped per block definition. Layout records are skipped, and
                // GetBlockReferenceIds(true, true) returns only direct references.
                List<ObjectIdCollection> blkRefIds = new List<ObjectIdCollection>();
                using (Transaction transaction = db.TransactionManager.StartTransaction())
                {
                    BlockTable blockTable = (BlockTable)db.BlockTableId.GetObject(OpenMode.ForRead);
                    foreach (ObjectId btrId in blockTable)
                    {
                        BlockTableRecord btr = (BlockTableRecord)btrId.GetObject(OpenMode.ForRead);
                        if (!btr.IsLayout)
                        {
                            ObjectIdCollection id2s = btr.GetBlockReferenceIds(true, true);
                            if (id2s.Count == 0)
                            {
                                continue;
                            }

                            blkRefIds.Add(id2s);
                        }
                    }
                }

                ObjectIdCollection needDelIds = new ObjectIdCollection();
                using (Transaction transaction2 = db.TransactionManager.StartTransaction())
                {
                    foreach (ObjectIdCollection ids in blkRefIds)
                    {
                        foreach (ObjectId id in ids)
                        {
                            TemplateInfo info = new TemplateInfo();

                            Extents3d revExt = new Extents3d();

                            BlockReference blkRef = id.GetObject(OpenMode.ForRead) as BlockReference;

                            try
                            {
                                // Only references placed directly in the current space count;
                                // references nested in other blocks or placed in other layouts are
                                // skipped.
                                if (blkRef == null || blkRef.BlockId != db.CurrentSpaceId)
                                {
                                    continue;
                                }

                                GetBlockExt(blkRef, ref revExt);

                                // The X scale factor alone normalizes both width and height.
                                // Example: extents of 4205 × 2970 with X scale 5 give 841 × 594.
                                double scale = blkRef.ScaleFactors.X;

                                info.scale = scale;
                                info.width = (revExt.MaxPoint.X - revExt.MinPoint.X) / scale;
                                info.height = (revExt.MaxPoint.Y - revExt.MinPoint.Y) / scale;
                            }
                            catch (Exception)
                            {
                                continue;
                            }

                            // On a match, everything crossing the frame's extents is recorded so
                            // that the later passes ignore it. The lower-left extent point becomes
                            // the frame's insertion point.
                            if (BlockIsFrame(ref info))
                            {
                                GetObjectIdBySeletc(revExt.MinPoint, revExt.MaxPoint, ref needDelIds);

                                info.insertPtX = revExt.MinPoint.X;
                                info.insertPtY = revExt.MinPoint.Y;

                                ObjectId frameAreaId = ObjectId.Null;
                                CreateFrameArea(info, ref frameAreaId);
                                frameAreaIds.Add(frameAreaId);
                            }
                        }
                    }

                    transaction2.Commit();
                }

                foreach (ObjectId id in needDelIds)
                {
                    curSpaceEntIds.Remove(id);
                }

                #endregion

                #region 第2步、处理Polyline中包含图框文字的情况

                // When nothing is left after the block pass, the polyline and line passes are
                // skipped.
                if (curSpaceEntIds.Count == 0)
                {
                    return true;
                }

                ObjectIdCollection plineIds = new ObjectIdCollection();
                using (Transaction transaction = db.TransactionManager.StartTransaction())
                {
                    // 首先要考虑Polyline到底是几段组成的
                    for (int i = 0; i < curSpaceEntIds.Count; i++)
                    {
                        Polyline topPln = curSpaceEntIds[i].GetObject(OpenMode.ForRead) as Polyline;

                        if (topPln == null)
                        {
                            continue;
                        }

                        // Polylines with more than four vertices are rejected; a rectangle drawn
                        // as a closed four-vertex polyline passes.
                        if (topPln.NumberOfVertices > 4)
                        {
                            continue;
                        }

                        bool hasBluge = false;//是否存在凸度
                        //判断是否有圆弧段
                        for (int j = 0; j < topPln.NumberOfVertices; j++)
                        {
                            // Any segment that is not a straight line, such as an arc with a
                            // bulge, rejects the polyline.
                            if ((int)topPln.GetSegmentType(j) != (int)SegmentType.Line)
                            {
                                hasBluge = true;
                                break;
                            }
                        }

                        if (hasBluge)
                        {
                            continue;
                        }

                        plineIds.Add(curSpaceEntIds[i]);
                    }

                    transaction.Commit();
                }

                using (Transaction transaction2 = db.TransactionManager.StartTransaction())
                {
                    // plineIds is consumed from the front: the current id is removed at the end of
                    // each iteration and i is stepped back, so i stays 0 until the list is empty.
                    for (int i = 0; i < plineIds.Count; i++)
                    {
                        needDelIds = new ObjectIdCollection();

                        ObjectId id = plineIds[i];

                        Polyline topPln = id.GetObject(OpenMode.ForRead) as Polyline;

                        Extents3d revExt = new Extents3d();

                        try
                        {
                            // Polylines whose extents cannot be computed are skipped.
                            revExt = topPln.GeometricExtents;
                        }
                        catch (Exception)
                        {
                            continue;
                        }

                        TemplateInfo info = new TemplateInfo();
                        info.width = revExt.MaxPoint.X - revExt.MinPoint.X;
                        info.height = revExt.MaxPoint.Y - revExt.MinPoint.Y;

                        // PolylineIsFrame also sets the size name and scale and reduces width and
                        // height to unscaled values before they are stored.
                        if (PolylineIsFrame(ref info))
                        {
                            // Polylines that cross a detected frame are dropped from both lists,
                            // so smaller rectangles inside it are never tested.
                            GetObjectIdBySeletc(revExt.MinPoint, revExt.MaxPoint, ref needDelIds);

                            foreach (ObjectId id2 in needDelIds)
                            {
                                plineIds.Remove(id2);
                                curSpaceEntIds.Remove(id2);
                            }

                            info.insertPtX = revExt.MinPoint.X;
                            info.insertPtY = revExt.MinPoint.Y;

                            ObjectId frameAreaId = ObjectId.Null;
                            CreateFrameArea(info, ref frameAreaId);
                            frameAreaIds.Add(frameAreaId);
                        }

                        plineIds.Remove(id);

                        i--;
                    }

                    transaction2.Commit();
                }
                # endregion

                #region 3、处理直线所组成的框

                // If every entity has been claimed, the line pass is skipped.
                if (curSpaceEntIds.Count == 0)
                {
                    return true;
                }

                needDelIds = new ObjectIdCollection();

                using (Transaction transaction = db.TransactionManager.StartTransaction())
                {
                    DBObjectCollection exCollection = new DBObjectCollection();
                    for (int i = 0; i < curSpaceEntIds.Count; i++)
                    {
                        Line topLine = curSpaceEntIds[i].GetObject(OpenMode.ForRead) as Line;
                        if (topLine == null)
                        {
                            continue;
                        }

                        // Line.Angle is measured from the X axis in the range [0, 2π), so these
                        // four checks keep lines pointing right, up, left or down within tolMin;
                        // sloped lines are ignored.
                        if (Math.Abs(topLine.Angle - Math.PI / 2) < tolMin || Math.Abs(topLine.Angle - Math.PI) < tolMin
                            || Math.Abs(topLine.Angle - Math.PI * 3 / 2) < tolMin || topLine.Angle < tolMin)
                        {
                            exCollection.Add(topLine);
                        }
                    }

                    // Starting from Double.MinValue lets the first kept line set the maximum; with
                    // no lines kept, the filter below has nothing to do.
                    double maxLineLeng = Double.MinValue;
                    for (int i = 0; i < exCollection.Count; i++)
                    {
                        Line line = (Line)exCollection[i];
                        if (line.Length > maxLineLeng)
                        {
                            maxLineLeng = line.Length;
                        }
                    }

                    // Lines shorter than a tenth of the longest are dropped; for example, with a
                    // longest line of 841, anything under 84.1 goes. Removing at i and stepping i
                    // back keeps the index on the next element.
                    for (int i = 0; i < exCollection.Count; i++)
                    {
                        Line line = (Line)exCollection[i];
                        if (line.Length < (maxLineLeng / 10))
                        {
                            exCollection.Remove(line);
                            i--;
                        }
                    }

                    // Each remaining line seeds a chain. It is removed and i is stepped back, so
                    // the loop always takes the first line still in the collection.
                    for (int i = 0; i < exCollection.Count; i++)
                    {
                        needDelIds = new ObjectIdCollection();

                        Line line = (Line)exCollection[i];

                        exCollection.Remove(line);
                        i--;

                        Point2d sPt = new Point2d(line.StartPoint.X, line.StartPoint.Y);
                        Point2d ePt = new Point2d(line.EndPoint.X, line.EndPoint.Y);

                        // The chain starts at the seed's end point, and LineIteration appends the
                        // far end of each line that continues from the last vertex.
                        Polyline newPln = new Polyline();
                        newPln.SetDatabaseDefaults();
                        newPln.AddVertexAt(newPln.NumberOfVertices, ePt, 0, 0, 0);

                        LineIteration(exCollection, ref newPln);

                        // The chain's bounding box is what gets tested, so a chain that follows a
                        // frame's four sides gives that frame's width and height.
                        Extents3d revExt = newPln.GeometricExtents;

                        bool isFrame = false;
                        TemplateInfo info = new TemplateInfo();
                        info.width = revExt.MaxPoint.X - revExt.MinPoint.X;
                        info.height = revExt.MaxPoint.Y - revExt.MinPoint.Y;
                        if (PolylineIsFrame(ref info))
                        {
                            // Lines crossing the detected frame are removed from the candidates,
                            // so they cannot seed or extend a later chain.
                            GetObjectIdBySeletc(revExt.MinPoint, revExt.MaxPoint, ref needDelIds);

                            foreach (ObjectId id in needDelIds)
                            {
                                exCollection.Remove(id.GetObject(OpenMode.ForRead) as Line);
                            }

                            info.insertPtX = revExt.MinPoint.X;
                            info.insertPtY = revExt.MinPoint.Y;

                            ObjectId frameAreaId = ObjectId.Null;
                            CreateFrameArea(info, ref frameAreaId);
                            frameAreaIds.Add(frameAreaId);
                        }
                    }

                    transaction.Commit();
                }

                #endregion

                return true;
            }
            catch (Exception ex)
            {
                throw new Exception("RunLogic 异常：" + ex.Message);
            }
        }

        /// <summary>
        /// Chains lines onto the polyline starting from its last vertex. A line that starts at that
        /// vertex adds its end point and is removed from the id list; a line that ends there adds
        /// its start point. Either case recurses from the new last vertex. Points are compared in
        /// 2D with IsEqualTo's default tolerance, so Z values are ignored.
        /// </summary>
        public void LineIteration(Database db, ObjectIdCollection allLineIds, ref Polyline polyline)
        {
            using (Transaction transaction2 = db.TransactionManager.StartTransaction())
            {
                // Every candidate line must start or end at this last vertex.
                Point2d point = polyline.GetPoint2dAt(polyline.NumberOfVertices - 1);
                for (int i = 0; i < allLineIds.Count; i++)
                {
                    ObjectId id = allLineIds[i];
                    Line line = id.GetObject(OpenMode.ForRead) as Line;
                    Point2d sPt = new Point2d(line.StartPoint.X, line.StartPoint.Y);
                    Point2d ePt = new Point2d(line.EndPoint.X, line.EndPoint.Y);

                    if (point.IsEqualTo(sPt))
                    {
                        polyline.AddVertexAt(polyline.NumberOfVertices, ePt, 0, 0, 0);
                        allLineIds.Remove(id);
                        LineIteration(db, allLineIds, ref polyline);
                    }
                    else if (point.IsEqualTo(ePt))
                    {
                        polyline.AddVertexAt(polyline.NumberOfVertices, sPt, 0, 0, 0);
                        LineIteration(db, allLineIds, ref polyline);
                    }
                    else
                    {
                        continue;
                    }
                }
            }
        }

        /// <summary>
        /// Performs the same chaining as the overload above, but on Line objects that are already
        /// open, so it starts no transaction; RunLogic uses this overload.
        /// </summary>
        public void LineIteration(DBObjectCollection allLines, ref Polyline polyline)
        {
            Point2d point = polyline.GetPoint2dAt(polyline.NumberOfVertices - 1);
            for (int i = 0; i < allLines.Count; i++)
            {
                Line line = (Line)allLines[i];
                Point2d sPt = new Point2d(line.StartPoint.X, line.StartPoint.Y);
                Point2d ePt = new Point2d(line.EndPoint.X, line.EndPoint.Y);

                if (point.IsEqualTo(sPt))
                {
                    polyline.AddVertexAt(polyline.NumberOfVertices, ePt, 0, 0, 0);
                    // A line is removed from the collection only when it continues from its start
                    // point.
                    allLines.Remove(allLines[i]);
                    LineIteration(allLines, ref polyline);
                }
                else if (point.IsEqualTo(ePt))
                {
                    polyline.AddVertexAt(polyline.NumberOfVertices, sPt, 0, 0, 0);
                    LineIteration(allLines, ref polyline);
                }
                else
                {
                    continue;
                }
            }
        }

        /// <summary>
        /// Matches an unscaled block size against m_TemplateInfos with a tolerance of 0.01 on width
        /// and height, without swapping them. On the first match it copies the size name into info,
        /// records info.scale in m_AutoScales and returns true.
        /// </summary>
        public bool BlockIsFrame(ref TemplateInfo info)
        {
            try
            {
                // Reads the list through GetInstance, which returns this same object because
                // instances can only be created there.
                TemplateInfoManager manager = TemplateInfoManager.GetInstance();

                foreach (TemplateInfo templateInfo in manager.m_TemplateInfos)
                {
                    if (Math.Abs(info.width - templateInfo.width) < 0.01 && Math.Abs(info.height - templateInfo.height) < 0.01)
                    {
                        info.size = templateInfo.size;
                        m_AutoScales.Add(info.scale);
                        return true;
                    }
                }

                return false;
            }
            catch (Exception ex)
            {
                throw new Exception("BlockIsFrame 异常：" + ex.Message);
            }
        }

        /// <summary>
        /// Matches by width-to-height ratio only, within 1e-5, so a rectangle with the right
        /// proportions matches at any scale and the first listed size with that ratio wins. On a
        /// match it derives the scale from the width and reduces width and height to unscaled
        /// values. Example: 8410 × 5940 against "594*841" gives scale 10 and stores 841 × 594.
        /// </summary>
        public bool PolylineIsFrame(ref TemplateInfo info)
        {
            try
            {
                TemplateInfoManager manager = TemplateInfoManager.GetInstance();
                foreach (TemplateInfo templateInfo in manager.m_TemplateInfos)
                {
                    double tempScale = info.width / info.height;
                    double tempScale2 = templateInfo.width / templateInfo.height;

                    if (Math.Abs(tempScale - tempScale2) < 0.00001)
                    {
                        info.size = templateInfo.size;
                        info.scale = info.width / templateInfo.width;

                        info.width = info.width / info.scale;
                        info.height = info.height / info.scale;

                        m_AutoScales.Add(info.scale);
                        return true;
                    }
                }

                return false;
            }
            catch (Exception ex)
            {
                throw new Exception("PolylineIsFrame 异常：" + ex.Message);
            }
        }

        /// <summary>
        /// Collects the handle values of every object crossing the window. Returns false when the
        /// selection is null or its status is not OK; objects that cannot be opened are skipped
        /// without notice.
        /// </summary>
        public bool GetObjectIdBySeletc(Point3d lbPt, Point3d rtPt, ref List<long> needDelObjHandleValues)
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            PromptSelectionResult pm = doc.Editor.SelectCrossingWindow(lbPt, rtPt);
            if (pm == null) { return false; }
            if (pm.Status != PromptStatus.OK) { return false; }
            using (Transaction ts = doc.Database.TransactionManager.StartTransaction())
            {
                foreach (ObjectId id in pm.Value.GetObjectIds())
                {
                    try
                    {
                        Entity ent = ts.GetObject(id, OpenMode.ForRead) as Entity;
                        needDelObjHandleValues.Add(ent.Handle.Value);
                    }
                    catch
                    {

                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Appends to needDelIds the ids of every object crossing the window, including the frame's
        /// own border. Returns false and adds nothing when the selection fails or is empty.
        /// </summary>
        public bool GetObjectIdBySeletc(Point3d lbPt, Point3d rtPt, ref ObjectIdCollection needDelIds)
        {
            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
            PromptSelectionResult pm = ed.SelectCrossingWindow(lbPt, rtPt);
            if (pm.Status != PromptStatus.OK || pm.Value.Count == 0) { return false; }
            foreach (ObjectId id in pm.Value.GetObjectIds())
            {
                needDelIds.Add(id);
            }

            return true;
        }

        /// <summary>
        ///  删除当前图纸指定的图层信息
        /// </summary>
        /// <param name="layerName"> 图纸层名</param>   
        public static bool DeleteEntityOnLayer(string layerName)
        {
            // Selects every entity whose layer (DXF group 8) equals layerName and erases them all
            // in one committed transaction. An empty selection still returns true. Because the
            // method is static it works on the active document without going through the
            // singleton.
            try
            {
                /// 存储删除实体的集合
                ObjectIdCollection Ids = new ObjectIdCollection();
                PromptSelectionResult selRes = null;
                /// 过滤信息
                TypedValue[] pValues = new TypedValue[1];
                pValues[0] = new TypedValue(Convert.ToInt16(DxfCode.LayerName), layerName);
                SelectionFilter filter = new SelectionFilter(pValues); //过滤类只对选择有作用
                Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;

                selRes = ed.SelectAll(filter);

                if (selRes.Status == PromptStatus.OK)
                {
                    SelectionSet ss = selRes.Value;
                    ObjectId[] ssObjIds = ss.GetObjectIds();
                    for (int i = 0; i < ssObjIds.Length; i++)
                    {
                        Ids.Add(ssObjIds[i]);
                    }
                }

                /// 删除表层上实体
                using (Transaction trans = Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
                {
                    foreach (ObjectId id in Ids)
                    {
                        // Erasing an entity on a locked layer fails and aborts the whole call with
                        // a wrapped exception.
                        Entity ent = (Entity)id.GetObject(OpenMode.ForWrite);
                        ent.Erase();
                    }
                    trans.Commit();
                }

                return true;
            }
            catch (Exception ex)
            {
                throw new Exception("DeleteEntityOnLayer 异常：" + ex.Message);
            }
        }
    }
}
