/*
 * Starts helper instances of the utility application, passing space-separated KEY:VALUE arguments,
 * so that a notification or its default command is handled in its own process. It also asks the
 * running GUI process to show its notification list, and starts that process if none is running.
 * Each starter that returns a value returns false on failure, logs it and, unless silent, shows a
 * message box. The monitor and finalize starters only log.
 */
using System;
using Jalsalio.UI.BCWipe.Shared;
using Jalsalio.UI.BCWipe.Shared.BCWipe.Utils;
using Jalsalio.UI.BCWipe.Shared.BCWipe.ViewModel;
using Jalsalio.UI.BCWipe.Shared.BCWipe.ViewModel.Enums;
using Jalsalio.UI.BCWipe.Shared.Utils;
using Jalsalio.UI.Utils;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using Jalsalio.UI.Windows.Diagnostics;
using Jalsalio.UI.Windows;
using Jalsalio.UI.BCWipe.Shared.BCWipe.Model.DAL.Notifications;

namespace Jalsalio.UI.UtilityApp
{
  static class NotificationAppManager
  {
    public static DisplayStringBCWipe8 DisplayString { get; set; } = new DisplayStringBCWipe8();

    /// <summary>
    /// Comunicates via registry with BCWipeGui to open NotificationsListView. If BCWipeGui is not running 
    /// it will be executed to show list view.
    /// </summary>
    /// <returns>true if NotificationsListView was shown. False if UtilityApp has to show the notification list</returns>
    public static bool OpenListView(ApplicationType appType = ApplicationType.None)
    {
      // Every path that does not assign this reports false to the caller.
      bool result = false;
      DebugLogger.Instance.Try(() =>
      {
        //Workaround - BCWipeGUI does not show notification details in some situation and show notifications only
        if (Process.GetProcessesByName(BCWipeSharedSoftware.ProcessNameBCWipeGui).Length != 0)
        {
          // While the GUI process runs, the view trigger is first set to the task view and given
          // half a second before the notification view is requested below.
          BCWipeRegistry.Triggers.WriteAppView(ApplicationView.Tasks);
          Thread.Sleep(500);
        }

        // The process is looked up again because the GUI may have exited during the wait; only a
        // process that is still running gets the registry trigger.
        if (Process.GetProcessesByName(BCWipeSharedSoftware.ProcessNameBCWipeGui).Length != 0)
        {
          DebugLogger.Instance.Log("Writing app view trigger Registry key value", DebugLogger.LogLevel.Debug);
          // Clearing the value first makes the next write a change even when the notification view
          // is already stored; the pauses give the GUI time to react before its main window is
          // brought forward.
          BCWipeRegistry.Triggers.ClearAppView();
          Thread.Sleep(100);
          BCWipeRegistry.Triggers.WriteAppView(ApplicationView.Notifications);
          Thread.Sleep(500);
          Windows.WindowSubsystem.ShowProcessMainWindow(BCWipeSharedSoftware.ProcessNameBCWipeGui);
          result = true;
          return;
        }

        // No GUI process was found, so one is started with an argument asking for the notification
        // view, and its launch result becomes the return value.
        result = ApplicationInstanceManager.ExecuteBCWipeGui("VIEW:NOTIFICATIONS");

      }, DebugLogger.LogLevel.Debug);

      return result;
    }

    public static bool StartProcessNotification(ApplicationType appType, Notification notification, bool silent)
    {
      string app = string.Empty;
      // Only the privacy type gets its own token; every other value, None included, falls through
      // to the default token.
      switch(appType)
      {
        case ApplicationType.PrivacyGuard: app = "PRIVACYGUARD"; break;
        case ApplicationType.BCWipe:
        default: app = "BCWIPE"; break;
      }
      string notificationString = notification.ToString();
      // Double quotes become single quotes so that quote characters inside the notification text
      // cannot split the command-line argument; for example {"a":1} is passed as {'a':1}.
      notificationString = notificationString.Replace('"', '\'');
      if (ApplicationInstanceManager.ExecuteUtilityApp("APP:" + app + " NOTIFICATION:" + notificationString, false, silent))
      {
        return true;
      }
      DebugLogger.Instance.Log(string.Format("Failed to start utility application instance to process notification {0}", notification.TypeId), DebugLogger.LogLevel.Debug);
      if (!silent)
      {
        MessageBox.Show(DisplayString.ErrorProcessNotification, DisplayString.UtilityApplication, MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.OK, MessageBoxOptions.DefaultDesktopOnly);
      }
      return false;
    }

    public static bool StartDefaultCommand(ApplicationType appType, NotificationViewModel notificationViewModel, bool silent = false)
    {
      DebugLogger.Instance.Log(string.Format("Starting notification default command {0}", notificationViewModel.Type), DebugLogger.LogLevel.Debug);

      string app = null;
      // Unlike StartProcessNotification, an application type other than the two known ones throws
      // ArgumentException instead of falling back to a default.
      switch(appType)
      {
        case ApplicationType.PrivacyGuard: app = "PRIVACYGUARD"; break;
        case ApplicationType.BCWipe: app = "BCWIPE"; break;
        default: throw new ArgumentException(string.Format("{0} is not a valid application type to process default command", appType), "appType");
      }

      if (notificationViewModel.IsOfTypeBCWipeWiping)
      {
        // Example: type T, id 7, action A and task 3 give "APP:x NOTIFICATIONDEFAULTCOMMAND:T
        // NOTIFICATIONID:7 ACTIONTYPE:A TASKID:3 ", then ELEMENTID with escaped spaces, or nothing
        // when there is no element id.
        if (!ApplicationInstanceManager.ExecuteUtilityApp("APP:" + app + " NOTIFICATIONDEFAULTCOMMAND:" + notificationViewModel.Type.ToString() + " NOTIFICATIONID:" + notificationViewModel.Id + " ACTIONTYPE:" + notificationViewModel.ActionType.ToString() + " TASKID:" + notificationViewModel.TaskSetId.ToString()
          + " " + (notificationViewModel.ElementId != null ? "ELEMENTID:" + notificationViewModel.ElementId.EscapeSpaces() : string.Empty)
          ,
          false, silent))
        {
          DebugLogger.Instance.Log(string.Format("Failed to start utility application instance to process default command {0}", notificationViewModel.Type), DebugLogger.LogLevel.Debug);
          if (!silent)
          {
            MessageBox.Show(DisplayString.ErrorFailedToStartNotificationCommand, DisplayString.BCWipe, MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.OK, MessageBoxOptions.DefaultDesktopOnly);
          }
          return false;
        }
        return true;
      }
      else if (notificationViewModel.IsOfTypePGStateSaving)
      {
        bool forceOpenMainWindow = false;
        // Without the admin role the restore is always asked to open the main window, and an
        // automatic action that shows no notification also gets a warning box, even when silent.
        if (!Windows.UserIdentities.HasCurrentUserAdminRole())
        {
          forceOpenMainWindow = true;
          if (notificationViewModel.IsOfActionTypeAutomatic && !notificationViewModel.IsOfActionTypeShowingNotification)
          {
            MessageBox.Show(DisplayString.WarningPGRequiresAdminPrivileges, DisplayString.PrivacyGuard, MessageBoxButton.OK, MessageBoxImage.Warning);
          }
        }

        if (!ApplicationInstanceManager.StartRestoreRecentPrivacy(notificationViewModel.Id, silent, forceOpenMainWindow))
        {
          DebugLogger.Instance.Log(string.Format("Failed to start utility application instance to process default command {0}", notificationViewModel.Type), DebugLogger.LogLevel.Debug);
          if (!silent)
          {
            MessageBox.Show(DisplayString.ErrorFailedToStartNotificationCommand, DisplayString.PrivacyGuard, MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.OK, MessageBoxOptions.DefaultDesktopOnly);
          }
          return false;
        }
        return true;
      }
      else
      {
        // Types that are neither wiping nor state saving have no default command; unlike the
        // others, this error box is not forced onto the default desktop.
        DebugLogger.Instance.Log(string.Format("Notification type id = {0} is not supported when starting notification default command", notificationViewModel.Type), DebugLogger.LogLevel.Debug);
        if (!silent)
        {
          MessageBox.Show(DisplayString.ErrorFailedToStartNotificationCommand, DisplayString.BCWipe, MessageBoxButton.OK, MessageBoxImage.Error);
        }
        return false;
      }
    }

    public static void StartMonitorBCWipeNotification(long notificationId)
    {
      // The enum member is interpolated by its name, so id 42 gives the wiping type name followed
      // by " NOTIFICATIONID:42".
      if (!ApplicationInstanceManager.ExecuteUtilityApp("APP:" + "BCWIPE" + " " + $"NOTIFICATIONDEFAULTCOMMAND:{NotificationTypeId.BCWipeWiping} " + $"NOTIFICATIONID:{notificationId}"))
      {
        DebugLogger.Instance.Log(string.Format("Unable to start utility app instance to monitor BCWipe notification with Id = {0}", notificationId), DebugLogger.LogLevel.Debug);
      }
    }

    public static void StartFinalizeBCWipeNotification(long notificationId, long taskId)
    {
      // Same form as the monitor call, with the finalize type and a TASKID token added; failure is
      // only logged, with no message box and no return value.
      if (!ApplicationInstanceManager.ExecuteUtilityApp("APP:" + "BCWIPE" + " " + $"NOTIFICATIONDEFAULTCOMMAND:{NotificationTypeId.BCWipeWipingFinalize} " + $"NOTIFICATIONID:{notificationId} " + $"TASKID:{taskId}"))
      {
        DebugLogger.Instance.Log(string.Format("Unable to start utility app instance to finalize BCWipe notification with Id = {0}", notificationId), DebugLogger.LogLevel.Debug);
      }
    }
  }
}
