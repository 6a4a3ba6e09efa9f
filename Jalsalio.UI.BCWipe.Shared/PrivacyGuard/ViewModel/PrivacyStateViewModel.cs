using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GalaSoft.MvvmLight;

namespace Jalsalio.UI.BCWipe.Shared.PrivacyGuard.ViewModel
{
    /// <summary>The privacy state as a whole: its categories, and how it stands against the presets.</summary>
    public class PrivacyStateViewModel : ViewModelBase
    {
        private bool _raisePropertiesSilentModeOn;

        public ObservableCollection<CategoryViewModel> Categories { get; } = new ObservableCollection<CategoryViewModel>();

        public IEnumerable<GroupElementViewModel> Elements => Categories.SelectMany(category => category.Groups).SelectMany(group => group.Elements);

        public bool IsAsRecommended => Elements.All(element => element.IsAsRecommended);

        public bool IsOfFullPrivacy => Elements.All(element => element.IsOfFullPrivacy);

        /// <summary>The share of the elements at their recommended value.</summary>
        public int PrivacyLevelPercent
        {
            get
            {
                int count = Elements.Count();
                return count == 0 ? 0 : 100 * Elements.Count(element => element.IsAsRecommended) / count;
            }
        }

        /// <summary>While on, changes of the state as a whole are not told; turning it off tells them.</summary>
        public bool RaisePropertiesSilentModeOn
        {
            get
            {
                return _raisePropertiesSilentModeOn;
            }
            set
            {
                _raisePropertiesSilentModeOn = value;
                RaiseStateChanged();
            }
        }

        public void RaiseStateChanged()
        {
            if (_raisePropertiesSilentModeOn)
                return;
            RaisePropertyChanged(nameof(IsAsRecommended));
            RaisePropertyChanged(nameof(IsOfFullPrivacy));
            RaisePropertyChanged(nameof(PrivacyLevelPercent));
        }
    }
}
