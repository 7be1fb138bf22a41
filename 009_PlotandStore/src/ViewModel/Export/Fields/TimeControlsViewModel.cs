/*
 * Holds the export time window in whole seconds for one trial. The upper limit MaxTime is the
 * trial's collection time rounded up, so 12.3 s gives 13, and reset sets the window to run from 0
 * to that limit. StartSeconds and EndSeconds copy each new value into TotalStart and TotalEnd,
 * which are the properties that get validated.
 */
using System;
using System.Windows.Input;
using EldaDex.Models;
using IxdaVik.BaseClasses;
using IxdaVik.Commands;
using Plot_and_Store.Properties;

namespace Plot_and_Store.ViewModel.Export.Fields
{
    public class TimeControlsViewModel : ValidateUserInputBase
    {
        public TimeControlsViewModel( MasterBridgeTrial trial )
        {
            _maxTime = Math.Ceiling(trial.CollectionTime);
            _resetTimeRange = new DelegateCommand( OnResetTimeRange );
            ResetTimeRange();
        }

        private readonly DelegateCommand _resetTimeRange;
        public ICommand ResetTime { get => _resetTimeRange; }

        /// <summary>
        /// Start is rounded to the nearest whole number with .NET's default to-even rule, so 2.5
        /// gives 2. End is rounded to two decimals and then up, so 10.004 gives 10 while 10.01
        /// gives 11.
        /// </summary>
        public void SetStartEndTime(double startTime, double endTime)
        {
            double roundStartTime = Math.Round(startTime);
            StartSeconds = (int)roundStartTime;
            var roundEndTime = Math.Ceiling(Math.Round(endTime, 2));
            EndSeconds = (int)roundEndTime;
        }

        private int _startSeconds;
        public int StartSeconds
        {
            get => _startSeconds;
            set
            {
                SetProperty( ref _startSeconds, value );
                TotalStart = StartSeconds;
            }                
        }

        private int _endSeconds;
        public int EndSeconds
        {
            get => _endSeconds;
            set 
            {
                SetProperty( ref _endSeconds, value );
                TotalEnd = EndSeconds;
            }               
        }

        private int _totalStart;
        public int TotalStart
        {
            get => _totalStart;
            set => SetProperty( ref _totalStart, value );
        }

        private int _totalEnd;
        public int TotalEnd
        {
            get => _totalEnd;
            set => SetProperty( ref _totalEnd, value );
        }

        private double _maxTime;
        public double MaxTime
        {
            get => _maxTime;
            set => SetProperty( ref _maxTime, value );
        }

        private void OnResetTimeRange(object obj)
        {
            ResetTimeRange();
        }

        /// <summary>
        /// When _maxTime is a whole number, as the constructor leaves it, the extra rounding leaves
        /// it unchanged, so 13 stays 13.
        /// </summary>
        private void ResetTimeRange()
        {
            StartSeconds = 0;
            var roundMaxTime = Math.Ceiling(Math.Round(_maxTime, 2));
            EndSeconds = (int)roundMaxTime;
        }

        /// <summary>
        /// The end must not pass MaxTime, and the start must be strictly earlier than the end, so a
        /// zero-length window such as 5 to 5 is rejected. Each rule is checked only for its own
        /// property name.
        /// </summary>
        protected override string ValidateProperty( string propertyName )
        {
            switch ( propertyName )
            {
                case nameof( TotalEnd ):
                    if ( Convert.ToDouble( TotalEnd ) > MaxTime )
                    {
                        return Resources.EndTimeOutOfRange;
                    }
                    break;
                case nameof( TotalStart ):
                    if ( TotalStart >= TotalEnd )
                    {
                        return Resources.StartTimeShouldBeBeforeEndTime;
                    }
                    break;
                default:
                    break;
            }

            return "";
        }
    }
}
