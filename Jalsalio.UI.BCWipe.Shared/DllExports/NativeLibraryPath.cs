using System;
using System.IO;

namespace Jalsalio.UI.BCWipe.Shared.DllExports
{
    /// <summary>Lets the loader find the native libraries of the given folder, by adding it to the PATH of this process.</summary>
    internal static class NativeLibraryPath
    {
        public static void Include(string directoryPath)
        {
            string path = Environment.GetEnvironmentVariable("PATH") ?? string.Empty;
            if (Array.IndexOf(path.Split(Path.PathSeparator), directoryPath) < 0)
                Environment.SetEnvironmentVariable("PATH", directoryPath + Path.PathSeparator + path);
        }
    }
}
