using System;

namespace Jalsalio.UI.BCWipe.Shared.BCWipe.Model.DAL.Notifications
{
    /// <summary>How a notification's command runs: by itself, with a notification shown, both or neither.</summary>
    [Flags]
    public enum NotificationActionType
    {
        None = 0,
        Automatic = 1,
        ShowingNotification = 2
    }
}
