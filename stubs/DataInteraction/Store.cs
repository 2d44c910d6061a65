// Stand-in for the collaboration platform server: its data kept as plain files in a store folder on
// this machine, named by the plug-in's server setting ([ServerInfo] StorePath of GlobalData.SvrFile).
// One folder a kind (users, projects, folders, drawings, results, ...), one JSON file a record;
// uploaded files are kept under files/<file id>/.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MelleRia.Cad.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace MelleRia.Cad.DataInteraction
{
    internal static class Store
    {
        static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.Auto,
            Formatting = Formatting.Indented,
            NullValueHandling = NullValueHandling.Ignore,
            Converters = { new StringEnumConverter() }
        };

        public static string Root
        {
            get
            {
                string path = GlobalData.SvrFile.IniReadValue("ServerInfo", "StorePath");
                if (string.IsNullOrEmpty(path))
                    throw new Exception("未配置服务器数据目录（[ServerInfo] StorePath）！");
                if (path.StartsWith("~"))
                    return Environment.GetFolderPath(Environment.SpecialFolder.UserProfile) + Local(path.Substring(1));
                return Path.IsPathRooted(Local(path)) ? Local(path) : Path.Combine(GlobalData.RunEnviRootPath, Local(path));
            }
        }

        static string Dir(string kind)
        {
            string dir = Path.Combine(Root, kind);
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>A local path as given by the callers (backslashes), in this system's form.</summary>
        public static string Local(string path)
        {
            return path == null ? null : path.Replace('\\', Path.DirectorySeparatorChar);
        }

        public static string NewId()
        {
            return Guid.NewGuid().ToString("N");
        }

        public static List<T> All<T>(string kind)
        {
            return Directory.GetFiles(Dir(kind), "*.json").OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => JsonConvert.DeserializeObject<T>(File.ReadAllText(f), Settings)).ToList();
        }

        public static T Get<T>(string kind, string id) where T : class
        {
            if (string.IsNullOrEmpty(id)) return null;
            string file = Path.Combine(Dir(kind), id + ".json");
            return File.Exists(file) ? JsonConvert.DeserializeObject<T>(File.ReadAllText(file), Settings) : null;
        }

        public static T Put<T>(string kind, string id, T item)
        {
            File.WriteAllText(Path.Combine(Dir(kind), id + ".json"), JsonConvert.SerializeObject(item, typeof(T), Settings));
            return item;
        }

        public static bool Delete(string kind, string id)
        {
            if (string.IsNullOrEmpty(id)) return false;
            string file = Path.Combine(Dir(kind), id + ".json");
            if (!File.Exists(file)) return false;
            File.Delete(file);
            return true;
        }

        public static string ToJson(object value)
        {
            return JsonConvert.SerializeObject(value);
        }

        public static T FromJson<T>(string json)
        {
            return string.IsNullOrEmpty(json) ? default(T) : JsonConvert.DeserializeObject<T>(json);
        }

        /// <summary>Copies a local file into the file store under a new id, keeping the given name.</summary>
        public static string PutFile(string localPath, string name = null)
        {
            localPath = Local(localPath);
            if (string.IsNullOrEmpty(localPath) || !File.Exists(localPath)) return null;
            string id = NewId();
            string dir = Path.Combine(Dir("files"), id);
            Directory.CreateDirectory(dir);
            File.Copy(localPath, Path.Combine(dir, Path.GetFileName(string.IsNullOrEmpty(name) ? localPath : Local(name))));
            return id;
        }

        static string StoredFile(string fileId)
        {
            if (string.IsNullOrEmpty(fileId)) return null;
            string dir = Path.Combine(Dir("files"), fileId);
            return Directory.Exists(dir) ? Directory.GetFiles(dir).FirstOrDefault() : null;
        }

        public static long FileSize(string fileId)
        {
            string file = StoredFile(fileId);
            return file == null ? 0 : new FileInfo(file).Length;
        }

        /// <summary>Copies a stored file to the local path; false when the store has no such file.</summary>
        public static bool GetFile(string fileId, string localPath)
        {
            string file = StoredFile(fileId);
            if (file == null || string.IsNullOrEmpty(localPath)) return false;
            localPath = Local(localPath);
            string dir = Path.GetDirectoryName(localPath);
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            File.Copy(file, localPath, true);
            return true;
        }

        /// <summary>Copies an image kept in images/<kind>/ under the id (any extension) into the local folder.</summary>
        public static string GetImage(string kind, string id, string localDir)
        {
            if (string.IsNullOrEmpty(id)) return null;
            string file = Directory.GetFiles(Dir(Path.Combine("images", kind)), id + ".*").FirstOrDefault();
            if (file == null) return null;
            localDir = Local(localDir);
            Directory.CreateDirectory(localDir);
            string local = Path.Combine(localDir, Path.GetFileName(file));
            File.Copy(file, local, true);
            return local;
        }
    }
}
