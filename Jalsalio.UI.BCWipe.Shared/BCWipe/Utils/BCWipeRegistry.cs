/*
 * Lets the family's programs signal each other through values in the current user's registry,
 * always through its 64-bit view; each call opens and disposes its own sub key.
 */
using System;
using Jalsalio.UI.BCWipe.Shared.BCWipe.ViewModel.Enums;
using Microsoft.Win32;

namespace Jalsalio.UI.BCWipe.Shared.BCWipe.Utils
{
    public static class BCWipeRegistry
    {
        /// <summary>
        /// The values under HKCU\Software\Jalsalio\BCWipe\Triggers through which the programs signal each other:
        /// PrivacyUpdated (a DWORD, 1 after the privacy settings changed) and AppView (the view the BCWipe GUI is asked to show).
        /// </summary>
        public static class Triggers
        {
            public const string KeyPath = "Software\\Jalsalio\\BCWipe\\Triggers";
            private const string ValueNamePrivacyUpdated = "PrivacyUpdated";
            private const string ValueNameAppView = "AppView";

            public static bool ReadPrivacyUpdated()
            {
                using (RegistryKey key = OpenBaseKey().OpenSubKey(KeyPath))
                {
                    // A missing key or value reads as 0, which gives false; any nonzero number,
                    // such as 1, gives true.
                    return key != null && Convert.ToInt32(key.GetValue(ValueNamePrivacyUpdated, 0)) != 0;
                }
            }

            public static void ClearPrivacyUpdated()
            {
                // CreateSubKey opens the key for writing and creates it when absent, so clearing
                // also works before anything was written.
                using (RegistryKey key = OpenBaseKey().CreateSubKey(KeyPath))
                {
                    key.SetValue(ValueNamePrivacyUpdated, 0, RegistryValueKind.DWord);
                }
            }

            public static void WriteAppView(ApplicationView view)
            {
                using (RegistryKey key = OpenBaseKey().CreateSubKey(KeyPath))
                {
                    // Stores the enum's name, such as Notifications, not its number.
                    key.SetValue(ValueNameAppView, view.ToString(), RegistryValueKind.String);
                }
            }

            public static void ClearAppView()
            {
                using (RegistryKey key = OpenBaseKey().CreateSubKey(KeyPath))
                {
                    // The false argument makes deleting an absent value a no-op rather than an
                    // error.
                    key.DeleteValue(ValueNameAppView, false);
                }
            }

            private static RegistryKey OpenBaseKey()
            {
                return RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry64);
            }
        }
    }
}
