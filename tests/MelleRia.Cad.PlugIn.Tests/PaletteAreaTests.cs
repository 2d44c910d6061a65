using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using MelleRia.Cad.ResourceDialog;
using MelleRia.Cad.DataInteraction;
using MelleRia.Common.Base.DTO;
using Xunit;
using Forms = System.Windows.Forms;
using Application = ZwSoft.ZwCAD.ApplicationServices.Application;

namespace MelleRia.Cad.PlugIn.Tests
{
    /// <summary>The palette's other areas: 个人图纸, 校审区, 资料共享, 出图区 and the results.</summary>
    public class PaletteAreaTests
    {
        static void Raise(Forms.Control control, string name, EventArgs e) =>
            typeof(Forms.Control).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { e });

        static void SelectTab(PrjExplorer explorer, string text) =>
            explorer.MainTabCtrl.SelectedTab = explorer.MainTabCtrl.TabPages.Cast<Forms.TabPage>().First(p => p.Text == text);

        static string Stored(string fileID)
        {
            string stored = Path.Combine(TestHost.Folder, Guid.NewGuid().ToString("N"));
            Assert.True(ServerProjectData.DownloadFile(fileID, stored));
            return stored;
        }

        [Fact]
        public void ASharedFetchIsListedInTheShareAreaAndOpensFromThere()
        {
            PrjExplorer explorer = PaletteJobTests.SelectFolder("平面图");
            DrawingInfoDTO drawing = (DrawingInfoDTO)PaletteJobTests.Check(explorer, "一层平面图.dwg").Tag;
            Dialogs.When<SelectFetchMajor>(f => f.bt_Ok.PerformClick());
            var boxes = new List<string>();
            using (Dialogs.AnswerBoxes(boxes))
                PrjExploreHelper.DesignListMenu_onFetchShare(null, EventArgs.Empty);
            Assert.Empty(boxes);

            SelectTab(explorer, "资料共享");
            Forms.TreeListViewItem batch = explorer.tlv_ShareFiles.Items.Last();
            batch.Expand();
            Forms.TreeListViewItem file = batch.Items.Single();
            Assert.Equal("一层平面图.dwg", file.Text);
            file.Focused = true;
            using (Dialogs.AnswerBoxes(boxes))
                Raise(explorer.tlv_ShareFiles, "OnDoubleClick", EventArgs.Empty);
            Assert.Empty(boxes);
            string local = ((ShareInfoDTO)file.Tag).DirPath + drawing.Code + ".dwg";
            Assert.Equal(File.ReadAllBytes(Stored(drawing.FileID)), File.ReadAllBytes(local.Replace('\\', '/')));
            Assert.Equal(local.Replace('\\', '/'), Application.DocumentManager.MdiActiveDocument.Name.Replace('\\', '/'));
        }
    }
}
