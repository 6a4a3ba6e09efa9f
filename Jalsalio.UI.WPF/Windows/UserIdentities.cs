using System.Security.Principal;

namespace Jalsalio.UI.Windows
{
    public static class UserIdentities
    {
        public static bool HasCurrentUserAdminRole()
        {
            using (WindowsIdentity identity = WindowsIdentity.GetCurrent())
            {
                return new WindowsPrincipal(identity).IsInRole(WindowsBuiltInRole.Administrator);
            }
        }
    }
}
