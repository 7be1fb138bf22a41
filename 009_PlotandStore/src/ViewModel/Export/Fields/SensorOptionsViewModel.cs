/*
 * Tracks which channels of a single trial are chosen for export and the highest sample rate among
 * them, for the option to sync all sample rates. With one trial it watches every channel's
 * PropertyChanged, and on any change it rebuilds the list of selected channel Guids and recomputes
 * MaxSampleRate, which refreshes SyncSampleRatesText. With several trials no sensors are loaded,
 * the text falls back to the generic sync label and an empty selection is not an error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EldaDex.Models;
using IxdaVik.BaseClasses;
using Plot_and_Store.Properties;

namespace Plot_and_Store.ViewModel.Export.Fields
{
    public class SensorOptionsViewModel : ValidateUserInputBase
    {
        private readonly IEnumerable< MasterBridgeComponent > _allSensors;
        private List< Guid > _selectedSensors;
        private double _maxSampleRate;
        private bool _isSyncSamplingRates;

        /// <summary>
        /// With several trials, _allSensors, _selectedSensors and _maxSampleRate keep their
        /// defaults. With one trial the selection is gathered before FindMaxSampleRate runs,
        /// because that method reads SelectedSensors.
        /// </summary>
        public SensorOptionsViewModel( MasterBridgeTrial[] trials )
        {
            OnlyOneTrial = trials.Length == 1;
            if ( OnlyOneTrial )
            {
                var trial = trials[0];
                _allSensors = trial.Components;
                _selectedSensors = GetSelectedSensors();
                foreach ( var sensor in _allSensors )
                {
                    foreach ( var channel in sensor.Channels )
                    {
                        channel.PropertyChanged += OnChannelPropertyChanged;
                    }
                }

                _maxSampleRate = FindMaxSampleRate();
            }
            _isSyncSamplingRates = false;
        }

        public bool OnlyOneTrial { get; }

        /// <summary>
        /// With one trial the rate is formatted with no decimals and with group separators for the
        /// current culture, so 2000 becomes "2,000" under English formatting.
        /// </summary>
        public string SyncSampleRatesText
        {
            get
            {
                string maxSampleRateText = $"{MaxSampleRate:N0}";
                if ( !OnlyOneTrial )
                {
                    return Resources.SyncAllSampleRates;
                }

                return string.Format( Resources.SyncAllSampleRatesTo0Hz, maxSampleRateText );
            }
        }

        public double MaxSampleRate
        {
            get => _maxSampleRate;
            set
            {
                if ( SetProperty( ref _maxSampleRate, value ) )
                {
                    RaisePropertyChanged( nameof( SyncSampleRatesText ) );
                }
            }
        }

        public bool IsSyncSamplingRates
        {
            get => _isSyncSamplingRates;
            set => SetProperty( ref _isSyncSamplingRates, value );
        }

        public IEnumerable< MasterBridgeComponent > Sensors => _allSensors;

        /// <summary>
        /// Called on every channel property change. The Guid list is a new instance each time, and
        /// MaxSampleRate is recomputed from it afterwards so the two stay in step.
        /// </summary>
        public void UpdateSelectedChannels()
        {
            SelectedSensors = GetSelectedSensors();
            RaisePropertyChanged( nameof( SelectedSensors ) );
            MaxSampleRate = FindMaxSampleRate();
        }

        /// <summary>
        /// Collects channel Guids, not sensor ones: every channel that is both selected and
        /// displayed.
        /// </summary>
        private List< Guid > GetSelectedSensors()
        {
            return new List< Guid >( Sensors
                .SelectMany( ( MasterBridgeComponent sensor ) => sensor.Channels )
                .Where( (MasterBridgeChannel channel) => channel.IsSelected && channel.DisplayChannel )
                .Select( (MasterBridgeChannel channel) => channel.Guid ) );
        }

        /// <summary>
        /// Takes the largest SampleRate among channels whose Guid is in SelectedSensors, so
        /// selected channels at 1000 and 2000 Hz give 2000; with nothing selected it returns 0.
        /// </summary>
        private double FindMaxSampleRate()
        {
            var maxSampleRate = 0.0;
            foreach ( var sensor in _allSensors )
            {
                foreach ( var channel in sensor.Channels )
                {
                    if ( channel.SampleRate > maxSampleRate && SelectedSensors.Contains( channel.Guid ) )
                    {
                        maxSampleRate = channel.SampleRate;
                    }
                }
            }
            return maxSampleRate;
        }

        public List< Guid > SelectedSensors 
        {
            get => _selectedSensors;
            set => SetProperty( ref _selectedSensors, value );
        }

        /// <summary>
        /// A null or empty selection is an error only when there is one trial.
        /// </summary>
        protected override string ValidateProperty( string propertyName )
        {
            if ( propertyName == nameof( SelectedSensors ) )
            {
                if ( SelectedSensors == null || !SelectedSensors.Any() )
                {
                    if ( OnlyOneTrial )
                    {
                        return Resources.SelectAtLeastOneChannel;
                    }
                }
            }
            return "";
        }

        private void OnChannelPropertyChanged(object obj, EventArgs e)
        {
            UpdateSelectedChannels();
        }
    }
}
