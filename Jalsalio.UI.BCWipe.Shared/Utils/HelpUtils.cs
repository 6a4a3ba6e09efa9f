using System;
using System.Diagnostics;
using System.IO;

namespace Jalsalio.UI.BCWipe.Shared.Utils
{
    public static class HelpUtils
    {
        /// <summary>The compiled help files (Help\&lt;name&gt;.chm beside the program).</summary>
        public enum HelpFile { UsersGuide, PrivacyGuard, Contents }

        /// <summary>The topics (&lt;name in lower case&gt;.htm inside a help file).</summary>
        public enum HelpTopic { About, PrivacyGuard_PrivacyLevel }

        /// <summary>Opens the topic with the system's HTML Help; FileNotFoundException when the help file is absent.</summary>
        public static void ShowHtmlHelp(HelpFile helpFile, HelpTopic helpTopic)
        {
            string filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Help", helpFile + ".chm");
            if (!File.Exists(filePath))
                throw new FileNotFoundException("Help file not found", filePath);
            Process.Start("hh.exe", "\"mk:@MSITStore:" + filePath + "::/" + helpTopic.ToString().ToLowerInvariant() + ".htm\"");
        }
    }
}
