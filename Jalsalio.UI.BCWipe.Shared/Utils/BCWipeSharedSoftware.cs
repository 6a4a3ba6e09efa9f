/*
 * Gives where the product family is installed and the fixed names of its executables, library and
 * processes. Each path is rebuilt from Program Files on every read, and the installed checks only
 * test that a file exists there.
 */
using System;
using System.IO;
using Jalsalio.UI.Windows;

namespace Jalsalio.UI.BCWipe.Shared.Utils
{
    /// <summary>Where the BCWipe family is installed, and the names of its files and processes.</summary>
    public static class BCWipeSharedSoftware
    {
        public const string ProcessNamePrivacyGuard = "PrivacyGuard";
        public const string ProcessNameBCWipeGui = "BCWipe";
        public const string FileNameBCWipeGuiExe = "BCWipe.exe";
        public const string FileNamePrivacyGuardExe = "PrivacyGuard.exe";
        public const string FileNamePrivacyGuardDll = "PrivacyGuard.dll";
        public const string FileNameTaskManagerExe = "TaskManagerService.exe";
        public const string FileNameUtilityAppExe = "UtilityApp.exe";

        /// <summary>
        /// A new DirectoryInfo on each read; nothing checks that the folder exists.
        /// </summary>
        public static DirectoryInfo DirectoryInfoJalsalioBCWipe => ProgramFilesJalsalio("BCWipe");

        public static bool IsInstalledBCWipeGui => File.Exists(Path.Combine(DirectoryInfoJalsalioBCWipe.FullName, FileNameBCWipeGuiExe));

        /// <summary>The Task Manager service lives in the shared folder.</summary>
        public static bool IsInstalledBCWipeService => File.Exists(Path.Combine(FileSystem.DirectoryInfoJalsalioShared.FullName, FileNameTaskManagerExe));

        private static DirectoryInfo ProgramFilesJalsalio(string product)
        {
            // For a 32-bit process on 64-bit Windows, SpecialFolder.ProgramFiles gives the x86
            // Program Files folder.
            return new DirectoryInfo(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "Jalsalio", product));
        }
    }
}
