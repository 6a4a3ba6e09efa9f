using System;
using System.Windows.Threading;

namespace Jalsalio.UI.WPF
{
    public static class Utils
    {
        /// <summary>Throws the exception in the application's dispatcher thread, or here when there is no application.</summary>
        public static void ThrowInDispatcherThread(Exception exception)
        {
            Dispatcher dispatcher = System.Windows.Application.Current?.Dispatcher;
            if (dispatcher == null)
                throw exception;
            dispatcher.BeginInvoke(new Action(() => { throw exception; }));
        }

        /// <summary>Runs the action in the application's dispatcher thread; what it throws reaches the caller.</summary>
        public static void ExecuteThrowingInDispatcher(Action action)
        {
            Dispatcher dispatcher = System.Windows.Application.Current?.Dispatcher;
            if (dispatcher == null || dispatcher.CheckAccess())
                action();
            else
                dispatcher.Invoke(action);
        }
    }
}
