/*
 * Supplies one lazily created AssemblyDetails instance whose IsBuiltWithDebug always reports
 * false, whatever the build configuration.
 */
namespace Jalsalio.UI.UtilityApp
{
  public class AssemblyDetails : Windows.AssemblyDetailsBase
  {
    private static AssemblyDetails _instance;
    public static AssemblyDetails Instance
    {
      get
      {
        if (_instance == null)
          _instance = new AssemblyDetails();
        return _instance;
      }
    }

    public override bool IsBuiltWithDebug
    {
      get
      {
        return false;
      }
    }

    public AssemblyDetails()
    {
    }
  }
}
