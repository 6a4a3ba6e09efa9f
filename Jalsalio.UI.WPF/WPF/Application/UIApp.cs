using System;
using System.Runtime.InteropServices;

namespace Jalsalio.UI.WPF.Application
{
    /// <summary>Base of the Jalsalio WPF applications.</summary>
    public abstract class UIApp : System.Windows.Application
    {
        [DllImport("kernel32.dll")]
        private static extern IntPtr GetCurrentProcess();

        [DllImport("kernel32.dll", EntryPoint = "TerminateProcess")]
        private static extern bool TerminateProcessNative(IntPtr process, uint exitCode);

        /// <summary>Ends the process with the exit code, whatever still runs in it.</summary>
        public virtual void ExitApp(int exitCode)
        {
            Environment.Exit(exitCode);
        }

        /// <summary>Ends the process at once, running no shutdown code.</summary>
        protected static void TerminateProcess(int exitCode)
        {
            TerminateProcessNative(GetCurrentProcess(), (uint)exitCode);
        }
    }
}
