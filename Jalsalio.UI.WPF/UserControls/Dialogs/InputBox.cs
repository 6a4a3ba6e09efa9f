using Jalsalio.UI.MVVM.View;

namespace Jalsalio.UI.UserControls.Dialogs
{
    /// <summary>Asks for a text: OK answers what was typed, Close null.</summary>
    public class InputBox : DialogBox
    {
        public InputBox(ViewMessage message, DialogBoxActions actions, string value)
            : base(message, actions, IconOf(message.Kind), asks: true, value: value ?? string.Empty)
        {
        }

        public string ValueString => Accepted ? Value : null;
    }
}
