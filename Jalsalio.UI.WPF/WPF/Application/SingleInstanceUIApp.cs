using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using Jalsalio.UI.MVVM.ViewModel;
using Jalsalio.UI.Utils;

namespace Jalsalio.UI.WPF.Application
{
    /// <summary>An application of which one instance runs at a time for the user.</summary>
    public abstract class SingleInstanceUIApp : UIApp
    {
        protected SingleInstanceUIApp()
        {
        }

        /// <summary>Names of the assemblies that the application loads at run time, not by reference.</summary>
        protected static IList<string> RuntimeLoadedAssembliesNames => new List<string>();

        /// <summary>Errors to show, after which the application exits.</summary>
        protected abstract IList<string> ScheduledErrors { get; set; }

        /// <summary>An action to run once, when the application is first activated.</summary>
        protected abstract Action ScheduledAction { get; set; }

        public abstract ApplicationType Type { get; }

        public BaseMainViewModel MainViewModel { get; set; }

        /// <summary>
        /// Runs runAsSingleInstance while this process holds the named mutex of the entry assembly, or
        /// onAlreadyRunning when another process holds it.
        /// </summary>
        protected static void WrapConcurrencySafe(Action runAsSingleInstance, Action onAlreadyRunning)
        {
            string name = "Local\\Jalsalio." + (Assembly.GetEntryAssembly()?.GetName().Name ?? "UIApp");
            bool createdNew;
            using (var mutex = new Mutex(true, name, out createdNew))
            {
                if (!createdNew)
                {
                    onAlreadyRunning();
                    return;
                }
                try
                {
                    runAsSingleInstance();
                }
                finally
                {
                    mutex.ReleaseMutex();
                }
            }
        }

        /// <summary>Whether a process of that name other than this one runs.</summary>
        public static bool IsAlreadyRunning(string processName)
        {
            int currentId = Process.GetCurrentProcess().Id;
            return Process.GetProcessesByName(processName).Any(process => process.Id != currentId);
        }

        protected abstract void LoadRuntimeAssemblies();

        protected override void OnStartup(StartupEventArgs e)
        {
            LoadRuntimeAssemblies();
            base.OnStartup(e);
        }

        protected void InvokeScheduledAction()
        {
            Action action = ScheduledAction;
            ScheduledAction = null;
            action?.Invoke();
        }

        protected void DisplayScheduledErrorsAndExit(string applicationName)
        {
            if (ScheduledErrors == null || ScheduledErrors.Count == 0)
                return;
            System.Windows.MessageBox.Show(string.Join(Environment.NewLine, ScheduledErrors), applicationName, MessageBoxButton.OK, MessageBoxImage.Error);
            ScheduledErrors.Clear();
            ExitApp(1);
        }
    }
}
