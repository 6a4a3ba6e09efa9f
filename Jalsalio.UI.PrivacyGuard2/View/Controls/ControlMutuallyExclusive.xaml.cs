/*
 * Shows one group element's mutually exclusive options as radio buttons, driven by the
 * GroupElementViewModel in DataContext. Each render copies the view model's State into the radio
 * list's IsEnabled and subscribes to PropertyChanged. The handler is removed first so that
 * repeated renders leave a single subscription. Changes to CheckedRadioButton or State rebind the
 * list's DataContext on the dispatcher, which forces its bindings to read the view model again.
 * Checking a radio button records the choice in the view model and saves the element through
 * MainViewModel.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.ComponentModel;
using Jalsalio.UI.BCWipe.Shared.PrivacyGuard.ViewModel;
using Jalsalio.UI.BCWipe.Shared.PrivacyGuard.Utils;
using Jalsalio.UI.MVVM.View;
using Jalsalio.UI.MVVM.ViewModel;
using Jalsalio.UI.BCWipe.Shared.BCWipe.ViewModel;
using Jalsalio.UI.PrivacyGuard2.ViewModel;
using Jalsalio.UI.Windows.Diagnostics;
using Jalsalio.UI.UserControls.ViewModel.ListEntry;
using System.Windows.Threading;
using Jalsalio.UI.Resources.Localization;
using Jalsalio.UI.BCWipe.Shared;
using Jalsalio.UI.Utils.Exceptions;

namespace Jalsalio.UI.PrivacyGuard2.View.Controls
{
    /// <summary>
    /// Interaction logic for ControlMutuallyExclusive.xaml
    /// </summary>
    public partial class ControlMutuallyExclusive : System.Windows.Controls.UserControl, IDataContextsRebindable
    {
        #region Properties

        /// <summary>
        /// Null whenever DataContext is not a GroupElementViewModel, so the members below check it
        /// before use.
        /// </summary>
        public GroupElementViewModel ViewModel
        {
            get { return DataContext as GroupElementViewModel; }
        }

        public string RebindingPropertyName
        {
            get
            {
                throw new NotImplementedException();
            }
        } 

        #endregion

        public ControlMutuallyExclusive()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The subscription happens only once the control renders with a GroupElementViewModel
        /// context. Detaching before attaching means many renders still leave exactly one handler
        /// on that view model.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            if (ViewModel != null)
            {
                ItemsControlRadioButtons.IsEnabled = ViewModel.State;
                ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
                ViewModel.PropertyChanged += ViewModel_PropertyChanged;
            }
        }

        /// <summary>
        /// Both named properties cause the same rebind. Every property change, named or not, queues
        /// a resync of IsEnabled with State. BeginInvoke runs that resync on the control's
        /// dispatcher whichever thread raised the event.
        /// </summary>
        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {

            if (e.PropertyName == "CheckedRadioButton")
            {
                RebindDataContexts();
            } 
            else if (e.PropertyName == "State")
            {
                RebindDataContexts();
            }

            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                if (ViewModel != null)
                {
                    ItemsControlRadioButtons.IsEnabled = ViewModel.State;
                }
            }));

        }

        /// <summary>
        /// Assigning the same object back to DataContext raises no change, so the context is
        /// cleared and then restored. That makes WPF reevaluate every binding under the items
        /// control. It is skipped when there is no context to restore.
        /// </summary>
        public void RebindDataContexts()
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                if (ItemsControlRadioButtons.DataContext != null)
                {
                    var Context = ItemsControlRadioButtons.DataContext;
                    ItemsControlRadioButtons.DataContext = null;
                    ItemsControlRadioButtons.DataContext = Context;
                }
            }));
        }

        /// <summary>
        /// Nothing is recorded or saved while the view model's SuppressSaveLoad is true. A button
        /// whose DataContext is not a RadioButtonViewModel is ignored.
        /// </summary>
        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            if (ViewModel != null && !ViewModel.SuppressSaveLoad)
            {
                try
                {
                    RadioButtonViewModel SenderRadioButton = (sender as RadioButton).DataContext as RadioButtonViewModel;
                    if (SenderRadioButton == null)
                        return;

                    // The view model is updated first and then saved. SaveGroupElement throws
                    // ArgumentException when the element has no group or no category, and the
                    // catch below handles it.
                    ViewModel.CheckRadioButton(SenderRadioButton.Id);
                    ((MainViewModel)ViewModel.MainViewModel).SaveGroupElement(ViewModel);
                }
                catch (ArgumentException errMessage)
                {
                    // The error is logged and shown through the main window. The option already
                    // checked in the view model is left as it is.
                    DebugLogger.Instance.Log(errMessage);
                    ViewMessage message = new ViewMessage();
                    message.Text = "Error restoring original privacy state settings.";
                    message.Kind = ViewMessage.MessageKind.Error;
                    (System.Windows.Application.Current.MainWindow as IMainView).ShowSimpleMessage(message);

                }
            }
        }

        /// <summary>
        /// Only an unchecked option is changed, so clicking the text of the selected option does
        /// nothing.
        /// </summary>
        private void ButtonRadioText_Click(object sender, RoutedEventArgs e)
        {
            RadioButtonViewModel SenderRadioButton = (sender as System.Windows.Controls.Button).DataContext as RadioButtonViewModel;

            if (!SenderRadioButton.IsChecked)
            {
                SenderRadioButton.IsChecked = true;
            }
        }
    }
}
