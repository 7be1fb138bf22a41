/*
 * Holds the metrics shown for a selected time window and fills them from an IMetricsCalculator.
 * CalculateMetrics trims trailing NaN padding from the samples and then sets each property, and
 * every setter raises its own change notification.
 */
using IxdaVik.BaseClasses;
using System;
using System.Collections.Generic;
using Evrelix.Plotter.Utility.MetricsCalculators;

namespace Evrelix.Plotter.ViewModel.Metrics
{
    public class MetricsViewModel : PropertyChangedBase
    {
        #region private backing fields 
        private double _deltaT;
        private double? _rms;
        private double? _pkpk;
        private double? _tpk;
        private double? _peakValue;
        private double? _integral;
        private string _units;
        #endregion

        #region Public Properties
        /// <summary>
        /// These setters raise PropertyChanged even when the new value equals the old one.
        /// </summary>
        public double DeltaT 
        { 
            get { return _deltaT; }
            set 
            {
                _deltaT = value;
                RaisePropertyChanged("DeltaT");
            }
        }
        public double? RMS 
        { 
            get { return _rms; }
            set 
            {
                _rms = value;
                RaisePropertyChanged("RMS");
            }
        }
        public double? PKPK 
        { 
            get { return _pkpk; }
            set 
            {
                _pkpk = value;
                RaisePropertyChanged("PKPK");
            }
        }
        public double? TPK 
        { 
            get { return _tpk; }
            set 
            {
                _tpk = value;
                RaisePropertyChanged("TPK");
            }
        }
        public double? PeakValue 
        { 
            get { return _peakValue; }
            set 
            {
                _peakValue = value;
                RaisePropertyChanged("PeakValue");
            }
        }
        public double? Integral 
        { 
            get { return _integral; }
            set 
            {
                _integral = value;
                RaisePropertyChanged("Integral");
            }
        }
        public string Units 
        { 
            get { return _units; }
            set 
            {
                _units = value;
                RaisePropertyChanged("Units");
            }
        }
        #endregion

        #region Constructor Dependencies

        private readonly IMetricsCalculator _metricsCalculator;

        #endregion

        #region Constructor

        public MetricsViewModel(IMetricsCalculator metricsCalculator)
        {
            _metricsCalculator = metricsCalculator;
        }

        #endregion

        #region Metrics Methods

        public void CalculateMetrics(double t1, double t2, List<double> yValues, double sampleRate, string channelUnits)
        {
            // edge case where we're removing NaN padding from the end of the yValue list for calculating metrics
            // we MUST REMOVE this padding from the RIGHT SIDE ONLY, or else the frequency calculations will be off
            for (var i = yValues.Count - 1; i >= 0; --i)
            {
                // Stops at the last real sample, so NaNs in the middle stay, e.g. [1, NaN, 2, NaN,
                // NaN] becomes [1, NaN, 2]. The caller's list is changed in place.
                if (!double.IsNaN(yValues[i])) break;
                yValues.RemoveAt(i);
            }

            // The absolute difference lets t1 and t2 come in either order.
            DeltaT = Math.Abs(t1 - t2);
            RMS = _metricsCalculator.GetRMS(yValues, sampleRate);
            // The peak pair that follows is deconstructed as (value, time) into PeakValue and TPK.
            PKPK = _metricsCalculator.GetPeakToPeak(yValues);
            (PeakValue, TPK) = _metricsCalculator.GetPeak(yValues, sampleRate);
            Integral = _metricsCalculator.GetIntegral(yValues, sampleRate);
            Units = channelUnits;
        }
        #endregion
    }
}
