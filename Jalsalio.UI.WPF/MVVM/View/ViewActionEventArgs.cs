using System;

namespace Jalsalio.UI.MVVM.View
{
    /// <summary>What a view model asks its view to do: show the message, then run the function.</summary>
    public class ViewActionEventArgs : EventArgs
    {
        public ViewActionEventArgs(ViewBehavior behavior, ViewMessage message, Action<object> function = null)
        {
            Behavior = behavior;
            Message = message;
            Function = function;
        }

        public ViewBehavior Behavior { get; }

        public ViewMessage Message { get; }

        public Action<object> Function { get; }
    }
}
