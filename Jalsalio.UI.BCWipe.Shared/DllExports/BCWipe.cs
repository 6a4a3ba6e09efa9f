using System;
using System.Runtime.InteropServices;
using Jalsalio.UI.Windows;

namespace Jalsalio.UI.BCWipe.Shared.DllExports
{
    /// <summary>The exports of the wiping library, which lives in the shared folder.</summary>
    public static class BCWipe
    {
        public const string FileName = "BCWipe.dll";

        /// <summary>Writes the licence information as JSON into the file; answers 0 on success.</summary>
        [DllImport(FileName, CharSet = CharSet.Unicode)]
        public static extern int GetLicenseInfoJson(string filePath);

        /// <summary>Runs calls of the exports with the shared folder in the library search path.</summary>
        public static void ExecuteExported(Action action)
        {
            NativeLibraryPath.Include(FileSystem.DirectoryInfoJalsalioShared.FullName);
            action();
        }
    }
}
