// Stand-in for the Windows API Code Pack's TaskbarManager (the package is not served here): it shows the
// progress in the taskbar button of the application's main window, through WPF's TaskbarItemInfo.
using System;
using System.Windows;
using System.Windows.Shell;

namespace Microsoft.WindowsAPICodePack.Taskbar
{
    public enum TaskbarProgressBarState
    {
        NoProgress,
        Indeterminate,
        Normal,
        Error,
        Paused
    }

    public class TaskbarManager
    {
        private static readonly TaskbarManager _instance = new TaskbarManager();

        // In the order of TaskbarProgressBarState.
        private static readonly TaskbarItemProgressState[] _states =
        {
            TaskbarItemProgressState.None,
            TaskbarItemProgressState.Indeterminate,
            TaskbarItemProgressState.Normal,
            TaskbarItemProgressState.Error,
            TaskbarItemProgressState.Paused
        };

        public static TaskbarManager Instance => _instance;

        /// <summary>Taskbar progress came with Windows 7.</summary>
        public static bool IsPlatformSupported =>
            Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version >= new Version(6, 1);

        public void SetProgressState(TaskbarProgressBarState state)
        {
            TaskbarItemInfo info = MainWindowTaskbarItemInfo();
            if (info != null)
                info.ProgressState = _states[(int)state];
        }

        public void SetProgressValue(int currentValue, int maximumValue)
        {
            TaskbarItemInfo info = MainWindowTaskbarItemInfo();
            if (info != null && maximumValue > 0)
                info.ProgressValue = (double)currentValue / maximumValue;
        }

        private static TaskbarItemInfo MainWindowTaskbarItemInfo()
        {
            Window window = Application.Current?.MainWindow;
            if (window == null)
                return null;
            if (window.TaskbarItemInfo == null)
                window.TaskbarItemInfo = new TaskbarItemInfo();
            return window.TaskbarItemInfo;
        }
    }
}
