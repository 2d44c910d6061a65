/*
 * Drives the CAD plug-in's commands end to end through a test host and checks the menus, toolbars,
 * dialogs, global settings and INI values they leave behind. Each fact starts the host or signs
 * in, then runs a command by name. Form handlers registered with Dialogs.When answer dialogs, and
 * Dialogs.AnswerBoxes collects message-box texts into a list. Tests that change shared globals
 * such as GlobalData, IniFile or the DownloadUrl setting restore them in finally blocks. The load
 * and unload test runs in its own AppDomain and reports back through a single string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using MelleRia.Cad.Common;
using MelleRia.Cad.ResourceDialog;
using MelleRiaExtent;
using Xunit;
using ZWCAD;
using ZwCadHost;
using ZwSoft.ZwCAD.DatabaseServices;
using Forms = System.Windows.Forms;
using Application = ZwSoft.ZwCAD.ApplicationServices.Application;

namespace MelleRia.Cad.PlugIn.Tests
{
    public class StartTests
    {
        const string MenuName = "金慧协同设计(&G)";

        /// <summary>
        /// Reads the ZWCAD menu group's toolbars again on every call, so a test sees toolbars that
        /// a command has just added.
        /// </summary>
        static ZcadToolbar[] Toolbars() => ((ZcadMenuGroups)Application.MenuGroups).Item("ZWCAD").Toolbars.Cast<ZcadToolbar>().ToArray();

        /// <summary>
        /// Trims each macro, then drops blanks, "Purge" and names in Host.CommandNames (ignoring
        /// case), and joins what is left with commas. For example, {"CoGwLogin ", "", "Foo"} gives
        /// "Foo" when Foo is not a host command, so an empty result means every macro is known.
        /// </summary>
        static string Unknown(IEnumerable<string> macros) =>
            string.Join(",", macros.Select(m => m.Trim()).Where(m => m.Length > 0 && !Host.CommandNames.Contains(m, StringComparer.OrdinalIgnoreCase) && m != "Purge"));

        [Fact]
        public void StartAddsMenuToolbarReactorsAndExtensionAndTerminateUndoesThem()
        {
            TestHost.Start();
            // The child domain reuses the current setup information so it resolves the same
            // assemblies. Plug-in state loaded there goes away with AppDomain.Unload.
            AppDomain domain = AppDomain.CreateDomain("start", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                domain.DoCallBack(StartAndTerminate);
                // One string records the state while loaded, then after the bar, the state after
                // Host.Unload, so a single assertion covers both phases.
                Assert.Equal("menu 30, toolbar 19, MENUBAR 1, loaded True, logger True, saves tracked True"
                    + " | unloaded True, sign images 0, saves tracked False", domain.GetData("facts"));
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        /// <summary>Runs in a fresh domain: the host loads the plug-in for the audit-mark product, then unloads it.</summary>
        static void StartAndTerminate()
        {
            // A fresh folder per run holds one subfolder and one image file, so an entry count of
            // 0 after unloading shows both were removed.
            string signs = Path.Combine(TestHost.Folder, "signs-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(signs, "u001"));
            File.WriteAllText(Path.Combine(signs, "u001.png"), "");
            // The product type and sign-image root are set before LoadPlugIn so the plug-in starts
            // with these values.
            GlobalData.CoSignProductType = ProductType.CMC;
            GlobalData.g_strSignImageRootPath = signs;
            Application.DocumentManager.Add("");
            Host.LoadPlugIn(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Host.PlugInFileName));

            // This is the extension module whose loaded state is read before and after unloading.
            string arx = GlobalData.RunEnviRootPath + "MelleRiaExtent.CoreZW21X64.zrx";
            // Saves a new drawing to a unique path and reports whether PrjExploreHelper recorded
            // it. It is called while loaded (True expected) and after unloading (False expected),
            // which shows that save tracking stops with the plug-in.
            Func<bool> saveTracked = () =>
            {
                string path = Path.Combine(signs + "-dwg", Guid.NewGuid().ToString("N") + ".dwg");
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                Application.DocumentManager.Add("").Database.SaveAs(path, DwgVersion.Current);
                return PrjExploreHelper.m_FileManageInfos.Exists(i => i.FilePath == path);
            };
            ZcadPopupMenu menu = ((ZcadMenuBar)Application.MenuBar).Cast<ZcadPopupMenu>().Single(m => m.Name == MenuName);
            // The string is built left to right, so saveTracked runs only after the menu, toolbar,
            // MENUBAR, module and logger values are read.
            string facts = "menu " + menu.Count + ", toolbar " + Toolbars().Single(t => t.Name == "红线批注").Count
                + ", MENUBAR " + Application.GetSystemVariable("MENUBAR") + ", loaded " + MelleRiaExtentAPI.IsLoaded(arx)
                + ", logger " + (LoggerManager.CurLoggerMessage != null) + ", saves tracked " + saveTracked();
            Host.Unload();
            facts += " | unloaded " + !MelleRiaExtentAPI.IsLoaded(arx) + ", sign images " + Directory.GetFileSystemEntries(signs).Length
                + ", saves tracked " + saveTracked();
            // Only this string crosses back to the calling domain, where GetData reads it.
            AppDomain.CurrentDomain.SetData("facts", facts);
        }

        [Fact]
        public void LoginRefusesAWrongPasswordThenSignsInAndSavesTheAccount()
        {
            TestHost.Start();
            // Clearing the current user means any account seen afterwards comes from this login.
            GlobalData.CurUserDTO = null;
            var boxes = new List<string>();
            string userAfterRefusal = "?";
            // The handler runs when the login form opens. It submits a wrong token, records the
            // user, then submits the right token with the remember box checked.
            Dialogs.When<UserLogin>(f =>
            {
                f.UserName.Text = "zhangsan";
                f.Token.Text = "wrong";
                f.btn_Ok.PerformClick();
                // Read between the two clicks. Null here proves the refused attempt did not sign
                // anyone in.
                userAfterRefusal = GlobalData.CurUserDTO?.Account;
                f.Token.Text = "123456";
                f.checkBox_RememberPd.Checked = true;
                f.btn_Ok.PerformClick();
            });
            using (Dialogs.AnswerBoxes(boxes))
                TestHost.Run("CoGwLogin");

            // Exactly one box is expected, the refusal, so the successful sign-in must raise none.
            Assert.Equal(new[] { "用户名或密码错误！" }, boxes);
            Assert.Null(userAfterRefusal);
            Assert.Equal("zhangsan", GlobalData.CurUserDTO.Account);
            // Reads the Account section's three keys in the order given, matching the account
            // name, the checkbox flag and the token.
            Assert.Equal(new[] { "zhangsan", "是", "123456" }, new[] { "UserName", "IsSavePassword", "Password" }.Select(k => GlobalData.IniFile.IniReadValue("Account", k)));
        }

        [Fact]
        public void PaletteShowsTheUsersProjectsAndToggles()
        {
            // The finally block calls SignIn with no arguments to return later tests to the
            // default account.
            TestHost.SignIn("lisi", "654321");
            var boxes = new List<string>();
            using (Dialogs.AnswerBoxes(boxes))
                TestHost.Run("CoGwPalette");
            try
            {
                Assert.Empty(boxes);
                var explorer = PrjExploreHelper.m_prjExplorer;
                Assert.True(PrjExploreHelper.m_paletteset.Visible);
                Assert.Equal("李四", explorer.label_CurUser.Text);
                Assert.Equal("示例项目", explorer.ccb_Prj.Text);
                // Compares the root node's text followed by the texts of its direct children, in
                // tree order.
                Assert.Equal(new[] { "示例项目", "1#楼" }, new[] { explorer.PrjDesignTree.Nodes[0] }.Concat(explorer.PrjDesignTree.Nodes[0].Nodes.Cast<Forms.TreeNode>()).Select(n => n.Text));
                // Running the command again hides the palette, and a third run shows it again.
                TestHost.Run("CoGwPalette");
                Assert.False(PrjExploreHelper.m_paletteset.Visible);
                TestHost.Run("CoGwPalette");
                Assert.True(PrjExploreHelper.m_paletteset.Visible);
            }
            finally
            {
                TestHost.SignIn();
            }
        }

        [Fact]
        public void MenuIsOnTheMenuBarOnceAndEachItemRunsACommand()
        {
            TestHost.Run("CoGwMenu");
            ZcadPopupMenu menu = ((ZcadMenuBar)Application.MenuBar).Cast<ZcadPopupMenu>().Single(m => m.Name == MenuName);
            // The macro keeps its trailing space, so the comparison is exact.
            Assert.Equal("CoGwLogin ", menu.Item("登录/切换(&L)").Macro);
            Assert.Equal("", Unknown(menu.Cast<ZcadPopupMenuItem>().Select(i => i.Macro)));
        }

        [Fact]
        public void AuditMarkToolBarIsAddedDockedWithItsButtonsEachRunningACommand()
        {
            TestHost.Run("CoGwAuditMarkToolBar");
            // The second run must not add another toolbar: Assert.Single requires exactly one with
            // that name and that it is the one MenuManager holds.
            TestHost.Run("CoGwAuditMarkToolBar");
            ZcadToolbar bar = MenuManager.m_AuditMarkToolbar;
            Assert.Same(bar, Assert.Single(Toolbars(), t => t.Name == "红线批注"));
            Assert.True(bar.Visible);
            Assert.Equal(ZcToolbarDockStatus.zcToolbarDockLeft, bar.DockStatus);
            ZcadToolbarItem[] items = bar.Cast<ZcadToolbarItem>().ToArray();
            // Items are counted by name length: 15 named buttons and 4 unnamed ones.
            Assert.Equal(new[] { 15, 4 }, new[] { items.Count(i => i.Name.Length > 0), items.Count(i => i.Name.Length == 0) });
            Assert.Equal("", Unknown(items.Select(i => i.Macro)));
        }

        [Fact]
        public void HXToolBarShowsAndHidesTheToolbar()
        {
            TestHost.Run("CoGwHXToolBar");
            // The check is relative to the starting visibility, since earlier tests may have left
            // the toolbar shown or hidden.
            bool shown = MenuManager.m_AuditMarkToolbar.Visible;
            TestHost.Run("CoGwHXToolBar");
            Assert.Equal(!shown, MenuManager.m_AuditMarkToolbar.Visible);
            Assert.Contains(MenuManager.m_AuditMarkToolbar, Toolbars());
        }

        [Fact]
        public void ConfigShowsTheSettingsAndWritesThemBack()
        {
            TestHost.Start();
            // The old design root is kept so the finally block can write it back.
            string old = GlobalData.IniFile.IniReadValue("Path", "DesignRootPath"), design = Path.Combine(TestHost.Folder, "Design");
            string store = null;
            Dialogs.When<LocalConfig>(f =>
            {
                // The store path is captured as the dialog shows it and later compared with the
                // server INI value.
                store = f.tb_StorePath.Text;
                f.tb_DesignRootPath.Text = design;
                f.bt_Ok.PerformClick();
            });
            try
            {
                TestHost.Run("CoGwConfig");
                Assert.Equal(GlobalData.SvrFile.IniReadValue("ServerInfo", "StorePath"), store);
                Assert.Equal(design, GlobalData.IniFile.IniReadValue("Path", "DesignRootPath"));
                Assert.Equal(design, GlobalData.g_strDesignRootPath);
            }
            finally
            {
                GlobalData.IniFile.IniWriteValue("Path", "DesignRootPath", old);
                // Reloading after the write-back makes g_strDesignRootPath match the INI again for
                // later tests.
                GlobalData.Load();
            }
        }

        [Fact]
        public void AboutShowsThePlugInAndItsVersion()
        {
            string text = null;
            Dialogs.When<AboutBox>(f =>
            {
                // Searches nested controls by name and joins the product label and version label
                // with a space.
                text = f.Controls.Find("labelProductName", true)[0].Text + " " + f.Controls.Find("labelVersion", true)[0].Text;
                f.Close();
            });
            TestHost.Run("CoGwAbout");
            Assert.Equal("MelleRia.Cad.PlugIn 版本 " + typeof(Command).Assembly.GetName().Version, text);
        }
        [Fact]
        public void UpdateDownloadsTheServersSetupAndAsksBeforeStarting()
        {
            TestHost.Start();
            var setup = new IniFile(GlobalData.RunEnviRootPath + "setup.inf");
            string old = setup.IniReadValue("Version", "DownloadUrl");
            var boxes = new List<string>();
            // Port 0 asks the system for a free port. The listener stops at once so the
            // HttpListener below can take that port.
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            string url = "http://localhost:" + ((IPEndPoint)free.LocalEndpoint).Port + "/update";
            free.Stop();
            var server = new HttpListener();
            server.Prefixes.Add(url + "/");
            server.Start();
            // Handles only the first request. The setup.inf path gets a small INF whose
            // AdvancedINF is 9.9.9, and any other path gets an empty body.
            server.BeginGetContext(r =>
            {
                HttpListenerContext context = server.EndGetContext(r);
                byte[] body = Encoding.UTF8.GetBytes(context.Request.Url.AbsolutePath == "/update/setup.inf" ? "[Version]\r\nAdvancedINF=9.9.9\r\n" : "");
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }, null);
            try
            {
                // DownloadUrl is pointed at the local server only inside the try, so the finally
                // block always restores it.
                setup.IniWriteValue("Version", "DownloadUrl", url);
                using (Dialogs.AnswerBoxes(boxes))
                    TestHost.Run("CoGwUpdate");
                // The command is expected to leave the downloaded setup.inf in the temp folder.
                Assert.Equal("9.9.9", new IniFile(Path.GetTempPath() + "setup.inf").IniReadValue("Version", "AdvancedINF"));
                Assert.Equal(new[] { "即将启动更新，更新会自动关闭CAD，确定没有需要保存的图档？" }, boxes);
            }
            finally
            {
                setup.IniWriteValue("Version", "DownloadUrl", old);
                // Closing the listener also ends the pending BeginGetContext if no request
                // arrived.
                server.Close();
            }
        }
    }
}
