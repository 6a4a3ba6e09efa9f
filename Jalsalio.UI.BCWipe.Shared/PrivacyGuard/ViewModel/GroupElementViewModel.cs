using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using GalaSoft.MvvmLight;
using Jalsalio.UI.BCWipe.Shared.PrivacyGuard.Model.DAL;

namespace Jalsalio.UI.BCWipe.Shared.PrivacyGuard.ViewModel
{
    /// <summary>A privacy setting: boolean (on or off) or mutually exclusive (one of its options), and its action.</summary>
    public class GroupElementViewModel : ViewModelBase
    {
        /// <summary>The task set id that tells that the items were deleted here, not by the Task Manager service.</summary>
        public const long TaskSetIdDeletedLocally = -2;

        private ElementDalObject _element;
        private int _actionItemCount;

        public GroupElementViewModel(ElementDalObject element, GroupViewModel group, PrivacyGuardMainViewModel mainViewModel)
        {
            _element = element;
            Group = group;
            MainViewModel = mainViewModel;
            RadioButtons = new ObservableCollection<RadioButtonViewModel>(element.Options.Select(option => new RadioButtonViewModel(option.Id, option.Text)));
            Action = element.Actions.Select(action => new ActionViewModel(action)).FirstOrDefault();
            CheckRadioButtons();
        }

        public string Id => _element.Id;

        public string Name => _element.Name;

        public string LinkUrl => _element.LinkUrl;

        public string Value => _element.Value;

        public bool IsMutuallyExclusive => _element.Kind == ElementKind.MutuallyExclusive;

        public GroupViewModel Group { get; }

        public PrivacyGuardMainViewModel MainViewModel { get; }

        public ObservableCollection<RadioButtonViewModel> RadioButtons { get; }

        public ActionViewModel Action { get; }

        /// <summary>A boolean element is on; a mutually exclusive one can be set.</summary>
        public bool State => IsMutuallyExclusive || _element.Value == "true";

        public bool IsAsRecommended => _element.Value == _element.Recommended;

        public bool IsOfFullPrivacy => _element.Value == _element.FullPrivacy;

        /// <summary>True while the program itself changes the value: the views save nothing then.</summary>
        public bool SuppressSaveLoad { get; private set; }

        public long PerformActionGeneratedTaskSetId { get; private set; }

        internal string Recommended => _element.Recommended;

        internal string FullPrivacy => _element.FullPrivacy;

        public void SetState(bool state)
        {
            ChangeValue(state ? "true" : "false");
        }

        public void CheckRadioButton(string id)
        {
            ChangeValue(id);
        }

        /// <summary>
        /// Cleans the items the engine lists for the element: false when there are none; otherwise true, with the
        /// id of the Task Manager service's task set, or TaskSetIdDeletedLocally when they were deleted here.
        /// </summary>
        public bool? PerformAction()
        {
            IList<string> items = MainViewModel.Model.GetActionItems(Id);
            _actionItemCount = items.Count;
            if (items.Count == 0)
                return false;
            PerformActionGeneratedTaskSetId = MainViewModel.CreateWipeTaskSet(items) ?? DeleteItems(items);
            return true;
        }

        public void ProcessAction()
        {
            IList<string> items = MainViewModel.Model.GetActionItems(Id);
            _actionItemCount = items.Count;
            DeleteItems(items);
        }

        public string GetActionSuccessfullyCompletedMessage()
        {
            return $"{Action?.Text ?? Name}: {_actionItemCount} item(s) deleted.";
        }

        /// <summary>Sets the value as the program, not the user: the views save nothing meanwhile.</summary>
        internal void Assign(string value)
        {
            if (_element.Value == value)
                return;
            SuppressSaveLoad = true;
            try
            {
                _element.Value = value;
                RaiseValueChanged();
            }
            finally
            {
                SuppressSaveLoad = false;
            }
        }

        /// <summary>Takes the engine's newer copy of the element.</summary>
        internal void Update(ElementDalObject element)
        {
            string value = element.Value;
            element.Value = _element.Value;
            _element = element;
            Assign(value);
        }

        private void ChangeValue(string value)
        {
            if (_element.Value == value)
                return;
            _element.Value = value;
            RaiseValueChanged();
            MainViewModel.RaisePrivacyStateChanged();
        }

        private void RaiseValueChanged()
        {
            CheckRadioButtons();
            RaisePropertyChanged(nameof(State));
            RaisePropertyChanged("CheckedRadioButton");
        }

        private void CheckRadioButtons()
        {
            foreach (RadioButtonViewModel radioButton in RadioButtons)
                radioButton.IsChecked = radioButton.Id == _element.Value;
        }

        private static long DeleteItems(IEnumerable<string> items)
        {
            foreach (string item in items)
            {
                if (Directory.Exists(item))
                    Directory.Delete(item, true);
                else
                    File.Delete(item);
            }
            return TaskSetIdDeletedLocally;
        }
    }
}
