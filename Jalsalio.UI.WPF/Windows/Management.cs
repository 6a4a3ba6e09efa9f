using System.Management;
using System.Security.Principal;

namespace Jalsalio.UI.Windows
{
    public static class Management
    {
        /// <summary>
        /// Calls the handler whenever the value under HKEY_CURRENT_USER\keyPath changes. WMI watches HKEY_USERS
        /// only, so the key is looked up under the current user's SID.
        /// </summary>
        public static void AddEventHandler_RegistryValueChanged(string keyPath, string valueName, EventArrivedEventHandler handler)
        {
            string userKeyPath = WindowsIdentity.GetCurrent().User.Value + "\\" + keyPath;
            var query = new WqlEventQuery(string.Format(
                "SELECT * FROM RegistryValueChangeEvent WHERE Hive='HKEY_USERS' AND KeyPath='{0}' AND ValueName='{1}'",
                userKeyPath.Replace("\\", "\\\\"), valueName));
            var watcher = new ManagementEventWatcher(query);
            watcher.EventArrived += handler;
            watcher.Start();
        }
    }
}
