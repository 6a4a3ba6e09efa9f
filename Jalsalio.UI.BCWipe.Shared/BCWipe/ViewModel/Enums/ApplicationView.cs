namespace Jalsalio.UI.BCWipe.Shared.BCWipe.ViewModel.Enums
{
    /// <summary>The views of the BCWipe GUI that another program can ask it to show.</summary>
    public enum ApplicationView
    {
        Tasks,
        Notifications
    }
}
