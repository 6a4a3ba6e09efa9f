namespace Jalsalio.UI.UserControls.ViewModel.ListEntry
{
    /// <summary>An entry of a list of the available translations.</summary>
    public class LocalizationListEntry
    {
    }
}
