/*
 * Runs the audit-mark commands against a drawing that is opened and cached as a to-do audit
 * result. Each test answers the mark-content dialog with Answer, runs a command with fed points,
 * then checks both the revise records on the server and the mark entities in model space through
 * Marks. Stored writes marks straight to the server, to test loading. Alerts and
 * Dialogs.AnswerBoxes count message boxes, and the palette tests hide the shared palette set
 * afterwards so later tests start without it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using MelleRia.Cad.DataInteraction;
using MelleRia.Cad.ResourceDialog;
using MelleRia.Common.Base.DTO;
using MelleRia.Common.Base.Tools;
using MelleRiaExtent;
using ZwSoft.ZwCAD.ApplicationServices;
using Application = ZwSoft.ZwCAD.ApplicationServices.Application;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.Geometry;
using Xunit;

namespace MelleRia.Cad.PlugIn.Tests
{
    /// <summary>
    /// Shares the serial collection with the other tests that drive the active document.
    /// </summary>
    [Collection("ActiveDocument")]
    public class AuditMarkTests
    {
        /// <summary>
        /// An empty drawing with layer 0 and one paper layout, Layout1.
        /// </summary>
        const string Drawing = "<Drawing><Layer Name=\"0\" Color=\"7\"/><Block Name=\"*Model_Space\"/>" +
            "<Block Name=\"*Paper_Space\"/><Layout Name=\"Layout1\" Block=\"*Paper_Space\" TabOrder=\"1\"/></Drawing>";

        /// <summary>A result of the store opened from the audit to-do list: its drawing active and cached as the palette caches it.</summary>
        static ResultDrawingDTO AuditDrawing(string xml = Drawing)
        {
            // FilePath is set to the opened document's name and the result is cached, so the mark
            // commands treat the active drawing as this audit result.
            TestHost.SignIn();
            string name = "audit-" + Guid.NewGuid().ToString("N") + ".dwg";
            Document doc = TestHost.Open(name, xml);
            ResultDrawingDTO result = ServerProjectData.NewResultDrawingInfo("arc-result-pkg", new ResultDrawingDTO { Code = name, Name = name, Suffix = "dwg" });
            result.FilePath = doc.Name;
            result.IsAuditTodo = true;
            CacheTool.AuditResultAdd(result);
            return result;
        }

        /// <summary>The drawing with a frame (scale 2) numbered code, named 平面图, in model space.</summary>
        static string Framed(string code) => Drawing.Replace("<Block Name=\"*Model_Space\"/>",
            "<Block Name=\"TK_A3_GW\"><Polyline Closed=\"1\"><Vertex Point=\"0,0\"/><Vertex Point=\"420,297\"/></Polyline></Block>" +
            "<Block Name=\"*Model_Space\"><BlockReference Name=\"TK_A3_GW\" Position=\"0,0,0\" ScaleFactors=\"2,2,2\">" +
            "<AttributeReference Tag=\"图号\" TextString=\"" + code + "\"/><AttributeReference Tag=\"图名\" TextString=\"平面图\"/></BlockReference></Block>");

        /// <summary>
        /// The answer is registered before the command runs. It fills the content box and confirms.
        /// </summary>
        static void Answer(string content) => Dialogs.When<ImportMarkDlg>(f =>
        {
            f.rtb_Content.Text = content;
            f.bt_Ok.PerformClick();
        });

        /// <summary>Runs the work, closing each message box it shows; the count of those.</summary>
        static int Alerts(Action work)
        {
            // A Windows Forms timer ticks on the UI thread every 50 ms, but only while work lets
            // messages run. Each tick closes every visible message box and counts it.
            int closed = 0;
            var timer = new Timer { Interval = 50 };
            timer.Tick += (o, e) =>
            {
                foreach (Form f in System.Windows.Forms.Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.GetType().Name == "MessageBoxForm").ToList())
                {
                    f.Close();
                    closed++;
                }
            };
            timer.Start();
            try { work(); }
            finally { timer.Dispose(); }
            return closed;
        }

        /// <summary>
        /// Writes a mark record straight to the server. Its box runs from (x,y) to (x+10,y+10) and
        /// its leader from (x,y) to (x+20,y+20), on the layout named.
        /// </summary>
        static AuditMarkInfoDTO Stored(ResultDrawingDTO result, string type, string layout, double x, double y, string content) =>
            ServerProjectData.AddNewRevise(result.ID, result.FlowID, new AuditMarkInfoDTO
            {
                AuditContent = content, ReviseUserName = "李四", OpinionState = "未处理", QuestionTime = DateTime.Now, MarkType = "校对",
                AuditMistakeType = "一般性错误",
                EntityInfoJosn = DTOInfoMethod.GetJsonString(new AuditMarkEntDTO
                {
                    Type = type, LayoutName = layout, Scale = 1, RectMinPtX = x, RectMinPtY = y, RectMaxPtX = x + 10, RectMaxPtY = y + 10,
                    LeadLineStartPtX = x, LeadLineStartPtY = y, LeadLineEndPtX = x + 20, LeadLineEndPtY = y + 20
                })
            });

        static List<CEMAuditMark> Marks()
        {
            Database db = Application.DocumentManager.MdiActiveDocument.Database;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var space = (BlockTableRecord)tr.GetObject(((BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead))[BlockTableRecord.ModelSpace], OpenMode.ForRead);
                // Only model-space entities that IsMark accepts are wrapped, so marks on paper
                // layouts are not counted.
                return space.Cast<ObjectId>().Where(MelleRiaExtentAPI.IsMark).Select(id => new CEMAuditMark(id)).ToList();
            }
        }

        [Fact]
        public void BoxMarkIsStoredWithItsFrameAndDrawnWithItsNumber()
        {
            ResultDrawingDTO result = AuditDrawing(Framed("A-01"));
            Answer("墙厚不对");
            // The corners are fed as (50,30) then (10,10). The stored box still has its minimum at
            // 10,10, so the order of picks does not matter.
            TestHost.Run("CoGwAddAuditMark", "50,30", "10,10");

            AuditMarkInfoDTO stored = Assert.Single(ServerProjectData.GetResultRevises(result.ID));
            Assert.Equal(new[] { "墙厚不对", "1", "张三", "A-01", "平面图" }, new[] { stored.AuditContent, stored.Index, stored.ReviseUserName, stored.DrawingCode, stored.DrawingName });
            AuditMarkEntDTO ent = DTOInfoMethod.GetAuditMarkEntDTOJsonObject(stored.EntityInfoJosn);
            Assert.Equal(new[] { 10.0, 10, 50, 30, 2 }, new[] { ent.RectMinPtX, ent.RectMinPtY, ent.RectMaxPtX, ent.RectMaxPtY, ent.Scale });
            CEMAuditMark mark = Assert.Single(Marks());
            // The drawn mark carries the stored record's ID as its Guid and the number 1 as the
            // first mark of the result.
            Assert.Equal(new[] { stored.ID, "1", "墙厚不对" }, new[] { mark.Guid, mark.FlagIndex, mark.AuditContent });
            Assert.Equal(new Point3d(10, 10, 0), mark.InsertPt);
            Assert.Equal(new Point3d(50, 30, 0), mark.InsertDiagonalPt);
        }

        [Fact]
        public void LeaderMarkIsStoredAndDrawnFromStartToEnd()
        {
            ResultDrawingDTO result = AuditDrawing();
            Answer("标注缺失");
            TestHost.Run("CoGwAddLeaderAuditMark", "20,20", "60,40");

            AuditMarkEntDTO ent = DTOInfoMethod.GetAuditMarkEntDTOJsonObject(Assert.Single(ServerProjectData.GetResultRevises(result.ID)).EntityInfoJosn);
            Assert.Equal("引线批注", ent.Type);
            Assert.Equal(new[] { 20.0, 20, 60, 40 }, new[] { ent.LeadLineStartPtX, ent.LeadLineStartPtY, ent.LeadLineEndPtX, ent.LeadLineEndPtY });
            CEMAuditMark mark = Assert.Single(Marks());
            Assert.True(mark.IsLead && !mark.IsRect);
            Assert.Equal(new[] { new Point3d(20, 20, 0), new Point3d(60, 40, 0) }, new[] { mark.InsertPt, mark.InsertExtentPt });
        }

        [Fact]
        public void FrameLeaderMarkKeepsTheBoxAndLeaderAndDropsItsPreview()
        {
            ResultDrawingDTO result = AuditDrawing();
            Answer("门窗编号");
            // The first two points pick the box, and the last two pick the leader from (30,20) to
            // (80,60).
            TestHost.Run("CoGwAddFrameLeaderAuditMark", "50,30", "10,10", "30,20", "80,60");

            AuditMarkEntDTO ent = DTOInfoMethod.GetAuditMarkEntDTOJsonObject(Assert.Single(ServerProjectData.GetResultRevises(result.ID)).EntityInfoJosn);
            Assert.Equal(new[] { 10.0, 10, 50, 30, 30, 20, 80, 60 }, new[] { ent.RectMinPtX, ent.RectMinPtY, ent.RectMaxPtX, ent.RectMaxPtY,
                ent.LeadLineStartPtX, ent.LeadLineStartPtY, ent.LeadLineEndPtX, ent.LeadLineEndPtY });
            CEMAuditMark mark = Assert.Single(Marks());
            Assert.True(mark.IsLead && mark.IsRect);
            Assert.Equal(new[] { new Point3d(10, 10, 0), new Point3d(50, 30, 0), new Point3d(30, 20, 0) }, new[] { mark.RectMinPt, mark.RectMaxPt, mark.InsertPt });
            // Only the mark is left in model space. Any preview entities drawn while picking were
            // erased.
            Assert.Equal(1, ModelSpaceCount());
        }

        static int ModelSpaceCount()
        {
            Database db = Application.DocumentManager.MdiActiveDocument.Database;
            // Erased ids are skipped, because they can still appear when a block table record is
            // enumerated.
            using (Transaction tr = db.TransactionManager.StartTransaction())
                return ((BlockTableRecord)tr.GetObject(((BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead))[BlockTableRecord.ModelSpace], OpenMode.ForRead))
                    .Cast<ObjectId>().Count(id => !id.IsErased);
        }

        [Fact]
        public void CopiesMoveByTheirAnchorAndTakeTheNextNumbers()
        {
            ResultDrawingDTO result = AuditDrawing();
            Answer("墙厚不对");
            TestHost.Run("CoGwAddAuditMark", "10,10", "50,30");
            Answer("标注缺失");
            TestHost.Run("CoGwAddLeaderAuditMark", "20,20", "60,40");
            Editor editor = Application.DocumentManager.MdiActiveDocument.Editor;
            // Marks() is taken as a list before the loop, so the copies made inside it are not
            // copied again.
            foreach (CEMAuditMark source in Marks())
            {
                editor.SetImpliedSelection(new[] { source.ID });
                // Each copy is anchored at 100,100, and the empty input ends the command. The box
                // anchors at its minimum corner, so 10,10–50,30 becomes 100,100–140,120. The
                // leader anchors at its start, so 20,20–60,40 becomes 100,100–140,120.
                TestHost.Run("CoGwCopyAuditMark", "100,100", "");
            }

            List<AuditMarkInfoDTO> stored = ServerProjectData.GetResultRevises(result.ID);
            Assert.Equal(new[] { "1", "2", "3", "4" }, stored.Select(m => m.Index));
            Assert.Equal(new[] { "墙厚不对", "标注缺失" }, stored.Skip(2).Select(m => m.AuditContent));
            AuditMarkEntDTO box = DTOInfoMethod.GetAuditMarkEntDTOJsonObject(stored[2].EntityInfoJosn);
            AuditMarkEntDTO leader = DTOInfoMethod.GetAuditMarkEntDTOJsonObject(stored[3].EntityInfoJosn);
            Assert.Equal(new[] { 100.0, 100, 140, 120, 100, 100, 140, 120 }, new[] { box.RectMinPtX, box.RectMinPtY, box.RectMaxPtX, box.RectMaxPtY,
                leader.LeadLineStartPtX, leader.LeadLineStartPtY, leader.LeadLineEndPtX, leader.LeadLineEndPtY });
            Assert.Equal(new[] { "1", "2", "3", "4" }, Marks().Select(m => m.FlagIndex).OrderBy(i => i));
        }

        [Fact]
        public void StoredMarksMustBeLoadedOnceBeforeNewOnes()
        {
            ResultDrawingDTO result = AuditDrawing();
            Stored(result, "标准批注", "Model", 10, 10, "模型中");
            Stored(result, "引线批注", "无此布局", 0, 0, "无布局");
            // Adding a mark before the stored ones are loaded gives one alert and draws nothing.
            Assert.Equal(1, Alerts(() => TestHost.Run("CoGwAddAuditMark", "10,10", "50,30")));
            Assert.Empty(Marks());

            // The two loads together give two alerts. Afterwards only the model-space mark exists:
            // the second load adds no duplicate, and the mark on a missing layout is not drawn.
            Assert.Equal(2, Alerts(() =>
            {
                TestHost.Run("CoGwLoadAuditMark");
                TestHost.Run("CoGwLoadAuditMark");
            }));
            CEMAuditMark loaded = Assert.Single(Marks());
            Assert.Equal(new[] { "模型中", "1", "GW_Audit_MARK" }, new[] { loaded.AuditContent, loaded.FlagIndex, Layer(loaded.ID) });
            Assert.Equal(new Point3d(10, 10, 0), loaded.InsertPt);

            Answer("新意见");
            TestHost.Run("CoGwAddAuditMark", "10,10", "50,30");
            // Two marks were stored, so the new mark is numbered 3.
            Assert.Equal("3", ServerProjectData.GetResultRevises(result.ID).Last().Index);
            Assert.Equal(2, Marks().Count);
        }

        static string Layer(ObjectId id)
        {
            using (Transaction tr = id.Database.TransactionManager.StartTransaction())
                return ((Entity)tr.GetObject(id, OpenMode.ForRead)).Layer;
        }

        [Fact]
        public void RemoveTakesTheMarksOutOfTheDrawingButNotTheStoreAndTheirLayersOutOfADesignDrawing()
        {
            ResultDrawingDTO result = AuditDrawing();
            Answer("墙厚不对");
            TestHost.Run("CoGwAddAuditMark", "10,10", "50,30");
            // On an audit drawing, removal erases the drawn marks but keeps the server record and
            // the user's mark layer.
            TestHost.Run("CoGwRemoveAuditMark");
            Assert.Empty(Marks());
            Assert.Single(ServerProjectData.GetResultRevises(result.ID));
            Assert.True(HasLayer("张三_GW_Audit_MARK"));

            TestHost.Open("design-" + Guid.NewGuid().ToString("N") + ".dwg", Drawing);
            // A mark added straight to a drawing that is not cached as an audit result. Removing
            // marks there also deletes the user-prefixed mark layer.
            MelleRiaExtentAPI.AddMark("校对", Point3d.Origin, new Point3d(5, 5, 0), 1, "一般性错误", "设计图上", "张三", "", "1", "未处理", "g", "");
            TestHost.Run("CoGwRemoveAuditMark");
            Assert.Empty(Marks());
            Assert.False(HasLayer("张三_GW_Audit_MARK"));
        }

        static bool HasLayer(string name)
        {
            Database db = Application.DocumentManager.MdiActiveDocument.Database;
            using (Transaction tr = db.TransactionManager.StartTransaction())
                return ((LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead)).Has(name);
        }

        [Fact]
        public void DesignDrawingLoadsTheMarksStoredOnItsFramesCodes()
        {
            ResultDrawingDTO result = AuditDrawing(), other = AuditDrawing();
            Stored(result, "引线批注", "Model", 5, 5, "框内");
            Stored(other, "引线批注", "Model", 5, 5, "别处");
            Document doc = TestHost.Open("design-" + Guid.NewGuid().ToString("N") + ".dwg", Framed(result.Code));
            // Caching the drawing as a design drawing makes the load command look up marks by the
            // frame's 图号. Only result's code matches, so the mark stored on other is left out.
            CacheTool.DrawingAdd(new DrawingInfoDTO { ID = Guid.NewGuid().ToString("N"), Code = "D-" + Guid.NewGuid().ToString("N"), FilePath = doc.Name });
            TestHost.Run("CoGwLoadAuditMark");
            Assert.Equal("框内", Assert.Single(Marks()).AuditContent);
        }

        [Fact]
        public void OpenMarkPaletteListsTheMarksAddedAndCopied()
        {
            AuditDrawing();
            TestHost.Run("CoGwMarkInfoShow");
            AuditMarkEdit edit = PrjExploreHelper.m_AuditMarkEdit;
            try
            {
                Answer("墙厚不对");
                TestHost.Run("CoGwAddAuditMark", "10,10", "50,30");
                Assert.Equal(new[] { "1" }, Listed(edit, 1));
                Application.DocumentManager.MdiActiveDocument.Editor.SetImpliedSelection(new[] { Assert.Single(Marks()).ID });
                // the palette's timer reads the pick set meanwhile and leaves it to the command
                TestHost.Pump(() => false, 0.5);
                var boxes = new List<string>();
                // Records the message boxes shown during the copy; none are expected.
                using (Dialogs.AnswerBoxes(boxes))
                    TestHost.Run("CoGwCopyAuditMark", "100,100", "");
                Assert.Empty(boxes);
                Assert.Equal(new[] { "1", "2" }, Listed(edit, 2));
            }
            finally
            {
                // The palette set is shared between tests, so it is hidden even when an assertion
                // fails.
                PrjExploreHelper.m_AuditMark_paletteset.Visible = false;
            }
        }

        /// <summary>The numbers the palette lists once it shows count rows, or after a second.</summary>
        static IEnumerable<string> Listed(AuditMarkEdit edit, int count)
        {
            // Waits until count rows show or one second passes, then snapshots the texts.
            TestHost.Pump(() => edit.lv_AuditMark.Items.Count == count, 1);
            return edit.lv_AuditMark.Items.Cast<ListViewItem>().Select(i => i.Text).ToList();
        }

        [Fact]
        public void MarkPaletteListsSavesAndDeletesTheMarks()
        {
            ResultDrawingDTO result = AuditDrawing();
            Stored(result, "标准批注", "Model", 10, 10, "模型中");
            TestHost.Run("CoGwLoadAuditMark");
            TestHost.Run("CoGwMarkInfoShow");
            AuditMarkEdit edit = PrjExploreHelper.m_AuditMarkEdit;
            try
            {
                ListViewItem item = Assert.Single(edit.lv_AuditMark.Items.Cast<ListViewItem>());
                Assert.Equal(new[] { "1", "模型中" }, new[] { item.Text, item.SubItems[1].Text });
                item.Selected = true;
                edit.rbt_Processed.Checked = true;
                edit.rtb_Feedback.Text = "已改";
                // Saving writes the processed state and the feedback to the server record and to
                // the drawn mark.
                edit.bt_SaveFeedback.PerformClick();
                AuditMarkInfoDTO saved = Assert.Single(ServerProjectData.GetResultRevises(result.ID));
                Assert.Equal(new[] { "已处理", "已改" }, new[] { saved.OpinionState, saved.AuditContentResponse });
                Assert.Equal("已改", Assert.Single(Marks()).AuditContentResponse);

                // Deleting from the palette removes the mark from both the server and the drawing.
                edit.bt_Del.PerformClick();
                Assert.Empty(ServerProjectData.GetResultRevises(result.ID));
                Assert.Empty(Marks());
            }
            finally
            {
                PrjExploreHelper.m_AuditMark_paletteset.Visible = false;
            }
        }
    }
}
