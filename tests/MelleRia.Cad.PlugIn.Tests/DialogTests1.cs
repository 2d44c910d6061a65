using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MelleRia.Cad.Common;
using MelleRia.Cad.ResourceDialog;
using MelleRia.Common.Base.DTO;
using Xunit;

namespace MelleRia.Cad.PlugIn.Tests
{
    [Collection("GlobalData")]
    public class DialogTests1
    {
        static void Put(string store, string kind, string id, string json)
        {
            Directory.CreateDirectory(Path.Combine(store, kind));
            File.WriteAllText(Path.Combine(store, kind, id + ".json"), json);
        }

        [Fact]
        public void ProgressBarHidesItselfAtTheEnd()
        {
            var bar = new StateProgressBar(BarState.上传);
            bar.Show();
            bar.ShowProcess(BarState.上传, 20, "A-01.dwg");
            Assert.True(bar.Visible);
            bar.ShowProcess(100, "上传完成");
            Assert.False(bar.Visible);
        }

        [Fact]
        public void SelectedFolderListsCurrentDrawingsWithLocalPathsAndOwnOnesInPersonList()
        {
            string store = Path.Combine(Path.GetTempPath(), "store" + Guid.NewGuid().ToString("N"));
            Put(store, "projects", "P1", "{\"ID\":\"P1\",\"Name\":\"P1\"}");
            Put(store, "focus", "U1", "[\"P1\"]");
            Put(store, "folders", "F0", "{\"ID\":\"F0\",\"PrjID\":\"P1\",\"Name\":\"P1\",\"StrDirPath\":\"P1\"}");
            Put(store, "folders", "F1", "{\"$type\":\"MelleRia.Common.Base.DTO.BranchInfoDTO, MelleRia.Cad.PlugIn\",\"ID\":\"F1\",\"ParentID\":\"F0\",\"PrjID\":\"P1\",\"Name\":\"A\",\"BranchType\":\"Design\",\"StrDirPath\":\"P1\\\\A\"}");
            Put(store, "folders", "F2", "{\"ID\":\"F2\",\"ParentID\":\"F1\",\"PrjID\":\"P1\",\"Name\":\"PM\",\"StrDirPath\":\"P1\\\\A\\\\PM\"}");
            Put(store, "drawings", "D1", "{\"ID\":\"D1\",\"VersionID\":\"D1\",\"Name\":\"A-01\",\"FileType\":\"dwg\",\"SelfFolderID\":\"F2\",\"Designer\":\"Zhang\"}");
            Put(store, "drawings", "D2", "{\"ID\":\"D2\",\"VersionID\":\"D2\",\"Name\":\"A-02\",\"FileType\":\"dwg\",\"SelfFolderID\":\"F2\",\"Designer\":\"Li\"}");
            GlobalData.SvrFile.IniWriteValue("ServerInfo", "StorePath", store);
            GlobalData.CurUserDTO = new UserDTO { ID = "U1", UserName = "Zhang" };

            using (var explorer = new PrjExplorer())
            {
                explorer.PrjDesignTree.SelectedNode = explorer.PrjDesignTree.Nodes[0].Nodes[0].Nodes[0];
                Assert.Equal(new[] { "P1\\A\\PM\\A-01.dwg", "P1\\A\\PM\\A-02.dwg" },
                    explorer.DesignWorkFileList.Items.Cast<ListViewItem>().Select(i => ((DrawingInfoDTO)i.Tag).FilePath));
                Assert.Equal("D1", ((DrawingInfoDTO)explorer.PersonWorkFileList.Items.Cast<ListViewItem>().Single().Tag).ID);
            }
        }
    }
}
