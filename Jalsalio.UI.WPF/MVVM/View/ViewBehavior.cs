/*
 * Lists what a view model can ask its view to do.
 */
namespace Jalsalio.UI.MVVM.View
{
    public enum ViewBehavior
    {
        NotStarted,
        MessageBox
    }
}
