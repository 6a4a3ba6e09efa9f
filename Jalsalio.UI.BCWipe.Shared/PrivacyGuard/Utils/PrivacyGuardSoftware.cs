namespace Jalsalio.UI.BCWipe.Shared.PrivacyGuard.Utils
{
    public static class PrivacyGuardSoftware
    {
        public static class CommandLine
        {
            /// <summary>Restores the saved original privacy state and exits (compared with the upper-cased arguments).</summary>
            public const string ArgRestoreOriginal = "/RESTOREORIGINAL";
        }
    }
}
