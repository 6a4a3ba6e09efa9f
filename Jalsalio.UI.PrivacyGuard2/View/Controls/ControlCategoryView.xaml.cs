/*
 * Code-behind for a category view bound to a CategoryViewModel, which paints each group entry's
 * background from three brushes owned by the control. The brush lives on each GroupViewModel as
 * VisualGroupItemBackground, so the handlers change the view model rather than the grid. A click
 * selects a group and asks the main window to scroll to this category, while hover handlers
 * highlight only unselected entries. When the view becomes visible, groups with no brush yet get a
 * default one.
 */
namespace Jalsalio.UI.PrivacyGuard2.View.Controls
{
    using Jalsalio.UI.BCWipe.Shared.PrivacyGuard.ViewModel;
    using Jalsalio.UI.MVVM.View;
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using Jalsalio.UI.BCWipe.Shared.PrivacyGuard.Model.DAL;
    using System.Linq;
    using System.Windows.Media;
    using Jalsalio.UI.PrivacyGuard2.Properties;
    using GalaSoft.MvvmLight.Ioc;

    /// <summary>
    /// Interaction logic for ControlCategoryView.xaml
    /// </summary>
    public partial class ControlCategoryView : UserControl
    {
        public Button SelectedTab;

        public CategoryViewModel ViewModel => DataContext as CategoryViewModel;

        /// <summary>
        /// Width for group content: with several groups 280 is taken off the grid width (1000 gives
        /// 720), and a single group gets the full 1000.
        /// </summary>
        public double GroupWidth
        {
            get
            {
                if (!ViewModel.IsSingleGroup)
                    return GridMain.ActualWidth - 280;
                return GridMain.ActualWidth;
            }
        }

        /// <summary>
        /// One instance of each brush is shared by every group of this control, so the selected,
        /// normal and highlighted states are set by swapping the reference rather than by changing
        /// colours.
        /// </summary>
        private readonly Brush GroupItemBackgroundBrushNormal = new SolidColorBrush(Color.FromArgb(255, 252, 252, 252));
        private readonly Brush GroupItemBackgroundBrushSelected = new SolidColorBrush(Color.FromArgb(255, 235, 239, 242));
        private readonly Brush GroupItemBackgroundBrushHighlighted = new SolidColorBrush(Color.FromArgb(255, 244, 247, 249));

        public ControlCategoryView()
        {
            InitializeComponent();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
        }

        private void ButtonGroup_Click(object sender, RoutedEventArgs e)
        {
            // A click on the already selected group returns here, so it neither scrolls nor
            // repaints.
            var groupVM = (sender as Button).DataContext as GroupViewModel;
            if (groupVM.IsSelected)
                return;
            // The group the category reports as selected is set back to the normal brush before
            // the clicked one is marked. Otherwise two entries would keep the selected colour.
            ViewModel.SelectedGroup.VisualGroupItemBackground = GroupItemBackgroundBrushNormal;
            var mainWindow = Window.GetWindow(this) as WindowPrivacyGuard;
            mainWindow?.ScrollToCategoryControl(ViewModel.Index);
            groupVM.IsSelected = true;
            groupVM.VisualGroupItemBackground = GroupItemBackgroundBrushSelected;
        }

        private void GridGroupItem_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Hover only shows on unselected groups, so the selected brush is never replaced by
            // the highlight.
            var groupVM = (sender as Grid).DataContext as GroupViewModel;
            if (groupVM.IsSelected)
                return;
            groupVM.VisualGroupItemBackground = GroupItemBackgroundBrushHighlighted;
        }

        private void GridGroupItem_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            var groupVM = (sender as Grid).DataContext as GroupViewModel;
            if (groupVM.IsSelected)
                return;
            groupVM.VisualGroupItemBackground = GroupItemBackgroundBrushNormal;
        }

        private void TheCategoryView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if(IsVisible)
            {
                // Only groups whose brush is still null are set, so a selection or highlight made
                // earlier survives hiding and showing the view.
                foreach (GroupViewModel groupVM in ViewModel.Groups)
                {
                    if(groupVM.VisualGroupItemBackground == null)
                    {
                        if (groupVM.IsSelected)
                        {
                            groupVM.VisualGroupItemBackground = GroupItemBackgroundBrushSelected;
                        }
                        else
                        {
                            groupVM.VisualGroupItemBackground = GroupItemBackgroundBrushNormal;
                        }
                    }
                }
            }
        }
    }
}
