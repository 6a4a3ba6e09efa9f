/*
 * Checks that CommandLineArguments.Parse turns NAME:value tokens back into a dictionary keyed by
 * name, for both a serialized notification and a default-command line.
 */
using System.Collections.Generic;
using Jalsalio.UI.BCWipe.Shared.BCWipe.Model.DAL.Notifications;
using Jalsalio.UI.Utils;
using Jalsalio.UI.UtilityApp;
using Newtonsoft.Json;
using Xunit;

namespace Jalsalio.UI.Tests.UtilityApp
{
    /// <summary>
    /// The WPF-free paths of the utility application's jobs (StartDefaultCommand and StartProcessNotification name
    /// MessageBox, which Mono cannot load).
    /// </summary>
    public class UtilityAppTests
    {
        [Fact]
        public void TheArgumentsOfANotification_AreReadBackWhole()
        {
            var notification = new Notification { Id = 7, TypeId = NotificationTypeId.PGStateSaving, ElementId = "Recent documents" };
            // Double quotes are swapped for single quotes. The line is then split on spaces, yet
            // the NOTIFICATION value comes back whole, including the space in ElementId, and still
            // deserializes through Json.NET.
            string written = "APP:PRIVACYGUARD NOTIFICATION:" + notification.ToString().Replace('"', '\'');

            IDictionary<string, string> arguments = CommandLineArguments.Parse(written.Split(' '));
            Notification read = JsonConvert.DeserializeObject<Notification>(arguments["NOTIFICATION"]);

            Assert.Equal("PRIVACYGUARD", arguments["APP"]);
            Assert.Equal(NotificationTypeId.PGStateSaving, read.TypeId);
            Assert.Equal("Recent documents", read.ElementId);
        }

        [Fact]
        public void TheArgumentsOfADefaultCommand_AreReadWithTheElementIdUnescaped()
        {
            // EscapeSpaces keeps "a b" as one token through the split on spaces, and Parse returns
            // it unescaped.
            string written = "APP:BCWIPE NOTIFICATIONDEFAULTCOMMAND:BCWipeWiping NOTIFICATIONID:7 ACTIONTYPE:Automatic TASKID:3 ELEMENTID:" + "a b".EscapeSpaces();

            IDictionary<string, string> arguments = CommandLineArguments.Parse(written.Split(' '));

            Assert.Equal("BCWipeWiping", arguments["NOTIFICATIONDEFAULTCOMMAND"]);
            Assert.Equal("3", arguments["TASKID"]);
            Assert.Equal("a b", arguments["ELEMENTID"]);
        }
    }
}
