/*
 * Keeps three trigger switches and controls which of them can be ticked during timed or delayed
 * streams. The stream flags are set from outside and can only be read here. Changing a stream flag
 * re-announces the CanClick properties that depend on it. GetTriggerConfigurer takes a snapshot of
 * the three switches into a new configurer.
 */
using EldaDex.API.Triggers;
using IxdaVik.BaseClasses;

namespace Plot_and_Store.ViewModel.Triggers
{
    internal class LegacyBaseTriggersViewModel : PropertyChangedBase,
        ITriggersViewModel
    {
        private bool _isOutputTriggerEnabled;
        private bool _isStartInputTriggerEnabled;
        private bool _isStopInputTriggerEnabled;
        private bool _isDelayedStream;
        private bool _isTimedStream;

        /// <summary>
        /// Output and start are locked for both timed and delayed streams, but stop is locked only
        /// for timed streams. For example, a delayed stream alone leaves only the stop box
        /// clickable.
        /// </summary>
        public bool CanClickOutputTriggerCheckbox => !IsTimedStream && !IsDelayedStream;
        public bool CanClickStartTriggerCheckbox => !IsTimedStream && !IsDelayedStream;
        public bool CanClickStopTriggerCheckbox => !IsTimedStream;

        public bool IsOutputTriggerEnabled
        {
            get => _isOutputTriggerEnabled;
            set => SetProperty(ref _isOutputTriggerEnabled, value);
        }

        public bool IsStartInputTriggerEnabled
        {
            get => _isStartInputTriggerEnabled;
            set => SetProperty(ref _isStartInputTriggerEnabled, value);
        }

        public bool IsStopInputTriggerEnabled
        {
            get => _isStopInputTriggerEnabled;
            set => SetProperty(ref _isStopInputTriggerEnabled, value);
        }

        public bool IsDelayedStream
        {
            private get => _isDelayedStream;
            set
            {
                // The CanClick properties are re-announced only when the value really changes.
                // Stop is left out because it does not depend on the delay.
                if (SetPropertyQuiet(ref _isDelayedStream, value))
                {
                    RaisePropertyChanged(nameof(CanClickOutputTriggerCheckbox));
                    RaisePropertyChanged(nameof(CanClickStartTriggerCheckbox));
                }
            }
        }

        public bool IsTimedStream
        {
            private get => _isTimedStream;
            set
            {
                if (SetPropertyQuiet(ref _isTimedStream, value))
                {
                    RaisePropertyChanged(nameof(CanClickStartTriggerCheckbox));
                    RaisePropertyChanged(nameof(CanClickStopTriggerCheckbox));
                    RaisePropertyChanged(nameof(CanClickOutputTriggerCheckbox));
                }
            }
        }

        /// <summary>
        /// The switch values are copied at call time, so later checkbox changes need a new
        /// configurer.
        /// </summary>
        public ITriggerConfigurer GetTriggerConfigurer() =>
            new LegacyBaseTriggerConfigurer(
                IsStartInputTriggerEnabled,
                IsStopInputTriggerEnabled,
                IsOutputTriggerEnabled);
    }
}
