/*
 * Code-behind for the Privacy Guard main window. It connects the window's controls to a
 * MainViewModel taken from DataContext and turns view-model requests into dialogs. The constructor
 * subscribes to view-model events, starts a 30-second timer that asks the view model for a fresh
 * privacy state, and queues the first state request on the dispatcher. The preset toggle switches
 * and the reset button do nothing until the first render clears `_isInitInProgress`. Category
 * header clicks keep at most one category expanded and scroll to it. Closing or the close command
 * schedules `ExitApp(0)` after a 3-second wait.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Jalsalio.UI.BCWipe.Shared.BCWipe.Utils;
using Jalsalio.UI.BCWipe.Shared.BCWipe.View;
using Jalsalio.UI.BCWipe.Shared.PrivacyGuard.ViewModel;
using Jalsalio.UI.BCWipe.Shared.Utils;
using Jalsalio.UI.MVVM.View;
using Jalsalio.UI.MVVM.ViewModel;
using Jalsalio.UI.PrivacyGuard2.ViewModel;
using Jalsalio.UI.Resources.Localization;
using Jalsalio.UI.UserControls.Dialogs;
using Jalsalio.UI.WPF.Application;
using Jalsalio.UI.Windows.Diagnostics;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;
using MahApps.Metro.Controls;

namespace Jalsalio.UI.PrivacyGuard2.View
{
    public partial class WindowPrivacyGuard : BCWipe8Window, IMainView
    {
        /// <summary>
        /// These overrides give the base window the named parts from the XAML, so the base class
        /// can wire up the title bar, the border and the minimize, maximize, restore and close
        /// buttons.
        /// </summary>
        protected override Button ButtonMinimizeWindow => PART_ButtonMinimizeWindow;
        protected override Button ButtonMaximizeWindow => PART_ButtonMaximizeWindow;
        protected override Button ButtonRestoreWindow => PART_ButtonRestoreWindow;
        protected override Button ButtonCloseWindow => PART_ButtonCloseWindow;
        protected override Border BorderWindow => PART_BorderWindow;
        protected override Border BorderWindowTitleBar => PART_BorderWindowTitleBar;
        protected override Border BorderWindowContent => PART_BorderWindowContent;
        protected override Grid GridTitleBar => PART_GridTitleBar;

        /// <summary>
        /// Delay between a close request and the call to `ExitApp`, giving pending UI-state writes
        /// time to finish.
        /// </summary>
        private const int TimeoutBeforeAppShutdownMs = 3000;
        /// <summary>
        /// Period of `_statsRefreshTimer`, so the privacy state is re-requested every 30 seconds
        /// while the window is open.
        /// </summary>
        private const int TimeoutRefreshStateMs = 30000;
        /// <summary>
        /// Pause before the first category is re-selected after a preset switch is pressed. The
        /// constructor's initial load also sleeps for this long.
        /// </summary>
        private const int TimeoutExpandCategoryMs = 200;
        /// <summary>
        /// Fixed height of one category header, used in the scroll offset formula. With presets
        /// grid height 150 and category index 2, the offset is 1 + 150 + 2 * 48 = 247.
        /// </summary>
        public const double CategoryHeaderHeight = 48;
        /// <summary>
        /// A `System.Timers.Timer` with no synchronizing object raises `Elapsed` on a thread-pool
        /// thread, so its handler must reach the UI through the dispatcher.
        /// </summary>
        System.Timers.Timer _statsRefreshTimer;

        bool _isInitInProgress { get; set; } = true; // set some 'true' if not defined to avoid any settings writing while applying changes

        /// <summary>
        /// True when the calling thread already holds the model's `DalLock` monitor. The timer
        /// checks this so it does not queue a refresh while this thread is inside a locked model
        /// section.
        /// </summary>
        private bool IsModelLockedInThread => System.Threading.Monitor.IsEntered(ViewModel?.Model.DalLock);

        /// <summary>
        /// Reads DataContext on the dispatcher thread through a synchronous `Invoke`, so it can be
        /// called from the timer thread as well as the UI thread. It returns null when there is no
        /// current Application or when DataContext is not a MainViewModel.
        /// </summary>
        public MainViewModel ViewModel
        {
            get
            {
                MainViewModel vm = null;
                Application.Current?.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                {
                    DebugLogger.Instance.Try(() => { vm = DataContext as MainViewModel; });
                }));
                return vm;
            }
        }

        /// <summary>
        /// Both interface properties return the same MainViewModel instance as ViewModel.
        /// </summary>
        public IViewModel IViewModel => ViewModel;

        public BaseMainViewModel MainViewModel => ViewModel;

        /// <summary>
        /// When DataContext is null the constructor returns early. In that case no handlers are
        /// attached and no timer is created.
        /// </summary>
        public WindowPrivacyGuard()
        {
            InitializeComponent();

            if (DataContext == null)
                return; // design time

            // Lets the view model ask the window to show messages; these requests are handled in
            // `ViewModel_ViewActionNeeded`.
            ViewModel.ViewActionNeeded += new BaseMainViewModel.ViewActionNeededDelegate(ViewModel_ViewActionNeeded);//NOTE: Pure MVVM
            if (ViewModel.PrivacyStateViewModel != null)
            {
                // Turning silent mode off makes privacy-state property changes raise
                // notifications. The toggle handlers also read this flag to tell user changes
                // apart from changes made by code.
                ViewModel.PrivacyStateViewModel.RaisePropertiesSilentModeOn = false;
                ViewModel.PrivacyStateViewModel.PropertyChanged += PrivacyStateViewModel_PropertyChanged;
            }
            _statsRefreshTimer = new System.Timers.Timer(TimeoutRefreshStateMs);
            _statsRefreshTimer.Elapsed += _statsRefreshTimer_Elapsed;
            // Starts the periodic refresh; the first tick comes one full period after
            // construction.
            _statsRefreshTimer.Enabled = true;

            // `BeginInvoke` returns at once, so the first state load runs later on the dispatcher
            // thread, after the constructor has finished. The trigger is cleared before the
            // request is made.
            Application.Current?.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                Jalsalio.UI.BCWipe.Shared.BCWipe.Utils.BCWipeRegistry.Triggers.ClearPrivacyUpdated();
                try
                {
                    ViewModel.RequestPrivacyState();
                    // Blocks the dispatcher thread for `TimeoutExpandCategoryMs` after a
                    // successful request.
                    System.Threading.Thread.Sleep(TimeoutExpandCategoryMs);
                }
                catch (System.InvalidOperationException ioe)
                {
                    DebugLogger.Instance.Log(ioe);
                    ViewMessage messageInvalidOperationException = new ViewMessage();
                    messageInvalidOperationException.Text = "Application installation is corrupt. Please reinstall the application.";
                    messageInvalidOperationException.Kind = ViewMessage.MessageKind.Error;
                    ShowSimpleMessage(messageInvalidOperationException);
                    (Application.Current as App).ExitApp(0);
                }
                catch (System.MissingMemberException mme)
                {
                    DebugLogger.Instance.Log(mme);
                    ViewMessage messageMissingMemberException = new ViewMessage();
                    messageMissingMemberException.Text = "Application installation is corrupt. Please reinstall the application.";
                    messageMissingMemberException.Kind = ViewMessage.MessageKind.Error;
                    ShowSimpleMessage(messageMissingMemberException);
                    (Application.Current as App).ExitApp(0);
                }
                finally
                {
                    // These notifications run in `finally`, so the bindings for the privacy level
                    // re-read their values even when the request threw.
                    ViewModel.RaisePropertyChanged(nameof(ViewModel.PrivacyLevelPercent));
                    ViewModel.RaisePropertyChanged(nameof(ViewModel.IsPrivacyLevelLow));
                    ViewModel.RaisePropertyChanged(nameof(ViewModel.IsPrivacyLevelHigh));
                    ViewModel.RaisePropertyChanged(nameof(ViewModel.IsPrivacyLevelMedium));
                }
                // Runs after the level notifications and outside the try block, so it also runs
                // when neither catch block was entered.
                DebugLogger.Instance.Try(() => { ViewModel.SaveOriginalPrivacyStateIfNeeded(); });
            }));

            // Sends the system close command to the delayed shutdown, the same path that Closing
            // uses.
            this.CommandBindings.Add(new CommandBinding(System.Windows.SystemCommands.CloseWindowCommand, WindowPrivacyGuard_CloseWindowCommand_Executed));
        }

        /// <summary>
        /// OnRender runs after layout, so toggle changes made by the initial bindings happen while
        /// `_isInitInProgress` is still true and do not apply a preset.
        /// </summary>
        protected override void OnRender(System.Windows.Media.DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            _isInitInProgress = false;
        }

        /// <summary>
        /// Changes the passed message by filling a missing caption with the PrivacyGuard display
        /// string. With no actions given, it enables close, help and OK, and labels close with the
        /// Ok string.
        /// </summary>
        public void ShowSimpleMessage(ViewMessage message, DialogBoxActions actions = null)
        {
            if (message.Caption == null)
                message.Caption = ViewModel.DisplayString.PrivacyGuard;

            if (actions == null)
                actions = new DialogBoxActions(closeEnabled: true, helpEnabled: true, okEnabled: true)
                { TextClose = ViewModel.DisplayString.Ok };

            Jalsalio.UI.UserControls.Dialogs.MessageBox.Show(message, actions);
        }

        /// <summary>
        /// Shows a modal QuestionBox with the caption defaulted as in `ShowSimpleMessage`. It
        /// passes actions through even when null and returns the box's `ValueBool` after the dialog
        /// closes.
        /// </summary>
        public bool? ShowSimpleQuestion(ViewMessage message, DialogBoxActions actions = null)
        {
            if (message.Caption == null)
                message.Caption = ViewModel.DisplayString.PrivacyGuard;

            var dialog = new QuestionBox(message, actions);
            dialog.ShowDialog();
            return dialog.ValueBool;
        }

        /// <summary>
        /// Shows a modal InputBox pre-filled with value and returns its `ValueString` once the
        /// dialog closes.
        /// </summary>
        public string ShowSimpleInput(ViewMessage message, DialogBoxActions actions = null, string value = null)
        {
            if (message.Caption == null)
                message.Caption = ViewModel.DisplayString.PrivacyGuard;

            var dialog = new InputBox(message, actions, value);
            dialog.ShowDialog();
            return dialog.ValueString;
        }

        /// <summary>
        /// When the app starts in RestoreOriginal mode, this applies the saved original state with
        /// argument false, then exits whether or not that worked. A missing saved-state file and
        /// other errors are only logged, with different texts.
        /// </summary>
        [Obsolete("Implement locks outside of ApplyOriginalFully()")]
        private void TheWindowPrivacyGuard_Loaded(object sender, RoutedEventArgs e)
        {
            App.StartupBehaviour startupBehaviour = (Application.Current as App).BehaviourAtStartup;

            if (startupBehaviour == App.StartupBehaviour.RestoreOriginal)
            {
                try
                {
                    ViewModel.ApplyOriginalFully(false);
                }
                catch (System.IO.FileNotFoundException ex)
                {
                    DebugLogger.Instance.Log("No saved original privacy state found");
                    DebugLogger.Instance.Log(ex);
                }
                catch (Exception ex)
                {
                    DebugLogger.Instance.Log("Error restoring original privacy state settings");
                    DebugLogger.Instance.Log(ex);
                }
                (Application.Current as App).ExitApp(0);
            }
        }

        /// <summary>
        /// Activation and deactivation swap the border brush between the accent resource and the
        /// control foreground resource.
        /// </summary>
        private void TheWindowPrivacyGuard_Activated(object sender, EventArgs e)
        {
            BorderBrush = FindResource("BrushAccent") as System.Windows.Media.Brush;
        }

        private void TheWindowPrivacyGuard_Deactivated(object sender, EventArgs e)
        {
            BorderBrush = FindResource("BrushControlForeground") as System.Windows.Media.Brush;
        }

        /// <summary>
        /// Saves the recent privacy state only when none is saved yet and the model's state is
        /// filled. The close is never cancelled; the delayed shutdown is always started.
        /// </summary>
        private void TheWindowPrivacyGuard_Closing(object sender, CancelEventArgs e)
        {
            if (ViewModel.IsRecentPrivacyStateSaved)
            {
                DebugLogger.Instance.Log("Recent privacy state exists");
            }
            else if (ViewModel.IsModelPrivacyStateFilled)
            {
                DebugLogger.Instance.Log("Recent privacy state is absent - saving");
                ViewModel.SaveRecentPrivacyState();
            }
            StartWaitAndShutdownApp();
        }

        /// <summary>
        /// Tells the service that guard mode is off, with code -1001, if the service is still
        /// running. The second delegate returns true for any exception, and the third delegate
        /// calls `ExitApp(0)`.
        /// </summary>
        private void TheWindowPrivacyGuard_Closed(object sender, EventArgs e)
        {
            DebugLogger.Instance.Try(() =>
            {
                MainViewModel viewModel = SimpleIoc.Default.GetInstance<MainViewModel>();
                if (viewModel != null && viewModel.ServiceModel != null
                    && !viewModel.ServiceModel.IsServiceExited)
                {
                    viewModel.ServiceModel.SendEventPrivacyGuardModeOff(-1001);
                }
            }, (ex) => { return true; }, () => { (Application.Current as App).ExitApp(0); });
        }

        /// <summary>
        /// Only the MessageBox and NotStarted behaviours are handled; all others are ignored.
        /// </summary>
        public void ViewModel_ViewActionNeeded(ViewActionEventArgs args)
        {
            switch (args.Behavior)
            {
                case ViewBehavior.MessageBox:
                case ViewBehavior.NotStarted:
                    {
                        if (args.Message != null)
                        {
                            // A message with `DelayMs` is queued at ApplicationIdle and shown
                            // after an awaited delay, so the dispatcher is not blocked. For
                            // example, `DelayMs` 500 shows the message about half a second after
                            // the UI goes idle.
                            if (args.Message.DelayMs != null)
                            {
                                Application.Current.Dispatcher.BeginInvoke(
                                    System.Windows.Threading.DispatcherPriority.ApplicationIdle,
                                    new Action(async () =>
                                    {
                                        await System.Threading.Tasks.Task.Delay(args.Message.DelayMs.Value);
                                        ShowSimpleMessage(args.Message);
                                    }));
                            }
                            else
                            {
                                ShowSimpleMessage(args.Message);
                            }
                        }
                        // `Function` is invoked with null even when there is no message, and
                        // before any delayed message appears.
                        args.Function?.Invoke(null);
                        break;
                    }
                default: break;
            }
        }

        public void ViewModel_ViewChanging(ViewChangeEventArgs args) { }

        /// <summary>
        /// Runs on a thread-pool thread. Each read of ViewModel is a synchronous dispatcher call.
        /// The refresh is skipped while the model's DAL is locked or this thread holds its lock;
        /// otherwise `RequestPrivacyState` is queued on the UI thread.
        /// </summary>
        void _statsRefreshTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (ViewModel == null)
                return;
            if (ViewModel == null || ViewModel.IsModelDalLocked || IsModelLockedInThread)
                return;

            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                ViewModel.RequestPrivacyState();
            }));
        }
        void PrivacyStateViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, new Action(() =>
            {
            }));
        }

        /// <summary>
        /// Acts only when the switch turns on and silent mode is off, so changes made by code while
        /// silent mode is on do not re-apply the preset. The `finally` block resets the wait cursor
        /// even if the command throws.
        /// </summary>
        private void ToggleSwitchJalsalioRecommended_Toggled(object sender, RoutedEventArgs e)
        {
            if (_isInitInProgress
            ) return;

            if (
                ToggleSwitchJalsalioRecommended.IsOn &&
                !ViewModel.PrivacyStateViewModel.RaisePropertiesSilentModeOn
            )
            {
                try
                {
                    Application.Current.Dispatcher.Invoke(() => Mouse.OverrideCursor = Cursors.Wait);
                    ViewModel.CommandApplyJalsalioRecommended.Execute(null);
                }
                finally
                {
                    Application.Current.Dispatcher.Invoke(() => Mouse.OverrideCursor = null);
                }
            }
        }

        /// <summary>
        /// Follows the same rules as the recommended-settings toggle, but runs the full-privacy
        /// command.
        /// </summary>
        private void ToggleSwitchFullPrivacy_Toggled(object sender, RoutedEventArgs e)
        {
            if (_isInitInProgress)
                return;

            if (ToggleSwitchFullPrivacy.IsOn && !ViewModel.PrivacyStateViewModel.RaisePropertiesSilentModeOn)
            {
                try
                {
                    Application.Current.Dispatcher.Invoke(() => Mouse.OverrideCursor = Cursors.Wait);
                    ViewModel.CommandApplyFullPrivacy.Execute(null);
                }
                finally
                {
                    Application.Current.Dispatcher.Invoke(() => Mouse.OverrideCursor = null);
                }
            }
        }

        /// <summary>
        /// The tooltip text depends on whether the preset is already on when the pointer enters.
        /// </summary>
        private void ToggleSwitchJalsalioRecommended_MouseEnter(object sender, MouseEventArgs e)
        {
            var tooltip = (System.Windows.Controls.ToolTip)ToggleSwitchJalsalioRecommended.ToolTip;
            if (ToggleSwitchJalsalioRecommended.IsOn)
                tooltip.Content = "You can customize individual settings manually";
            else
                tooltip.Content = "Apply Jalsalio recommended settings values";
            e.Handled = true;
        }

        private void ToggleSwitchJalsalioRecommended_MouseLeave(object sender, MouseEventArgs e) { }

        /// <summary>
        /// When the switch is already on, a press collapses every category and marks the event
        /// handled, so the press does not reach the switch. After `TimeoutExpandCategoryMs` on a
        /// pool task, the first category is re-selected on the UI thread and the view scrolls to
        /// the top.
        /// </summary>
        private void ToggleSwitchJalsalioRecommended_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (ToggleSwitchJalsalioRecommended.IsOn)
            {
                foreach (var category in ViewModel.PrivacyStateViewModel.Categories)
                {
                    category.Select(false);
                    category.RaisePropertyChanged(nameof(CategoryViewModel.IsSelected));
                }
                new Task(() =>
                {
                    System.Threading.Thread.Sleep(TimeoutExpandCategoryMs);
                    Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                    {
                        // Assumes the category list holds at least one item when the delayed
                        // callback runs.
                        CategoryViewModel categoryFirst = ViewModel.PrivacyStateViewModel.Categories[0];
                        categoryFirst.Select(true);
                        categoryFirst.RaisePropertyChanged(nameof(CategoryViewModel.IsSelected));
                        categoryFirst.RaisePropertyChanged(nameof(CategoryViewModel.TooltipHeader));
                        ScrollViewerMain.ScrollToTop();
                    }));
                }).Start();
                e.Handled = true;
            }
        }

        private void ToggleSwitchFullPrivacy_MouseEnter(object sender, MouseEventArgs e)
        {
            var tooltip = (System.Windows.Controls.ToolTip)ToggleSwitchFullPrivacy.ToolTip;
            if (ToggleSwitchFullPrivacy.IsOn)
                tooltip.Content = "You can customize individual settings manually";
            else
                tooltip.Content = "Apply full privacy settings values";
            e.Handled = true;
        }

        private void ToggleSwitchFullPrivacy_MouseLeave(object sender, MouseEventArgs e) { }

        /// <summary>
        /// Mirrors the recommended-settings PreviewMouseDown handler for the full-privacy switch.
        /// </summary>
        private void ToggleSwitchFullPrivacy_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (ToggleSwitchFullPrivacy.IsOn)
            {
                foreach (var category in ViewModel.PrivacyStateViewModel.Categories)
                {
                    category.Select(false);
                    category.RaisePropertyChanged(nameof(CategoryViewModel.IsSelected));
                }
                new Task(() =>
                {
                    System.Threading.Thread.Sleep(TimeoutExpandCategoryMs);
                    Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                    {
                        CategoryViewModel categoryFirst = ViewModel.PrivacyStateViewModel.Categories[0];
                        categoryFirst.Select(true);
                        categoryFirst.RaisePropertyChanged(nameof(CategoryViewModel.IsSelected));
                        categoryFirst.RaisePropertyChanged(nameof(CategoryViewModel.TooltipHeader));
                        ScrollViewerMain.ScrollToTop();
                    }));
                }).Start();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Queues the request instead of running it inside the click handler.
        /// </summary>
        private void ButtonRefresh_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                ViewModel.RequestPrivacyState();
            }));
        }

        /// <summary>
        /// Works like an accordion. The clicked category flips its selection and every other
        /// category is deselected. For example, clicking an already-open category closes all of
        /// them, and the view then scrolls to the top.
        /// </summary>
        private void ButtonCategoryHeader_Click(object sender, RoutedEventArgs e)
        {
            CategoryViewModel clickedCategory = (sender as System.Windows.Controls.Button).DataContext as CategoryViewModel;
            foreach (var category in ViewModel.PrivacyStateViewModel.Categories)
            {
                category.Select(category.Id == clickedCategory.Id && !category.IsSelected);
                category.RaisePropertyChanged(nameof(CategoryViewModel.IsSelected));
                category.RaisePropertyChanged(nameof(CategoryViewModel.TooltipHeader));
            }
            // Read after the loop, so it shows the new selection when the button's DataContext is
            // the same instance as the matching collection item.
            if (clickedCategory.IsSelected)
            {
                // Puts the selected header just below the presets grid. The extra 1 is added to
                // the header stack offset.
                ScrollViewerMain.ScrollToVerticalOffset(1 + GridPresets.ActualHeight + clickedCategory.Index * CategoryHeaderHeight);
            }
            else
            {
                ScrollViewerMain.ScrollToTop();
            }
        }
        /// <summary>
        /// Double-clicks on either preset switch are swallowed, so only single presses reach the
        /// Toggled and PreviewMouseDown logic.
        /// </summary>
        private void ToggleSwitchJalsalioRecommended_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        private void ToggleSwitchFullPrivacy_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Ignored until the first render. It applies the saved original state with argument true.
        /// A missing file is reported as information, with text saying the current state was saved
        /// as the original; other failures show an error. Silent mode is always turned off
        /// afterwards.
        /// </summary>
        [Obsolete("Implement locks outside of ApplyOriginalFully()")]
        private void ButtonReset_Click(object sender, RoutedEventArgs e)
        {
            if (_isInitInProgress == false)
            {
                try
                {
                    ViewModel.ApplyOriginalFully(true);
                }
                catch (System.IO.FileNotFoundException ex)
                {
                    DebugLogger.Instance.Log(ex);
                    ViewMessage message = new ViewMessage();
                    message.Text = "No saved original privacy state found - saved current as original.";
                    message.Kind = ViewMessage.MessageKind.Info;
                    ShowSimpleMessage(message);
                }
                catch (Exception ex)
                {
                    DebugLogger.Instance.Log(ex);
                    ViewMessage message = new ViewMessage();
                    message.Text = "Error restoring original privacy state settings.";
                    message.Kind = ViewMessage.MessageKind.Error;
                    ShowSimpleMessage(message);
                }
                finally
                {
                    ViewModel.PrivacyStateViewModel.RaisePropertiesSilentModeOn = false;
                }
            }
        }

        /// <summary>
        /// The About dialog is modal and owned by this window.
        /// </summary>
        private void ButtonHelp_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new AboutDialog() { Owner = this };
            dialog.ShowDialog();
        }

        /// <summary>
        /// F1 opens the privacy-level help topic. If the help file is missing, the error is logged
        /// and shown. F1 is not marked handled, but Home and End are.
        /// </summary>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F1)
            {
                try
                {
                    HelpUtils.ShowHtmlHelp(HelpUtils.HelpFile.PrivacyGuard, HelpUtils.HelpTopic.PrivacyGuard_PrivacyLevel);
                }
                catch (System.IO.FileNotFoundException)
                {
                    DebugLogger.Instance.Log(ViewModel.DisplayString.ErrorHelpFileNotFound + ": " + HelpUtils.HelpFile.Contents);
                    ViewMessage message = new ViewMessage();
                    message.Text = ViewModel.DisplayString.ErrorHelpFileNotFound;
                    message.Kind = ViewMessage.MessageKind.Error;
                    ShowSimpleMessage(message);
                }
            }
            else if (e.Key == Key.Home)
            {
                ScrollViewerMain.ScrollToTop();
                e.Handled = true;
            }
            else if (e.Key == Key.End)
            {
                ScrollViewerMain.ScrollToBottom();
                e.Handled = true;
            }
        }

        protected void WindowPrivacyGuard_CloseWindowCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            StartWaitAndShutdownApp();
        }

        /// <summary>
        /// Keyboard scrolling for the main panel: 20 pixels per arrow key and 400 per page key.
        /// </summary>
        private void StackPanelMain_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Home)
            {
                ScrollViewerMain.ScrollToTop();
                e.Handled = true;
            }
            else if (e.Key == Key.End)
            {
                ScrollViewerMain.ScrollToBottom();
                e.Handled = true;
            }
            else if (e.Key == Key.Up)
            {
                ScrollViewerMain.ScrollToVerticalOffset(ScrollViewerMain.VerticalOffset - 20);
                e.Handled = true;
            }
            else if (e.Key == Key.Down)
            {
                ScrollViewerMain.ScrollToVerticalOffset(ScrollViewerMain.VerticalOffset + 20);
                e.Handled = true;
            }
            else if (e.Key == Key.PageUp)
            {
                ScrollViewerMain.ScrollToVerticalOffset(ScrollViewerMain.VerticalOffset - 400);
                e.Handled = true;
            }
            else if (e.Key == Key.PageDown)
            {
                ScrollViewerMain.ScrollToVerticalOffset(ScrollViewerMain.VerticalOffset + 400);
                e.Handled = true;
            }
        }

        /// <summary>
        /// A pool task sleeps `TimeoutBeforeAppShutdownMs`, then queues `ExitApp(0)` at
        /// ApplicationIdle. Both Closing and the close command call this method, so one close can
        /// schedule it twice.
        /// </summary>
        private void StartWaitAndShutdownApp()
        {
            Task waitUiStatesTask = new Task(() =>
            {
                System.Threading.Thread.Sleep(TimeoutBeforeAppShutdownMs);   // waiting for saving UI states if any
                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle,
                    new Action(() => (Application.Current as App).ExitApp(0)));
            });
            waitUiStatesTask.Start();
        }

        /// <summary>
        /// Uses the same offset formula as a header click, so a category scrolled to by index lands
        /// where a click would put it.
        /// </summary>
        public void ScrollToCategoryControl(int categoryIndex)
        {
            ScrollViewerMain.ScrollToVerticalOffset(1 + GridPresets.ActualHeight + categoryIndex * CategoryHeaderHeight);
        }
    }
}
