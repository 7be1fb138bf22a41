/*
 * Represents one numbered trigger channel with an enabled flag, a role (Status) and StatusText, a
 * localized label for that role that is kept in step with Status.
 */
using IxdaVik.BaseClasses;
using Plot_and_Store.Properties;

namespace Plot_and_Store.ViewModel.Triggers.Centro
{
    internal class CentroTriggerChannel : PropertyChangedBase
    {
        /// <summary>
        /// The role a channel is given by the trigger configuration. START_STOP_INPUT is used when
        /// start input and stop input share one channel.
        /// </summary>
        public enum CentroTriggerStatus
        {
            DISABLED,
            START_INPUT,
            STOP_INPUT,
            START_STOP_INPUT,
            START_OUTPUT,
            STOP_OUTPUT,
            SYNC_OUTPUT
        }

        private bool _isEnabled;
        private CentroTriggerStatus _status;

        public CentroTriggerChannel(int channelNumber)
        {
            ChannelNumber = channelNumber;
            // Setting IsEnabled to false also forces Status to DISABLED, so a new channel starts
            // disabled with the Disabled label.
            IsEnabled = false;
        }

        public int ChannelNumber { get; }
        /// <summary>
        /// The setter raises a change for StatusText only, not for Status itself, and it raises
        /// that change even when the value is the same.
        /// </summary>
        public CentroTriggerStatus Status
        {
            get => _status;
            set
            {
                _status = value;
                RaisePropertyChanged(nameof(StatusText));
            }
        }

        public string StatusText
        {
            get
            {
                // DISABLED and any value outside the enum both show the Disabled resource.
                switch (_status)
                {
                    case CentroTriggerStatus.START_INPUT:
                        return Resources.StartInput;
                    case CentroTriggerStatus.STOP_INPUT:
                        return Resources.StopInput;
                    case CentroTriggerStatus.START_STOP_INPUT:
                        return Resources.StartStopInput;
                    case CentroTriggerStatus.START_OUTPUT:
                        return Resources.StartOutput;
                    case CentroTriggerStatus.STOP_OUTPUT:
                        return Resources.StopOutput;
                    case CentroTriggerStatus.SYNC_OUTPUT:
                        return Resources.SyncOutput;
                    case CentroTriggerStatus.DISABLED:
                    default:
                        return Resources.Disabled;
                }
            }
        }

        /// <summary>
        /// Disabling a channel resets its status to DISABLED, while enabling leaves the status as
        /// it was. For this reason CentroTriggerConfigViewModel sets IsEnabled before Status.
        /// </summary>
        public bool IsEnabled
        {
            get => _isEnabled;
            set
            {
                _isEnabled = value;
                if (!_isEnabled)
                {
                    Status = CentroTriggerStatus.DISABLED;
                }
                RaisePropertyChanged(nameof(IsEnabled));
            }
        }
    }
}
