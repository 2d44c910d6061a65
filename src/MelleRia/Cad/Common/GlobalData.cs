/*
 * Holds process-wide settings read from two ini files in the plug-in folder, plus runtime state
 * such as the current user and the image path caches. The static constructor fixes the plug-in
 * folder first and then calls Load, so every field is set before any member is used; Load can be
 * called again to reread the files. Folder settings are resolved, created on disk and normalised
 * so other helpers can join them by concatenation. Yes/no switches stay as raw text, except the
 * two converted to bool.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MelleRia.Common.Base.DTO;

namespace MelleRia.Cad.Common
{
    /// <summary>产品（协同平台）类型</summary>
    public enum ProductType
    {
        CMC,
        Architecture,
        Electricity,
        ProductType_HongXian,
        MelleRiaGW
    }

    /// <summary>
    /// 全局数据：插件目录下 ini 文件中的设置、本地工作目录、当前用户
    /// </summary>
    public static class GlobalData
    {
        /// <summary>客户端设置文件名与服务器设置文件名（都在插件目录下）</summary>
        public const string ClientIniName = "MelleRiaCAD.ini";
        public const string ServerIniName = "MelleRiaServer.ini";

        /// <summary>插件 dll 所在目录（末尾带分隔符）</summary>
        public static string RunEnviRootPath;
        /// <summary>客户端设置：账号、图幅、开关、目录</summary>
        public static MelleRia.Cad.PlugIn.Common.IniFile IniFile;
        /// <summary>服务器设置（[ServerInfo]）</summary>
        public static MelleRia.Cad.PlugIn.Common.IniFile SvrFile;

        public static UserDTO CurUserDTO;
        /// <summary>本次运行中已登录过</summary>
        public static bool FirstLogin;
        public static ProductType CoSignProductType;

        public static string g_strDesignRootPath;
        public static string g_strResultRootPath;
        public static string g_strSignImageRootPath;
        public static string g_strDrawingTemplatePath;
        public static string g_strProgramResourcePath;

        /// <summary>用户 ID → 本地签名图片路径；成果 ID → 本地出图章图片路径</summary>
        public static Hashtable g_HashTbl_SignImageUserIDAndPath = new Hashtable();
        public static Hashtable g_HashTbl_SignImageResultIDAndPath = new Hashtable();

        public static FrameDefaultAttManager FrameDefaultAttMge;

        // 是 / 否 开关
        public static string IsSign, IsSignAtt, IsQRcode, IsBarcode, IsStamp, IsCountersign, MessageTip;
        public static string IsCalculationPDFSignPosition, IsDeleteSignObject, IsDesignChange, IsFetchArea;
        public static string IsForceUpdate, IsPublishApply, IsUseUpdate, OwnMonomer, AutoWidthFactor;
        public static bool IsSpiltDWG;
        public static bool PushNotifications;

        public static double DirectoryTemplateScale = 1;
        public static string FrameDefeatScale;
        /// <summary>可选比例，逗号分隔</summary>
        public static string Scale;
        /// <summary>图框类型，逗号分隔</summary>
        public static string FrameType;
        public static string AuditVerticalSignFrameTypes;
        /// <summary>可建图纸的项目节点类型，逗号分隔</summary>
        public static string NewPaperSets;
        /// <summary>拆分时处理的图层，@ 分隔</summary>
        public static string SpiltHandleLayer;
        /// <summary>成果编码由哪些图框属性组成，@ 分隔</summary>
        public static string ResultCodePart;
        /// <summary>图框属性键 → 其后的分隔符</summary>
        public static Dictionary<string, string> ResultCodeParts;
        public static Dictionary<string, string> ResultNameParts;
        public static Dictionary<string, string> PDFNamePart;
        public static List<string> PlotFileTypes;
        /// <summary>上传图纸时填写的备注</summary>
        public static string drawing_remark = string.Empty;

        static GlobalData()
        {
            // CodeBase: the dll's own folder even when the loader runs a shadow copy
            RunEnviRootPath = Path.GetDirectoryName(new Uri(typeof(GlobalData).Assembly.CodeBase).LocalPath) + Path.DirectorySeparatorChar;
            Load();
        }

        /// <summary>从插件目录下的 ini 文件读入全部设置</summary>
        public static void Load()
        {
            IniFile = new MelleRia.Cad.PlugIn.Common.IniFile(RunEnviRootPath + ClientIniName);
            SvrFile = new MelleRia.Cad.PlugIn.Common.IniFile(RunEnviRootPath + ServerIniName);

            ProductType product;
            // A missing or unrecognised product name falls back to CMC.
            CoSignProductType = Enum.TryParse(IniFile.IniReadValue("Product", "CoSignProductType"), out product) ? product : ProductType.CMC;

            // Trailing separators are removed because FunctionTools joins these roots with its own
            // backslash.
            g_strDesignRootPath = LocalPath("DesignRootPath").TrimEnd('\\', '/');
            g_strResultRootPath = LocalPath("ResultRootPath").TrimEnd('\\', '/');
            g_strSignImageRootPath = LocalPath("SignImageRootPath").TrimEnd('\\', '/');
            // These two keep a trailing separator because callers append subpaths directly;
            // BorderConfigManager, for example, appends local/图框目录/ and the group name.
            g_strDrawingTemplatePath = WithSeparator(LocalPath("DrawingTemplatePath"));
            g_strProgramResourcePath = WithSeparator(LocalPath("ProgramResourcePath"));
            // Makes sure the frame group folder exists before BorderConfigManager looks inside it.
            Directory.CreateDirectory(Path.Combine(g_strDrawingTemplatePath, "local", "图框目录"));

            // Rebuilt on every Load; a missing FrameDefaultAtt.xml gives a manager with empty
            // lists.
            FrameDefaultAttMge = new FrameDefaultAttManager(RunEnviRootPath + "FrameDefaultAtt.xml");

            IsSign = Setting("IsSign");
            IsSignAtt = Setting("IsSignAtt");
            IsQRcode = Setting("IsQRcode");
            IsBarcode = Setting("IsBarcode");
            IsStamp = Setting("IsStamp");
            IsCountersign = Setting("IsCountersign");
            MessageTip = Setting("MessageTip");
            IsCalculationPDFSignPosition = Setting("IsCalculationPDFSignPosition");
            IsDeleteSignObject = Setting("IsDeleteSignObject");
            IsDesignChange = Setting("IsDesignChange");
            IsFetchArea = Setting("IsFetchArea");
            IsForceUpdate = Setting("IsForceUpdate");
            IsPublishApply = Setting("IsPublishApply");
            IsUseUpdate = Setting("IsUseUpdate");
            OwnMonomer = Setting("OwnMonomer");
            AutoWidthFactor = Setting("AutoWidthFactor");
            // Only the exact text 是 turns these on; any other value, including empty, is false.
            IsSpiltDWG = Setting("IsSpiltDWG") == "是";
            PushNotifications = Setting("PushNotifications") == "是";

            double scale;
            // Parsed with the current culture; a missing or unparsable value gives 1.
            DirectoryTemplateScale = double.TryParse(Setting("DirectoryTemplateScale"), out scale) ? scale : 1;
            FrameDefeatScale = Setting("FrameDefeatScale");
            Scale = Setting("Scale");
            FrameType = Setting("FrameType");
            AuditVerticalSignFrameTypes = Setting("AuditVerticalSignFrameTypes");
            NewPaperSets = Setting("NewPaperSets");
            SpiltHandleLayer = Setting("SpiltHandleLayer");
            ResultCodePart = Setting("ResultCodePart");
            // A comma list with blanks dropped and entries trimmed, so "pdf, dwg," gives pdf and
            // dwg.
            PlotFileTypes = Setting("PlotFileTypes").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()).ToList();

            ResultCodeParts = Section("ResultCodeParts");
            ResultNameParts = Section("ResultNameParts");
            PDFNamePart = Section("PDFNamePart");
        }

        static string Setting(string key)
        {
            return IniFile.IniReadValue("Setting", key);
        }

        /// <summary>节中 键=分隔符 的有序表</summary>
        static Dictionary<string, string> Section(string section)
        {
            string[] keys, values;
            IniFile.GetAllKeyValues(section, out keys, out values);
            var dic = new Dictionary<string, string>();
            // Keys and values are paired by index, and a repeated key keeps its last value.
            for (int i = 0; i < keys.Length; i++) dic[keys[i]] = values[i];
            return dic;
        }

        /// <summary>[Path] 中的目录：~ 开头为用户主目录下，相对路径为插件目录下；不存在时建立</summary>
        static string LocalPath(string key)
        {
            string path = IniFile.IniReadValue("Path", key);
            if (path.Length == 0) return path; // unset: never the plug-in's own folder
            // ~\Sign becomes the user profile folder followed by \Sign, and a relative value such
            // as Template is placed under the plug-in folder.
            if (path.StartsWith("~"))
                path = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile) + path.Substring(1);
            else if (!Path.IsPathRooted(path))
                path = RunEnviRootPath + path;
            // Runs on every Load so that later file operations under the folder find it present;
            // an invalid path throws from here.
            Directory.CreateDirectory(path);
            return path;
        }

        static string WithSeparator(string path)
        {
            // Either slash counts as already terminated.
            return path.EndsWith("/") || path.EndsWith("\\") ? path : path + Path.DirectorySeparatorChar;
        }
    }
}
