namespace Jalsalio.UI.Utils
{
    public enum ApplicationType
    {
        None,
        BCWipe,
        PrivacyGuard,
        PrivacyGuard2
    }
}
