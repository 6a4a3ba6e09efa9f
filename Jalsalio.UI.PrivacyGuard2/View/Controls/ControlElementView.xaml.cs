/*
 * Code-behind for a single element view that opens the element's LinkUrl when its info link is
 * clicked.
 */
namespace Jalsalio.UI.PrivacyGuard2.View.Controls
{
    using Jalsalio.UI.BCWipe.Shared.PrivacyGuard.ViewModel;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for ControlElementView.xaml
    /// </summary>
    public partial class ControlElementView : UserControl
    {
        public GroupElementViewModel ViewModel => DataContext as GroupElementViewModel;
        
        public ControlElementView()
        {
            InitializeComponent();
        }

        private void HyperlinkInfo_Click(object sender, RoutedEventArgs e)
        {
            // Process.Start passes the string to the shell, so a web address opens in the default
            // handler; a null link does nothing.
            if (ViewModel.LinkUrl != null)
            {
                Process.Start(ViewModel.LinkUrl);
            }            
        }


    }
}
