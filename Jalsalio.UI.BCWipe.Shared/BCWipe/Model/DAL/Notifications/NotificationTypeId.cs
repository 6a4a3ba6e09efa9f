namespace Jalsalio.UI.BCWipe.Shared.BCWipe.Model.DAL.Notifications
{
    public enum NotificationTypeId
    {
        /// <summary>A wiping task set runs.</summary>
        BCWipeWiping,

        /// <summary>A wiping task set has ended.</summary>
        BCWipeWipingFinalize,

        /// <summary>Privacy Guard saved a privacy state that can be restored.</summary>
        PGStateSaving
    }
}
