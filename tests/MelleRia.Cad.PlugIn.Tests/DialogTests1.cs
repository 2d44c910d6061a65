/*
 * Drives two resource dialogs directly. The progress bar must hide itself once a task reports 100.
 * The project explorer reads projects, folders and drawings from the file store named in the
 * server settings. Test records are written there as JSON files under GUID-based ids, so they
 * cannot clash with other data, and the current user is set before the explorer is built, because
 * the lists depend on it.
 */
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
    public class DialogTests1
    {
        /// <summary>
        /// Writes one record to store\kind\id.json, creating the kind folder when it is missing.
        /// </summary>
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
            // Reaching 100 through the two-argument ShowProcess hides the bar on its own, with no
            // Close or Hide call.
            bar.ShowProcess(100, "上传完成");
            Assert.False(bar.Visible);
        }

        [Fact]
        public void SelectedFolderListsCurrentDrawingsWithLocalPathsAndOwnOnesInPersonList()
        {
            // Records go into the store the shipped server setting names, under ids of this test only.
            string store = GlobalData.SvrFile.IniReadValue("ServerInfo", "StorePath");
            // A relative StorePath is resolved against the plug-in's run folder.
            store = Path.IsPathRooted(store) ? store : Path.Combine(GlobalData.RunEnviRootPath, store);
            string n = Guid.NewGuid().ToString("N"), prj = "P" + n, user = "U" + n;
            Put(store, "projects", prj, "{\"ID\":\"" + prj + "\",\"Name\":\"P1\"}");
            // The focus record lists the projects the user follows, which is how this project gets
            // into the tree.
            Put(store, "focus", user, "[\"" + prj + "\"]");
            Put(store, "folders", "F0" + n, "{\"ID\":\"F0" + n + "\",\"PrjID\":\"" + prj + "\",\"Name\":\"P1\",\"StrDirPath\":\"P1\"}");
            // The $type field makes the JSON reader create a BranchInfoDTO for this folder,
            // marking it as the design branch; the other folders are read as plain folders.
            Put(store, "folders", "F1" + n, "{\"$type\":\"MelleRia.Common.Base.DTO.BranchInfoDTO, MelleRia.Cad.PlugIn\",\"ID\":\"F1" + n + "\",\"ParentID\":\"F0" + n +
                "\",\"PrjID\":\"" + prj + "\",\"Name\":\"A\",\"BranchType\":\"Design\",\"StrDirPath\":\"P1\\\\A\"}");
            Put(store, "folders", "F2" + n, "{\"ID\":\"F2" + n + "\",\"ParentID\":\"F1" + n + "\",\"PrjID\":\"" + prj + "\",\"Name\":\"PM\",\"StrDirPath\":\"P1\\\\A\\\\PM\"}");
            Put(store, "drawings", "D1" + n, "{\"ID\":\"D1" + n + "\",\"VersionID\":\"D1" + n + "\",\"Name\":\"A-01\",\"FileType\":\"dwg\",\"SelfFolderID\":\"F2" + n + "\",\"Designer\":\"Zhang\"}");
            Put(store, "drawings", "D2" + n, "{\"ID\":\"D2" + n + "\",\"VersionID\":\"D2" + n + "\",\"Name\":\"A-02\",\"FileType\":\"dwg\",\"SelfFolderID\":\"F2" + n + "\",\"Designer\":\"Li\"}");
            GlobalData.CurUserDTO = new UserDTO { ID = user, UserName = "Zhang" };

            using (var explorer = new PrjExplorer())
            {
                // The selected node is project P1, then branch A, then folder PM; selecting it
                // fills both drawing lists.
                explorer.PrjDesignTree.SelectedNode = explorer.PrjDesignTree.Nodes[0].Nodes[0].Nodes[0];
                // Each FilePath is built from the folder's StrDirPath plus the drawing's name and
                // file type.
                Assert.Equal(new[] { "P1\\A\\PM\\A-01.dwg", "P1\\A\\PM\\A-02.dwg" },
                    explorer.DesignWorkFileList.Items.Cast<ListViewItem>().Select(i => ((DrawingInfoDTO)i.Tag).FilePath));
                // Only the drawing whose Designer equals the current user's UserName appears in
                // the personal list.
                Assert.Equal("D1" + n, ((DrawingInfoDTO)explorer.PersonWorkFileList.Items.Cast<ListViewItem>().Single().Tag).ID);
            }
        }
    }
}
