namespace Jalsalio.UI.BCWipe.Shared.PrivacyGuard.Model.DAL
{
    public enum ActionType
    {
        /// <summary>Cleans the selected items (wiping them with BCWipe where it is installed).</summary>
        CleanSeletedUsingBCWipe,

        /// <summary>Cleans what deleted files left (wiping it with BCWipe where it is installed).</summary>
        CleanDeletedSpaceUsingBCWipe,

        /// <summary>Processes the element's items here, without BCWipe.</summary>
        ProcessButton
    }
}
