/*
 * Writes named values under one subkey of a chosen registry root. It creates the subkey when it is
 * missing and reports failure through the return value instead of an exception.
 */
using Microsoft.Win32;

namespace MelleRia.Cad.Common
{
    public enum RegDomain
    {
        HKEY_CLASSES_ROOT,
        HKEY_CURRENT_USER,
        HKEY_LOCAL_MACHINE,
        HKEY_USERS
    }

    public enum RegValueKind
    {
        REG_SZ,
        REG_DWORD,
        REG_BINARY
    }

    /// <summary>
    /// 注册表中一个键（子键路径与根）的读写
    /// </summary>
    public class RegistryHelper
    {
        readonly string m_SubKey;
        readonly RegDomain m_Domain;

        public RegistryHelper(string subKey, RegDomain domain)
        {
            m_SubKey = subKey;
            m_Domain = domain;
        }

        RegistryKey Root()
        {
            switch (m_Domain)
            {
                case RegDomain.HKEY_CLASSES_ROOT: return Registry.ClassesRoot;
                case RegDomain.HKEY_CURRENT_USER: return Registry.CurrentUser;
                case RegDomain.HKEY_USERS: return Registry.Users;
                // HKEY_LOCAL_MACHINE, and any value outside the enum, both map to LocalMachine.
                default: return Registry.LocalMachine;
            }
        }

        /// <summary>写一个值（键不存在时建立）</summary>
        public bool WriteRegeditKey(string name, object value, RegValueKind kind)
        {
            try
            {
                // CreateSubKey opens the key for writing if it exists and creates it otherwise.
                // The using block closes the handle.
                using (RegistryKey key = Root().CreateSubKey(m_SubKey))
                {
                    // REG_DWORD maps to DWord, REG_BINARY maps to Binary, and every other kind
                    // maps to String.
                    var k = kind == RegValueKind.REG_DWORD ? Microsoft.Win32.RegistryValueKind.DWord
                        : kind == RegValueKind.REG_BINARY ? Microsoft.Win32.RegistryValueKind.Binary : Microsoft.Win32.RegistryValueKind.String;
                    key.SetValue(name, value, k);
                }
                return true;
            }
            catch (System.Exception)
            {
                // Any exception, such as denied access or a value that does not fit the chosen
                // kind, gives false.
                return false;
            }
        }
    }
}
