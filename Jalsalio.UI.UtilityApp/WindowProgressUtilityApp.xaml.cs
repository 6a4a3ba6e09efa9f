/*
 * Minimized progress window with an optional icon. When a timeout is given, Show starts a 250 ms
 * timer that fills the taskbar bar once, up to 100% in the title, and stops at the timeout or on
 * close. Closing is cancelled until LockClosing is set to false.
 */
using Microsoft.WindowsAPICodePack.Taskbar;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Jalsalio.UI.Windows.Diagnostics;

namespace Jalsalio.UI.UtilityApp
{
  public partial class WindowProgressUtilityApp : Window
  {
    private DispatcherTimer _dispatcherTimer;
    private DateTime _showDateTime = DateTime.Now;
    private TimeSpan? _timeout = null;
    private String _title = string.Empty;

    public bool LockClosing { get; set; } = true;

    public WindowProgressUtilityApp(String title = null, BitmapImage icon = null, TimeSpan? timeout = null)
    {
      if (title != null)
      {
        _title = title;
        Title = _title;
      }
      if (icon != null)
      {
        Icon = icon;
      }
      _timeout = timeout;
      DebugLogger.Instance.Try(() => { InitializeComponent(); }, DebugLogger.LogLevel.Debug);
    }

    public string TitleProgress
    {
      set
      {
        // Example: base title "Wiping" and value "25%" give "Wiping - 25%"; without a base title
        // only the value is shown.
        Title = string.IsNullOrEmpty(_title) ? value : _title + " - " + value;
      }
    }

    public new void Show()
    {
      base.Show();
      if (_timeout != null)
      {
        _showDateTime = DateTime.Now;
        _dispatcherTimer = new DispatcherTimer(DispatcherPriority.Send);
        _dispatcherTimer.Tick += DispatcherTimer_Tick;
        _dispatcherTimer.Interval = new TimeSpan(0, 0, 0, 0, 250);
        if (TaskbarManager.IsPlatformSupported)
        {
          TaskbarManager.Instance.SetProgressState(TaskbarProgressBarState.Normal);
          // The bar's maximum is the timeout in milliseconds, so each tick simply sets the elapsed
          // milliseconds as the value.
          TaskbarManager.Instance.SetProgressValue(0, (int)_timeout.Value.TotalMilliseconds);
        }
        _dispatcherTimer.Start();
      }
    }

    protected override void OnClosed(EventArgs e)
    {
      _dispatcherTimer?.Stop();
      base.OnClosed(e);
    }

    private void DispatcherTimer_Tick(object sender, EventArgs e)
    {
      if (_timeout != null)
      {
        if (_timeout.Value.TotalMilliseconds > 0)
        {
          // The bar fills once: at the timeout it stays full and the timer stops.
          var elapsed = Math.Min((DateTime.Now - _showDateTime).TotalMilliseconds, _timeout.Value.TotalMilliseconds);
          if (elapsed >= _timeout.Value.TotalMilliseconds)
            _dispatcherTimer.Stop();
          if (TaskbarManager.IsPlatformSupported)
          {
            TaskbarManager.Instance.SetProgressValue((int)elapsed, (int)_timeout.Value.TotalMilliseconds);
          }
          // Example: a 10 s timeout with 2.5 s elapsed gives 2500 * 100 / 10000 = 25, shown as
          // 25%.
          var progress = (int)(elapsed * 100 / _timeout.Value.TotalMilliseconds);
          TitleProgress = string.Format("{0}%", progress);
        }
      }
    }

    private void Window_StateChanged(object sender, EventArgs e)
    {
      if (WindowState != WindowState.Minimized)
      {
        WindowState = WindowState.Minimized;
      }
    }

    private void Window_Closing(object sender, CancelEventArgs e)
    {
      // Every close is cancelled while LockClosing holds, so callers must clear it first.
      if (LockClosing)
        e.Cancel = true;
    }
  }
}
