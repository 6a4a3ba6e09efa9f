/*
 * Adds Privacy Guard's own strings on top of BCWipe 8's, so one instance can be registered as
 * every display string type.
 */
using Jalsalio.UI.BCWipe.Shared.BCWipe.ViewModel;

namespace Jalsalio.UI.BCWipe.Shared.PrivacyGuard.ViewModel
{
    /// <summary>The display strings of Privacy Guard.</summary>
    public class DisplayStringPrivacyGuard2 : DisplayStringBCWipe8
    {
        public string CopyrightName => GetLocalizedSingleString("Copyright \u00A9 Jalsalio");
        public string About => GetLocalizedSingleString("About");
        public string CollectingInfo => GetLocalizedSingleString("Collecting the privacy settings...");
    }
}
