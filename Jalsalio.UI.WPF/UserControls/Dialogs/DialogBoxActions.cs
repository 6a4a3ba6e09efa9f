using System;

namespace Jalsalio.UI.UserControls.Dialogs
{
    /// <summary>The buttons a dialog box offers.</summary>
    public class DialogBoxActions
    {
        public DialogBoxActions(bool closeEnabled, bool helpEnabled, bool okEnabled, Action help = null)
        {
            CloseEnabled = closeEnabled;
            HelpEnabled = helpEnabled;
            OkEnabled = okEnabled;
            Help = help;
        }

        public bool CloseEnabled { get; }

        public bool HelpEnabled { get; }

        public bool OkEnabled { get; }

        /// <summary>What the Help button does; without it there is no Help button.</summary>
        public Action Help { get; }

        public string TextClose { get; set; } = "Close";
    }
}
