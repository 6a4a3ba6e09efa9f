/*
 * Registers display strings, recent lists, view models and main view models in the shared IoC
 * services. The set is chosen by application type, and ready-made instances come from the running
 * App.
 */
using Ioc = Jalsalio.UI.BCWipe.Shared.IocServices;
using System;
using System.Windows;
using Jalsalio.UI.MVVM.ViewModel;
using Jalsalio.UI.Utils;

namespace Jalsalio.UI.UtilityApp
{
	/// <summary>
	/// This class contains static references to all the view models in the application and provides an entry point
	/// for the bindings.
	/// </summary>
	internal class ViewModelLocator : Locator
  {

    public ViewModelLocator()
    {
    }

    public override void AddIocServicesDisplayString()
    {
      // The display string instance comes from the App, so every consumer of the service shares
      // it.
      Ioc.AddBCWipeDisplayString(((App)Application.Current).DisplayString);
    }

    public override void AddIocServicesViewModels(object applicationTypeObj)
    {
      // The type arrives boxed as object, so anything other than an ApplicationType value throws
      // ArgumentException; None passes the check but registers nothing.
      if (!(applicationTypeObj is ApplicationType))
      {
        throw new ArgumentException("applicationTypeObj");
      }

      ApplicationType applicationType = (ApplicationType)applicationTypeObj;

      switch (applicationType)
      {
        case ApplicationType.BCWipe: AddIocServicesViewModelsBCWipe(); break;
        case ApplicationType.PrivacyGuard: AddIocServicesViewModelsPrivacyGuard(); break;
      } 
  }

    public override void AddIocServicesMainViewModel(object applicationTypeObj)
    {
      if (!(applicationTypeObj is ApplicationType))
      {
        throw new ArgumentException("applicationTypeObj");
      }

      ApplicationType applicationType = (ApplicationType)applicationTypeObj;

      switch (applicationType)
      {
        case ApplicationType.BCWipe: AddIocServicesMainViewModelBCWipe(); break;
        case ApplicationType.PrivacyGuard: AddIocServicesMainViewModelPrivacyGuard(); break;
      }
    }

    private void AddIocServicesViewModelsBCWipe()
    {
      Ioc.AddBCWipeRecent();
      Ioc.AddBCWipeViewModels();
    }

    private void AddIocServicesViewModelsPrivacyGuard()
    {
      Ioc.AddPrivacyGuardRecent();
    }

    private void AddIocServicesMainViewModelBCWipe()
    {
      // The main view models are taken from the App, not created here, so the App must build them
      // before this runs; the cast throws if the current application is not App.
      Ioc.AddBCWipeMainViewModel(((App)Application.Current).BCWipeMainViewModel);
    }

    private void AddIocServicesMainViewModelPrivacyGuard()
    {
      Ioc.AddPrivacyGuardMainViewModel(((App)Application.Current).PrivacyGuardMainViewModel);
    }
  }
}
