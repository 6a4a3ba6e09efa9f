using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using GalaSoft.MvvmLight.Ioc;
using Jalsalio.UI.BCWipe.Shared.BCWipe.Model.DAL.Notifications;
using Jalsalio.UI.Windows;
using Jalsalio.UI.Windows.Diagnostics;

namespace Jalsalio.UI.BCWipe.Shared.Utils
{
    /// <summary>
    /// Starts the other programs of the family with their arguments. Each starter answers false when the program
    /// is absent or fails to start, and then shows a message unless it is silent.
    /// </summary>
    public static class ApplicationInstanceManager
    {
        /// <summary>Starts the BCWipe GUI; its callers tell the user when it fails.</summary>
        public static bool ExecuteBCWipeGui(string arguments)
        {
            return Execute(Path.Combine(BCWipeSharedSoftware.DirectoryInfoJalsalioBCWipe.FullName, BCWipeSharedSoftware.FileNameBCWipeGuiExe), arguments, false, true);
        }

        public static bool ExecuteUtilityApp(string arguments, bool waitForExit = false, bool silent = true)
        {
            return Execute(Path.Combine(FileSystem.DirectoryInfoJalsalioShared.FullName, BCWipeSharedSoftware.FileNameUtilityAppExe), arguments, waitForExit, silent);
        }

        /// <summary>
        /// Has the utility application restore the recent privacy state. When the main window is to be forced
        /// open (the user lacks the rights for a restore in the background), Privacy Guard itself is started instead.
        /// </summary>
        public static bool StartRestoreRecentPrivacy(long notificationId, bool silent, bool forceOpenMainWindow)
        {
            if (forceOpenMainWindow)
                return Execute(Path.Combine(BCWipeSharedSoftware.DirectoryInfoJalsalioBCWipe.FullName, BCWipeSharedSoftware.FileNamePrivacyGuardExe), string.Empty, false, silent);
            return ExecuteUtilityApp($"APP:PRIVACYGUARD NOTIFICATIONDEFAULTCOMMAND:{NotificationTypeId.PGStateSaving} NOTIFICATIONID:{notificationId}", false, silent);
        }

        private static bool Execute(string filePath, string arguments, bool waitForExit, bool silent)
        {
            if (!FileSystem.FileExists(filePath))
            {
                DebugLogger.Instance.Log($"Cannot start {filePath}: the file does not exist", DebugLogger.LogLevel.Warning);
                if (!silent)
                    ShowError(string.Format(DisplayStrings().WarningFileNotExists, filePath));
                return false;
            }
            try
            {
                FileSystem.ExecuteFile(filePath, arguments, false, waitForExit);
                return true;
            }
            catch (Exception exception) when (exception is Win32Exception || exception is InvalidOperationException)
            {
                DebugLogger.Instance.Log(exception, true);
                if (!silent)
                    ShowError(string.Format(DisplayStrings().ErrorStartingExecutable, string.Empty, Path.GetFileName(filePath)));
                return false;
            }
        }

        private static DisplayString DisplayStrings()
        {
            return SimpleIoc.Default.IsRegistered<DisplayString>() ? SimpleIoc.Default.GetInstance<DisplayString>() : new DisplayString();
        }

        // Kept apart so that only a message shown names WPF.
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ShowError(string text)
        {
            System.Windows.MessageBox.Show(text, DisplayStrings().BCWipe, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
        }
    }
}
