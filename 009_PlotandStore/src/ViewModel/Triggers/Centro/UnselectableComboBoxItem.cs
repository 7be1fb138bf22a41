/*
 * A combo box entry that holds an integer value and a flag for whether it may be chosen;
 * CentroTriggerConfigViewModel toggles IsSelectable per channel. Both setters raise a change
 * notification even when the value is the same.
 */
using IxdaVik.BaseClasses;

namespace Plot_and_Store.ViewModel.Triggers.Centro
{
    public class UnselectableComboBoxItem : PropertyChangedBase
    {
        public int _value;
        public bool _isSelectable;
        public int Value
        {
            get => _value;
            set
            {
                _value = value;
                RaisePropertyChanged(nameof(Value));
            }
        }

        public bool IsSelectable
        {
            get => _isSelectable;
            set
            {
                _isSelectable = value;
                RaisePropertyChanged(nameof(IsSelectable));
            }
        }


    }
}
