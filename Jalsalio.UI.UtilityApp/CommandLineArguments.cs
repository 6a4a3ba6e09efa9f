/*
 * Reads the KEY:VALUE arguments that NotificationAppManager and ApplicationInstanceManager write, for example
 * "APP:BCWIPE NOTIFICATIONDEFAULTCOMMAND:BCWipeWiping NOTIFICATIONID:7 TASKID:3". A word that does not start with
 * an upper-case key and a colon belongs to the value before it (a notification's JSON may hold spaces), and the
 * escaped spaces of ELEMENTID are restored.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Jalsalio.UI.UtilityApp
{
  internal static class CommandLineArguments
  {
    private static readonly Regex KeyValue = new Regex("^([A-Z]+):(.*)$");

    public static IDictionary<string, string> Parse(IEnumerable<string> args)
    {
      var arguments = new Dictionary<string, string>();
      string key = null;
      foreach (string word in args)
      {
        Match match = KeyValue.Match(word);
        if (match.Success)
        {
          key = match.Groups[1].Value;
          arguments[key] = match.Groups[2].Value;
        }
        else if (key != null)
        {
          arguments[key] += " " + word;
        }
      }
      if (arguments.ContainsKey("ELEMENTID"))
        arguments["ELEMENTID"] = arguments["ELEMENTID"].Replace("%20", " ");
      return arguments;
    }
  }
}
