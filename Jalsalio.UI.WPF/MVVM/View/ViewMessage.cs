namespace Jalsalio.UI.MVVM.View
{
    /// <summary>A message that a view shows in a dialog box.</summary>
    public class ViewMessage
    {
        public enum MessageKind
        {
            Info,
            Warning,
            Error
        }

        public ViewMessage()
        {
        }

        public ViewMessage(string text, MessageKind kind)
        {
            Text = text;
            Kind = kind;
        }

        public string Caption { get; set; }

        public string Text { get; set; }

        public MessageKind Kind { get; set; }

        /// <summary>When set, the view waits this long before it shows the message.</summary>
        public int? DelayMs { get; set; }
    }
}
