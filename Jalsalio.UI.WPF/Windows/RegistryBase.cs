using Microsoft.Win32;

namespace Jalsalio.UI.Windows
{
    public static class RegistryBase
    {
        public static bool ValueExists(string keyPath, string valueName, RegistryHive hive, RegistryView view)
        {
            using (RegistryKey baseKey = RegistryKey.OpenBaseKey(hive, view))
            using (RegistryKey key = baseKey.OpenSubKey(keyPath))
            {
                return key != null && key.GetValue(valueName) != null;
            }
        }
    }
}
