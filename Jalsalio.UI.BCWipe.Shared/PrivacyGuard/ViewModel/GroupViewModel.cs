using System.Collections.ObjectModel;
using GalaSoft.MvvmLight;
using Jalsalio.UI.BCWipe.Shared.PrivacyGuard.Model.DAL;

namespace Jalsalio.UI.BCWipe.Shared.PrivacyGuard.ViewModel
{
    public class GroupViewModel : ViewModelBase
    {
        private bool _isSelected;
        private object _visualGroupItemBackground;

        public GroupViewModel(GroupDalObject group, CategoryViewModel category, PrivacyGuardMainViewModel mainViewModel)
        {
            Id = group.Id;
            Name = group.Name;
            LinkUrl = group.LinkUrl;
            Category = category;
            foreach (ElementDalObject element in group.Elements)
                Elements.Add(new GroupElementViewModel(element, this, mainViewModel));
        }

        public string Id { get; }

        public string Name { get; }

        public string LinkUrl { get; }

        public CategoryViewModel Category { get; }

        public ObservableCollection<GroupElementViewModel> Elements { get; } = new ObservableCollection<GroupElementViewModel>();

        /// <summary>Selecting a group makes it its category's selected group, in place of the one before.</summary>
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                if (value && Category.SelectedGroup != this && Category.SelectedGroup != null)
                    Category.SelectedGroup.IsSelected = false;
                Set(ref _isSelected, value);
                if (value)
                    Category.SelectedGroup = this;
            }
        }

        /// <summary>The brush of the group's item in the list (the view's; typed object so that no WPF type is named here).</summary>
        public object VisualGroupItemBackground
        {
            get { return _visualGroupItemBackground; }
            set { Set(ref _visualGroupItemBackground, value); }
        }
    }
}
