namespace MelleRia.Cad.PlugIn.Common
{
    /// <summary>插件中以 Common.IniFile 称呼的 ini 文件（即 MelleRia.Cad.Common.IniFile）</summary>
    public class IniFile : MelleRia.Cad.Common.IniFile
    {
        public IniFile(string iniPath) : base(iniPath)
        {
        }
    }

    /// <summary>插件中以 Common.FolderDialog 称呼的目录选择框（即 MelleRia.Cad.Common.FolderDialog）</summary>
    public class FolderDialog : MelleRia.Cad.Common.FolderDialog
    {
    }
}
