/*
 * Places a drawing frame block into the active ZwCAD drawing, using the choices held in a
 * CreateFrameInfo. Both insert methods follow one flow. They build the template .dwg path from the
 * choices and download the border config and the template into the local frame folder when the
 * file is missing. They import the template as a block definition if the drawing lacks it, then
 * add a reference to the "<template>_GW" block with copies of its attribute definitions.
 * InsertFrameFuntion always asks the user to drag the frame into place and then erases the
 * imported template definition. InsertFrameFuntion2 can instead place the frame at an X offset
 * from a given point, and it keeps that definition. GetFrameID, GetResult and GetPosition return
 * what the most recent insert left in the fields.
 */
using System;
using System.IO;
using MelleRia.Cad.Common;
using MelleRia.Cad.ResourceDialog;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.Geometry;

namespace MelleRia.Cad.PlugIn
{
    /// <summary>
    /// Each instance holds one frame choice. Every insert call overwrites the fields below, so the
    /// getters only ever report the latest insert.
    /// </summary>
    class InsertFrameByInfo
    {
        /// <summary>
        /// Set only when a drag ends with OK. The non-drag path of InsertFrameFuntion2 leaves the
        /// previous value in place, and it stays null until a drag succeeds.
        /// </summary>
        PromptResult m_result = null;
        /// <summary>
        /// Written only by InsertFrameFuntion2. After InsertFrameFuntion alone it still holds the
        /// default point.
        /// </summary>
        private Point3d m_Position;

        /// <summary>
        /// 用户选择项
        /// </summary>
        private CreateFrameInfo m_FrameInfo = null;

        /// <summary>
        /// 模板文件文件夹
        /// </summary>
        private string m_TemplateFolder = string.Empty;

        /// <summary>
        /// 插入的图框ID
        /// </summary>
        private ObjectId m_FrameID = ObjectId.Null;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="userSelInfo">用户选择的图框信息</param>
        public InsertFrameByInfo(CreateFrameInfo userSelInfo)
        {
            // The object is kept by reference, so later changes to its fields alter the template
            // path and scale used by the next insert.
            m_FrameInfo = userSelInfo;
        }

        /// <summary>
        /// Runs download, import, drag and attribute copy in a single pass and returns true on
        /// success. Any exception, including a cancelled drag, is caught at the end, shown in an
        /// alert dialog and reported as false.
        /// </summary>
        public bool InsertFrameFuntion()
        {
            // Created up front so the catch block can drive it to its end state even when nothing
            // was downloaded. It is only shown when a download is needed.
            StateProgressBar process = new StateProgressBar(BarState.Download);

            try
            {
                string templatePath = GetTemplateFilePath();
                // Downloads happen only when the template .dwg is absent. An existing template
                // file is reused even if borderconfig.xml is missing.
                if (!File.Exists(templatePath))//如果不存在，先下载
                {
                    process.Show();
                    process.ShowProcess(BarState.Download, 10, "下载图框", null);
                    // Every cached frame type whose name equals the chosen type gets its Block and
                    // Border folders created and its borderconfig.xml fetched if absent. A failed
                    // fetch aborts the whole insert.
                    foreach (MelleRia.Common.Base.DTO.FrameManageTypeInfoDTO item in MelleRia.Common.Base.Tools.CacheTool.m_FrameTypeInfos)
                    {
                        if (item.FrameTypeName == m_FrameInfo.frameType)
                        {
                            string frameTypeInfoPath = GlobalData.g_strDrawingTemplatePath + "local/图框目录/" + item.FrameTypeName;
                            string blockFolder = frameTypeInfoPath + "/Block/";
                            string borderFolder = frameTypeInfoPath + "/Border/";
                            FunctionTools.CreatFolder(blockFolder); //Block文件夹
                            FunctionTools.CreatFolder(borderFolder);    //border文件夹

                            //如果没有borderconfig.xml,先下载。
                            string xmlPath = borderFolder + "borderconfig.xml";
                            if (!File.Exists(xmlPath))
                            {
                                bool borderconfigresult = MelleRia.Cad.DataInteraction.DTOInfoMethod.DownloadFileFromUri(item.ConfigFileID, xmlPath);
                                if (!borderconfigresult)
                                    throw new Exception("borderconfig.xml下载失败！");
                            }
                        }
                    }
                    process.ShowProcess(BarState.Download, 70, "下载图框", null);
                    // Template entries are matched on frame type and on the file name without its
                    // extension, e.g. "F_D_S_T" for "F_D_S_T.dwg". If no cached entry matches,
                    // nothing is downloaded and no error is raised here. The missing file is only
                    // reported later, and only if the drawing lacks the block.
                    string templateName = Path.GetFileNameWithoutExtension(templatePath);

                    foreach (MelleRia.Common.Base.DTO.FrameManageInfoDTO item in MelleRia.Common.Base.Tools.CacheTool.m_FrameInfos)
                    {
                        if (item.FrameType == m_FrameInfo.frameType && item.TemplateName == templateName)
                        {

                            bool fileresult = MelleRia.Cad.DataInteraction.DTOInfoMethod.DownloadFileFromUri(item.FileID, templatePath);
                            if (!fileresult)
                                throw new Exception(item.TemplateName + "模板文件,下载失败！");
                        }
                    }

                    process.ShowProcess(100, "已完成", null);
                }

                Document doc = ZwSoft.ZwCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
                // The document lock and the transaction are both released by their using blocks,
                // including when an exception leaves early.
                using (doc.LockDocument())
                {

                    using (Transaction trans = doc.Database.TransactionManager.StartTransaction())
                    {
                        string templateName = Path.GetFileNameWithoutExtension(templatePath);
                        // The table is opened for read only. Has still sees the definitions that
                        // Database.Insert adds a few lines below, and the _GW check relies on
                        // that.
                        BlockTable bt = (BlockTable)trans.GetObject(doc.Database.BlockTableId, OpenMode.ForRead);
                        //检测标准图框是否存在，不存在插入模板中的图框块
                        if (!bt.Has(templateName))
                        {
                            // A side database created without a default drawing, used only to read
                            // the template file.
                            using (Database tempDatabase = new Database(false, true))
                            {
                                if (!File.Exists(templatePath))
                                {
                                    throw new Exception("图框模板" + templatePath + "不存在！");
                                }
                                tempDatabase.ReadDwgFile(templatePath, FileShare.Read, true, "");
                                // CloseInput(true) loads the entire file into the side database
                                // before it is inserted and disposed.
                                tempDatabase.CloseInput(true);
                                // Copies the template's model space in as a block definition named
                                // after the template. Block definitions inside the template, such
                                // as the _GW frame, are brought in with it.
                                doc.Database.Insert(templateName, tempDatabase, true);
                            }
                        }

                        // The frame actually placed is the "<template>_GW" block, e.g.
                        // "F_D_S_T_GW", not the template block itself. The template file must
                        // therefore define it, unless the drawing already does.
                        if (!bt.Has(templateName + "_GW"))
                        {
                            throw new Exception("图框模板:<" + Path.GetFileName(templatePath) + ">不存在名称为：<" + templateName + "_GW>的图框块！");
                        }

                        //图框块Id
                        BlockTableRecord blockTable = (BlockTableRecord)trans.GetObject(bt[templateName + "_GW"], OpenMode.ForRead);
                        JigInsertXref insertJig = new JigInsertXref(blockTable.Id);   //XrefDWG
                        // The same scaleFactor is used on all three axes, so the frame is scaled
                        // uniformly.
                        insertJig.Scale = new Scale3d(m_FrameInfo.scaleFactor, m_FrameInfo.scaleFactor, m_FrameInfo.scaleFactor);

                        Editor editor = ZwSoft.ZwCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Editor;

                        // Any status other than OK, such as pressing Esc, is turned into an
                        // exception. The catch path then reports it and the method returns false.
                        PromptResult promptResult = editor.Drag(insertJig);

                        if (promptResult.Status != PromptStatus.OK)
                        {
                            throw new Exception("操作取消");
                        }

                        m_result = promptResult;
                        // The jig's entity is added to the drawing only after a successful drag.
                        // It is reopened by ID for write so attributes can be attached to it.
                        m_FrameID = CADBase.AddToCurrentSpace(insertJig.GetEntity());

                        BlockReference br = (BlockReference)trans.GetObject(m_FrameID, OpenMode.ForWrite);

                        // A new block reference carries no attributes of its own. One
                        // AttributeReference is therefore created for each AttributeDefinition in
                        // the _GW block, positioned by the reference's transform and registered
                        // with the transaction.
                        foreach (ObjectId entID in blockTable)
                        {
                            Entity ent = (Entity)trans.GetObject(entID, OpenMode.ForRead);
                            if (ent is AttributeDefinition)
                            {
                                AttributeDefinition attDef = (AttributeDefinition)ent;
                                AttributeReference attRef = new AttributeReference();
                                attRef.SetAttributeFromBlock(attDef, br.BlockTransform);
                                br.AttributeCollection.AppendAttribute(attRef);
                                trans.AddNewlyCreatedDBObject(attRef, true);
                            }
                        }
                        //删除图块引用
                        BlockTableRecord curDbBlockTable = (BlockTableRecord)trans.GetObject(bt[templateName], OpenMode.ForWrite);
                        // Each entity inside the imported template block is cast to BlockReference
                        // and erased. An entity of any other type makes the cast throw; that
                        // exception is swallowed so the loop moves on to the next one.
                        foreach (ObjectId objId in curDbBlockTable)
                        {
                            try
                            {
                                BlockReference objRef = (BlockReference)objId.GetObject(OpenMode.ForWrite);
                                objRef.Erase();
                            }
                            catch (Exception)
                            {


                            }

                        }
                        if (curDbBlockTable != null)
                        {
                            // Erasing the template definition leaves the _GW definition and the
                            // newly placed reference in the drawing.
                            curDbBlockTable.Erase();
                        }
                        trans.Commit();
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                // The bar is set to 100 with an interruption label whether or not it was ever
                // shown.
                process.ShowProcess(100, "中断", null);
                ZwSoft.ZwCAD.ApplicationServices.Application.ShowAlertDialog(e.Message);

                return false;
            }
        }


        /// <summary>
        /// Shares the download and import steps with InsertFrameFuntion. When firstInsert is false
        /// it skips the drag and places the frame at firstPoint moved by x along X; for example,
        /// firstPoint (0,0,0) with x 420 gives (420,0,0). It never erases the imported template
        /// definition, so later calls find that block and skip reading the file again.
        /// </summary>
        public bool InsertFrameFuntion2(double x, Point3d firstPoint, bool firstInsert = true)
        {
            StateProgressBar process = new StateProgressBar(BarState.Download);
            try
            {
                string templatePath = GetTemplateFilePath();
                if (!File.Exists(templatePath))//如果不存在，先下载
                {
                    process.Show();
                    process.ShowProcess(BarState.Download, 10, "下载图框", null);
                    foreach (MelleRia.Common.Base.DTO.FrameManageTypeInfoDTO item in MelleRia.Common.Base.Tools.CacheTool.m_FrameTypeInfos)
                    {
                        if (item.FrameTypeName == m_FrameInfo.frameType)
                        {
                            string frameTypeInfoPath = GlobalData.g_strDrawingTemplatePath + "local/图框目录/" + item.FrameTypeName;
                            string blockFolder = frameTypeInfoPath + "/Block/";
                            string borderFolder = frameTypeInfoPath + "/Border/";
                            FunctionTools.CreatFolder(blockFolder); //Block文件夹
                            FunctionTools.CreatFolder(borderFolder);    //border文件夹

                            //如果没有borderconfig.xml,先下载。
                            string xmlPath = borderFolder + "borderconfig.xml";
                            if (!File.Exists(xmlPath))
                            {
                                bool borderconfigresult = MelleRia.Cad.DataInteraction.DTOInfoMethod.DownloadFileFromUri(item.ConfigFileID, xmlPath);
                                if (!borderconfigresult)
                                    throw new Exception("borderconfig.xml下载失败！");
                            }
                        }
                    }
                    process.ShowProcess(BarState.Download, 70, "下载图框", null);
                    string templateName = Path.GetFileNameWithoutExtension(templatePath);

                    foreach (MelleRia.Common.Base.DTO.FrameManageInfoDTO item in MelleRia.Common.Base.Tools.CacheTool.m_FrameInfos)
                    {
                        if (item.FrameType == m_FrameInfo.frameType && item.TemplateName == templateName)
                        {

                            bool fileresult = MelleRia.Cad.DataInteraction.DTOInfoMethod.DownloadFileFromUri(item.FileID, templatePath);
                            if (!fileresult)
                                throw new Exception(item.TemplateName + "模板文件,下载失败！");
                        }
                    }

                    process.ShowProcess(100, "已完成", null);
                }

                Document doc = ZwSoft.ZwCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
                using (doc.LockDocument())
                {

                    using (Transaction trans = doc.Database.TransactionManager.StartTransaction())
                    {
                        string templateName = Path.GetFileNameWithoutExtension(templatePath);
                        BlockTable bt = (BlockTable)trans.GetObject(doc.Database.BlockTableId, OpenMode.ForRead);
                        //检测标准图框是否存在，不存在插入模板中的图框块
                        if (!bt.Has(templateName))
                        {
                            using (Database tempDatabase = new Database(false, true))
                            {
                                if (!File.Exists(templatePath))
                                {
                                    throw new Exception("图框模板" + templatePath + "不存在！");
                                }
                                tempDatabase.ReadDwgFile(templatePath, FileShare.Read, true, "");
                                tempDatabase.CloseInput(true);
                                doc.Database.Insert(templateName, tempDatabase, true);
                            }
                        }

                        if (!bt.Has(templateName + "_GW"))
                        {
                            throw new Exception("图框模板:<" + Path.GetFileName(templatePath) + ">不存在名称为：<" + templateName + "_GW>的图框块！");
                        }

                        //图框块Id
                        BlockTableRecord blockTable = (BlockTableRecord)trans.GetObject(bt[templateName + "_GW"], OpenMode.ForRead);
                        JigInsertXref insertJig = new JigInsertXref(blockTable.Id);   //XrefDWG
                        insertJig.Scale = new Scale3d(m_FrameInfo.scaleFactor, m_FrameInfo.scaleFactor, m_FrameInfo.scaleFactor);

                        Editor editor = ZwSoft.ZwCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Editor;
                        // Only the first insert asks the user for a point. Later calls can pass
                        // the point returned by GetPosition as firstPoint to lay frames out in a
                        // row.
                        if (firstInsert)
                        {
                            PromptResult promptResult = editor.Drag(insertJig);

                            if (promptResult.Status != PromptStatus.OK)
                            {
                                throw new Exception("操作取消");
                            }

                            m_result = promptResult;
                            m_FrameID = CADBase.AddToCurrentSpace(insertJig.GetEntity());

                            BlockReference br = (BlockReference)trans.GetObject(m_FrameID, OpenMode.ForWrite);
                            // Recorded so that GetPosition can return the point the user picked.
                            m_Position = br.Position;
                            foreach (ObjectId entID in blockTable)
                            {
                                Entity ent = (Entity)trans.GetObject(entID, OpenMode.ForRead);
                                if (ent is AttributeDefinition)
                                {
                                    AttributeDefinition attDef = (AttributeDefinition)ent;
                                    AttributeReference attRef = new AttributeReference();
                                    attRef.SetAttributeFromBlock(attDef, br.BlockTransform);
                                    br.AttributeCollection.AppendAttribute(attRef);
                                    trans.AddNewlyCreatedDBObject(attRef, true);
                                }
                            }
                        }
                        else
                        {
                            // No drag takes place, so the scale and position are set directly on
                            // the new reference below.
                            m_FrameID = CADBase.AddToCurrentSpace(insertJig.GetEntity());

                            BlockReference br = (BlockReference)trans.GetObject(m_FrameID, OpenMode.ForWrite);
                            br.ScaleFactors = new Scale3d(m_FrameInfo.scaleFactor, m_FrameInfo.scaleFactor, m_FrameInfo.scaleFactor);
                            br.Position = firstPoint + new Vector3d(x, 0, 0);
                            // Stored before the attributes are built, so GetPosition reports the
                            // offset point.
                            m_Position = br.Position;
                            foreach (ObjectId entID in blockTable)
                            {
                                Entity ent = (Entity)trans.GetObject(entID, OpenMode.ForRead);
                                if (ent is AttributeDefinition)
                                {
                                    AttributeDefinition attDef = (AttributeDefinition)ent;
                                    AttributeReference attRef = new AttributeReference();
                                    attRef.SetAttributeFromBlock(attDef, br.BlockTransform);
                                    br.AttributeCollection.AppendAttribute(attRef);
                                    trans.AddNewlyCreatedDBObject(attRef, true);
                                }
                            }
                        }

                        // Reached only when every step succeeded; an exception thrown earlier
                        // skips the commit.
                        trans.Commit();
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                process.ShowProcess(100, "中断", null);
                ZwSoft.ZwCAD.ApplicationServices.Application.ShowAlertDialog(e.Message);

                return false;
            }
        }

        /// <summary>
        /// 获取模板文件路径
        /// </summary>
        /// <returns></returns>
        string GetTemplateFilePath()
        {
            // With frameType "F", direction "D", size "S" and tuqianName "T", the result is
            // "<template root>local/图框目录/F/Block/F_D_S_T.dwg".
            string templatePath = GlobalData.g_strDrawingTemplatePath + "local/图框目录/" + m_FrameInfo.frameType + "/Block/";

            // The four choices are joined with underscores. An unset choice still leaves its
            // separators in place, e.g. "F__S_T.dwg".
            string templateName = m_FrameInfo.frameType + "_" + m_FrameInfo.direction + "_" + m_FrameInfo.size + "_" + m_FrameInfo.tuqianName + ".dwg";
            templatePath += templateName;

            return templatePath;
        }

        /// <summary>
        /// 获取图框ID
        /// </summary>
        /// <returns></returns>
        public ObjectId GetFrameID()
        {
            // ObjectId.Null until an insert has added a frame to the drawing.
            return m_FrameID;
        }

        public PromptResult GetResult()
        {
            return m_result;
        }

        public Point3d GetPosition()
        {
            return m_Position;
        }
    }
}
