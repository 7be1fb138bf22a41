/*
 * Holds the per-trial streaming settings and keeps them consistent with a triggers view model
 * chosen for the connected base type. These settings are the trial name and number, comments,
 * start delay and timed collection length. Enabling certain triggers switches off and locks the
 * timed-collection and delayed-stream options. In the other direction, those options push their
 * on/off state into the triggers settings. GetNextTrialName advances the number without a change
 * notification, so RefreshContent is then needed for bindings to show the new number.
 */
using Evrelix.FileManager.FileManagement.Model;
using EldaDex.API;
using EldaDex.API.Enums;
using IxdaVik.BaseClasses;
using Plot_and_Store.Properties;
using System;
using System.Linq;
using Plot_and_Store.ViewModel.Triggers;
using Plot_and_Store.Model;

namespace Plot_and_Store.ViewModel.MainViewTab
{
    public class StreamingInfoViewModel : ValidateUserInputBase, IStreamingInfoProvider
    {

        /// <summary>
        /// Lowest delay offered to the view; IsDelayedStreamEnabled applies the same floor of 1
        /// when the option is switched on.
        /// </summary>
        private const int MIN_STREAM_DELAY = 1;
        public int MinimumStreamDelay { get; } = MIN_STREAM_DELAY;

        public StreamingInfoViewModel(ApiPipelineBridge apiBridge)
        {
            ITriggersViewModel triggersViewModel;
            // Base gets the legacy triggers, Centro gets triggers built from the configuration
            // manager's trigger settings, and every other base type falls through to the Lite
            // triggers.
            switch (apiBridge.TrignoBaseType)
            {
                case TrignoBaseType.Base:
                    triggersViewModel = new LegacyBaseTriggersViewModel();
                    break;
                case TrignoBaseType.Centro:
                    triggersViewModel = new CentroTriggersViewModel(apiBridge.ConfigurationManager.TriggerConfiguration);
                    break;
                default:
                    triggersViewModel = new TrignoLiteTriggersViewModel();
                    break;
            }
            TriggersSettings = triggersViewModel;
            TriggersSettings.PropertyChanged += OnTriggersSettingsPropertyChanged;
            // Replaces the initial -1 length with the current seconds value, which is still 0 at
            // this point.
            UpdateTimedCollectionLength();
        }

        #region Local Variables
        private bool _doDelayStream;
        private bool _doTimedCollection;
        private int _streamDelayAmount;
        private string _trialName = Resources.Trial;
        private string _trialNumber = "01";
        private int _timedCollectionLength = -1;
        private int _timedcollectionseconds;
        private bool _doAutoIncrementTrialNumber = true;
        private string _comments = "";
        private bool _isTimedCollectionEnabled;
        private bool _isTimedCollectionCheckboxEnabled = true;
        private bool _isDelayedStreamEnabled;
        private bool _isDelayedStreamCheckboxEnabled = true;
        #endregion

        #region Properties 

        public bool IsTimedCollectionEnabled
        {
            get => _isTimedCollectionEnabled;
            set
            {
                // The triggers settings only hear about real changes, but the clamp below runs on
                // every set to true: enabling with 0 seconds stores 1, which also updates
                // TimedCollectionLength to 1.
                if (SetProperty(ref _isTimedCollectionEnabled, value))
                    TriggersSettings.IsTimedStream = _isTimedCollectionEnabled;
                if (_isTimedCollectionEnabled)
                    TimedCollectionLengthSeconds = (TimedCollectionLengthSeconds < 1) ? 1 : TimedCollectionLengthSeconds;
            }
        }

        public bool IsTimedCollectionCheckboxEnabled
        {   
            get => _isTimedCollectionCheckboxEnabled;
            set => SetProperty(ref _isTimedCollectionCheckboxEnabled, value);
        }

        public bool IsDelayedStreamEnabled
        {
            get => _isDelayedStreamEnabled;
            set
            {
                // Same pattern as timed collection: the flag is mirrored into the triggers
                // settings on change, and a delay of 0 becomes 1 whenever the option is on.
                if (SetProperty(ref _isDelayedStreamEnabled, value))
                    TriggersSettings.IsDelayedStream = _isDelayedStreamEnabled;
                if (_isDelayedStreamEnabled)
                    StreamDelayAmount = (StreamDelayAmount < 1) ? 1 : StreamDelayAmount;
            }
        }

        public bool IsDelayedStreamCheckboxEnabled
        {
            get => _isDelayedStreamCheckboxEnabled;
            set => SetProperty(ref _isDelayedStreamCheckboxEnabled, value);
        }

        public ITriggersViewModel TriggersSettings { get; }

        public bool DoAutoIncrementTrialNumber
        {
            get => _doAutoIncrementTrialNumber;
            set
            {
                SetProperty(ref _doAutoIncrementTrialNumber, value);
            }
        }

        public int StreamDelayAmount
        {
            get => _streamDelayAmount;
            set
            {
                SetProperty(ref _streamDelayAmount, value);
            }
        }

        public string TrialName
        {
            get => _trialName;
            set
            {
                // A new name restarts numbering at "01" only when auto-increment is on; otherwise
                // the number is kept.
                var hasSetProperty = SetProperty(ref _trialName, value);
                if (hasSetProperty && DoAutoIncrementTrialNumber)
                    TrialNumber = "01";
            }
        }
        public string TrialNumber
        {
            get => _trialNumber;
            set
            {
                string numberString = ""; 
                // Input that is not an integer is ignored and the stored number stays; parsed
                // values are re-padded, so "3" is stored as "03".
                if (int.TryParse(value, out var number))
                {
                    numberString = IntToPaddedNumberString(number);
                    SetProperty(ref _trialNumber, numberString);

                }

            }
        }

        public int TimedCollectionLength
        {
            get => _timedCollectionLength;
            set
            {
                SetProperty(ref _timedCollectionLength, value);
            }
        }

        public int TimedCollectionLengthSeconds
        {
            get => _timedcollectionseconds;
            set
            {
                var hasSetProperty = SetProperty(ref _timedcollectionseconds, value);
                if (hasSetProperty)
                    UpdateTimedCollectionLength();
            }
        }


        public string Comments
        {
            get => _comments;
            set
            {
                SetProperty(ref _comments, value);
            }
        }

        #endregion Properties

        #region Public Methods

        public string GetNextTrialName()
        {
            // Builds the name from the current number before advancing it: with "Trial" and "01"
            // this returns "Trial_01" and leaves "02" stored for the next call.
            var currentTrialName = TrialName + "_" + _trialNumber;
            if (DoAutoIncrementTrialNumber && int.TryParse(_trialNumber, out var number))
            {
                int incrementedNumber = ++number;
                // Writes the field directly, so no change notification for TrialNumber is raised
                // here; RefreshContent raises it.
                _trialNumber = IntToPaddedNumberString(incrementedNumber);
            }
            return currentTrialName;
        }

        public void RefreshContent()
        {
            RaisePropertyChanged(nameof(TrialNumber));
        }

        #endregion Public Methods

        #region Private Methods

        private void UpdateTimedCollectionLength()
        {
            TimedCollectionLength = _timedcollectionseconds;
        }

        private void OnTriggersSettingsPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Start or stop input triggers turn timed collection off and lock its checkbox.
            if (TriggersSettings.IsStartInputTriggerEnabled || TriggersSettings.IsStopInputTriggerEnabled)
            {
                IsTimedCollectionCheckboxEnabled = false;
                IsTimedCollectionEnabled = false;
            }
            else
            {
                IsTimedCollectionCheckboxEnabled = true;
            }

            // Runs after the first block, so with only an output trigger enabled, the
            // timed-collection checkbox re-enabled above is disabled again; start or output
            // triggers also turn off and lock delayed streaming.
            if (TriggersSettings.IsStartInputTriggerEnabled || TriggersSettings.IsOutputTriggerEnabled)
            {
                IsDelayedStreamCheckboxEnabled = false;
                IsDelayedStreamEnabled = false;
                IsTimedCollectionCheckboxEnabled= false;
                IsTimedCollectionEnabled = false;
            }
            else
            {
                IsDelayedStreamCheckboxEnabled = true;
            }
        }

        /// <summary>
        /// Only TrialName is checked and an empty string means no error; a name of only spaces
        /// fails because it is trimmed first, and a name containing any of Trial.InvalidChars gets
        /// a message listing them.
        /// </summary>
        protected override string ValidateProperty(string propertyName)
        {
            var returnString = "";
            if (propertyName == nameof(TrialName))
            {
                if (string.IsNullOrEmpty(TrialName.Trim()))
                {
                    returnString = Resources.TrialNameCannotBeEmpty;
                }
                else if (Trial.ContainsInvalidChars(TrialName))
                {
                    returnString = string.Format(Resources.TrialNameCannotContainAnyOfTheFollowingCharacters0, string.Join(", ", Trial.InvalidChars()));
                }
            }
            return returnString;
        }

        #endregion Private Methods

        /// <summary>
        /// Pads only 1 to 9 with a leading zero: 7 gives "07", while 0, negatives and 10 or more
        /// are returned as is, such as "0" and "100".
        /// </summary>
        public string IntToPaddedNumberString(int value)
        {
            //assumes we don't want anything to exceed 99
            if (value >= 1 && value < 10)
            {
                return $"0{value}";
            }
            else
            {
                return value.ToString();
            }
        }
    }

}
