namespace Jalsalio.UI.BCWipe.Shared.Resources
{
    public static class Strings
    {
        /// <summary>Mail to the support about Privacy Guard; {0} is its version.</summary>
        public const string EmailJalsalioSupportPrivacyGuard = "mailto:support@vendor.example?subject=Privacy%20Guard%20{0}";

        /// <summary>Mail to the support about the utility application; {0} is its version.</summary>
        public const string EmailJalsalioSupportUtilityApp = "mailto:support@vendor.example?subject=Utility%20Application%20{0}";
    }
}
