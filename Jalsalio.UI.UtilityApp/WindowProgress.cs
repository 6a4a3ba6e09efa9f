/*
 * Base for progress windows that stay minimized and refuse to close until CloseProhibited is
 * cleared. When a timeout is given, Show starts a 50 ms timer that runs the taskbar progress bar
 * in a repeating cycle until the window is closed. Derived XAML connects its Closing and
 * StateChanged events to the protected handlers here.
 */
using Microsoft.WindowsAPICodePack.Taskbar;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using Jalsalio.UI.Windows.Diagnostics;

namespace Jalsalio.UI.UtilityApp
{
  public class WindowProgress : Window
  {
    private DispatcherTimer _dispatcherTimer;
    private DateTime _showDateTime = DateTime.Now;
    protected TimeSpan? _timeout = null;
    protected String _title = string.Empty;

    /// <summary>
    /// Set this to false before calling Close; while it is true, every close request is cancelled.
    /// </summary>
    public bool CloseProhibited { get; set; } = true;

    public WindowProgress()
    {
    }

    public WindowProgress(String title = null, TimeSpan? timeout = null)
    {
      if (title != null)
      {
        _title = title;
        Title = _title;
      }
      _timeout = timeout;
    }

    public string TitleProgress
    {
      set
      {
        Title = string.IsNullOrEmpty(_title) ? value : _title + " " + value;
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
        _dispatcherTimer.Interval = new TimeSpan(0, 0, 0, 0, 50);
        if (TaskbarManager.IsPlatformSupported)
        {
          TaskbarManager.Instance.SetProgressState(TaskbarProgressBarState.Normal);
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

    protected void DispatcherTimer_Tick(object sender, EventArgs e)
    {
      if (_timeout != null)
      {
        if (_timeout.Value.TotalMilliseconds > 0)
        {
          if (TaskbarManager.IsPlatformSupported)
          {
            // Elapsed time is taken modulo the timeout, so the bar wraps: with a 2000 ms timeout,
            // 2500 ms after Show it shows 500 of 2000. A zero timeout is skipped.
            TaskbarManager.Instance.SetProgressValue((int)((DateTime.Now - _showDateTime).TotalMilliseconds % _timeout.Value.TotalMilliseconds), (int)_timeout.Value.TotalMilliseconds);
          }
          // An empty progress text leaves the title as the base title, or empty when none was
          // given.
          TitleProgress = string.Empty;
        }
      }
    }

    protected void Window_StateChanged(object sender, EventArgs e)
    {
      if (WindowState != WindowState.Minimized)
      {
        // Any restore or maximize is turned straight back into minimized.
        WindowState = WindowState.Minimized;
      }
    }

    protected void Window_Closing(object sender, CancelEventArgs e)
    {
      if (CloseProhibited)
      {
        e.Cancel = true;
      }
    }
  }
}
