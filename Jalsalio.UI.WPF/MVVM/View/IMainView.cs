using Jalsalio.UI.UserControls.Dialogs;

namespace Jalsalio.UI.MVVM.View
{
    /// <summary>The main window as the view models and controls see it.</summary>
    public interface IMainView
    {
        void ShowSimpleMessage(ViewMessage message, DialogBoxActions actions = null);
    }
}
