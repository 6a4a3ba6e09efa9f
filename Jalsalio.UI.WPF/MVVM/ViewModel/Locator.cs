using CommonServiceLocator;
using GalaSoft.MvvmLight.Ioc;

namespace Jalsalio.UI.MVVM.ViewModel
{
    /// <summary>
    /// Base of the programs' view model locators: the service locator answers from SimpleIoc, and a program
    /// registers its services through the three hooks.
    /// </summary>
    public class Locator
    {
        public Locator()
        {
            ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);
        }

        public virtual void AddIocServicesDisplayString()
        {
        }

        public virtual void AddIocServicesViewModels(object applicationTypeObj)
        {
        }

        public virtual void AddIocServicesMainViewModel(object applicationTypeObj)
        {
        }
    }
}
