/*
 * Empty marker interface for view models that declares no members.
 */
namespace Jalsalio.UI.MVVM.ViewModel
{
    public interface IViewModel
    {
    }
}
