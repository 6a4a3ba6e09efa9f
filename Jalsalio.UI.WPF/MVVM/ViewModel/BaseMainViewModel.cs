using System;
using GalaSoft.MvvmLight;
using Jalsalio.UI.MVVM.View;

namespace Jalsalio.UI.MVVM.ViewModel
{
    /// <summary>The view model of a program's main window.</summary>
    public class BaseMainViewModel : ViewModelBase
    {
        public delegate void ViewActionNeededDelegate(ViewActionEventArgs args);

        private readonly object _lock = new object();

        public event ViewActionNeededDelegate ViewActionNeeded;

        /// <summary>Runs the action while no other thread runs one through this view model.</summary>
        public void Lock(Action action)
        {
            lock (_lock)
            {
                action();
            }
        }

        protected void RaiseViewActionNeeded(ViewActionEventArgs args)
        {
            ViewActionNeeded?.Invoke(args);
        }
    }
}
