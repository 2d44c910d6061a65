using System;
using System.IO;
using MelleRia.Cad.Common;
using MelleRia.Cad.DataInteraction;
using MelleRia.Common.Base.DTO;
using ZwCadHost;
using ZwSoft.ZwCAD.ApplicationServices;
using Xunit;
using Application = ZwSoft.ZwCAD.ApplicationServices.Application;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MelleRia.Cad.PlugIn.Tests
{
    /// <summary>Runs the plug-in the way the host stand-in does, on drawings and a store the tests make.</summary>
    public static class TestHost
    {
        private static bool s_started;

        /// <summary>A folder of this test run's own.</summary>
        public static readonly string Folder = Path.Combine(Path.GetTempPath(), "mrtest-" + Guid.NewGuid().ToString("N"));

        /// <summary>The server's store, where the shipped server setting names it: a fresh copy of the sample store.</summary>
        public static readonly string Store = Path.Combine(GlobalData.RunEnviRootPath, "Store");

        /// <summary>Puts a fresh copy of the sample store and of the shipped settings in place, opens a drawing and loads the plug-in (Initialize), once.</summary>
        public static void Start()
        {
            if (s_started)
                return;
            s_started = true;
            Directory.CreateDirectory(Folder);
            if (Directory.Exists(Store))
                Directory.Delete(Store, true);
            Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SampleStore"), Store);
            // the plug-in's folder as installed: its shipped settings, and no frame types synced yet
            string frames = Path.Combine(GlobalData.RunEnviRootPath, "Template", "local", "图框目录");
            if (Directory.Exists(frames))
                Directory.Delete(frames, true);
            Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ShippedConfig"), GlobalData.RunEnviRootPath);
            GlobalData.Load();
            Application.DocumentManager.Add("");
            Host.LoadPlugIn(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Host.PlugInFileName));
        }

        private static void Copy(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from))
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)), true);
            foreach (string dir in Directory.GetDirectories(from))
                Copy(dir, Path.Combine(to, Path.GetFileName(dir)));
        }

        /// <summary>Writes a drawing in the stand-in's XML under the test folder and opens it as the active document.</summary>
        public static Document Open(string name, string xml)
        {
            Start();
            string path = Path.Combine(Folder, name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, xml);
            return Application.DocumentManager.Open(path);
        }

        /// <summary>Signs in as a user of the sample store.</summary>
        public static UserDTO SignIn(string account = "zhangsan", string password = "123456")
        {
            Start();
            return ServerProjectData.UserLoginToServer(account, password);
        }

        /// <summary>Runs a command as typed, its prompts taking the answers given.</summary>
        public static void Run(string command, params string[] answers)
        {
            Start();
            Host.ClearInput();
            Host.Feed(answers);
            Assert.True(Host.Run(command), command + " not found");
        }

        /// <summary>Lets the message loop run until the condition holds, for at most the seconds given.</summary>
        public static void Pump(Func<bool> done, double seconds)
        {
            for (DateTime end = DateTime.Now.AddSeconds(seconds); !done() && DateTime.Now < end; System.Threading.Thread.Sleep(20))
                System.Windows.Forms.Application.DoEvents();
        }
    }
}
