/*
 * Adds the strings shared across the family to the base localization class; each property returns
 * the localized form of the English text it passes.
 */
namespace Jalsalio.UI.BCWipe.Shared
{
    /// <summary>The display strings shared by the BCWipe family of programs.</summary>
    public class DisplayString : Jalsalio.UI.Resources.Localization.DisplayString
    {
        public string PrivacyGuard => GetLocalizedSingleString("Privacy Guard");
        public string BCWipePrivacyGuard => GetLocalizedSingleString("BCWipe Privacy Guard");
        public string BCWipe => GetLocalizedSingleString("BCWipe");
        public string Ok => GetLocalizedSingleString("OK");
        public string ErrorHelpFileNotFound => GetLocalizedSingleString("The help file was not found");
        /// <summary>
        /// The text holds a {0} placeholder, which the caller fills in, for example with
        /// string.Format.
        /// </summary>
        public string FileIsMissing => GetLocalizedSingleString("The file {0} is missing");
        public string ReinstallSoftware => GetLocalizedSingleString("Please reinstall {0}.");
        public string ErrorSoftwareInstallationIsCorrupt => GetLocalizedSingleString("The software installation is corrupt.");
        public string ErrorApplicationComponentMissing => GetLocalizedSingleString("An application component is missing.");
        public string WarningFileNotExists => GetLocalizedSingleString("The file {0} does not exist.");
        public string ErrorLicensing => GetLocalizedSingleString("The licence information could not be read.");
        /// <summary>
        /// Takes two adjacent placeholders with nothing between them, so any separator must come
        /// with the second argument.
        /// </summary>
        public string ErrorStartingExecutable => GetLocalizedSingleString("Error starting {0}{1}.");
    }
}
