using System;
using System.Windows;
using System.Windows.Threading;
using Jalsalio.UI.MVVM.View;

namespace Jalsalio.UI.UserControls.Dialogs
{
    public class MessageBox : DialogBox
    {
        private MessageBox(ViewMessage message, DialogBoxActions actions)
            : base(message, actions, IconOf(message.Kind), asks: false)
        {
        }

        /// <summary>
        /// Shows the message, on top of other windows if asked, owned by the owner, modal or not, and closes it
        /// by itself after autoCloseMs when that is not negative.
        /// </summary>
        public static void Show(ViewMessage message, DialogBoxActions actions, bool topmost = false, Window owner = null, bool modal = true, int autoCloseMs = -1)
        {
            var box = new MessageBox(message, actions) { Topmost = topmost, Owner = owner };
            if (autoCloseMs >= 0)
            {
                var timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(autoCloseMs) };
                timer.Tick += (s, e) => { timer.Stop(); box.Close(); };
                timer.Start();
            }
            if (modal)
                box.ShowDialog();
            else
                box.Show();
        }
    }
}
