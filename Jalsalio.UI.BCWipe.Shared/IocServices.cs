/*
 * Sets up the shared services in SimpleIoc.Default. Most calls go through Replace, so a later
 * registration of a type wins over an earlier one. Recent is registered only once.
 */
using System;
using GalaSoft.MvvmLight.Ioc;
using Jalsalio.UI.BCWipe.Shared.BCWipe.Model;
using Jalsalio.UI.BCWipe.Shared.BCWipe.ViewModel;
using Jalsalio.UI.BCWipe.Shared.PrivacyGuard.ViewModel;
using Jalsalio.UI.MVVM.ViewModel;

namespace Jalsalio.UI.BCWipe.Shared
{
    /// <summary>Registers the family's services in SimpleIoc.Default; a registration replaces an earlier one of the type.</summary>
    public static class IocServices
    {
        public static void AddBCWipeDisplayString(DisplayStringBCWipe8 displayString)
        {
            // One instance goes under three types, so resolving any of its base display string
            // types yields the same object.
            Replace<DisplayStringBCWipe8>(() => displayString);
            Replace<DisplayString>(() => displayString);
            Replace<Jalsalio.UI.Resources.Localization.DisplayString>(() => displayString);
        }

        /// <summary>The saved privacy states: BCWipe's programs restore them too.</summary>
        public static void AddBCWipeRecent()
        {
            AddPrivacyGuardRecent();
        }

        public static void AddPrivacyGuardRecent()
        {
            // Unlike Replace, this keeps an existing registration of Recent.
            if (!SimpleIoc.Default.IsRegistered<Recent>())
                SimpleIoc.Default.Register<Recent>();
        }

        /// <summary>The views of BCWipe follow its tasks through the Task Manager service.</summary>
        public static void AddBCWipeViewModels()
        {
            // SimpleIoc runs the factory when the instance is first requested, so the pipe
            // connection and any IOException from it happen then.
            Replace(() => new TaskManagerServiceModel(TaskManagerServiceModel.DataReceiveMechanism.PIPE, false, false));
        }

        public static void AddBCWipeMainViewModel(BaseMainViewModel mainViewModel)
        {
            Replace(() => mainViewModel);
        }

        public static void AddPrivacyGuardMainViewModel(PrivacyGuardMainViewModel mainViewModel)
        {
            Replace(() => mainViewModel);
            // Registered under its base type as well, so code asking for BaseMainViewModel gets
            // Privacy Guard's main view model.
            Replace<BaseMainViewModel>(() => mainViewModel);
        }

        private static void Replace<T>(Func<T> factory) where T : class
        {
            // Register refuses a second factory for a type that is already registered, so the old
            // one is removed first.
            if (SimpleIoc.Default.IsRegistered<T>())
                SimpleIoc.Default.Unregister<T>();
            SimpleIoc.Default.Register(factory);
        }
    }
}
