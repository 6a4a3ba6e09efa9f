/*
 * Builds a view model for each group of a category and tracks which group is selected. When the
 * category has any groups, the first one starts out selected and marked so. Selection of the
 * category itself is set from outside through Select.
 */
using System.Collections.ObjectModel;
using System.Linq;
using GalaSoft.MvvmLight;
using Jalsalio.UI.BCWipe.Shared.PrivacyGuard.Model.DAL;

namespace Jalsalio.UI.BCWipe.Shared.PrivacyGuard.ViewModel
{
    /// <summary>A category of groups; one category is selected (expanded) at a time, and one of its groups.</summary>
    public class CategoryViewModel : ViewModelBase
    {
        private GroupViewModel _selectedGroup;

        public CategoryViewModel(CategoryDalObject category, int index, PrivacyGuardMainViewModel mainViewModel)
        {
            Id = category.Id;
            Name = category.Name;
            Index = index;
            foreach (GroupDalObject group in category.Groups)
                Groups.Add(new GroupViewModel(group, this, mainViewModel));
            // Null when the category has no groups; nothing is marked selected then.
            _selectedGroup = Groups.FirstOrDefault();
            if (_selectedGroup != null)
                _selectedGroup.IsSelected = true;
        }

        public string Id { get; }

        public string Name { get; }

        public int Index { get; }

        public bool IsSelected { get; private set; }

        public bool IsSingleGroup => Groups.Count == 1;

        /// <summary>
        /// For a selected category named Browsers this reads "Collapse Browsers"; otherwise it
        /// reads "Expand Browsers".
        /// </summary>
        public string TooltipHeader => (IsSelected ? "Collapse " : "Expand ") + Name;

        public ObservableCollection<GroupViewModel> Groups { get; } = new ObservableCollection<GroupViewModel>();

        public GroupViewModel SelectedGroup
        {
            get { return _selectedGroup; }
            // MvvmLight's Set raises PropertyChanged only when the value actually changes; only
            // this assembly can set it.
            internal set { Set(ref _selectedGroup, value); }
        }

        public void Select(bool select)
        {
            IsSelected = select;
        }
    }
}
