/*
 * Drives the overlay drawn over the sensor list while the shared application state is PAIRING,
 * SCANNING or POWERING_SENSORS_OFF. Every visible text is derived from ApplicationStateModel.State
 * when it is read, so the model's PropertyChanged handler only raises notifications and clears the
 * pairing prompt. Service events arrive through the public On handlers. A pair initiation sets the
 * per-sensor prompt, and a completed pair or a recovery scan sets WaitingMessage. The cancel
 * command is supplied by the owner and only exposed here.
 */
namespace TrignoControlUtility_API.ViewModel.TrignoRf
{
    using System.ComponentModel;
    using System.Windows.Input;

    using IxdaVik.BaseClasses;

    using TrignoControlUtility_API.Model;
    using TrignoControlUtility_API.Utility;
    using TrignoControlUtility_API.Utility.Enums;
    using TrignoControlUtility_API.Utility.TrignoRf.EventArguments;

    internal class SensorListOverlayViewModel : PropertyChangedBase
    {
        private readonly ApplicationStateModel _applicationStateModel;

        private string _pairInformationText;

        private string _waitingMessage;

        public SensorListOverlayViewModel(ApplicationStateModel applicationStateModel, ICommand cancelPairCommand)
        {
            _applicationStateModel = applicationStateModel;
            _applicationStateModel.PropertyChanged += OnApplicationStateModelPropertyChanged;

            CancelPairCommand = cancelPairCommand;
        }

        public bool IsVisible
        {
            get
            {
                // Any other state, including IDLE, hides the overlay.
                return _applicationStateModel.State == ApplicationState.PAIRING
                    || _applicationStateModel.State == ApplicationState.SCANNING
                    || _applicationStateModel.State == ApplicationState.POWERING_SENSORS_OFF;
            }
        }

        public string CurrentStateText
        {
            get
            {
                switch (_applicationStateModel.State)
                {
                    case ApplicationState.PAIRING:
                        return Properties.Resources.AddingSensor;
                    case ApplicationState.SCANNING:
                        return Properties.Resources.Scanning;
                    case ApplicationState.POWERING_SENSORS_OFF:
                        return Properties.Resources.PoweringSensorsOff;
                    default:
                        // States without an overlay have no title, so null is returned.
                        return null;
                }
            }
        }

        /// <summary>
        /// Derived from InformationText, so it is true only while pairing and only once a prompt
        /// has been set.
        /// </summary>
        public bool IsInformationTextVisible => InformationText != null;
        public string InformationText
        {
            get
            {
                // The pairing prompt is surfaced only in PAIRING; the stored text is kept, but
                // InformationText reads as null in every other state.
                switch (_applicationStateModel.State)
                {
                    case ApplicationState.PAIRING:
                        return PairInformationText;
                    default:
                        return null;
                }
            }
        }

        private string PairInformationText
        {
            get
            {
                return _pairInformationText;
            }
            set
            {
                // Notifications go out under the derived names InformationText and
                // IsInformationTextVisible, because this property itself is private.
                if (_pairInformationText != value)
                {
                    _pairInformationText = value;
                    RaisePropertyChanged(nameof(InformationText));
                    RaisePropertyChanged(nameof(IsInformationTextVisible));
                }
            }
        }

        public string WaitingMessage
        {
            get
            {
                return _waitingMessage;
            }
            set
            {
                // Raises a notification on every set, even when the text is unchanged.
                _waitingMessage = value;
                RaisePropertyChanged("WaitingMessage");
            }
        }

        public ICommand CancelPairCommand { get; }

        private void OnApplicationStateModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Runs for any property change on the model, not only State. It drops the pairing
            // prompt each time so a stale instruction is not carried into the next state.
            PairInformationText = null;
            RaisePropertyChanged(nameof(IsVisible));
            RaisePropertyChanged(nameof(CurrentStateText));
        }

        public void OnRecoveryScanInitiated(object sender, System.EventArgs e)
        {
            WaitingMessage = Properties.Resources.RecoveryScanStarted;
        }

        public void OnSensorPaired(object sender, SensorPairedEventArgs e)
        {
            // Replaces the waiting text with the added sensor's number and clears the turn-on
            // prompt, since that sensor no longer needs it.
            WaitingMessage = string.Format(Properties.Resources.SensorAddedWithSensorNumber0, e.SensorNumber);
            PairInformationText = null;
        }

        public void OnSensorPairInitiated(object sender, SensorPairInitiatedEventArgs e)
        {
            PairInformationText = string.Format(Properties.Resources.TurnOnSensorNumber0AndTapAMagnetToItToConnectItToTheSystem, e.SensorNumber);
        }
    }
}
