/*
 * Code-behind for a group view bound to a GroupViewModel, which opens the group's info link when
 * it is clicked. The constructor also subscribes to DataContextChanged on the element list.
 */
namespace Jalsalio.UI.PrivacyGuard2.View.Controls
{
    using Jalsalio.UI.BCWipe.Shared.PrivacyGuard.ViewModel;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    /// <summary>
    /// Interaction logic for ControlGroupView.xaml
    /// </summary>
    public partial class ControlGroupView : UserControl
    {
        public GroupViewModel ViewModel => DataContext as GroupViewModel;
               
        public ControlGroupView()
        {
            InitializeComponent();
            ItemsControlElements.DataContextChanged += ItemsControlElements_DataContextChanged;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
        }

        private void ItemsControlElements_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }

        private void HyperlinkInfo_Click(object sender, RoutedEventArgs e)
        {
            // A null link does nothing; otherwise Process.Start hands the string to the shell,
            // which opens a web address in the default handler, as the element view does for its
            // own links.
            if (ViewModel.LinkUrl != null)
            {
                Process.Start(ViewModel.LinkUrl);
            }
        }
    }
}
