/*
 * Places an external-reference block into the active drawing's current space, either with a fixed
 * point, scale and rotation or interactively through a jig. OprationXref holds the request, and
 * its Do method either builds the BlockReference itself or calls InsertJigManager.DoXrefJig.
 * DoXrefJig drags a JigInsertXref and, between drags, prompts for values when the S, X, Y, Z or R
 * keyword is chosen. Both paths get the definition id from CADBase.AddXrefBlockTable while the
 * document is locked and add the reference through CADBase.AddToCurrentSpace.
 * FunctionLogic.WriteXData is called with the drawing's file name, the new id and the DTO path
 * only after a successful add.
 */
using System;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.Runtime;
using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.ApplicationServices;


namespace MelleRia.Cad.PlugIn
{
    public class InsertJigManager
    {
        /// <summary>
        /// Returns true only when the user accepts an insertion point and the entity is added, with
        /// xrefBlkId set to the new reference. On cancel or a failed add it returns false. Any
        /// exception shows an alert and also returns false, leaving xrefBlkId as it was if the
        /// failure came before the add.
        /// </summary>
        public static bool DoXrefJig(string dwgPath, bool isAttach, string strFilePath, ref ObjectId xrefBlkId)
        {
            try
            {
                Document doc = Application.DocumentManager.MdiActiveDocument;
                Editor editor = doc.Editor;
                // The palette stops holding focus and the drawing window gets it, so the drag and
                // the keyword prompts receive the user's input.
                PrjExploreHelper.m_paletteset.KeepFocus = false;//不要工程树外移
                CADBase.SetFocus(doc.Window.Handle);//获得焦点
                // The lock covers both creating the definition and adding the reference, and it is
                // released by the using block on every return path.
                using (DocumentLock docLock = doc.LockDocument())
                {
                    ObjectId xrefId = CADBase.AddXrefBlockTable(dwgPath, isAttach, null);//得到xrefId
                    bool bEnd = false;//退出jig的循环
                    bool bRun = true;//是否一直继续jig
                    // The jig starts at the origin with scale 1 and rotation 0, and the keyword
                    // branches below change its state between drags.
                    JigInsertXref jigInsertXref = new JigInsertXref(xrefId);

                    // Each keyword prompt returns to Drag with the updated rotation or scale. Only
                    // OK or Cancel ends the loop, so any other status starts another drag.
                    do
                    {
                        PromptResult promptResult = editor.Drag(jigInsertXref);
                        if (promptResult.Status == PromptStatus.Keyword)
                        {
                            if (promptResult.StringResult == "R")
                            {
                                PromptAngleOptions promptAngleOptions = new PromptAngleOptions("\n输入旋转角度");
                                promptAngleOptions.AllowNone = false;
                                promptAngleOptions.AllowZero = false;
                                // The current jig rotation is offered as the default, so pressing
                                // Enter keeps it.
                                promptAngleOptions.DefaultValue = jigInsertXref.Rotation;
                                PromptDoubleResult promptDouleResult = editor.GetAngle(promptAngleOptions);
                                if (promptDouleResult.Status == PromptStatus.OK)
                                {
                                    jigInsertXref.Rotation = promptDouleResult.Value;
                                }
                            }
                            else if (promptResult.StringResult == "S")
                            {
                                PromptDistanceOptions promptDisOpts = new PromptDistanceOptions("\n输入XYZ轴全局比例因子");
                                promptDisOpts.AllowZero = false;
                                PromptDoubleResult promptDoubleRes = editor.GetDistance(promptDisOpts);
                                if (promptDoubleRes.Status == PromptStatus.OK)
                                {
                                    // S sets all three axes to the same value, for example 2 gives
                                    // (2,2,2).
                                    jigInsertXref.Scale = new Scale3d(promptDoubleRes.Value, promptDoubleRes.Value, promptDoubleRes.Value);
                                }
                            }
                            else if (promptResult.StringResult == "X")
                            {
                                PromptDistanceOptions promptDisOpts = new PromptDistanceOptions("\n输入X轴比例因子");
                                promptDisOpts.AllowZero = false;
                                PromptDoubleResult promptDoubleRes = editor.GetDistance(promptDisOpts);
                                if (promptDoubleRes.Status == PromptStatus.OK)
                                {
                                    // The other two components are kept, for example a scale of
                                    // (2,2,2) with X entered as 3 becomes (3,2,2). The Y and Z
                                    // branches work the same way.
                                    jigInsertXref.Scale = new Scale3d(promptDoubleRes.Value, jigInsertXref.Scale.Y, jigInsertXref.Scale.Z);
                                }
                            }
                            else if (promptResult.StringResult == "Y")
                            {
                                PromptDistanceOptions promptDisOpts = new PromptDistanceOptions("\n输入Y轴比例因子");
                                promptDisOpts.AllowZero = false;
                                PromptDoubleResult promptDoubleRes = editor.GetDistance(promptDisOpts);
                                if (promptDoubleRes.Status == PromptStatus.OK)
                                {
                                    jigInsertXref.Scale = new Scale3d(jigInsertXref.Scale.X, promptDoubleRes.Value, jigInsertXref.Scale.Z);
                                }
                            }
                            else if (promptResult.StringResult == "Z")
                            {
                                PromptDistanceOptions promptDisOpts = new PromptDistanceOptions("\n输入Z轴比例因子");
                                promptDisOpts.AllowZero = false;
                                PromptDoubleResult promptDoubleRes = editor.GetDistance(promptDisOpts);
                                if (promptDoubleRes.Status == PromptStatus.OK)
                                {
                                    jigInsertXref.Scale = new Scale3d(jigInsertXref.Scale.X, jigInsertXref.Scale.Y, promptDoubleRes.Value);
                                }
                            }
                        }
                        else if (promptResult.Status == PromptStatus.OK)
                        {
                            // An accepted point ends the drag, and the entity is then added at the
                            // jig's last position, scale and rotation.
                            bEnd = true;
                            bRun = true;
                        }
                        else if (promptResult.Status == PromptStatus.Cancel)
                        {
                            bEnd = true;
                            bRun = false;
                        }
                    } while (!bEnd);
                    // Nothing is added to the database on cancel.
                    if (bRun)
                    {
                        // The jig's BlockReference is added directly, so it already carries the
                        // values Update last applied.
                        xrefBlkId = CADBase.AddToCurrentSpace(jigInsertXref.GetEntity());
                        if (ObjectId.Null == xrefBlkId)
                            return false;

                        // Runs only after the add succeeds, so every reference that gets the
                        // extended data exists in the drawing.
                        FunctionLogic.WriteXData(doc.Database.Filename, xrefBlkId, strFilePath);

                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            catch (System.Exception exc)
            {
                Application.ShowAlertDialog("DoXrefJig 异常：" + exc.Message);
                return false;
            }
        }

        public static bool DoInsertJig(string dwgPath)
        {
            return false;
        }

    }


    /// <summary>
    /// Drags a BlockReference to an insertion point. Scale and rotation are set from outside
    /// through properties between drags, not read by Sampler.
    /// </summary>
    class JigInsertXref : EntityJig
    {
        //成员变量
        private Point3d m_position;
        private Scale3d m_sacle;
        private double m_rotation;

        /// <summary>
        /// The fields start with the same point, scale and rotation as the BlockReference passed to
        /// the base class.
        /// </summary>
        public JigInsertXref(ObjectId blockId): base(new BlockReference(new Point3d(0, 0, 0), blockId))
        {
            m_position = new Point3d(0, 0, 0);
            m_sacle = new Scale3d(1.0, 1.0, 1.0);
            m_rotation = 0.0;
        }

        //属性
        public Point3d Position
        {
            get { return m_position; }
            set { m_position = value; }
        }
        public Scale3d Scale
        {
            get { return m_sacle; }
            set { m_sacle = value; }
        }

        public double Rotation
        {
            get { return m_rotation; }
            set { m_rotation = value; }
        }

        //重载jig中的函数
        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            // The Editor obtained here is not used later in Sampler.
            Editor editor = Application.DocumentManager.MdiActiveDocument.Editor;

            SamplerStatus sampleStatus = SamplerStatus.NoChange;
            JigPromptPointOptions opts = new JigPromptPointOptions();
            // The flags reject zero and negative responses and allow 3D coordinates to be typed.
            opts.UserInputControls = UserInputControls.NoZeroResponseAccepted | UserInputControls.NoNegativeResponseAccepted | UserInputControls.Accept3dCoordinates;
            opts.Message = "\n输入插入点或";
            opts.Keywords.Add("S", "S", "比例(S)");
            opts.Keywords.Add("X");
            opts.Keywords.Add("Y");
            opts.Keywords.Add("Z");
            opts.Keywords.Add("R", "R", "旋转(R)");

            // The keywords are registered on every sample, so each prompt offers the same set.
            PromptPointResult promptPointResult = prompts.AcquirePoint(opts);

            if (promptPointResult.Status != PromptStatus.Cancel)
            {
                // Returning NoChange for an unchanged point keeps the jig from redrawing. Only a
                // different point returns OK, which leads to Update.
                if (m_position != promptPointResult.Value)
                {
                    m_position = promptPointResult.Value;
                    sampleStatus = SamplerStatus.OK;
                }
                else
                {
                    sampleStatus = SamplerStatus.NoChange;
                }
            }
            else
            {
                // Cancel here ends the drag, and DoXrefJig then sees a Cancel status.
                sampleStatus = SamplerStatus.Cancel;
            }
            return sampleStatus;
        }

        /// <summary>
        /// Copies position, scale and rotation onto the dragged entity. Returning true lets the
        /// redraw go ahead.
        /// </summary>
        protected override bool Update()
        {
            BlockReference blkRef = Entity as BlockReference;
            if(null!=blkRef)
            {
                blkRef.Position = m_position;
                blkRef.ScaleFactors = m_sacle;
                blkRef.Rotation = m_rotation;
            }
            return true;
        }
        //自定义函数
        public Entity GetEntity()
        {
            return Entity;
        }

    }

    /// <summary>
    /// The first constructor inserts directly with the given placement. The second only sets the
    /// path, attach flag and DTO path and asks Do to use the jig.
    /// </summary>
    public class OprationXref
    {
        /// <summary>
        /// dwg的文件路径
        /// </summary>
        private string m_dwgPath;
        private Point3d m_ptInsert;
        private Scale3d m_scale;
        private double m_rotation;
        /// <summary>
        /// 是否进行jig动态引用
        /// </summary>
        private bool m_doJig;
        /// <summary>
        /// 是否添加附加引用文件
        /// </summary>
        private bool m_attach;
        /// <summary>
        /// DTO里的文件路径
        /// </summary>
        private string m_strFilePathInDTO;
        /// <summary>
        /// 引用块的Id
        /// </summary>
        public ObjectId m_BlockId;
        public OprationXref(string dwgPath, Point3d ptInsert, Scale3d scale, double rotation, bool bAttach, string strFilePath)
        {
            m_dwgPath = dwgPath;
            m_ptInsert = ptInsert;
            m_scale = scale;
            m_rotation = rotation;
            m_attach = bAttach;
            m_doJig = false;
            m_strFilePathInDTO = strFilePath;
        }
        /// <summary>
        /// Point, scale and rotation are left at their defaults because the jig supplies the
        /// placement.
        /// </summary>
        public OprationXref(string dwgPath, bool bAttach, string strFilePath)
        {
            m_dwgPath = dwgPath;
            m_attach = bAttach;
            m_doJig = true;//指定dwgpath，则应该是对话框，那么jig
            m_strFilePathInDTO = strFilePath;
        }
        public bool Do()
        {
            // A null path throws instead of returning false. An empty string is not checked here.
            if (null == m_dwgPath)
            {
                throw new System.Exception("引用文件路径不能为空！");
            }
            if (m_doJig)
            {
                // m_BlockId is passed by ref, so after a successful jig it holds the new reference
                // id.
                return InsertJigManager.DoXrefJig(m_dwgPath, m_attach, m_strFilePathInDTO, ref m_BlockId);
            }
            else
            {
                Document doc = Application.DocumentManager.MdiActiveDocument;
                using (DocumentLock docLock = doc.LockDocument())
                {
                    // Unlike the jig path, this passes the document's database to
                    // AddXrefBlockTable.
                    ObjectId refId = CADBase.AddXrefBlockTable(m_dwgPath, m_attach, doc.Database);//得到refId

                    BlockReference bkr = new BlockReference(m_ptInsert, refId);
                    // The explicit position, rotation and scale are set after the database
                    // defaults are applied.
                    bkr.SetDatabaseDefaults();
                    bkr.Position = m_ptInsert;
                    bkr.Rotation = m_rotation;
                    bkr.ScaleFactors = m_scale;

                    // add to Current Space
                    m_BlockId = CADBase.AddToCurrentSpace(bkr);
                    // An invalid id from the add makes Do return false, and the extended data is
                    // not written.
                    if (!m_BlockId.IsValid)
                    {
                        return false;
                    }
                    FunctionLogic.WriteXData(doc.Database.Filename, m_BlockId, m_strFilePathInDTO);
                    return true;
                }
            }
        }

    }
}
