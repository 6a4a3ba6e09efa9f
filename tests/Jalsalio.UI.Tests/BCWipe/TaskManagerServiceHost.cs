/*
 * Runs TaskManagerService.exe from the test assembly's folder as a child process, launching it
 * through mono when the Mono runtime is detected. Connect retries until the service's pipe accepts
 * a connection. Dispose kills the process if it is still running and waits for it to exit, so the
 * service does not outlive the test's using block.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Jalsalio.UI.BCWipe.Shared.BCWipe.Model;

namespace Jalsalio.UI.Tests.BCWipe
{
    /// <summary>Starts the Task Manager service stand-in for a test and ends it afterwards.</summary>
    internal sealed class TaskManagerServiceHost : IDisposable
    {
        private readonly Process _process;

        public TaskManagerServiceHost()
        {
            string exe = Path.Combine(Path.GetDirectoryName(typeof(TaskManagerServiceHost).Assembly.Location), "TaskManagerService.exe");
            bool mono = Type.GetType("Mono.Runtime") != null;
            _process = Process.Start(new ProcessStartInfo(mono ? "mono" : exe, mono ? "\"" + exe + "\"" : string.Empty)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
        }

        /// <summary>Connects as the programs do, once the service listens.</summary>
        public TaskManagerServiceModel Connect(bool privacyGuardMode = false)
        {
            // Allows up to 21 tries, 250 ms apart. Once attempt reaches 20, the filter no longer
            // catches the IOException and it reaches the caller, so a service that never listens
            // fails after about five seconds.
            for (int attempt = 0; ; attempt++)
            {
                try
                {
                    return new TaskManagerServiceModel(TaskManagerServiceModel.DataReceiveMechanism.PIPE, false, privacyGuardMode);
                }
                catch (IOException) when (attempt < 20)
                {
                    Thread.Sleep(250);
                }
            }
        }

        public void Dispose()
        {
            if (!_process.HasExited)
                _process.Kill();
            _process.WaitForExit();
            _process.Dispose();
        }
    }
}
