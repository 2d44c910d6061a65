/*
 * Checks one DWG file against the rules held by the VerificationConfigMananger singleton and shows
 * any violations in a message box. DrawingVerificationProcess gets a Database for the file in one
 * of three ways: from a document already open, from a side database read from disk, or from a
 * newly opened document. It then passes that database to VerificationAttContent. The table checks
 * each open a read-only transaction, compare records or attribute text with the matching
 * configured rules, and append readable lines to the shared m_VerificationReport field. The
 * private methods wrap any failure in a new Exception with a prefixed message, which
 * DrawingVerificationProcess catches and shows as an error instead of rethrowing.
 */
using MelleRia.Cad.Common;
using MelleRia.Cad.Common.Common;
using System;
using System.IO;
using System.Windows.Forms;

using ZwCAD = ZwSoft.ZwCAD;

namespace MelleRia.Cad.PlugIn
{
    class DrawingVerification
    {
        /// <summary>
        /// Collects the report text. Each check appends one entry per failing block reference,
        /// style or layer, and the text is shown only when it is non-empty.
        /// </summary>
        private string m_VerificationReport = string.Empty;
        /// <summary>
        /// Copied from the isAllLayout argument on each call, so VerificationAttContent, which
        /// takes only the database, can decide whether to check block references outside the
        /// current space.
        /// </summary>
        private bool m_IsAllLayout = false;

        /// <summary>
        /// 单文件校验
        /// </summary>
        /// <param name="dwgPath"></param>
        /// <param name="isAllLayout">是否检所有布局</param>
        /// <returns></returns>
        public bool DrawingVerificationProcess(string dwgPath,bool isAllLayout)
        {
            try
            {
                // A missing path is raised as an exception so that it reaches the catch below and
                // is reported with the file name like any other failure.
                if (!File.Exists(dwgPath))
                {
                    throw new Exception(dwgPath + "文件不存在！");
                }
                m_IsAllLayout = isAllLayout;

                //加载文件
                ZwCAD.DatabaseServices.Database db = null;
                // A drawing that CADBase.IsDwgOpen finds open is checked through its own Database,
                // without reading the file again.
                ZwCAD.ApplicationServices.Document doc = CADBase.IsDwgOpen(dwgPath);
                if (doc != null)
                {
                    db = doc.Database;
                    VerificationAttContent(db);
                }
                else
                {
                    //先尝试读写看能不能使用读文件形式访问，
                    bool readFile = false;
                    // A trial read into a throwaway database tells whether the file can be loaded
                    // from disk as a side database. Any exception during that read selects the
                    // fallback of opening the drawing as a document.
                    try
                    {
                        using (ZwCAD.DatabaseServices.Database tmpDb = new ZwCAD.DatabaseServices.Database(false, true))
                        {
                            tmpDb.ReadDwgFile(dwgPath, FileShare.ReadWrite, true, "");
                            // CloseInput(true) loads every object into memory and closes the input
                            // file, so the trial database can be disposed without keeping the file
                            // open.
                            tmpDb.CloseInput(true);
                        }
                        readFile = true;
                    }
                    catch (Exception e)
                    {
                        readFile = false;
                    }
                    if (readFile)
                    {
                        // The file is read a second time into the database that is actually
                        // checked, because the trial one was disposed at the end of its using
                        // block.
                        db = new ZwCAD.DatabaseServices.Database(false, true);
                        db.ReadDwgFile(dwgPath, FileShare.ReadWrite, true, "");
                        db.CloseInput(true);
                    }
                    else
                    {
                        // This is the fallback when the file cannot be read as a side database. A
                        // null result becomes an exception, which is handled below.
                        doc = CADBase.OpenDwg(dwgPath, false);
                        if (doc == null)
                        {
                            throw new Exception("文件读取失败！");
                        }
                        db = doc.Database;
                    }
                   
                    VerificationAttContent(db);
                    // Disposes the side database read on this branch; a database taken from a
                    // document opened just above belongs to that document and is left alone.
                    if (readFile && db != null)
                    {
                        db.Dispose();
                        db = null;
                    }
                }

                //显示报告
                if (!string.IsNullOrEmpty(m_VerificationReport))
                {
                    // The return value only tells whether checking ran without an exception. True
                    // is returned even when the report lists violations.
                    MessageBox.Show(m_VerificationReport);
                }
               
                return true;
            }
            catch (Exception ex)
            {
                // Every exception from the steps above ends here, including those rethrown by the
                // check methods with their own prefix. Callers therefore get false rather than an
                // exception.
                MessageBox.Show(Path.GetFileName(dwgPath) + "校验失败!原因："+ex.Message,"错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>
        /// 初始化校验配置
        /// </summary>
        /// <returns></returns>
        private bool InitConfig()
        {
            // Getting the singleton is the whole initialisation. Any exception it throws is
            // rethrown with a prefix and the original message.
            try
            {
                //初始化校验配置
                VerificationConfigMananger configManager = VerificationConfigMananger.GetInstance();
                return true;
            }
            catch(Exception ex)
            {
                throw new Exception("初始化配置失败！原因：" + ex.Message);
            }
        }

        /// <summary>
        /// 校验属性内容
        /// </summary>
        /// <param name="db"></param>
        /// <returns></returns>
        private bool VerificationAttContent(ZwCAD.DatabaseServices.Database db)
        {
            try
            {
                // When the attribute rule set is disabled, the check is skipped entirely and adds
                // nothing to the report.
                if (!VerificationConfigMananger.GetInstance().m_AttContentRuleConfig.Enable)
                {
                    return true;
                }
                using (ZwCAD.DatabaseServices.Transaction tr = db.TransactionManager.StartTransaction())
                {
                    //图块表
                    ZwCAD.DatabaseServices.BlockTable blockTable;
                    blockTable = tr.GetObject(db.BlockTableId, ZwCAD.DatabaseServices.OpenMode.ForRead) as ZwCAD.DatabaseServices.BlockTable;
                    foreach (ZwCAD.DatabaseServices.ObjectId id in blockTable)
                    {
                        // Block definitions for which CADBase.IsTemplateRecord returns false are
                        // skipped, so only references to the remaining definitions are examined.
                        if(!CADBase.IsTemplateRecord(id, db))
                        {
                            continue;
                        }
                        ZwCAD.DatabaseServices.BlockTableRecord btr;
                        btr = tr.GetObject(id, ZwCAD.DatabaseServices.OpenMode.ForRead) as ZwCAD.DatabaseServices.BlockTableRecord;
                        // Collects the references that point directly at this definition.
                        // Filtering by space happens below.
                        ZwCAD.DatabaseServices.ObjectIdCollection objectIds = btr.GetBlockReferenceIds(true, true);
                        foreach(ZwCAD.DatabaseServices.ObjectId blockId in objectIds)
                        {
                            ZwCAD.DatabaseServices.BlockReference blockRef;

                            blockRef = blockId.GetObject(ZwCAD.DatabaseServices.OpenMode.ForRead) as ZwCAD.DatabaseServices.BlockReference;

                            // Unless all layouts were requested, a reference whose owner is not
                            // the database's current space is skipped.
                            if (!m_IsAllLayout && blockRef.OwnerId != db.CurrentSpaceId)
                            {
                                continue;
                            }

                            // Violations are gathered per block reference so the report can head
                            // them with that reference's position.
                            string log = string.Empty;
                            foreach (ZwCAD.DatabaseServices.ObjectId attId in blockRef.AttributeCollection)
                            {
                               
                                ZwCAD.DatabaseServices.AttributeReference attRef = attId.GetObject(ZwCAD.DatabaseServices.OpenMode.ForRead) as ZwCAD.DatabaseServices.AttributeReference;
                                // Empty attribute values are skipped, and so are tags with no rule
                                // of the same name. Matching is by exact, case-sensitive tag text.
                                if(string.IsNullOrEmpty(attRef.TextString))
                                {
                                    continue;
                                }
                                AttContentRule rule = VerificationConfigMananger.GetInstance().m_AttContentRuleConfig.AttContentRules.Find(a => a.Name == attRef.Tag);
                                if(rule == null)
                                {
                                    continue;
                                }
                               
                                //检查
                                char[] chrArray = attRef.TextString.ToCharArray();
                                // Each character is tested on its own against NotAllow entries,
                                // which are compared as one-character strings. For example, with
                                // text "A#B#" and "#" forbidden, two identical lines are logged.
                                for(int index = 0; index < chrArray.Length; index++)
                                {
                                    if (rule.NotAllow.Exists(a => a == new string(chrArray[index],1)))
                                    {
                                        log += string.Format("{0}中包含 {1} \n", attRef.Tag, new string(chrArray[index], 1));
                                    }
                                }
                            }
                            if(!string.IsNullOrEmpty(log))
                            {
                                // Adds one report entry per offending reference: its insertion
                                // point X and Y, followed by all its logged lines.
                                string text = string.Format("坐标：{0}，{1}的图框：\n{2}", blockRef.Position.X, blockRef.Position.Y, log);
                                m_VerificationReport += text;
                            }
                        }
                    }

                }
                return true;
            }
            catch(Exception ex)
            {
                // The wrapped message keeps the original reason, and DrawingVerificationProcess
                // shows it together with the file name.
                throw new Exception("校验属性内容失败！原因：" + ex.Message);
            }
        }

        /// <summary>
        /// 校验字体样式
        /// </summary>
        /// <param name="db"></param>
        /// <returns></returns>
        private bool VerificationTextStyle(ZwCAD.DatabaseServices.Database db)
        {
            try
            {
                if (!VerificationConfigMananger.GetInstance().m_TextStyleConfig.Enable)
                {
                    return true;
                }
                // Makes a read-only pass over every text style. Only styles whose name exactly
                // matches a configured rule are compared.
                using (ZwCAD.DatabaseServices.Transaction tr = db.TransactionManager.StartTransaction())
                {
                    ZwCAD.DatabaseServices.TextStyleTable textStyleTable;
                    textStyleTable = tr.GetObject(db.TextStyleTableId, ZwCAD.DatabaseServices.OpenMode.ForRead) as ZwCAD.DatabaseServices.TextStyleTable;

                    foreach (ZwCAD.DatabaseServices.ObjectId item in textStyleTable)
                    {
                        ZwCAD.DatabaseServices.TextStyleTableRecord tstRec;
                        tstRec = tr.GetObject(item, ZwCAD.DatabaseServices.OpenMode.ForRead) as ZwCAD.DatabaseServices.TextStyleTableRecord;
                        TextStyleRule rule = VerificationConfigMananger.GetInstance().m_TextStyleConfig.TextStyleRules.Find(a => a.Name == tstRec.Name);
                        if (rule == null)
                        {
                            continue;
                        }
                        string strLog = string.Empty;
                        // Font and big font are compared only when the rule sets them, using
                        // case-sensitive ordinal equality. So a rule of "txt.shx" against a style
                        // file name of "TXT.SHX" is reported as a mismatch.
                        if (!string.IsNullOrEmpty(rule.Font) && !rule.Font.Equals(tstRec.FileName))
                        {
                            strLog += string.Format("当前字体 {0} 与配置字体 {1} 不一致\n", tstRec.FileName, rule.Font);
                        }
                        if (!string.IsNullOrEmpty(rule.BigFont) && !rule.BigFont.Equals(tstRec.BigFontFileName))
                        {
                            strLog += string.Format("当前大字体 {0} 与配置大字体 {1} 不一致\n", tstRec.BigFontFileName, rule.BigFont);
                        }
                        // A style with no differences adds nothing. Otherwise one entry lists all
                        // its differing fonts under the rule name.
                        if (!string.IsNullOrEmpty(strLog))
                        {
                            string text = string.Format("字体样式 {0}：\n{1}", rule.Name, strLog);
                            m_VerificationReport += text;
                        }
                    }


                }
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception("校验字体样式失败！原因：" + ex.Message);
            }
        }

        /// <summary>
        /// 检验图层
        /// </summary>
        /// <param name="db"></param>
        /// <returns></returns>
        private bool VerificationLayer(ZwCAD.DatabaseServices.Database db)
        {
            try
            {
                if (!VerificationConfigMananger.GetInstance().m_LayerConfig.Enable)
                {
                    return true;
                }
                using (ZwCAD.DatabaseServices.Transaction tr = db.TransactionManager.StartTransaction())
                {
                    ZwCAD.DatabaseServices.LayerTable layerTable;
                    layerTable = tr.GetObject(db.LayerTableId, ZwCAD.DatabaseServices.OpenMode.ForRead) as ZwCAD.DatabaseServices.LayerTable;
                    foreach (ZwCAD.DatabaseServices.ObjectId item in layerTable)
                    {
                        ZwCAD.DatabaseServices.LayerTableRecord ltRec;
                        ltRec = tr.GetObject(item, ZwCAD.DatabaseServices.OpenMode.ForRead) as ZwCAD.DatabaseServices.LayerTableRecord;
                        // Layers are matched to rules by exact name. Unlike the font check, all
                        // five properties below are compared unconditionally.
                        LayerRule rule = VerificationConfigMananger.GetInstance().m_LayerConfig.LayerRules.Find(a => a.Name == ltRec.Name);
                        if (rule == null)
                        {
                            continue;
                        }
                        string strLog = string.Empty;
                        // Each differing property adds one line that shows the layer's value first
                        // and the configured value second.
                        if (rule.ColorIndex != ltRec.Color.ColorIndex)
                        {
                            strLog += string.Format("颜色 {0}与配置颜色 {1} 不一致\n", ltRec.Color.ColorIndex, rule.ColorIndex);
                        }
                        if (rule.IsOff != ltRec.IsOff)
                        {
                            strLog += string.Format("开关 {0}与配置开关 {1} 不一致\n", ltRec.IsOff, rule.IsOff);
                        }
                        if (rule.IsFrozen != ltRec.IsFrozen)
                        {
                            strLog += string.Format("冻结 {0}与配置冻结 {1} 不一致\n", ltRec.IsFrozen, rule.IsFrozen);
                        }
                        if (rule.IsLocked != ltRec.IsLocked)
                        {
                            strLog += string.Format("锁定 {0}与配置锁定 {1} 不一致\n", ltRec.IsLocked, rule.IsLocked);
                        }
                        if (rule.IsPlottable != ltRec.IsPlottable)
                        {
                            strLog += string.Format("打印 {0}与配置打印 {1} 不一致\n", ltRec.IsPlottable, rule.IsPlottable);
                        }
                        // The entry is headed by the rule name, which equals the layer name
                        // because of the exact match above.
                        if (!string.IsNullOrEmpty(strLog))
                        {
                            string text = string.Format("图层 {0}：\n{1}", rule.Name, strLog);
                            m_VerificationReport += text;
                        }
                    }

                }
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception("校验图层失败！原因：" + ex.Message);
            }
        }

        /// <summary>
        /// 校验图框属性
        /// </summary>
        /// <returns></returns>
        private bool VerificationFrameAttribute()
        {
            try
            {
                return true;
            }
            catch(Exception ex)
            {
                throw new Exception("校验图框属性！原因：" + ex.Message);
            }
        }

    }
}
