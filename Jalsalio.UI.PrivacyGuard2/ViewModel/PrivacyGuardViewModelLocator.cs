/*
 * Registers the application's services in the MvvmLight SimpleIoc container when not in design
 * mode. One DisplayStringPrivacyGuard2 instance is registered under four display-string types, so
 * each of them resolves to the same object. MainViewModel is registered by type and also exposed
 * as PrivacyGuardMainViewModel and BaseMainViewModel through this locator's MainViewModel
 * property. That property resolves through ServiceLocator. If resolution fails, it logs, shows the
 * exception, schedules application exit and returns null.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;
using Jalsalio.UI.BCWipe.Shared.BCWipe.ViewModel;
using Jalsalio.UI.BCWipe.Shared.DllExports;
using Jalsalio.UI.BCWipe.Shared.PrivacyGuard.ViewModel;
using Jalsalio.UI.BCWipe.Shared.Utils;
using Jalsalio.UI.MVVM.ViewModel;
using Jalsalio.UI.Resources.Localization;
using Jalsalio.UI.Windows.Diagnostics;
using Jalsalio.UI.WPF.Application;
using CommonServiceLocator;
using System;
using System.Windows;

namespace Jalsalio.UI.PrivacyGuard2.ViewModel
{
    public class PrivacyGuardViewModelLocator : Locator
    {
        /// <summary>
        /// This field hides the base class field. It is assigned only outside design mode and stays
        /// null in design mode.
        /// </summary>
        public new DisplayStringPrivacyGuard2 DisplayString;

        public PrivacyGuardViewModelLocator()
        {
            if (!ViewModelBase.IsInDesignModeStatic)
            {
                DisplayString = new DisplayStringPrivacyGuard2();
                // Every factory returns the same field, so all four display-string registrations
                // share one instance.
                SimpleIoc.Default.Register<DisplayStringPrivacyGuard2>(() => DisplayString);
                SimpleIoc.Default.Register<Jalsalio.UI.BCWipe.Shared.DisplayString>(() => DisplayString);
                SimpleIoc.Default.Register<DisplayStringBCWipe8>(() => DisplayString);
                SimpleIoc.Default.Register<Jalsalio.UI.Resources.Localization.DisplayString>(() => DisplayString);

                SimpleIoc.Default.Register<Recent>();

                SimpleIoc.Default.Register<MainViewModel>();

                // Both base view model types resolve through the MainViewModel property, so they
                // get the container's MainViewModel along with that property's error handling.
                SimpleIoc.Default.Register<PrivacyGuardMainViewModel>(() => this.MainViewModel);
                SimpleIoc.Default.Register<BaseMainViewModel>(() => this.MainViewModel);

                MainViewModel.PostRegister();
            }
        }

        public MainViewModel MainViewModel
        {
            get
            {
                try
                {
                    // The first resolution constructs MainViewModel, which runs its model
                    // initialization and service connection.
                    return ServiceLocator.Current.GetInstance<MainViewModel>();
                }
                catch (Exception exception)
                {
                    DebugLogger.Instance.Log(exception, true);
                    MessageBox.Show("Unhandled exception was thrown:\n\n" + exception.ToString(), "BCWipe Privacy Guard", MessageBoxButton.OK, MessageBoxImage.Error);
                    // Exit is queued with BeginInvoke, so the caller still receives null first and
                    // the application exits after the message box closes.
                    Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                    {
                        ((Jalsalio.UI.WPF.Application.UIApp)System.Windows.Application.Current).ExitApp(0);
                    }));
              
                }

                return null;
            }
        }
    }
}
