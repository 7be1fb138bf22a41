using System.Collections.Generic;
using System.Linq;
using IxdaVik.BaseClasses;
using Plot_and_Store.Properties;
using Evrelix.FileReader.ReportLayout.Input;
using IxdaVik.Commands;
using System.Windows.Input;
using System;
using IxdaVik.Enums;
using Plot_and_Store.ViewModel.Analytics.MetricSettings;

namespace Plot_and_Store.ViewModel.Analytics
{
    /// <summary>
    /// Holds the period of interest for analysis, either a time window or a range of reps, and
    /// keeps the active settings object in step with the trial's duration and rep count.
    /// </summary>
    public class PeriodOfInterestViewModel : PropertyChangedBase
    {
        // ==================== FIELDS ====================
        private MetricType _selectedMetric = MetricType.Time;
        /// <summary>
        /// Starts as Time to match _selectedMetric, but with duration and end time left at their
        /// defaults until TrialDuration is set.
        /// </summary>
        private IMetricSettings _metricSettings = new TimeMetricSettings();
        private bool _isCollapsed;
        private DelegateCommand _togglePeriodOfInterest;
        /// <summary>
        /// Starts at 1, and the setter never lets it fall to 0, so rep ranges always have at least
        /// one rep.
        /// </summary>
        private int _maxRepCount = 1;
        private double _trialDuration;

        // ==================== CONSTRUCTOR ====================
        public PeriodOfInterestViewModel()
        {
            // The options are display strings, so SelectedMetric binds and converts through the
            // same converter.
            MetricOptions = Enum.GetValues<MetricType>().Select(mt => _metricTypeConverter.ToOther(mt)).ToList();
            _togglePeriodOfInterest = new DelegateCommand(OnTogglePeriodOfInterest);
            IsCollapsed = true;
        }

        // ==================== PROPERTIES ====================

        /// <summary>
        /// Whether the data selector section of the UI is collapsed
        /// </summary>
        public bool IsCollapsed
        {
            get { return _isCollapsed; }
            set { SetProperty(ref _isCollapsed, value); }
        }

        /// <summary>
        /// Maximum number of reps across all trials
        /// </summary>
        public int MaxRepCount
        {
            get { return _maxRepCount; }
            set 
            {
                // Prevent max reps being set to 0
                if (value > 0)
                {
                    SetProperty(ref _maxRepCount, value);
                }

                // This runs even when the value was rejected, so rep settings are still synced to
                // the last valid count.
                if (MetricSettings is RepMetricSettings rep)
                {
                    rep.MaxRepCount = MaxRepCount;
                }
            }
        }

        /// <summary>
        /// Seconds in the trial
        /// </summary>
        public double TrialDuration
        {
            get { return _trialDuration; }
            set 
            { 
                SetProperty(ref _trialDuration, value);
                // A new duration also resets the end time to the full trial, so any end time the
                // user changed is lost. Rep settings are not affected.
                if (MetricSettings is TimeMetricSettings time)
                {
                    time.TrialDuration = TrialDuration;
                    time.EndTime = TrialDuration;
                }
            }
        }

        /// <summary>
        /// Rep that represents the start of the period of interest
        /// </summary>
        public int StartRep
        {
            // This is read through the current settings object and never raises its own change
            // notification.
            get { return MetricSettings.StartRep; }
        }

        /// <summary>
        /// Command to collapse/expand the period of interest section of the UI
        /// </summary>
        public ICommand TogglePeriodOfInterestCommand
        {
            get { return _togglePeriodOfInterest; }
        }

        /// <summary>
        /// Metric (time or reps) that will be used to defining the period of interest
        /// </summary>
        public string SelectedMetric
        {
            get { return _metricTypeConverter.ToOther(_selectedMetric); }
            set 
            { 
                // The enum is stored, and the setter converts back from the display string.
                // Settings are rebuilt only on a real change, which discards the previous range.
                if (SetProperty(ref _selectedMetric, _metricTypeConverter.ToEnum(value))) 
                {
                    SetMetricSettings();
                }
            }
        }

        /// <summary>
        /// Metric-specific settings (time, reps)
        /// </summary>
        public IMetricSettings MetricSettings
        {
            get { return _metricSettings; }
            set { SetProperty(ref _metricSettings, value); }
        }
        
        public List<string> MetricOptions { get; }

        // ==================== PRIVATE METHODS ====================

        /// <summary>
        /// Update the underlying metric settings object based on the selected metric
        /// </summary>
        private void SetMetricSettings()
        {
            // Each switch creates a fresh settings object spanning the whole trial, or the full
            // rep count. The default case falls back to Time.
            switch (_selectedMetric)
            {
                case MetricType.Time:
                    MetricSettings = new TimeMetricSettings() 
                    { 
                        TrialDuration = TrialDuration, 
                        EndTime = TrialDuration 
                    };
                    break;
                case MetricType.Reps:
                    RepMetricSettings repMetric = new RepMetricSettings() 
                    {
                        MaxRepCount = MaxRepCount, 
                    };
                    MetricSettings = repMetric;
                    break;
                default:
                    MetricSettings = new TimeMetricSettings() 
                    { 
                        TrialDuration = TrialDuration, 
                        EndTime = TrialDuration 
                    };
                    break;
            }
        }

        /// <summary>
        /// Toggle the collapsed status of the period of interest section of the UI
        /// </summary>
        private void OnTogglePeriodOfInterest(object obj)
        {
            IsCollapsed = !IsCollapsed;
        }
        
        // ==================== PUBLIC METHODS ====================
        
        public ITimeFilter GetRegionSelector()
        {
            return MetricSettings.GetTimeFilter();
        }
        
        // ==================== PRIVATE FIELDS ====================

        /// <summary>
        /// Converter to map the metric enum to a string
        /// </summary>
        private static readonly EnumHelper<MetricType, string> _metricTypeConverter = new MetricTypeConverter();

        // ==================== ENUMS ====================

        /// <summary>
        /// Types of metrics that the period of interest selector can be based on
        /// </summary>
        public enum MetricType
        {
            /// <summary>
            /// Trial duration in seconds
            /// </summary>
            Time,

            /// <summary>
            /// Repetition counts
            /// </summary>
            Reps,
        }

        private class MetricTypeConverter : EnumHelper<MetricType, string>
        {
            protected override Dictionary<MetricType, string> Conversions { get; } = new Dictionary<MetricType, string>
            {
                {MetricType.Time, Resources.Time},
                {MetricType.Reps, Resources.RepsPeriodOfInterestDropdown},
            };
        }

        /// <summary>
        /// Restores a saved filter. Values are clamped to the current trial, for example a saved
        /// end of 30 s on a 20 s trial becomes 20 s. The field is set directly, so no
        /// SelectedMetric change is raised.
        /// </summary>
        public void LoadConfiguration(ITimeFilter timeFilter)
        {
            if (timeFilter is TimeSpanFilter timeSpan)
            {
                _selectedMetric = MetricType.Time;
                // This call is replaced straight after by the clamped settings.
                SetMetricSettings();
                MetricSettings = new TimeMetricSettings() 
                {
                    TrialDuration = TrialDuration, 
                    EndTime = Math.Min(TrialDuration, timeSpan.EndTime),
                    StartTime = Math.Min(TrialDuration, timeSpan.StartTime),
                };
            }
            else if (timeFilter is RepsFilter reps)
            {
                _selectedMetric = MetricType.Reps;
                SetMetricSettings();
                var repSettings = new RepMetricSettings()
                {
                    MaxRepCount = MaxRepCount,
                };
                // Both ends are clamped to MaxRepCount, for example a saved range of 3 to 12 with
                // 10 reps becomes 3 to 10.
                repSettings.StartRep = Math.Min(reps.StartRep, MaxRepCount);
                repSettings.EndRep = Math.Min(reps.EndRep, MaxRepCount);
                MetricSettings = repSettings;
            }
            else
            {
                // Any filter type other than time span or reps cannot be restored.
                throw new InvalidOperationException($"Unknown region selector {timeFilter}");
            }
        }
    }
}
