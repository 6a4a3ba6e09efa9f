// Stand-in for MahApps.Metro's CommandTriggerAction (the package is not served here). The programs only create
// one to make sure the assembly loads.
namespace MahApps.Metro.Actions
{
    public class CommandTriggerAction
    {
    }
}
