/*
 * Read-only view of a Notification that forwards its fields and derives tests on its type and
 * action flags.
 */
using Jalsalio.UI.BCWipe.Shared.BCWipe.Model.DAL.Notifications;

namespace Jalsalio.UI.BCWipe.Shared.BCWipe.ViewModel
{
    public class NotificationViewModel
    {
        private readonly Notification _notification;

        public NotificationViewModel(Notification notification)
        {
            _notification = notification;
        }

        public long Id => _notification.Id;

        public NotificationTypeId Type => _notification.TypeId;

        public NotificationActionType ActionType => _notification.ActionType;

        public long TaskSetId => _notification.TaskSetId;

        public string ElementId => _notification.ElementId;

        public bool IsOfTypeBCWipeWiping => Type == NotificationTypeId.BCWipeWiping;

        public bool IsOfTypePGStateSaving => Type == NotificationTypeId.PGStateSaving;

        /// <summary>
        /// ActionType is a flags value: Automatic | ShowingNotification (3) makes this test and the
        /// next one true; None (0) makes both false.
        /// </summary>
        public bool IsOfActionTypeAutomatic => (ActionType & NotificationActionType.Automatic) != 0;

        public bool IsOfActionTypeShowingNotification => (ActionType & NotificationActionType.ShowingNotification) != 0;
    }
}
