/*
 * Copies an action's type and text once, when constructed; later changes to the ActionDalObject do
 * not show here.
 */
using Jalsalio.UI.BCWipe.Shared.PrivacyGuard.Model.DAL;

namespace Jalsalio.UI.BCWipe.Shared.PrivacyGuard.ViewModel
{
    public class ActionViewModel
    {
        public ActionViewModel(ActionDalObject action)
        {
            Type = action.Type;
            Text = action.Text;
        }

        public ActionType Type { get; }

        public string Text { get; }
    }
}
