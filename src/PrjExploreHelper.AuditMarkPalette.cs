/*
 * Event handlers for an audit-mark palette whose list view items carry AuditMarkInfoDTO tags, each
 * tied to entities of DXF type "GWAUDITMARK" in the active drawing by comparing the entity Guid
 * with the DTO ID. Selecting a list item fills the detail controls. The save, delete and sync
 * handlers then push changes both to the drawing, through CEMAuditMark and ReDraw inside a
 * document lock and transaction, and to the server through ServerProjectData. Two timers poll:
 * Time_GetSel mirrors a single picked mark back into the list, and timer_UpdateList reloads the
 * list through InitAuditMarkEditDlg when the active document changes or m_IsForceUpdate is set.
 * Each tick handler stops its own timer and restarts it only while the palette is visible, and the
 * locate handlers pause Time_GetSel around PositionAuudit.
 */
using MelleRia.Cad.Common;
using MelleRia.Cad.DataInteraction;
using MelleRia.Cad.ResourceDialog;
using MelleRia.Common.Base.DTO;
using MelleRiaExtent;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.Geometry;
using Application = ZwSoft.ZwCAD.ApplicationServices.Application;

namespace MelleRia.Cad.PlugIn
{
    public partial class PrjExploreHelper
    {
        #region AuditMark
        /// <summary>
        /// Copies the first selected item's DTO into the detail text boxes and radio buttons. It
        /// returns early while the selection is empty, which also happens in the middle of a
        /// selection change.
        /// </summary>
        private static void Lv_AuditMark_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_AuditMarkEdit.lv_AuditMark.SelectedItems.Count <= 0)
            {
                return;
            }
            // The Tag is read with an `as` cast, so an item whose Tag is not an AuditMarkInfoDTO
            // gives null here, and the next line throws.
            AuditMarkInfoDTO infoDTO = m_AuditMarkEdit.lv_AuditMark.SelectedItems[0].Tag as AuditMarkInfoDTO;
            m_AuditMarkEdit.tb_AuditUser.Text = infoDTO.ReviseUserName;
            m_AuditMarkEdit.tb_AuditType.Text = infoDTO.AuditMistakeType;
            m_AuditMarkEdit.rtb_AuditMarkContent.Text = infoDTO.AuditContent;
            m_AuditMarkEdit.rtb_Feedback.Text = infoDTO.AuditContentResponse;
            // Each known OpinionState string has its own block that sets the five radio buttons. A
            // state matching none of the strings leaves the buttons as they were for the
            // previously shown item.
            if (infoDTO.OpinionState == "未处理")
            {
                m_AuditMarkEdit.rbt_NotProcessed.Checked = true;
                m_AuditMarkEdit.rbt_Processed.Checked = false;
                m_AuditMarkEdit.rbt_PartProcessed.Checked = false;
                m_AuditMarkEdit.rbt_RefuseProcessed.Checked = false;
                m_AuditMarkEdit.rbt_Dispute.Checked = false;
            }
            if (infoDTO.OpinionState == "已处理")
            {
                m_AuditMarkEdit.rbt_NotProcessed.Checked = false;
                m_AuditMarkEdit.rbt_Processed.Checked = true;
                m_AuditMarkEdit.rbt_PartProcessed.Checked = false;
                m_AuditMarkEdit.rbt_RefuseProcessed.Checked = false;
                m_AuditMarkEdit.rbt_Dispute.Checked = false;
            }
            if (infoDTO.OpinionState == "部分修改")
            {
                m_AuditMarkEdit.rbt_Processed.Checked = false;
                m_AuditMarkEdit.rbt_NotProcessed.Checked = false;
                m_AuditMarkEdit.rbt_PartProcessed.Checked = true;
                m_AuditMarkEdit.rbt_RefuseProcessed.Checked = false;
                m_AuditMarkEdit.rbt_Dispute.Checked = false;
            }
            if (infoDTO.OpinionState == "拒绝修改")
            {
                m_AuditMarkEdit.rbt_Processed.Checked = false;
                m_AuditMarkEdit.rbt_NotProcessed.Checked = false;
                m_AuditMarkEdit.rbt_PartProcessed.Checked = false;
                m_AuditMarkEdit.rbt_RefuseProcessed.Checked = true;
                m_AuditMarkEdit.rbt_Dispute.Checked = false;
            }
            if (infoDTO.OpinionState == "有异议")
            {
                m_AuditMarkEdit.rbt_Processed.Checked = false;
                m_AuditMarkEdit.rbt_NotProcessed.Checked = true;
                m_AuditMarkEdit.rbt_PartProcessed.Checked = false;
                m_AuditMarkEdit.rbt_RefuseProcessed.Checked = false;
                m_AuditMarkEdit.rbt_Dispute.Checked = true;
            }
            // Saving is enabled only after an item's details have been loaded into the controls,
            // so button_SaveFeedback_click always has a selection to write back.
            m_AuditMarkEdit.bt_SaveFeedback.Enabled = true;
        }
       
        private static void Lv_AuditMark_DoubleClick(object sender, EventArgs e)
        {
            // Double-clicking a row runs the same path as the locate button, including its
            // Time_GetSel pause and its error message.
            button_Jump_click(sender, e);
        }
        /// <summary>
        /// 同步至图纸事件
        /// </summary>
        private static void button_Synchro_click(object sender, EventArgs e)
        {
            try
            {
                // Writes list data into every matching drawing entity, reads each entity's current
                // geometry back into the DTO's JSON, and sends the collected DTOs to the server in
                // one call.
                Document doc = Application.DocumentManager.MdiActiveDocument;
                if (doc == null)
                {
                    throw new Exception("未打开任何文件！");
                }

                // Holds only DTOs whose EntityInfoJosn was rebuilt from the drawing. This list is
                // what reaches ServerProjectData.SynckRevise.
                List<AuditMarkInfoDTO> cakRevises = new List<AuditMarkInfoDTO>();

                // DxfCode.Start filters on the entity type name, so SelectAll below scans the
                // whole drawing for audit marks, regardless of what the user has picked.
                TypedValue[] typedValues = new TypedValue[1] { new TypedValue((int)DxfCode.Start, "GWAUDITMARK") };
                SelectionFilter filter = new SelectionFilter(typedValues);
                PromptSelectionResult selres = doc.Editor.SelectAll(filter);
                // If the filter finds nothing, the status is not OK, and neither the drawing nor
                // the server is touched.
                if (selres.Status == PromptStatus.OK)
                {
                    using (doc.LockDocument())
                    {
                        using (var trans = doc.Database.TransactionManager.StartTransaction())
                        {
                            foreach (var id in selres.Value.GetObjectIds())
                            {
                                //修改对应的图块实体
                                CEMAuditMark auditMark = new CEMAuditMark(id);
                                // Every entity is compared against every list item. With 20 marks
                                // and 20 items, that is 400 Guid comparisons.
                                foreach (ListViewItem item in m_AuditMarkEdit.lv_AuditMark.Items)
                                {
                                    AuditMarkInfoDTO cakRevise = item.Tag as AuditMarkInfoDTO;
                                    if (auditMark.Guid.Equals(cakRevise.ID))
                                    {
                                        // The DTO's index, text and state overwrite the entity's
                                        // values, so the list is treated as the source for these
                                        // fields.
                                        auditMark.FlagIndex = cakRevise.Index;
                                        auditMark.AuditContent = cakRevise.AuditContent;
                                        auditMark.AuditContentResponse = cakRevise.AuditContentResponse;
                                        auditMark.OpinionState = cakRevise.OpinionState;

                                        // The stored geometry JSON is deserialized first. The
                                        // branches below then replace only the point fields that
                                        // apply to the entity's shape, so any other fields in the
                                        // JSON are kept.
                                        AuditMarkEntDTO entDto = DTOInfoMethod.GetAuditMarkEntDTOJsonObject(cakRevise.EntityInfoJosn);
                                        // The shape is chosen from IsLead and IsRect. With neither
                                        // flag set, the rectangle comes from InsertExtentPt and
                                        // InsertDiagonalPt. With only IsLead set, a lead line runs
                                        // from InsertPt to InsertExtentPt. With both set, the
                                        // rectangle and the lead line are both saved. IsRect
                                        // without IsLead matches no branch, so that DTO is not
                                        // added.
                                        if (!auditMark.IsLead && !auditMark.IsRect)
                                        {
                                            Point3d insertExtentPt = auditMark.InsertExtentPt;
                                            Point3d insertDiagonalPt = auditMark.InsertDiagonalPt;
                                            entDto.RectMinPtX = insertExtentPt.X;
                                            entDto.RectMinPtY = insertExtentPt.Y;
                                            entDto.RectMaxPtX = insertDiagonalPt.X;
                                            entDto.RectMaxPtY=insertDiagonalPt.Y;
                                            cakRevise.EntityInfoJosn = DTOInfoMethod.GetJsonString(entDto);

                                            cakRevises.Add(cakRevise);
                                        }
                                        if (auditMark.IsLead && !auditMark.IsRect)
                                        {
                                            Point3d insertPt = auditMark.InsertPt;
                                            Point3d insertExtentPt = auditMark.InsertExtentPt;
                                            entDto.LeadLineStartPtX = insertPt.X;
                                            entDto.LeadLineStartPtY = insertPt.Y;
                                            entDto.LeadLineEndPtX = insertExtentPt.X;
                                            entDto.LeadLineEndPtY = insertExtentPt.Y;
                                            cakRevise.EntityInfoJosn = DTOInfoMethod.GetJsonString(entDto);

                                            cakRevises.Add(cakRevise);
                                        }
                                        if (auditMark.IsLead && auditMark.IsRect)
                                        {
                                            Point3d rectMinPt = auditMark.RectMinPt;
                                            Point3d rectMaxPt = auditMark.RectMaxPt;
                                            Point3d insertPt = auditMark.InsertPt;
                                            Point3d insertExtentPt = auditMark.InsertExtentPt;
                                            entDto.RectMinPtX = rectMinPt.X;
                                            entDto.RectMinPtY = rectMinPt.Y;
                                            entDto.RectMaxPtX = rectMaxPt.X;
                                            entDto.RectMaxPtY = rectMaxPt.Y;
                                            entDto.LeadLineStartPtX = insertPt.X;
                                            entDto.LeadLineStartPtY = insertPt.Y;
                                            entDto.LeadLineEndPtX = insertExtentPt.X;
                                            entDto.LeadLineEndPtY = insertExtentPt.Y;
                                            cakRevise.EntityInfoJosn = DTOInfoMethod.GetJsonString(entDto);

                                            cakRevises.Add(cakRevise);
                                        }
                                    }
                                }
                                // ReDraw runs for every selected entity, whether or not a list
                                // item matched it.
                                auditMark.ReDraw(id);
                            }
                            // All entity changes are committed together after the loop. An
                            // exception before this line skips the commit.
                            trans.Commit();
                        }
                    }
                    // Focus is returned to the drawing window after the palette click so that
                    // UpdateScreen repaints the visible view.
                    CADBase.SetFocus(Application.DocumentManager.MdiActiveDocument.Window.Handle);
                    doc.Editor.UpdateScreen();

                    // The server call runs after the drawing commit and outside the lock. It is
                    // sent even if no entity matched and the list is empty.
                    ServerProjectData.SynckRevise(cakRevises);

                    // Setting m_IsForceUpdate makes the next time_UpdateList_Tick reload the list
                    // even though the document name is unchanged.
                    if (m_AuditMarkPalettesetStateShow)
                    {
                        m_IsForceUpdate = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure in the drawing or server steps ends here, after whatever was already
                // committed.
                MessageBox.Show("删除失败！ 原因：" + ex.Message);
            }
        }
        /// <summary>
        /// 删除批注
        /// </summary>
        private static void button_Del_click(object sender, EventArgs e)
        {
            // Deletes the selected mark on the server first. The drawing entity is erased only
            // when DeleteRevise returns true.
            try
            {
                if (m_AuditMarkEdit.lv_AuditMark.SelectedItems.Count <= 0)
                {
                    return;
                }
                AuditMarkInfoDTO cakRevise = m_AuditMarkEdit.lv_AuditMark.SelectedItems[0].Tag as AuditMarkInfoDTO;
                // The current user's ID is passed with the mark ID. A false result skips both the
                // erase and the list reload.
                if (ServerProjectData.DeleteRevise(GlobalData.CurUserDTO.ID, cakRevise.ID))
                {
                    Document doc = Application.DocumentManager.MdiActiveDocument;
                    if (doc != null)
                    {
                        TypedValue[] typedValues = new TypedValue[1] { new TypedValue((int)DxfCode.Start, "GWAUDITMARK") };
                        SelectionFilter filter = new SelectionFilter(typedValues);
                        PromptSelectionResult selres = doc.Editor.SelectAll(filter);
                        // The lock and transaction are opened even when SelectAll found nothing.
                        // In that case the commit has nothing to write.
                        using (doc.LockDocument())
                        {
                            using (var trans = doc.Database.TransactionManager.StartTransaction())
                            {
                                if (selres.Status == PromptStatus.OK)
                                {
                                    foreach (var id in selres.Value.GetObjectIds())
                                    {
                                        CEMAuditMark auditMark = new CEMAuditMark(id);
                                        if (auditMark.Guid.Equals(cakRevise.ID))
                                        {
                                            // The entity is opened for write in the surrounding
                                            // transaction. Erase(true) only flags it as erased,
                                            // and the commit below makes that final.
                                            var obj = id.GetObject(ZwSoft.ZwCAD.DatabaseServices.OpenMode.ForWrite) as ZwSoft.ZwCAD.DatabaseServices.Entity;
                                            obj.Erase(true);
                                        }
                                    }
                                }
                                trans.Commit();
                            }
                        }
                        CADBase.SetFocus(Application.DocumentManager.MdiActiveDocument.Window.Handle);
                        doc.Editor.UpdateScreen();
                    }
                    // The list is rebuilt even when no document is open, so the deleted mark
                    // disappears from the palette in either case.
                    InitAuditMarkEditDlg();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("删除失败！ 原因：" + ex.Message);
            }
        }
        /// <summary>
        /// 时钟,获取选取变更的批注图层实体
        /// </summary>
        private static void time_AduitMarkEnt_Tick(object sender, EventArgs e)
        {
            // Syncs the list selection with a single mark picked in the drawing. The timer is
            // stopped at entry and restarted at the end, so the interval is counted from the end
            // of each tick.
            try
            {
                m_AuditMarkEdit.Time_GetSel.Stop();
                // While the palette is hidden, the timer is left stopped. Something outside this
                // method has to start it again.
                if (m_AuditMark_paletteset != null && m_AuditMark_paletteset.Visible)
                {
                    var doc = Application.DocumentManager.MdiActiveDocument;
                    if (doc == null)
                    {
                        // The bare exception jumps to the catch block, whose only job is to
                        // restart the timer.
                        throw new Exception();
                    }
                    // SelectImplied reads the drawing's current pickfirst selection without
                    // prompting the user.
                    PromptSelectionResult selectRes = doc.Editor.SelectImplied();
                    if (selectRes.Status == PromptStatus.OK)
                    {
                        SelectionSet selection = selectRes.Value;
                        // Multiple selections are ignored. Only a selection of exactly one entity
                        // is mirrored.
                        if (selection.GetObjectIds().Length == 1)
                        {
                            var curSelID = selection.GetObjectIds()[0];
                            if (MelleRiaExtentAPI.IsMark(curSelID) == true)
                            {
                                // m_beforeSelId keeps the same entity from reselecting its row on
                                // every tick, which would override a row the user clicked in the
                                // list.
                                if (m_beforeSelId != curSelID)
                                {
                                    CEMAuditMark auditMark = new CEMAuditMark(curSelID);
                                    // n starts at 0, so a mark with no matching row selects the
                                    // first row. If several rows match, the last one wins. For
                                    // example, a match at row 3 selects Items[3]. An empty list
                                    // makes Items[0] throw, and the catch block restarts the
                                    // timer.
                                    int n = 0;
                                    foreach (ListViewItem item in m_AuditMarkEdit.lv_AuditMark.Items)
                                    {
                                        AuditMarkInfoDTO revise = item.Tag as AuditMarkInfoDTO;
                                        if (revise.ID == auditMark.Guid)
                                        {
                                            n = item.Index;
                                        }
                                    }
                                    m_AuditMarkEdit.lv_AuditMark.Items[n].Selected = true;
                                    m_beforeSelId = curSelID;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Clearing the remembered ID when nothing is picked lets a later pick of
                        // the same entity select its row again.
                        m_beforeSelId = ObjectId.Null;
                    }
                    m_AuditMarkEdit.Time_GetSel.Start();
                }
            }
            catch (Exception)
            {
                m_AuditMarkEdit.Time_GetSel.Start();
            }
        }
        /// <summary>
        /// 批注列表时钟
        /// </summary>
        private static void time_UpdateList_Tick(object sender, EventArgs e)
        {
            // Reloads the list when the active document has changed or a reload was forced. It
            // stops and restarts the timer in the same way as the selection timer.
            try
            {
                m_AuditMarkEdit.timer_UpdateList.Stop();
                if (m_AuditMark_paletteset != null && m_AuditMark_paletteset.Visible)
                {
                    Document doc = Application.DocumentManager.MdiActiveDocument;
                    if (doc == null)
                    {
                        throw new Exception();
                    }
                    // When the document is the same and no reload is forced, the throw skips the
                    // reload, and the catch block restarts the timer.
                    if (m_BeforeFilePath.Equals(doc.Name) && !m_IsForceUpdate)
                    {
                        throw new Exception();
                    }
                    // The reload happens before the name is stored and the flag is cleared. If
                    // InitAuditMarkEditDlg throws, the next tick tries again.
                    InitAuditMarkEditDlg();
                    m_BeforeFilePath = doc.Name;
                    m_IsForceUpdate = false;
                    m_AuditMarkEdit.timer_UpdateList.Start();
                }
            }
            catch (Exception)
            {
                m_AuditMarkEdit.timer_UpdateList.Start();
            }
        }
        /// <summary>
        /// 定位批注
        /// </summary>
        private static void button_Jump_click(object sender, EventArgs e)
        {
            // Locates the selected mark in the drawing.
            try
            {
                if (m_AuditMarkEdit.lv_AuditMark.SelectedItems.Count <= 0)
                {
                    return;
                }
                // Time_GetSel is paused while PositionAuudit sets the implied selection, so the
                // tick handler does not react to it mid-operation.
                m_AuditMarkEdit.Time_GetSel.Stop();
                AuditMarkInfoDTO revise = m_AuditMarkEdit.lv_AuditMark.SelectedItems[0].Tag as AuditMarkInfoDTO;
                PositionAuudit(revise);
                m_AuditMarkEdit.Time_GetSel.Start();
            }
            catch (Exception ex)
            {
                MessageBox.Show("定位失败！原因" + ex.Message);
                m_AuditMarkEdit.Time_GetSel.Start();
            }
        }
        /// <summary>
        /// 定位上一个批注
        /// </summary>
        private static void button_Previous_click(object sender, EventArgs e)
        {
            try
            {
                if (m_AuditMarkEdit.lv_AuditMark.SelectedItems.Count <= 0)
                {
                    return;
                }
                // Moves the selection up one row and locates that mark. Selecting the row also
                // fires SelectedIndexChanged, which refreshes the detail controls.
                int index = m_AuditMarkEdit.lv_AuditMark.SelectedItems[0].Index;
                // At the first row there is nothing to move to, and the method returns before
                // pausing the timer.
                if (index == 0)
                {
                    return;
                }
                m_AuditMarkEdit.Time_GetSel.Stop();
                index--;
                m_AuditMarkEdit.lv_AuditMark.Items[index].Selected = true;
                AuditMarkInfoDTO revise = m_AuditMarkEdit.lv_AuditMark.Items[index].Tag as AuditMarkInfoDTO;
                PositionAuudit(revise);
                m_AuditMarkEdit.Time_GetSel.Start();
            }
            catch (Exception ex)
            {
                MessageBox.Show("定位失败！原因" + ex.Message);
                m_AuditMarkEdit.Time_GetSel.Start();
            }
        }
        /// <summary>
        /// 定位下一个批注
        /// </summary>
        private static void button_Next_click(object sender, EventArgs e)
        {
            try
            {
                if (m_AuditMarkEdit.lv_AuditMark.SelectedItems.Count <= 0)
                {
                    return;
                }
                int index = m_AuditMarkEdit.lv_AuditMark.SelectedItems[0].Index;
                // At the last row (index Count-1) the method returns. With 5 items, index 4 stops
                // here.
                if (index == m_AuditMarkEdit.lv_AuditMark.Items.Count-1)
                {
                    return;
                }
                m_AuditMarkEdit.Time_GetSel.Stop();
                index++;
                m_AuditMarkEdit.lv_AuditMark.Items[index].Selected = true;
                AuditMarkInfoDTO revise = m_AuditMarkEdit.lv_AuditMark.Items[index].Tag as AuditMarkInfoDTO;
                PositionAuudit(revise);
                m_AuditMarkEdit.Time_GetSel.Start();
            }
            catch (Exception ex)
            {
                MessageBox.Show("定位失败！原因" + ex.Message);
                m_AuditMarkEdit.Time_GetSel.Start();
            }
        }
        /// <summary>
        /// 定位批注
        /// </summary>
        private static void PositionAuudit(AuditMarkInfoDTO infoDTO)
        {
            // Finds the drawing entity whose Guid equals the DTO ID, selects it, and zooms to its
            // extent. If no document is open or no entity matches, nothing happens.
            Document doc = Application.DocumentManager.MdiActiveDocument;
            if(doc!=null)
            {
                TypedValue[] typedValues = new TypedValue[1] { new TypedValue((int)DxfCode.Start, "GWAUDITMARK") };
                SelectionFilter filter = new SelectionFilter(typedValues);
                PromptSelectionResult selres = doc.Editor.SelectAll(filter);

                // Both points start at the origin, but they are only used when flag shows that a
                // match was found.
                Point3d insertExtentPt = Point3d.Origin;
                Point3d insertDiagonalPt = Point3d.Origin;
                bool flag = false;
                ObjectId objId=ObjectId.Null;
                using (doc.LockDocument())
                {
                    using (var trans = doc.Database.TransactionManager.StartTransaction())
                    {
                        if (selres.Status == PromptStatus.OK)
                        {
                            // All entities are scanned without breaking. If two entities share the
                            // Guid, the last one's points and ID are used.
                            foreach (var id in selres.Value.GetObjectIds())
                            {
                                CEMAuditMark auditMark = new CEMAuditMark(id);
                                if (auditMark.Guid.Equals(infoDTO.ID))
                                {
                                    insertExtentPt = auditMark.InsertExtentPt;
                                    insertDiagonalPt = auditMark.InsertDiagonalPt;
                                    flag = true;
                                    objId = id;
                                }
                            }
                        }
                        // The transaction only reads values, and committing it ends it without
                        // changes.
                        trans.Commit();
                    }
                }
                
                if (flag)
                {
                    CADBase.SetFocus(Application.DocumentManager.MdiActiveDocument.Window.Handle);

                    //高亮显示选择实体
                    List<ObjectId> objIds = new List<ObjectId>();
                    objIds.Add(objId);
                    // Setting the implied selection highlights the entity and makes it the
                    // pickfirst set that time_AduitMarkEnt_Tick later reads.
                    doc.Editor.SetImpliedSelection(objIds.ToArray());

                    // The zoom window is the entity's extent and diagonal points, passed with the
                    // factor 1.2.
                    CADBase.ZoomInCurrentDocument(insertExtentPt, insertDiagonalPt, 1.2);
                }
            }
        }
        /// <summary>
        /// 审核意见互斥处理
        /// </summary>
        private static void check_Change_click(object sender, EventArgs e)
        {
            // Keeps the five state buttons exclusive. The checks run in a fixed order, and each
            // clears the rest. For example, if NotProcessed and Dispute are both checked, the
            // first block clears Dispute and NotProcessed remains. Any exception is swallowed.
            try
            {
                if (m_AuditMarkEdit.rbt_NotProcessed.Checked)
                {
                    m_AuditMarkEdit.rbt_Processed.Checked = false;
                    m_AuditMarkEdit.rbt_PartProcessed.Checked = false;
                    m_AuditMarkEdit.rbt_RefuseProcessed.Checked = false;
                    m_AuditMarkEdit.rbt_Dispute.Checked = false;
                }
                if (m_AuditMarkEdit.rbt_Processed.Checked)
                {
                    m_AuditMarkEdit.rbt_NotProcessed.Checked = false;
                    m_AuditMarkEdit.rbt_PartProcessed.Checked = false;
                    m_AuditMarkEdit.rbt_RefuseProcessed.Checked = false;
                    m_AuditMarkEdit.rbt_Dispute.Checked = false;
                }
                if (m_AuditMarkEdit.rbt_PartProcessed.Checked)
                {
                    m_AuditMarkEdit.rbt_NotProcessed.Checked = false;
                    m_AuditMarkEdit.rbt_Processed.Checked = false;
                    m_AuditMarkEdit.rbt_RefuseProcessed.Checked = false;
                    m_AuditMarkEdit.rbt_Dispute.Checked = false;
                }
                if (m_AuditMarkEdit.rbt_RefuseProcessed.Checked)
                {
                    m_AuditMarkEdit.rbt_NotProcessed.Checked = false;
                    m_AuditMarkEdit.rbt_Processed.Checked = false;
                    m_AuditMarkEdit.rbt_PartProcessed.Checked = false;
                    m_AuditMarkEdit.rbt_Dispute.Checked = false;
                }
                if (m_AuditMarkEdit.rbt_Dispute.Checked)
                {
                    m_AuditMarkEdit.rbt_NotProcessed.Checked = false;
                    m_AuditMarkEdit.rbt_Processed.Checked = false;
                    m_AuditMarkEdit.rbt_PartProcessed.Checked = false;
                    m_AuditMarkEdit.rbt_RefuseProcessed.Checked = false;
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// 批注保存
        /// </summary>
        private static void button_SaveFeedback_click(object sender, EventArgs e)
        {
            // Writes the edited state and text into the selected DTO, updates the matching drawing
            // entity, and then sends the DTO to the server.
            try
            {
                if (m_AuditMarkEdit.lv_AuditMark.SelectedItems.Count <= 0)
                {
                    return;
                }
                // The selected row's index is stored in m_DefAuditMarkSelIndex before anything is
                // changed.
                m_DefAuditMarkSelIndex = m_AuditMarkEdit.lv_AuditMark.SelectedItems[0].Index;
                m_AuditMarkEdit.Time_GetSel.Stop();
                AuditMarkInfoDTO cakRevise = m_AuditMarkEdit.lv_AuditMark.SelectedItems[0].Tag as AuditMarkInfoDTO;
                // Each checked button sets the state, and later checks override earlier ones. If
                // no button is checked, the DTO keeps its previous state.
                if (m_AuditMarkEdit.rbt_NotProcessed.Checked)
                {
                    cakRevise.OpinionState = "未处理";
                }
                if (m_AuditMarkEdit.rbt_Processed.Checked)
                {
                    cakRevise.OpinionState = "已处理";
                }
                if (m_AuditMarkEdit.rbt_PartProcessed.Checked)
                {
                    cakRevise.OpinionState = "部分修改";
                }
                if (m_AuditMarkEdit.rbt_RefuseProcessed.Checked)
                {
                    cakRevise.OpinionState = "拒绝修改";
                }
                if (m_AuditMarkEdit.rbt_Dispute.Checked)
                {
                    cakRevise.OpinionState = "有异议";
                }
                // Empty feedback is filled with the state text, so the response sent to the server
                // is never empty.
                if(string.IsNullOrEmpty(m_AuditMarkEdit.rtb_Feedback.Text))
                {
                    m_AuditMarkEdit.rtb_Feedback.Text = cakRevise.OpinionState;
                }
                // The DTO is the row's Tag object, so these assignments change the list's data
                // directly, before the server call.
                cakRevise.AuditContent = m_AuditMarkEdit.rtb_AuditMarkContent.Text;
                cakRevise.AuditContentResponse = m_AuditMarkEdit.rtb_Feedback.Text;
                //修改对应的图块实体
                Document doc = Application.DocumentManager.MdiActiveDocument;
                if (doc != null)
                {
                    TypedValue[] typedValues = new TypedValue[1] { new TypedValue((int)DxfCode.Start, "GWAUDITMARK") };
                    SelectionFilter filter = new SelectionFilter(typedValues);
                    PromptSelectionResult selres = doc.Editor.SelectAll(filter);

                    // The first pass only locates the entity in a read transaction. The write
                    // happens in a second lock and transaction below.
                    bool flag = false;
                    ObjectId objId=ObjectId.Null;
                    using (doc.LockDocument())
                    {
                        using (var trans = doc.Database.TransactionManager.StartTransaction())
                        {
                            if (selres.Status == PromptStatus.OK)
                            {
                                foreach (var id in selres.Value.GetObjectIds())
                                {
                                    CEMAuditMark auditMark = new CEMAuditMark(id);
                                    if (auditMark.Guid.Equals(cakRevise.ID))
                                    {
                                        flag = true;
                                        objId = id;
                                    }
                                }
                            }
                            trans.Commit();
                        }
                    }
                    if (flag)
                    {
                        CADBase.SetFocus(Application.DocumentManager.MdiActiveDocument.Window.Handle);
                        // A new CEMAuditMark is built from the found ID. Only the text, response
                        // and state are written, and the geometry is left alone.
                        CEMAuditMark auditMark = new CEMAuditMark(objId);
                        auditMark.AuditContent = cakRevise.AuditContent;
                        auditMark.AuditContentResponse = cakRevise.AuditContentResponse;
                        auditMark.OpinionState = cakRevise.OpinionState;
                        using (doc.LockDocument())
                        {
                            using (var trans = doc.TransactionManager.StartTransaction())
                            {
                                // ReDraw runs inside its own lock and transaction, so the changes
                                // are saved by this commit.
                                auditMark.ReDraw(auditMark.ID);
                                trans.Commit();
                            }
                        }

                        doc.Editor.UpdateScreen();
                    }
                }
                // The server update runs even when no document is open or no entity matched, so
                // the server and the list can hold edits the drawing does not show.
                ServerProjectData.UpdateRevise(cakRevise.ID,cakRevise);
                // The forced reload lets the update timer rebuild the list from the saved data.
                if (m_AuditMarkPalettesetStateShow)
                {
                    m_IsForceUpdate = true;
                }
                m_AuditMarkEdit.Time_GetSel.Start();
            }
            catch (Exception ex)
            {
                MessageBox.Show("保存批注失败！原因：" + ex.Message);
                m_AuditMarkEdit.Time_GetSel.Start();
            }
        }
        #endregion

        /// <summary>
        /// 面板初始化
        /// </summary>
        internal static void IniPalette()
        {
            // The two product-type checks are independent ifs. A product type other than these two
            // initializes no palette.
            if (GlobalData.CoSignProductType == ProductType.Architecture)
            {
                //建筑生产模式
                IniPaletteByArchitecture();
            }
            if (GlobalData.CoSignProductType == ProductType.Electricity)
            {
                //电气生产模式
                IniPaletteByElectricity();
            }
        }
    }
}
