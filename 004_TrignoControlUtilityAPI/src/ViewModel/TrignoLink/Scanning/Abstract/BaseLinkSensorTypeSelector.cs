/*
 * Keeps a tri-state selection of enum-backed scan types for one scan mode. Names go to the view as
 * strings, and enum values go to subclasses. A new selector starts with every choice selected.
 * Subclasses replace that selection through SetSelectedScanTypes when they load from the service,
 * and read SelectedEnumTypes when saving. Each change to the selection re-raises AllSelected and
 * CanScan so bindings follow it.
 */
using System.Runtime.CompilerServices;
using System.Windows.Input;
using IxdaVik.BaseClasses;
using IxdaVik.Commands;
using IxdaVik.Enums;
using TrignoControlUtility_API.Service.TrignoLink;

namespace TrignoControlUtility_API.ViewModel.TrignoLink.Scanning.Abstract
{
    internal abstract class BaseLinkSensorTypeSelector<T> : PropertyChangedBase, ILinkSensorTypeSelector where T: Enum
    {
        private readonly EnumHelper<T> _enumHelper;
        private IEnumerable<T> _selectedTypes;

        public BaseLinkSensorTypeSelector(string mode, EnumHelper<T> enumHelper)
        {
            Mode = mode;
            _enumHelper = enumHelper;
            Types = _enumHelper.ToString(_enumHelper.PossibleChoices);

            _selectedTypes = _enumHelper.PossibleChoices;

            SelectAllCommand = new DelegateCommand(OnSelectAll);
        }

        public bool CanScan => AllSelected != false;
        /// <summary>
        /// This is true when the selected count equals the full list, false when nothing is
        /// selected, and null for a partial pick. With 5 types and 2 selected it is null, so
        /// CanScan stays true.
        /// </summary>
        public bool? AllSelected => Types.Count() == SelectedTypes.Count() ? true 
                                  : SelectedTypes.Count() == 0 ? false
                                  : null;

        public string Mode { get; }

        public IEnumerable<string> SelectedTypes 
        {
            get => _enumHelper.ToString(_selectedTypes!); 
            set
            {
                // Strings are converted back to enum values before storing, and the dependent
                // properties are raised only when SetProperty reports a change.
                if (SetProperty(ref _selectedTypes!, _enumHelper.ToEnum(value)))
                {
                    RaisePropertyChanged(nameof(AllSelected));
                    RaisePropertyChanged(nameof(CanScan));
                }
            }
        }

        public IEnumerable<string> Types { get; }

        public ICommand SelectAllCommand { get; }

        public IEnumerable<T> SelectedEnumTypes => _selectedTypes;

        public abstract void LoadInitialScanDeviceTypes(int deviceIndex, ITrignoLinkService service);
        public abstract bool SetScanDeviceTypes(int deviceIndex, ITrignoLinkService service);

        /// <summary>
        /// Sets the field directly, bypassing the SelectedTypes setter, and raises AllSelected and
        /// CanScan here.
        /// </summary>
        protected void SetSelectedScanTypes(IEnumerable<T> selectedTypes) {
            _selectedTypes = selectedTypes;
            RaisePropertyChanged(nameof(SelectedTypes));
            RaisePropertyChanged(nameof(AllSelected));
            RaisePropertyChanged(nameof(CanScan));
        }

        private void OnSelectAll(object obj)
        {
            // An empty selection selects every type, and a full or partial selection clears
            // everything.
            if (AllSelected == false)
                SelectedTypes = Types;
            else
                SelectedTypes = new string[0];
        }
    }
}
