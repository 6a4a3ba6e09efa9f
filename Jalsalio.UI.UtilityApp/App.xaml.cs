/*
 * The utility application's start. It reads the arguments, registers the services for the APP: type through the
 * locator's three hooks, runs the one job the arguments ask for and exits: NOTIFICATION: starts the notification's
 * default command; NOTIFICATIONDEFAULTCOMMAND: restores the recent privacy state (PGStateSaving), waits until the
 * Task Manager service has done a wiping task set and then starts its finalizing (BCWipeWiping), or opens the
 * notification list (BCWipeWipingFinalize); without a command it shows the About dialog.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Jalsalio.UI.BCWipe.Shared.BCWipe.Model;
using Jalsalio.UI.BCWipe.Shared.BCWipe.Model.DAL.Notifications;
using Jalsalio.UI.BCWipe.Shared.BCWipe.ViewModel;
using Jalsalio.UI.BCWipe.Shared.PrivacyGuard.ViewModel;
using Jalsalio.UI.BCWipe.Shared.Utils;
using Jalsalio.UI.MVVM.ViewModel;
using Jalsalio.UI.Utils;
using Jalsalio.UI.Windows.Diagnostics;
using Newtonsoft.Json;

namespace Jalsalio.UI.UtilityApp
{
  public partial class App : Application
  {
    private const int TaskSetPollMs = 1000;

    public DisplayStringBCWipe8 DisplayString { get; } = new DisplayStringPrivacyGuard2();

    public BaseMainViewModel BCWipeMainViewModel { get; private set; }

    public PrivacyGuardMainViewModel PrivacyGuardMainViewModel { get; private set; }

    private void Application_Startup(object sender, StartupEventArgs e)
    {
      IDictionary<string, string> arguments = CommandLineArguments.Parse(e.Args);
      ApplicationType appType;
      string value;
      if (!arguments.TryGetValue("APP", out value) || !Enum.TryParse(value, true, out appType))
        appType = ApplicationType.None;

      var locator = (ViewModelLocator)Resources["Locator"];
      locator.AddIocServicesDisplayString();
      locator.AddIocServicesViewModels(appType);
      if (appType == ApplicationType.PrivacyGuard)
        PrivacyGuardMainViewModel = new PrivacyGuardMainViewModel();
      else if (appType == ApplicationType.BCWipe)
        BCWipeMainViewModel = new BaseMainViewModel();
      locator.AddIocServicesMainViewModel(appType);

      long notificationId = arguments.TryGetValue("NOTIFICATIONID", out value) ? long.Parse(value) : 0;
      long taskSetId = arguments.TryGetValue("TASKID", out value) ? long.Parse(value) : -1;
      NotificationTypeId command;
      if (arguments.TryGetValue("NOTIFICATION", out value))
      {
        Notification notification = JsonConvert.DeserializeObject<Notification>(value);
        DebugLogger.Instance.Try(() => NotificationAppManager.StartDefaultCommand(appType, new NotificationViewModel(notification)));
        Shutdown();
      }
      else if (!arguments.TryGetValue("NOTIFICATIONDEFAULTCOMMAND", out value) || !Enum.TryParse(value, out command))
      {
        new AboutDialog().ShowDialog();
        Shutdown();
      }
      else if (command == NotificationTypeId.PGStateSaving)
      {
        var window = new WindowProgressUtilityApp(DisplayString.PrivacyGuard, null, TimeSpan.FromSeconds(30)) { WindowState = WindowState.Minimized };
        RunThenExit(window.Show, RestoreRecentPrivacyState, () => window.LockClosing = false, window.Close);
      }
      else if (command == NotificationTypeId.BCWipeWiping)
      {
        var window = new WindowProgressBCWipe(DisplayString.BCWipe, TimeSpan.FromSeconds(2)) { WindowState = WindowState.Minimized };
        RunThenExit(window.Show, () => WaitForTaskSet(notificationId, taskSetId), () => window.CloseProhibited = false, window.Close);
      }
      else
      {
        NotificationAppManager.OpenListView(appType);
        Shutdown();
      }
    }

    /// <summary>Shows the progress window, runs the job in the background, then closes the window and exits.</summary>
    private void RunThenExit(Action show, Action job, Action allowClosing, Action close)
    {
      show();
      Task.Run(() => DebugLogger.Instance.Try(job, null, () => Dispatcher.Invoke(() =>
      {
        allowClosing();
        close();
        Shutdown();
      })));
    }

    private void RestoreRecentPrivacyState()
    {
      if (!PrivacyGuardMainViewModel.InitializeModel(BCWipeSharedSoftware.DirectoryInfoJalsalioBCWipe.FullName, false))
        return;
      PrivacyGuardMainViewModel.ApplyRecentPrivacyState();
      PrivacyGuardMainViewModel.SavePrivacyState(false, false);
      if (BCWipeSharedSoftware.IsInstalledBCWipeService)
        PrivacyGuardMainViewModel.ServiceTriggerOffPGNotification();
    }

    /// <summary>A notification without a task set has nothing to wait for.</summary>
    private static void WaitForTaskSet(long notificationId, long taskSetId)
    {
      if (taskSetId >= 0)
      {
        using (var serviceModel = new TaskManagerServiceModel(TaskManagerServiceModel.DataReceiveMechanism.PIPE, false, false))
        {
          while (!serviceModel.IsTaskSetDone(taskSetId))
            Thread.Sleep(TaskSetPollMs);
        }
      }
      NotificationAppManager.StartFinalizeBCWipeNotification(notificationId, taskSetId);
    }
  }
}
