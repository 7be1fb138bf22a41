/*
 * Holds the sensor number typed into a pairing dialog, accepts it only as a non-negative integer,
 * and reports it through SensorNumber when either command closes the dialog by clearing IsOpen;
 * cancelling or invalid text leaves -1.
 */
using IxdaVik.BaseClasses;
using IxdaVik.Commands;
using System.Windows.Input;

namespace TrignoControlUtility_API.ViewModel.TrignoRf.Pairing
{
    public class PairingViewModel : PropertyChangedBase
    {
        private readonly object _isOpenLock = new object();

        private string _text;
        private bool _isOpen = true;

        /// <summary>
        /// Chains to the parameterless constructor so the commands and empty text exist before the
        /// warning is enabled.
        /// </summary>
        public PairingViewModel(string warningMessage) : this()
        {
            this.IsWarningEnabled = true;
            this.WarningMessage = warningMessage;
        }
        
        /// <summary>
        /// -1 means no sensor was chosen.
        /// </summary>
        public int SensorNumber { get; private set; } = -1;

        public PairingViewModel()
        {
            this._text = "";
            this.CancelCommand = new DelegateCommand(this.OnCancel);
            this.AddSensorCommand = new DelegateCommand(this.OnAddSensor);
        }

        public bool IsOpen
        {
            get
            {
                // Reads and writes of the flag go through _isOpenLock.
                lock (this._isOpenLock)
                {
                    return this._isOpen;
                }
            }
            private set
            {
                lock (this._isOpenLock)
                {
                    if (this._isOpen != value)
                    {
                        this._isOpen = value;
                    }
                }
            }
        }

        /// <summary>
        /// "12" is valid; "", "abc" or "-3" are not, so adding then records -1.
        /// </summary>
        public bool IsValid => int.TryParse(this._text, out int value) && value >= 0;
        
        public string InputText
        {
            get => this._text;
            set
            {
                if (SetProperty(ref this._text, value, nameof(this.InputText)))
                {
                    // IsValid derives from the text, so bindings re-check it on each real change.
                    RaisePropertyChanged(nameof(this.IsValid));
                }
            }
        }

        public bool IsWarningEnabled { get; }
        
        public string WarningMessage { get; }

        public ICommand CancelCommand { get; }

        public ICommand AddSensorCommand { get; }

        private void OnCancel(object obj)
        {
            this.SensorNumber = -1;
            this.IsOpen = false;
        }
        
        private void OnAddSensor(object obj)
        {
            this.SensorNumber = this.IsValid ? int.Parse(this._text) : -1;
            this.IsOpen = false;
        }
    }
}
