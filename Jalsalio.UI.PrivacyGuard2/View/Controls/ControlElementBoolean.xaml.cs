/*
 * Code-behind for one element row, bound to a GroupElementViewModel, with a toggle switch and
 * action buttons; all user feedback is shown through IMainView.ShowSimpleMessage on the
 * application's main window. A user toggle flips the element's state and saves it through the
 * MainViewModel. The two BCWipe clean actions run PerformAction under a wait cursor, turn each
 * known exception into a message, then read its nullable result. False means nothing was found,
 * null reports completion, and true either reports cleaning done locally or starts the BCWipe GUI
 * with the generated task set id. The process-button action runs ProcessAction and reports
 * success.
 */
namespace Jalsalio.UI.PrivacyGuard2.View.Controls
{
    using GalaSoft.MvvmLight.Ioc;
    using Jalsalio.UI.BCWipe.Shared;
    using Jalsalio.UI.BCWipe.Shared.Utils;
    using Jalsalio.UI.BCWipe.Shared.PrivacyGuard.Model.DAL;
    using Jalsalio.UI.BCWipe.Shared.PrivacyGuard.ViewModel;
    using Jalsalio.UI.MVVM.View;
    using Jalsalio.UI.MVVM.ViewModel;
    using Jalsalio.UI.PrivacyGuard2.Properties;
    using Jalsalio.UI.PrivacyGuard2.ViewModel;
    using Jalsalio.UI.Windows;
    using System;
    using System.Globalization;
    using System.IO;
    using System.IO.Pipes;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using Log = Jalsalio.UI.Windows.Diagnostics.DebugLogger;

    /// <summary>
    /// Interaction logic for ControlElementBoolean.xaml
    /// </summary>
    public partial class ControlElementBoolean : UserControl
    {
        public const string BCWipeArgViewTaskSetPrefix = "VIEWTASKSET:";

        /// <summary>
        /// Resolved from the SimpleIoc default container on every access; used only for the error
        /// text when the BCWipe GUI cannot be started.
        /// </summary>
        public DisplayStringPrivacyGuard2 DisplayString => SimpleIoc.Default.GetInstance<DisplayStringPrivacyGuard2>();


        public GroupElementViewModel ViewModel => DataContext as GroupElementViewModel;

        private DateTime _lastTimeSaved = DateTime.MinValue;

        public ControlElementBoolean()
        {
            InitializeComponent();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
        }

        private void ToggleSwitchOn_Toggled(object sender, RoutedEventArgs e)
        {
            // A keyboard toggle also fails the IsMouseOver test and is ignored, as are changes
            // made while the view model suppresses saving.
            if (ViewModel.SuppressSaveLoad || (sender as MahApps.Metro.Controls.ToggleSwitch).IsMouseOver == false)    // This is not user accomplished switch state change
                return;
            // The new state is the negation of the view model's state, not read from the switch,
            // so the two must already agree when a user toggle arrives.
            ViewModel.SetState(!ViewModel.State);
            // Only ArgumentException from the save is caught; it is logged and reported, and the
            // state flipped above is not rolled back.
            try
            {
                (ViewModel.MainViewModel as MainViewModel).SaveGroupElement(ViewModel);
                _lastTimeSaved = DateTime.Now;
            }
            catch (ArgumentException aex)
            {
                Log.Instance.Log(aex, false);

                ViewMessage viewMessage = new ViewMessage();
                viewMessage.Text = "Failed saving group element value.";
                viewMessage.Kind = ViewMessage.MessageKind.Error;
                (Application.Current.MainWindow as IMainView).ShowSimpleMessage(viewMessage);
            }
        }

        private void ButtonAction_Click(object sender, RoutedEventArgs e)
        {
            Button buttonAction = sender as Button;
            ActionViewModel actionVM = buttonAction.DataContext as ActionViewModel;
            // Only these two action types take the cleaning path, the process button has its own
            // branch, and any other type does nothing.
            if (actionVM.Type == ActionType.CleanSeletedUsingBCWipe || actionVM.Type == ActionType.CleanDeletedSpaceUsingBCWipe) // Perform clean action
            {
                // An ArgumentException that escapes the inner blocks is swallowed by the outer
                // catch with no message.
                try
                {
                    if(!BCWipeSharedSoftware.IsInstalledBCWipeGui)
                    {
                        // Without the BCWipe GUI installed, the user must confirm deleting the
                        // standard Windows way; any dialog result other than true cancels before
                        // anything is touched.
                        if (new WindowBCWipeInfo("Files deleted in Windows can be recovered", "To secure your privacy and erase files beyond recovery,", "To delete the data using the standard Windows approach (less secure), click Continue").ShowDialog() != true)
                            return;
                    }

                    // Tri-state result: false means nothing to process and true means a task was
                    // attempted; any other value falls to the last branches of the reporting block
                    // below.
                    bool? triedToCreateTask = false;
                    // Saved so the finally block can restore the caller's UI culture after
                    // PerformAction runs with a culture reset by SetCurrentThreadUICulture(null).
                    CultureInfo originalCulture = Thread.CurrentThread.CurrentUICulture;
                    try
                    {
                        // Operations on the privacy objects to be executed with the current UI thread culture
                        CommonUtils.SetCurrentThreadUICulture(null);
                        Application.Current.Dispatcher.Invoke(() => Mouse.OverrideCursor = Cursors.Wait);
                        triedToCreateTask = ViewModel.PerformAction();
                    }
                    catch (ApplicationException appEx)
                    {
                        // The type check is exact, so only an inner exception whose type is
                        // SystemException itself gets the reboot message; subclasses take the
                        // generic branch.
                        if (appEx.InnerException != null && appEx.InnerException.GetType() == typeof(SystemException))
                        {
                            Log.Instance.Log("Cannot perform application action. " + (appEx.InnerException != null ? appEx.InnerException.Message : string.Empty), Log.LogLevel.Information);
                            // Focus moves to the toggle switch before the button's parent panel is
                            // disabled, which stops the user from retrying this action from that
                            // panel.
                            ToggleSwitchOn.Focus();
                            (buttonAction.Parent as StackPanel).IsEnabled = false;
                            ViewMessage viewMessage = new ViewMessage();
                            viewMessage.Text = "Cannot connect to BCWipe engine. Please reboot your computer.";
                            viewMessage.Kind = ViewMessage.MessageKind.Error;
                            (Application.Current.MainWindow as IMainView).ShowSimpleMessage(viewMessage);
                        }
                        else
                        {
                            Log.Instance.Log(appEx, true);
                            ViewMessage viewMessage = new ViewMessage();
                            viewMessage.Text = "Operation failed to complete.";
                            viewMessage.Kind = ViewMessage.MessageKind.Error;
                            (Application.Current.MainWindow as IMainView).ShowSimpleMessage(viewMessage);
                        }
                        return;
                    }
                    catch (TimeoutException toEx)
                    {
                        // TimeoutException, NotSupportedException and PathTooLongException all
                        // derive from SystemException, so their catches must stay above the
                        // SystemException catch or they would not compile.
                        Log.Instance.Log($"Status log on event packet sent to Task Manager service processing timeout elapsed: {toEx}", Log.LogLevel.Information);
                        ViewMessage viewMessage = new ViewMessage();
                        viewMessage.Text = "BCWipe engine failed to respond. Please reboot your computer.";
                        viewMessage.Kind = ViewMessage.MessageKind.Error;
                        (Application.Current.MainWindow as IMainView).ShowSimpleMessage(viewMessage);
                        return;
                    }
                    catch (NotSupportedException notSupp)
                    {
                        Log.Instance.Log(notSupp, true);
                        ViewMessage viewMessage = new ViewMessage();
                        viewMessage.Text = "BCWipe engine is already running, use main utility interface.";
                        viewMessage.Kind = ViewMessage.MessageKind.Warning;
                        (Application.Current.MainWindow as IMainView).ShowSimpleMessage(viewMessage);
                        return;
                    }
                    catch (PathTooLongException ptlEx)
                    {
                        Log.Instance.Log(ptlEx, false);
                        ViewMessage viewMessage = new ViewMessage();
                        viewMessage.Text = "Some files to be processed have invalid paths therefore wiping task was not created.";
                        viewMessage.Kind = ViewMessage.MessageKind.Warning;
                        (Application.Current.MainWindow as IMainView).ShowSimpleMessage(viewMessage);
                        return;
                    }
                    catch (SystemException se)
                    {
                        Log.Instance.Log(se, true);
                        ViewMessage viewMessage = new ViewMessage();
                        viewMessage.Text = "Could not establish BCWipe Task Manager connection. Please reboot your computer.";
                        viewMessage.Kind = ViewMessage.MessageKind.Warning;
                        (Application.Current.MainWindow as IMainView).ShowSimpleMessage(viewMessage);
                        return;
                    }
                    finally
                    {
                        // Runs on every return from the catches above too, so the wait cursor and
                        // the original culture are always restored before any result is reported.
                        Application.Current.Dispatcher.Invoke(() => Mouse.OverrideCursor = null);
                        // Restores function caller thread UI culture
                        CommonUtils.SetCurrentThreadUICulture(originalCulture);
                    }

                    // The result of the action will be visualized thru notification:
                    try
                    {
                        // Reached only when PerformAction returned without throwing.
                        if (triedToCreateTask == false)
                        {
                            Log.Instance.Log("PrivacyGuard.dll found nothing to process", Log.LogLevel.Information);
                            ViewMessage viewMessage = new ViewMessage();
                            viewMessage.Text = "No files/folders detected.";
                            viewMessage.Kind = ViewMessage.MessageKind.Info;
                            (Application.Current.MainWindow as IMainView).ShowSimpleMessage(viewMessage);
                        }
                        else if (triedToCreateTask == true)
                        {
                            // With no BCWipe GUI, or when the id equals TaskSetIdDeletedLocally,
                            // the files were handled without a wipe, so the view model's own
                            // success text is shown.
                            if (!BCWipeSharedSoftware.IsInstalledBCWipeGui || ViewModel.PerformActionGeneratedTaskSetId == GroupElementViewModel.TaskSetIdDeletedLocally)
                            {
                                Log.Instance.Log("No wiping possible, cleaned by other means", Log.LogLevel.Information);
                                ViewMessage viewMessage = new ViewMessage();
                                viewMessage.Text = ViewModel.GetActionSuccessfullyCompletedMessage();
                                viewMessage.Kind = ViewMessage.MessageKind.Info;
                                (Application.Current.MainWindow as IMainView).ShowSimpleMessage(viewMessage);
                            }
                            else // Wipe created
                            {
                                Log.Instance.Log("Task created", Log.LogLevel.Information);

                                // Make sure the executable is where we expected
                                if (Jalsalio.UI.PrivacyGuard2.Utils.Application.GetFilePathBCWipeGuiExe() == null)
                                {
                                    // A missing executable is only logged; the user sees no
                                    // message.
                                    Log.Instance.Log($"{BCWipeSharedSoftware.FileNameBCWipeGuiExe} not found", Log.LogLevel.Information);
                                    return;
                                }

                                // The GUI receives the task set id behind the TASKSET: prefix, so
                                // an id of 42 is passed as TASKSET:42.
                                bool bOk = ApplicationInstanceManager.ExecuteBCWipeGui("TASKSET:" + $"{ViewModel.PerformActionGeneratedTaskSetId}");
                                if (!bOk)
                                {
                                    // The first format argument is empty and the second is the
                                    // BCWipe display name.
                                    var viewMessage = new ViewMessage(string.Format(DisplayString.ErrorStartingExecutable, string.Empty, DisplayString.BCWipe), ViewMessage.MessageKind.Error);
                                    (Application.Current.MainWindow as IMainView).ShowSimpleMessage(viewMessage);
                                }
                            }
                        }
                        else if (ViewModel.PerformActionGeneratedTaskSetId != GroupElementViewModel.TaskSetIdDeletedLocally)
                        {
                            // Reached when PerformAction returned null; the text depends on
                            // whether the id marks local deletion.
                            ViewMessage viewMessage = new ViewMessage();
                            viewMessage.Text = "The operation completed successfully.";
                            viewMessage.Kind = ViewMessage.MessageKind.Info;
                            (Application.Current.MainWindow as IMainView).ShowSimpleMessage(viewMessage);
                        }
                        else
                        {
                            ViewMessage viewMessage = new ViewMessage();
                            viewMessage.Text = "Files deleted successfully.";
                            viewMessage.Kind = ViewMessage.MessageKind.Info;
                            (Application.Current.MainWindow as IMainView).ShowSimpleMessage(viewMessage);
                        }
                    }
                    catch (InvalidOperationException ioe)
                    {
                        // Exceptions raised while reporting the result become warnings, and the
                        // cursor and culture are already restored at this point.
                        Log.Instance.Log(ioe, false);
                        ViewMessage viewMessage = new ViewMessage();
                        viewMessage.Text = "Failed to delete some files due to security or I/O error.";
                        viewMessage.Kind = ViewMessage.MessageKind.Warning;
                        (Application.Current.MainWindow as IMainView).ShowSimpleMessage(viewMessage);
                    }
                    catch (UnauthorizedAccessException un)
                    {
                        Log.Instance.Log(un, false);
                        ViewMessage viewMessage = new ViewMessage();
                        viewMessage.Text = "Some files will be deleted after reboot only.";
                        viewMessage.Kind = ViewMessage.MessageKind.Warning;
                        (Application.Current.MainWindow as IMainView).ShowSimpleMessage(viewMessage);
                    }
                }
                catch (ArgumentException) 
                {
                } 
                catch (InvalidOperationException invOp)
                {
                    // An InvalidOperationException from PerformAction is caught above as a
                    // SystemException, so this catch gets those from outside the inner try blocks,
                    // such as the install check or the dialog, and shows its message text.
                    ViewMessage viewMessage = new ViewMessage();
                    viewMessage.Text = invOp.Message;
                    viewMessage.Kind = ViewMessage.MessageKind.Warning;
                    (Application.Current.MainWindow as IMainView).ShowSimpleMessage(viewMessage);
                }
            }
            else if (actionVM.Type == ActionType.ProcessButton)
            {
                // ProcessAction has no exception handling here, and the success message follows
                // whenever it returns.
                ViewModel.ProcessAction();
                var viewMessage = new ViewMessage();
                viewMessage.Text = ViewModel.GetActionSuccessfullyCompletedMessage();
                viewMessage.Kind = ViewMessage.MessageKind.Info;
                (Application.Current.MainWindow as IMainView).ShowSimpleMessage(viewMessage);
            }
        }

        private void ToggleSwitchOn_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true; // Prevents user from double clicking on the toggle switch -> rapid toggling
        }
    }
}
