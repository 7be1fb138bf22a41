using Evrelix.FileReader.ReportLayout.Input;
using Plot_and_Store.Model.Analytics;
using Plot_and_Store.ViewModel.Analytics.EventMarkers;
using System;
using System.ComponentModel;
using System.Globalization;

namespace Plot_and_Store.ViewModel.Analytics.TemplateGenerators
{
    /// <summary>
    /// Holds the report inputs shared by every channel, a threshold and a global event-region
    /// choice, and reports whether the ones the current configuration asks for are filled in.
    /// </summary>
    public class GlobalTemplateInputsViewModel : IxdaVik.BaseClasses.PropertyChangedBase
    {
        private double? _threshold;
        private ReportInputConfiguration _inputConfiguartion;
        private string _thresholdText = "";

        public GlobalTemplateInputsViewModel(ReportInputConfiguration inputConfig, AnalyticsTrialViewModel trial)
        {
            _inputConfiguartion = inputConfig;
            GlobalEventRegionSelector = new EventMarkerGroupSelectorViewModel(trial);
            // Only changes to AreSelectionsComplete on the selector are forwarded, through the
            // weak event manager, so the selector does not keep this view model alive.
            PropertyChangedEventManager.AddHandler(GlobalEventRegionSelector, OnMarkerSelectionsChanged, nameof(EventMarkerGroupSelectorViewModel.AreSelectionsComplete));
        }

        /// <summary>
        /// Swapping the configuration can change which inputs are required, so every property
        /// that depends on it is raised here.
        /// </summary>
        public void UpdateInputConfiguration(ReportInputConfiguration config)
        {
            _inputConfiguartion = config;
            RaisePropertyChanged(nameof(UsesThreshold));
            RaisePropertyChanged(nameof(UsesGlobalEventRegions));
            RaisePropertyChanged(nameof(AreSelectionsComplete));
        }

        public bool UsesThreshold => _inputConfiguartion.UsesThreshold;
        public bool UsesGlobalEventRegions => _inputConfiguartion.GlobalGroupSelector;

        public string ThresholdText
        {
            get => _thresholdText;
            // The text is always stored, but Threshold only changes when the text parses or is
            // empty. Empty text clears the threshold; unparsable text keeps the last good one.
            set
            {
                SetProperty(ref _thresholdText, value);
                if (double.TryParse(value, NumberStyles.Any, CultureInfo.CurrentCulture, out var r))
                {
                    Threshold = r;
                }
                else if (string.IsNullOrWhiteSpace(value))
                {
                    Threshold = null;
                }
            }
        }

        public double? Threshold
        {
            get => _threshold;
            set
            {
                // Rounded to three decimals before storing, for example 1.23456 becomes 1.235, so
                // the stored threshold can differ from the typed text.
                double? r = value == null ? null : Math.Round((double)value, 3);
                SetProperty(ref _threshold, r);
                RaisePropertyChanged(nameof(AreSelectionsComplete));
            }
        }

        public EventMarkerGroupSelectorViewModel GlobalEventRegionSelector { get; }

        /// <summary>
        /// True when every input the configuration uses has a value. Inputs it does not use never
        /// block completion.
        /// </summary>
        public bool AreSelectionsComplete
        {
            get
            {
                if (UsesGlobalEventRegions && !GlobalEventRegionSelector.AreSelectionsComplete)
                {
                    return false;
                }
                if (UsesThreshold && !Threshold.HasValue)
                {
                    return false;
                }
                return true;
            }
        }

        private void OnMarkerSelectionsChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(nameof(AreSelectionsComplete));
        }

        public GlobalInput GetGlobalInput()
        {
            return new GlobalInput(Threshold, GlobalEventRegionSelector.GetRegionSelector());
        }

        /// <summary>
        /// The threshold is restored through ThresholdText, so it is formatted and parsed in the
        /// current culture and goes through the same rounding. A null threshold becomes empty text,
        /// which clears any earlier threshold.
        /// </summary>
        public void LoadConfiguration(GlobalInput template)
        {
            ThresholdText = template.Threshold?.ToString() ?? "";
            // A template without a region selector leaves the current region choices as they are.
            if (template.RegionSelector != null)
            {
                GlobalEventRegionSelector.LoadConfiguration(template.RegionSelector);
            }
        }
    }
}
