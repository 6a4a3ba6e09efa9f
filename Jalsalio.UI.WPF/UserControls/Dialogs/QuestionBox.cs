using System.Drawing;
using Jalsalio.UI.MVVM.View;

namespace Jalsalio.UI.UserControls.Dialogs
{
    /// <summary>Asks a yes-or-no question: OK answers true, Close false.</summary>
    public class QuestionBox : DialogBox
    {
        public QuestionBox(ViewMessage message, DialogBoxActions actions)
            : base(message, actions, SystemIcons.Question, asks: true)
        {
        }

        public bool? ValueBool => Accepted;
    }
}
