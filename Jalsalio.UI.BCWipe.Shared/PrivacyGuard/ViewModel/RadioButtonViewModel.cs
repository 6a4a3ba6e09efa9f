/*
 * Holds one option's fixed id, its display text and whether it is checked.
 */
using GalaSoft.MvvmLight;

namespace Jalsalio.UI.BCWipe.Shared.PrivacyGuard.ViewModel
{
    /// <summary>An option of a mutually exclusive element.</summary>
    public class RadioButtonViewModel : ViewModelBase
    {
        private bool _isChecked;

        public RadioButtonViewModel(string id, string text)
        {
            Id = id;
            Text = text;
        }

        public string Id { get; }

        public string Text { get; }

        public bool IsChecked
        {
            get { return _isChecked; }
            // MvvmLight's Set raises PropertyChanged only when the value actually changes.
            set { Set(ref _isChecked, value); }
        }
    }
}
