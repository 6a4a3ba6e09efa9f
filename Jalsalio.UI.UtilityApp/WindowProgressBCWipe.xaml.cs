/*
 * Concrete WindowProgress whose XAML connects the inherited closing and minimize handlers; the
 * title and timeout pass straight to the base.
 */
using System;
using System.Windows;
using Jalsalio.UI.Windows.Diagnostics;

namespace Jalsalio.UI.UtilityApp
{
  public partial class WindowProgressBCWipe : WindowProgress
  {
    public WindowProgressBCWipe(String title = null, TimeSpan? timeout = null) : base(title, timeout)
    {
      DebugLogger.Instance.Try(() => { InitializeComponent(); }, DebugLogger.LogLevel.Debug);
    }
  }
}
