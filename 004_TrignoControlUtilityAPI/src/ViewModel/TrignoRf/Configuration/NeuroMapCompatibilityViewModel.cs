using IxdaVik.BaseClasses;
using System.ComponentModel;

namespace TrignoControlUtility_API.ViewModel.TrignoRf.Configuration
{
    /// <summary>
    /// A ViewModel that stores information about the NeuroMap mode's configuration.
    /// </summary>
    public class NeuroMapCompatibilityViewModel
        : PropertyChangedBase
    {
        /// <summary>
        /// Stores whether this mode is a Galileo mode.
        /// </summary>
        private readonly bool _isGalileo;
        /// <summary>
        /// Stores whether this mode has an emgRate value of at least 2000Hz.
        /// </summary>
        private bool _hasEnoughSamplingRate;
        /// <summary>
        /// Stores whether this mode's range value is set to 11mV.
        /// </summary>
        private bool _NMRange;
        /// <summary>
        /// Stores whether this mode's bandwidth value is set to 20-450Hz.
        /// </summary>
        private bool _NMBandwidth;
        /// <summary>
        /// Stores whether a mode is currently selected.
        /// </summary>
        private bool _isConfigComplete;
        /// <summary>
        /// The application's configuration change service.
        /// </summary>
        private readonly TrignoControlUtility_API.Service.TrignoRf.ConfigurationService _configurationService;

        /// <summary>
        /// Creates a NeuroMapCompatibilityViewModel.
        /// </summary>
        /// <param name="isGalileo"></param>
        /// <param name="configurationService"></param>
        internal NeuroMapCompatibilityViewModel(bool isGalileo, TrignoControlUtility_API.Service.TrignoRf.ConfigurationService configurationService)
        {
            _isGalileo = isGalileo;
            _configurationService = configurationService;
            // The subscription is never removed here, so the service keeps this view model alive
            // for as long as the service lives.
            _configurationService.PropertyChanged += ConfigurationServicePropertyChanged;
            // Runs once up front so the flags reflect a mode that was already selected before this
            // view model existed.
            PopulateConfig();
        }

        /// <summary>
        /// Gets whether this mode is a Galileo mode.
        /// </summary>
        public bool IsGalileo => _isGalileo;
        /// <summary>
        /// Gets whether this mode's configuration is valid for NeuroMap.
        /// </summary>
        public bool IsValidConfig => _hasEnoughSamplingRate && _NMRange && _NMBandwidth && _isConfigComplete;
        /// <summary>
        /// Gets or sets whether this mode has an emgRate value of at least 2000Hz.
        /// </summary>
        public bool HasEnoughSamplingRate
        {
            get => _hasEnoughSamplingRate;
            set
            {
                SetProperty(ref _hasEnoughSamplingRate, value);
                // IsValidConfig is computed from four flags, so each flag setter must raise it as
                // well or bound views would show a stale result.
                RaisePropertyChanged(nameof(IsValidConfig));
            }
        }
        /// <summary>
        /// Gets or sets whether this mode's range value is set to 11mV.
        /// </summary>
        public bool NMRange
        {
            get => _NMRange;
            set
            {
                SetProperty(ref _NMRange, value);
                RaisePropertyChanged(nameof(IsValidConfig));
            }
        }
        /// <summary>
        /// Gets or sets whether this mode's bandwidth value is set to 20-450Hz.
        /// </summary>
        public bool NMBandwidth
        {
            get => _NMBandwidth;
            set
            {
                SetProperty(ref _NMBandwidth, value);
                RaisePropertyChanged(nameof(IsValidConfig));
            }
        }
        /// <summary>
        /// Gets or sets whether this mode configuration has been fully set.
        /// </summary>
        public bool IsConfigComplete
        {
            get => _isConfigComplete;
            set
            {
                SetProperty(ref _isConfigComplete, value);
                RaisePropertyChanged(nameof(IsValidConfig));
            }
        }

        /// <summary>
        /// Handles property changes of the configuration service.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ConfigurationServicePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change of SelectedMode triggers a refresh; edits inside the selected mode's
            // Configurations raise nothing here and leave the flags as they were.
            if (e.PropertyName == nameof(_configurationService.SelectedMode))
            {
                PopulateConfig();
            }
        }

        /// <summary>
        /// Updates this class's fields based on the currently selected mode.
        /// </summary>
        private void PopulateConfig()
        {
            // With no mode selected only IsConfigComplete is cleared; the other three flags keep
            // their previous values, but IsValidConfig is still false.
            if (_configurationService.SelectedMode == null)
            {
                IsConfigComplete = false;
                return;
            }
            IsConfigComplete = true;
            HasEnoughSamplingRate = false;
            NMRange = false;
            NMBandwidth = false;
            // A flag whose key is missing from Configurations stays false for this mode.
            foreach (var entry in _configurationService.SelectedMode.Configurations)
            {
                switch (entry.Key)
                {
                    case "emgRate":
                        // int.Parse throws on a non-numeric or empty rate; "2000" passes and
                        // "1926" does not.
                        HasEnoughSamplingRate = int.Parse(entry.Value) >= 2000;
                        break;
                    case "emgRange":
                        // Exact ordinal string match, so "11.0" or "11 " would not count as the 11
                        // mV range.
                        NMRange = entry.Value.Equals("11");
                        break;
                    case "bandwidth":
                        NMBandwidth = entry.Value.Equals("20-450");
                        break;
                }
            }
        }
    }
}
