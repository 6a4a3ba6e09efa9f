using System;
using System.Diagnostics;
using System.IO;

namespace Jalsalio.UI.Windows
{
    public static class FileSystem
    {
        /// <summary>Name of the folder, beside the programs' folders, that holds their translations.</summary>
        public const string DirectoryNameTranslation = "Translation";

        /// <summary>The folder of the components that the Jalsalio programs share.</summary>
        public static DirectoryInfo DirectoryInfoJalsalioShared =>
            new DirectoryInfo(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "Jalsalio", "Shared"));

        public static bool FileExists(string filePath)
        {
            return !string.IsNullOrEmpty(filePath) && File.Exists(filePath);
        }

        /// <summary>Starts the file with the arguments, elevated if asked, and waits for it to exit if asked.</summary>
        public static void ExecuteFile(string filePath, string arguments, bool runAsAdministrator, bool waitForExit)
        {
            var startInfo = new ProcessStartInfo(filePath, arguments)
            {
                UseShellExecute = true,
                WorkingDirectory = Path.GetDirectoryName(filePath)
            };
            if (runAsAdministrator)
                startInfo.Verb = "runas";
            using (Process process = Process.Start(startInfo))
            {
                if (waitForExit)
                    process?.WaitForExit();
            }
        }
    }
}
