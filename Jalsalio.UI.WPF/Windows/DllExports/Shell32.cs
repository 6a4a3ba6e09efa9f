using System;
using System.Runtime.InteropServices;
using Jalsalio.UI.Windows.Diagnostics;

namespace Jalsalio.UI.Windows.DllExports
{
    public static class Shell32
    {
        [DllImport("shell32.dll", EntryPoint = "SetCurrentProcessExplicitAppUserModelID", CharSet = CharSet.Unicode, PreserveSig = false)]
        private static extern void SetCurrentProcessExplicitAppUserModelIDNative(string appId);

        /// <summary>Runs a call of shell32's exports; where this Windows lacks the library or the export it is logged.</summary>
        public static void ExecuteExported(Action action)
        {
            try
            {
                action();
            }
            catch (DllNotFoundException exception)
            {
                DebugLogger.Instance.Log(exception);
            }
            catch (EntryPointNotFoundException exception)
            {
                DebugLogger.Instance.Log(exception);
            }
        }

        public static void SetCurrentProcessExplicitAppUserModelID(string appId)
        {
            SetCurrentProcessExplicitAppUserModelIDNative(appId);
        }
    }
}
