/*
 * Runs the main window's privacy-settings logic on top of PrivacyGuardMainViewModel. Construction
 * first initializes the model, exiting the process on installation errors. It may then connect to
 * the task manager service and apply its license. Next it creates the two apply commands and
 * subscribes to model object arrivals and to a registry trigger value, so taskbar state,
 * description and command availability stay current. The Apply*Fully methods share one sequence:
 * set a target state, save it, pause, request the state back, pause, then save it as the recent
 * state. Group element saves pass category, group and element ids to the base class through the
 * dispatcher.
 */
using Jalsalio.UI.BCWipe.Shared.BCWipe.Model;
using Jalsalio.UI.BCWipe.Shared.BCWipe.Model.DAL;
using Jalsalio.UI.BCWipe.Shared.BCWipe.Utils;
using Jalsalio.UI.BCWipe.Shared.BCWipe.ViewModel;
using Jalsalio.UI.BCWipe.Shared.DllExports;
using Jalsalio.UI.BCWipe.Shared.PrivacyGuard.Model;
using Jalsalio.UI.BCWipe.Shared.PrivacyGuard.ViewModel;
using Jalsalio.UI.BCWipe.Shared.Utils;
using Jalsalio.UI.MVVM.View;
using Jalsalio.UI.MVVM.ViewModel;
using Jalsalio.UI.UserControls.ViewModel.ListEntry;
using Jalsalio.UI.Utils.Exceptions;
using Jalsalio.UI.Windows;
using Jalsalio.UI.Windows.Diagnostics;
using Jalsalio.UI.WPF.Application;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Timers;
using System.Windows;

namespace Jalsalio.UI.PrivacyGuard2.ViewModel
{
    public class MainViewModel : PrivacyGuardMainViewModel, IViewModel
    {
        #region Constants

        /// <summary>
        /// Interval in milliseconds for the timer created at startup. The timer is created
        /// disabled.
        /// </summary>
        private const int PeriodicalTasksTimeoutMs = 5000;
        private const string RegistryValueNameWindowMainLeft = "WindowMainLeft";
        private const string RegistryValueNameWindowMainTop = "WindowMainTop";
        private const string RegistryValueNameWindowMainWidth = "WindowMainWidth";
        private const string RegistryValueNameWindowMainHeight = "WindowMainHeight";

        #endregion

        #region Fields

        private System.Timers.Timer _periodicalTasksTimer;
        public LocalizationListEntry SelectedLocalization;
        #endregion

        #region Properties

        /// <summary>
        /// Null when DisplayString is not a DisplayStringPrivacyGuard2. TaskbarItemDescription
        /// reads it while no state is known.
        /// </summary>
        private DisplayStringPrivacyGuard2 DisplayStringPG2
        {
            get { return DisplayString as DisplayStringPrivacyGuard2; }
        }

        public GalaSoft.MvvmLight.CommandWpf.RelayCommand CommandApplyJalsalioRecommended
        {
            get; private set;
        }
        public GalaSoft.MvvmLight.CommandWpf.RelayCommand CommandApplyFullPrivacy
        {
            get; private set;
        }

        public ObservableCollection<LocalizationListEntry> Localizations { get; set; } = new ObservableCollection<LocalizationListEntry>();

        /// <summary>
        /// True once a privacy state is held. Bindings can use it to tell a loaded state from the
        /// collecting-info phase.
        /// </summary>
        public bool IsPrivacyStateValid
        {
            get { return PrivacyStateViewModel != null; }
        }

        /// <summary>
        /// With no state the result is None. Full privacy gives Paused and is tested first, so a
        /// state that is both full and recommended shows Paused. Recommended only gives Normal, and
        /// anything else gives None. PrivacyGuardModel_ObjectReceived raises the change
        /// notification.
        /// </summary>
        public System.Windows.Shell.TaskbarItemProgressState TaskbarItemProgressState
        {
            get
            {
                if (PrivacyStateViewModel == null)
                {
                    return System.Windows.Shell.TaskbarItemProgressState.None;
                }

                if (PrivacyStateViewModel != null && PrivacyStateViewModel.IsOfFullPrivacy)
                {
                    return System.Windows.Shell.TaskbarItemProgressState.Paused;
                }

                if (PrivacyStateViewModel != null && PrivacyStateViewModel.IsAsRecommended)
                {
                    return System.Windows.Shell.TaskbarItemProgressState.Normal;
                }

                return System.Windows.Shell.TaskbarItemProgressState.None;
            }
        }

        /// <summary>
        /// For example, with PrivacyLevelPercent at 80 and full privacy, the result is the 80
        /// percent text followed by " with full privacy". Without full privacy it is the percentage
        /// text alone.
        /// </summary>
        public string TaskbarItemDescription
        {
            get
            {
                if (PrivacyStateViewModel == null)
                {
                    return DisplayStringPG2.CollectingInfo;
                }

                string Description = string.Format("{0}% of Jalsalio recommended settings", PrivacyLevelPercent);

                if (PrivacyStateViewModel.IsOfFullPrivacy)
                {
                    return Description + " with full privacy";
                }
                else
                {
                    return Description;
                }
            }
        }
        #endregion

        public MainViewModel() : base()
        {
            // In design mode nothing is set up, and both commands stay null.
            if (!IsInDesignMode)
            {
                // The recommended settings are loaded at startup unless the app started with
                // RestoreOriginal behaviour.
                bool loadJalsalioRecommendedAtStartup = ((App)System.Windows.Application.Current).BehaviourAtStartup != App.StartupBehaviour.RestoreOriginal;

                // If initialization fails, the constructor stops here. The commands then stay
                // null, and there are no event subscriptions and no timer.
                if (!InitializeModel(Utils.Application.DirectoryPath, loadJalsalioRecommendedAtStartup))
                {
                    return;
                }

                #region Initialize commands

                // Each command is enabled only when a state is known and differs from that
                // command's target. CanExecute is re-evaluated when an object arrives and after
                // each execution.
                CommandApplyJalsalioRecommended = new GalaSoft.MvvmLight.CommandWpf.RelayCommand(CommandApplyJalsalioRecommended_Execute, () => PrivacyStateViewModel != null && !PrivacyStateViewModel.IsAsRecommended);
                CommandApplyFullPrivacy = new GalaSoft.MvvmLight.CommandWpf.RelayCommand(CommandApplyFullPrivacy_Execute, () => PrivacyStateViewModel != null && !PrivacyStateViewModel.IsOfFullPrivacy);


                // This subscription must follow command creation, because the handler calls
                // RaiseCanExecuteChanged on both commands.
                Model.ObjectReceived += PrivacyGuardModel_ObjectReceived;

                #endregion

                //register in registry to be able to update the values when they are modified
                if (RegistryBase.ValueExists("Software\\Jalsalio\\BCWipe\\Triggers", "PrivacyUpdated", Microsoft.Win32.RegistryHive.CurrentUser, Microsoft.Win32.RegistryView.Registry64))
                {
                    // The watcher is attached only if the trigger value already exists at startup.
                    // If it is absent, later changes to it are not observed.
                    Management.AddEventHandler_RegistryValueChanged("Software\\Jalsalio\\BCWipe\\Triggers", "PrivacyUpdated", OnTriggersKeyPrivacyUpdatedValueChanged);
                }

                #region Periodical tasks

                // The timer exists only when startup behaviour is LoadJalsalioRecommended. It is
                // created disabled.
                if ((((App)System.Windows.Application.Current).BehaviourAtStartup == App.StartupBehaviour.LoadJalsalioRecommended)
                )
                {
                    _periodicalTasksTimer = new System.Timers.Timer(PeriodicalTasksTimeoutMs);
                    _periodicalTasksTimer.Elapsed += _periodicalTasksTimer_Elapsed;
                    _periodicalTasksTimer.Enabled = false;
                }

                #endregion
            }
        }

        #region Methods

        /// <summary>
        /// The registry event arrives off the UI thread. Invoke runs the body synchronously on the
        /// application dispatcher, and nothing runs if there is no current Application. The error
        /// callback only clears readSuccess. A true value raises a change for
        /// "PrivacyGuardMainViewModel" so dependent bindings refresh. The trigger is cleared in
        /// every branch, including failed reads.
        /// </summary>
        private void OnTriggersKeyPrivacyUpdatedValueChanged(object sender, System.Management.EventArrivedEventArgs args)
        {
            DebugLogger.Instance.Log("Triggers key privacy updated value changed event handler executing");

            System.Windows.Application.Current?.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                bool value = false;
                bool readSuccess = true;

                DebugLogger.Instance.Try(() =>
                {
                    value = BCWipeRegistry.Triggers.ReadPrivacyUpdated();
                }, (Exception ex) =>
                {
                    readSuccess = false;
                    return true;
                }, null);

                if (!readSuccess)
                {
                    DebugLogger.Instance.Log("Failed to read triggers key privacy updated value");
                }
                else if (value)
                {
                    RaisePropertyChanged("PrivacyGuardMainViewModel");
                }
                else
                {
                    DebugLogger.Instance.Log("Trigger key privacy updated value changed to false");
                }

                BCWipeRegistry.Triggers.ClearPrivacyUpdated();
            }));
        }

        /// <summary>
        /// Raised by the model for each received object. It refreshes the taskbar bindings and both
        /// commands' enabled state.
        /// </summary>
        private void PrivacyGuardModel_ObjectReceived(BCWipeFamilyJsonDalObject obj)
        {
            RaisePropertyChanged("TaskbarItemProgressState");
            RaisePropertyChanged("TaskbarItemDescription");

            CommandApplyJalsalioRecommended.RaiseCanExecuteChanged();
            CommandApplyFullPrivacy.RaiseCanExecuteChanged();
        }

        private void _periodicalTasksTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
        }

        /// <summary>
        /// The view model lock is taken first and the model lock inside it, the same order as in
        /// CommandApplyFullPrivacy_Execute. The finally block re-evaluates CanExecute even when the
        /// apply throws.
        /// </summary>
        private void CommandApplyJalsalioRecommended_Execute()
        {
            try
            {
                Lock(() =>
                {
                    Model.Lock(() =>
                    {
                        ApplyJalsalioRecommendedFully();
                    });
                });
            }
            finally
            {
                CommandApplyJalsalioRecommended.RaiseCanExecuteChanged();
            }
        }

        public void CommandApplyFullPrivacy_Execute()
        {
            try
            {
                Lock(() =>
                {
                    Model.Lock(() =>
                    {
                        ApplyFullPrivacyFully();
                    });
                });
            }
            finally
            {
                CommandApplyFullPrivacy.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// The base initializer is always called with true, whatever was passed in. The parameter
        /// here only decides whether the service connection is attempted.
        /// </summary>
        public override bool InitializeModel(string directoryPathPrivacyGuard, bool instantiateBCWipeFunctionality = true)
        {
            #region Instantiate privacy guard model /pane/

            try
            {
                if (!(base.InitializeModel(directoryPathPrivacyGuard, true)))
                {
                    return false;
                }
            }
            catch (SoftwareException errSoftware)
            {
                DebugLogger.Instance.Log(errSoftware);

                // The message depends on the exception chain. An inner SoftwareException wrapping
                // DllNotFoundException gives the missing-file text naming the privacy DLL. Any
                // other inner SoftwareException gives the corrupt-installation text. Every other
                // case shows no message, and the process exits with code 0 in all cases.
                if (errSoftware.InnerException != null && errSoftware.InnerException.GetType() == typeof(SoftwareException))
                {
                    if (errSoftware.InnerException.InnerException.GetType() == typeof(DllNotFoundException))
                    {
                        System.Windows.MessageBox.Show(
                                                    string.Format(DisplayString.FileIsMissing + ". " + string.Format(DisplayString.ReinstallSoftware, DisplayString.BCWipePrivacyGuard), BCWipeSharedSoftware.FileNamePrivacyGuardDll),
                                                    DisplayString.PrivacyGuard,
                                                    System.Windows.MessageBoxButton.OK,
                                                    System.Windows.MessageBoxImage.Error);
                    }
                    else
                    {
                        System.Windows.MessageBox.Show(
                                                    DisplayString.ErrorSoftwareInstallationIsCorrupt + " " + string.Format(DisplayString.ReinstallSoftware, DisplayString.BCWipePrivacyGuard),
                                                    DisplayString.PrivacyGuard,
                                                    System.Windows.MessageBoxButton.OK,
                                                    System.Windows.MessageBoxImage.Error);
                    }
                }

                Environment.Exit(0);
            }

            #endregion

            #region instantiating service model only if service is installed and no other instance is running

            // The service model is created only when requested, when the service is installed and
            // when no other instance of the process is running.
            if (instantiateBCWipeFunctionality && BCWipeSharedSoftware.IsInstalledBCWipeService)
            {
                if (!SingleInstanceUIApp.IsAlreadyRunning(BCWipeSharedSoftware.ProcessNamePrivacyGuard))
                {
                    #region BCWipe Service Model

                    try
                    {
                        ServiceModel = new TaskManagerServiceModel(TaskManagerServiceModel.DataReceiveMechanism.PIPE, false, true);
                        ServiceModel.PipeWorkerError += (errorArgs) =>
                        {
                            throw new SystemException("Cannot connect to BCWipe Task Manager service");
                        };
                        // This must follow the ServiceModel assignment, because
                        // ApplyBCWipeCurrentLicense passes the license to ServiceModel in its
                        // finally block.
                        ApplyBCWipeCurrentLicense();
                    }
                    catch (IOException err)
                    {
                        DebugLogger.Instance.Log(err);
                        ViewMessage message = new ViewMessage();
                        message.Text = "BCWipe engine is not in a correct working state. Please reboot your computer to have wiping possibility.";
                        message.Kind = ViewMessage.MessageKind.Warning;
                        (System.Windows.Application.Current.MainWindow as IMainView)?.ShowSimpleMessage(message);
                    }

                    #endregion
                }
            }

            #endregion

            return true;
        }

        /// <summary>
        /// Writes license information from an exported function into a temporary file and parses it
        /// as JSON. The finally block then deletes the file, hands the parsed license to
        /// ServiceModel or shows a licensing error, and restores the UI culture. Every early return
        /// passes through that finally. So a missing DLL, for example, shows its own message box
        /// and then the licensing error box as well.
        /// </summary>
        public void ApplyBCWipeCurrentLicense()
        {
            string tempFilePath = null;
            JObject jsonInfo = null;
            LicenseInfo resultInfo = null;

            #region Executing exported /pane/

            // The culture is captured before it is overridden, so the finally block can restore it
            // on every exit path.
            CultureInfo CurrentCulture = Thread.CurrentThread.CurrentUICulture;

            try
            {
                #region Overriding application culture for English for correct license status messages parsing
                CommonUtils.SetCurrentThreadUICulture(null);
                #endregion

                try
                {
                    // GetTempFileName creates an empty file and returns its path. If that fails
                    // the path stays null, so nothing is deleted and the licensing error is shown.
                    tempFilePath = Path.GetTempFileName();
                }
                catch (IOException IOErr)
                {
                    DebugLogger.Instance.Log(IOErr);
                    return;
                }

                object result = null;

                try
                {
                    Jalsalio.UI.BCWipe.Shared.DllExports.BCWipe.ExecuteExported(() =>
                    {
                        result = Jalsalio.UI.BCWipe.Shared.DllExports.BCWipe.GetLicenseInfoJson(tempFilePath);
                    }
                    );
                }
                catch (DllNotFoundException errDllNotFound)
                {
                    DebugLogger.Instance.Log(errDllNotFound);

                    System.Windows.MessageBox.Show(DisplayString.ErrorApplicationComponentMissing + " " + string.Format(DisplayString.WarningFileNotExists, "Shared/" + Jalsalio.UI.BCWipe.Shared.DllExports.BCWipe.FileName),
                                            DisplayString.BCWipe,
                                            System.Windows.MessageBoxButton.OK,
                                            System.Windows.MessageBoxImage.Error);

                    return;
                }
                catch (TargetInvocationException errTargetInvocation)
                {
                    DebugLogger.Instance.Log(errTargetInvocation);
                    return;
                }

                // A null result means the exported call produced nothing, and the method returns
                // without reading the file.
                if (result == null || tempFilePath == null)
                {
                    return;
                }

                // The result is cast to int and discarded. A result of another type throws
                // InvalidCastException, which the general handler below logs.
                _ = (int)result;

                #endregion

                #region Reading log /pane/
                string tempFilePathJson = tempFilePath;


                using (StreamReader sr = new StreamReader(tempFilePathJson))
                {
                    // An empty file means no JSON was written. jsonInfo stays null, so the finally
                    // block reports the licensing error.
                    if (sr.EndOfStream)
                    {
                        DebugLogger.Instance.Log("Empty license info temp file");
                        return;
                    }


                    // Text that is not a valid JSON object makes JObject.Parse throw
                    // JsonReaderException, which is caught below.
                    jsonInfo = JObject.Parse(sr.ReadToEnd());
                }


                #endregion

            }

            catch (Newtonsoft.Json.JsonReaderException errJson)
            {
                DebugLogger.Instance.Log(errJson);
                return;
            }
            catch (Exception err)
            {
                DebugLogger.Instance.Log(err);
                return;
            }
            finally
            {
                // The temporary file is deleted whenever a path was obtained, whether or not
                // parsing succeeded. A failed delete is only logged.
                if (!(string.IsNullOrEmpty(tempFilePath)))
                {
                    try
                    {
                        File.Delete(tempFilePath);
                    }
                    catch (Exception deleteError)
                    {
                        DebugLogger.Instance.Log(deleteError);
                    }
                }

                if (jsonInfo != null)
                {
                    resultInfo = jsonInfo.ToObject<LicenseInfo>();
                    ServiceModel.SetLicense(resultInfo);
                }
                else
                {
                    System.Windows.MessageBox.Show(DisplayString.ErrorLicensing,
                                            DisplayString.BCWipe,
                                            System.Windows.MessageBoxButton.OK,
                                            System.Windows.MessageBoxImage.Error);
                }

                #region Restoring application culture
                CommonUtils.SetCurrentThreadUICulture(CurrentCulture);
                #endregion
            }
        }

        /// <summary>
        /// Both methods raise NotImplementedException through the WPF dispatcher utility instead of
        /// doing work. Clone returns null if that call comes back.
        /// </summary>
        public new void UpdateFrom(IViewModel viewModel, bool preserveOriginalInfo)
        {
            Jalsalio.UI.WPF.Utils.ThrowInDispatcherThread(new NotImplementedException("Main view model is not intended to be updatable"));
        }

        public IViewModel Clone()
        {
            Jalsalio.UI.WPF.Utils.ThrowInDispatcherThread(new NotImplementedException("Main view model is not intended to be cloneable"));
            return null;
        }

        /// <summary>
        /// Saves with checkRecommendedOnly set. The sleeps block the calling thread for 300 ms in
        /// total, between the save, the readback and the recent-state snapshot. When run from the
        /// command, that thread is the UI thread.
        /// </summary>
        public void ApplyJalsalioRecommendedFully()
        {
            SetJalsalioRecommendedPrivacyState();
            SavePrivacyState(true, true);
            #region Delay for UI action /pane/
            Thread.Sleep(100);
            #endregion

            // The state is read back from the model after the save, and the second delay passes
            // before it is recorded as the recent state.
            RequestPrivacyState();
            #region Delay for UI action /pane/
            Thread.Sleep(200);
            #endregion
            SaveRecentPrivacyState();
        }

        /// <summary>
        /// Follows the same sequence as ApplyJalsalioRecommendedFully, but saves with the default
        /// arguments.
        /// </summary>
        public void ApplyFullPrivacyFully()
        {
            SetFullPrivacyPrivacyState();
            SavePrivacyState();
            #region Delay for UI action /pane/
            Thread.Sleep(100);
            #endregion

            RequestPrivacyState();
            #region Delay for UI action /pane/
            Thread.Sleep(200);
            #endregion
            SaveRecentPrivacyState();
        }

        public void ApplyOriginalFully(bool withConfirmation = true)
        {
            SetOriginalPrivacyState();
            SavePrivacyState();
            // With withConfirmation false, the original state is only set and saved. There is no
            // readback and no recent-state snapshot.
            if (withConfirmation)
            {
                #region Delay for UI action /pane/
                Thread.Sleep(100);
                #endregion

                RequestPrivacyState();

                #region Delay for UI action /pane/
                Thread.Sleep(200);
                #endregion

                SaveRecentPrivacyState();
            }
        }

        public void ApplyRecentFully(bool needConfirmationRequest = true)
        {
            ApplyRecentPrivacyState();
            // Passes false for updateSavedRecent, unlike the other apply methods.
            SavePrivacyState(false);

            // The service notification is sent only when the GUI is installed, and failures go
            // through DebugLogger.Try.
            if (BCWipeSharedSoftware.IsInstalledBCWipeGui)
            {
                DebugLogger.Instance.Try(() =>
                {
                    ServiceTriggerOffPGNotification();
                });
            }

            if (needConfirmationRequest)
            {
                #region Delay for UI action /pane/
                Thread.Sleep(100);
                #endregion

                RequestPrivacyState();

                #region Delay for UI action /pane/
                Thread.Sleep(200);
                #endregion

                SaveRecentPrivacyState();
            }
        }

        /// <summary>
        /// retVal stays false unless the base call completes inside Try and returns true. Any other
        /// outcome shows the error message, which is wrapped in Try as well.
        /// </summary>
        public override bool SavePrivacyState(bool updateSavedRecent = true, bool checkRecommendedOnly = false)
        {
            bool retVal = false;

            DebugLogger.Instance.Try(() =>
            {
                retVal = base.SavePrivacyState(updateSavedRecent, checkRecommendedOnly);
            });

            if (retVal == false)
            {
                DebugLogger.Instance.Try(() =>
                {
                    ViewMessage message = new ViewMessage();
                    message.Text = "Failed saving privacy state.";
                    message.Kind = ViewMessage.MessageKind.Error;
                    (System.Windows.Application.Current.MainWindow as IMainView).ShowSimpleMessage(message);
                });
            }

            return retVal;
        }

        /// <summary> Makes changes for group element contextual to view model </summary> 
        public override void SaveGroupElementConfirmed(IList<string> hierarchyIds)
        {
            base.SaveGroupElementConfirmed(hierarchyIds);
        }


        /// <summary>
        /// The hierarchy list is built in category, group, element order and saved through the
        /// dispatcher helper.
        /// </summary>
        public void SaveGroupElement(string categoryId, string groupId, string elementId)
        {
            Jalsalio.UI.WPF.Utils.ExecuteThrowingInDispatcher(()=>
            {
                SaveGroupElementConfirmed(new List<string>() { categoryId, groupId, elementId });
            });
           
        }

        /// <summary>
        /// The group and category are checked before their ids are read, while the element's own id
        /// is not checked. Each failure is logged and thrown as ArgumentException, which
        /// ControlMutuallyExclusive.RadioButton_Checked catches.
        /// </summary>
        public void SaveGroupElement(GroupElementViewModel elementViewModel)
        {
            if (elementViewModel.Group == null)
            {
                ArgumentException argumentEx = new ArgumentException("elementViewModel.Group");
                DebugLogger.Instance.Log(argumentEx);
                throw argumentEx;
            }
            if (elementViewModel.Group.Category == null)
            {
                ArgumentException argumentEx = new ArgumentException("elementViewModel.Group.Category");
                DebugLogger.Instance.Log(argumentEx);
                throw argumentEx;
            }

            SaveGroupElement(elementViewModel.Group.Category.Id, elementViewModel.Group.Id, elementViewModel.Id);
        }

        #endregion
    }
}
