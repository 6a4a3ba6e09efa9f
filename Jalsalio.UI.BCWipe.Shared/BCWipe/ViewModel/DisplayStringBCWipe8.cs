/*
 * Adds the strings of BCWipe 8 and its utility application to the family's set; each property
 * calls GetLocalizedSingleString with the English text every time it is read.
 */
namespace Jalsalio.UI.BCWipe.Shared.BCWipe.ViewModel
{
    /// <summary>The display strings of BCWipe 8 and its utility application.</summary>
    public class DisplayStringBCWipe8 : DisplayString
    {
        /// <summary>
        /// AboutSoftware passes the same text as About in DisplayStringPrivacyGuard2.
        /// </summary>
        public string AboutSoftware => GetLocalizedSingleString("About");
        public string JalsalioUI => GetLocalizedSingleString("Jalsalio UI");
        public string FileNotPresent => GetLocalizedSingleString("file not present");
        public string Error => GetLocalizedSingleString("error");
        public string UtilityApplication => GetLocalizedSingleString("Utility Application");
        public string ErrorProcessNotification => GetLocalizedSingleString("The notification could not be processed.");
        public string ErrorFailedToStartNotificationCommand => GetLocalizedSingleString("The command of the notification failed to start.");
        public string WarningPGRequiresAdminPrivileges => GetLocalizedSingleString("Privacy Guard needs administrator rights to restore the privacy settings.");
    }
}
