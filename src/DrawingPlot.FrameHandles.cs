/*
 * Collects handles of title-block frames for plotting, either from a user selection or by scanning
 * every layout of the drawing. The selection path uses a first selection result if it succeeded,
 * otherwise asks again, then keeps only entities that ToolFun.IsTemplateEntity accepts. The layout
 * path locks the document and opens one transaction. It reads the attribute tags of each
 * non-layout block definition whose name contains "_GW", then groups that block's reference
 * handles by the name of the layout that owns them. While grouping, it overwrites the text of
 * attribute references whose tag the definition lacks, and that change is committed with the
 * transaction.
 */
using MelleRia.Cad.DataInteraction.Entity;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ZwSoft.ZwCAD.DatabaseServices;

namespace MelleRia.Cad.PlugIn
{
    public partial class DrawingPlot
    { 
        /// <summary>
        /// 获取所有图签的图元句柄
        /// </summary>
        private List<Handle> GetAllSelectFrameHandles(ZwSoft.ZwCAD.ApplicationServices.Document curDoc)
        {
            List<Handle> result = new List<Handle>();
            // A failed or missing first result falls through to a second selection call; if that
            // also fails, the empty list is returned, so callers must cope with zero frames.
            var selet = ToolFun.GetSelectionedResult();
            if (null == selet || selet.Status != ZwSoft.ZwCAD.EditorInput.PromptStatus.OK)
            {
                selet = ToolFun.GetSelectionResult();
                if (null == selet || selet.Status != ZwSoft.ZwCAD.EditorInput.PromptStatus.OK)
                {
                    return result;
                }
            }
            foreach (var item in selet.Value.GetObjectIds())
            {
                // Entities not recognised as templates are dropped from the selection without
                // notice.
                if (ToolFun.IsTemplateEntity(item))
                {
                    result.Add(item.Handle);
                }
            }
            return result;
        }

        /// <summary>
        /// Converts degrees to radians, e.g. 90 gives 90 / 180 * π ≈ 1.5708.
        /// </summary>
        private double TransAngle(double angle)
        {
            var val = angle / 180 * Math.PI;
            return val;
        }

        /// <summary>
        /// 获取各布局中图签块参考的图元句柄
        /// </summary>
        private Dictionary<string, List<Handle>> GetAllLayoutFrameHandles(ZwSoft.ZwCAD.ApplicationServices.Document curDoc)
        {
            // The lock covers the whole scan because attribute references are opened for write
            // further down.
            using (curDoc.LockDocument())
            {
                //所有布局名对应的块参考句柄列表
                Dictionary<string, List<Handle>> mainDic = new Dictionary<string, List<Handle>>();
 
                //字典：块图元定义名|属性列表     属性列表:每个块的定义的属性
                Dictionary<string, List<string>> attributionDicNames = new Dictionary<string, List<string>>();
                // A single transaction spans every block, so all attribute edits are committed or
                // discarded together.
                using (Transaction tran = curDoc.Database.TransactionManager.StartTransaction())
                {
                    BlockTable blockTable = curDoc.Database.BlockTableId.GetObject(ZwSoft.ZwCAD.DatabaseServices.OpenMode.ForRead) as BlockTable;
                    foreach (ObjectId blockId in blockTable)
                    {
                        BlockTableRecord blockRecord = blockId.GetObject(ZwSoft.ZwCAD.DatabaseServices.OpenMode.ForRead) as BlockTableRecord;
                        if (blockRecord == null)
                        {
                            continue;
                        }
                        
                        if (blockRecord.IsLayout)
                        {
                            continue;
                        }
                        // LastIndexOf returns -1 only when "_GW" appears nowhere in the name, so
                        // names such as "A1_GW" or "X_GW_2" both pass.
                        if (blockRecord.Name.LastIndexOf("_GW")==-1)
                        {
                            continue;
                        }
                        //获取当前块图元定义的所有块参考对象的Id
                        ObjectIdCollection blockRefIDs = blockRecord.GetBlockReferenceIds(true, true);
                        if (blockRefIDs == null)
                        {
                            continue;
                        }
                        //获取当前块图元定义的属性定义
                        foreach (ObjectId objId in blockRecord)
                        {
                            // Tags are gathered before this block's references are visited, so the
                            // lookup in the reference loop finds the list already filled; a tag
                            // defined twice is added twice.
                            Entity ent = objId.GetObject(ZwSoft.ZwCAD.DatabaseServices.OpenMode.ForRead) as Entity;
                            if ((ent is AttributeDefinition))//当前块定义中的图元为属性定义
                            {
                                AttributeDefinition attdef = ent as AttributeDefinition;
                                if (!attributionDicNames.ContainsKey(blockRecord.Name))
                                {
                                    attributionDicNames.Add(blockRecord.Name, new List<string>());
                                }
                                if (attributionDicNames.ContainsKey(blockRecord.Name))
                                {
                                    attributionDicNames[blockRecord.Name].Add(attdef.Tag);
                                }
                            }
                        }

                        foreach (ObjectId id in blockRefIDs)
                        {
                            BlockReference blockRef = id.GetObject(ZwSoft.ZwCAD.DatabaseServices.OpenMode.ForRead) as BlockReference;
                            if (blockRef == null)
                            {
                                continue;
                            }

                            //判断此图元的所有者有效
                            if (!blockRef.OwnerId.IsValid)
                            {
                                continue;
                            }

                            // The owner is the record of the space holding the reference, and its
                            // LayoutId leads to the Layout whose name becomes the key. References
                            // nested inside other block definitions have owners without a valid
                            // layout and are skipped.
                            BlockTableRecord record = blockRef.OwnerId.GetObject(ZwSoft.ZwCAD.DatabaseServices.OpenMode.ForRead) as BlockTableRecord;
                            if (record == null)
                            {
                                continue;
                            }

                            //判断此布局有效
                            if (!record.LayoutId.IsValid)
                            {
                                continue;
                            }

                            Layout layout = record.LayoutId.GetObject(ZwSoft.ZwCAD.DatabaseServices.OpenMode.ForRead) as Layout;
                            if (layout == null)
                            {
                                continue;
                            }

                            // Handles accumulate per layout name, so a layout holding three frames
                            // maps to a list of three handles.
                            if (!mainDic.ContainsKey(layout.LayoutName))
                            {
                                mainDic.Add(layout.LayoutName, new List<Handle>());
                            }
                            if (mainDic.ContainsKey(layout.LayoutName))
                            {
                                mainDic[layout.LayoutName].Add(blockRef.Handle);
                            }

                            //块图元属性集合
                            ZwSoft.ZwCAD.DatabaseServices.AttributeCollection atts = blockRef.AttributeCollection;
                            foreach (ObjectId objectId in atts)//遍历每个属性
                            {
                                // Opened for write so the text can be replaced below.
                                AttributeReference attRef = objectId.GetObject(ZwSoft.ZwCAD.DatabaseServices.OpenMode.ForWrite) as AttributeReference;
                                if (attRef == null)//此属性为空即没定义则跳过
                                {
                                    continue;
                                }
                                // An empty tag list throws, which leaves the transaction
                                // uncommitted so its dispose rolls back any text already changed.
                                var attDics= attributionDicNames[blockRef.Name];
                                //如果属性表为空则抛出异常
                                if (attDics==null||attDics.Count==0 )
                                {
                                    throw new Exception("无法获取块定义的属性表");
                                }
                                
                                //根据每个属性Tag获取定义块的属性
                                if (!attDics.Contains(attRef.Tag))
                                { 
                                    // A tag missing from the definition gets the placeholder "不可用"
                                    // ("unavailable"); tags found in the definition are left
                                    // unchanged.
                                    attRef.TextString = "不可用";
                                    continue;
                                }
                            }
                        }
                    }

                    // Without this commit, disposing the transaction would roll back the
                    // placeholder text written above.
                    tran.Commit();
                }
                // Only handles are returned, not opened objects, so the result stays usable after
                // the transaction has closed.
                return mainDic;
            }
        }
    }
}
