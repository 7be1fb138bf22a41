/*
 * Shows one channel's value as rounded text in its own view. NumberValue only stores the incoming
 * sample and, on its first assignment, starts a dispatcher timer. Each tick formats the stored
 * value into StringValue, so the text changes at the timer rate rather than on every sample.
 * SetPostMode shortens that rate, and SetUpdateTimerOff stops the ticks.
 */
using Plotter.Enums;
using Plotter.Model;
using Plotter.View.BigNumber;
using Plotter.ViewModel.Overlay;
using SciChart.Charting.Model.ChartData;
using SciChart.Charting.Model.ChartSeries;
using SciChart.Charting.Model.DataSeries;
using SciChart.Core.Extensions;
using SciChart.Data.Model;
using System;
using System.Collections.Concurrent;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Media;
using System.Windows.Threading;
using Application = System.Windows.Application;
using Brushes = System.Windows.Media.Brushes;
using FontFamily = System.Windows.Media.FontFamily;

namespace Plotter.ViewModel.CrossSectional.BigNumber
{
    public class BigNumberViewModel : IxdaVik.BaseClasses.PropertyChangedBase
    {
        #region Properties

        public BigNumberView View
        {
            get
            {
                return _view;
            }

            set
            {
                // Assigning a view also binds it to this view model through DataContext.
                _view = value;
                _view.DataContext = this;
            }
        }

        public string StringValue
        {
            get
            {
                return _stringValue;
            }
            set
            {
                _stringValue = value;
                SetProperty(ref _stringValue, value, nameof(StringValue));
                RaisePropertyChanged("StringValue");
            }
        }

        public double NumberValue
        {
            get
            {
                return _numberValue;
            }

            set
            {
                // No change notification is raised here; the next timer tick turns the stored
                // value into StringValue, and values that arrive between ticks are overwritten.
                _numberValue = value;

                // Only the first assignment starts the timer, so later samples just replace the
                // stored value.
                if(!_timerStarted)
                {
                    SetUpdateTimerOn();
                    _timerStarted = true;
                }

            }
        }

        public string Unit
        {
            get
            {
                return _unit;
            }
            set
            {
                _unit = value;
                SetProperty(ref _unit, value, nameof(Unit));
                RaisePropertyChanged("Unit");
            }
        }

        public Guid ChannelId { get; set; }

        public string ChannelName { get; set; }

        public string Name { get; set; }

        public bool ForceNoDecimal { get; set; }


        public Brush TextColor
        {
            get
            {
                return _textColor;
            }
            set
            {
                _textColor = value;
                SetProperty(ref _textColor, value, nameof(TextColor));
                RaisePropertyChanged(nameof(TextColor));
            }
        }

        #endregion

        #region Fields

        /// <summary>
        /// Digits kept after the point, so 3.14159 shows as "3.14".
        /// </summary>
        private const int NUM_DECIMAL_PLACES = 2;

        private readonly DispatcherTimer _timer;

        private bool _timerStarted; 
        private BigNumberView _view;
        private string _stringValue;
        private string _unit;
        private double _numberValue;
        private System.Windows.Media.Brush _textColor;

        #endregion

        public BigNumberViewModel()
        {
            View = new BigNumberView();

            /// Timer that will, on tick, set value to display to the current value
            _timer = new DispatcherTimer(DispatcherPriority.Render, _view.Dispatcher);
            // The timer is tied to the view's dispatcher at render priority, so ticks and the
            // StringValue update run on the view's UI thread; it stays stopped until the first
            // NumberValue.
            _timer.Interval = new TimeSpan(0, 0, 0, 0, 500); //1000 is 1 second, now updating every 1/2 a second (nyquist)

            // The text reads "-" until a tick formats a real value.
            SetNullValue();
            TextColor = Brushes.White;
        }

        public BigNumberViewModel(System.Windows.Media.Color? textColor) : this()
        {
            // A null color keeps the white brush set by the chained parameterless constructor.
            if (textColor != null)
            {
                var color = (System.Windows.Media.Color)textColor;
                TextColor = new SolidColorBrush(color);
            }
        }

        public void SetValue(double value)
        {
            // Double.MaxValue and NaN both count as no value and show "-".
            if(value == Double.MaxValue || Double.IsNaN(value))
            {
                SetNullValue();
                return;
            }

            if(ForceNoDecimal)
            {
                // Math.Round without a mode rounds halves to even, so 2.5 shows "2" and 3.5 shows
                // "4".
                StringValue = $"{Math.Round(value)}";
                return;
            }

            // Interpolation formats with the current culture, so the decimal separator follows it;
            // 12.345 gives 12.34 by the same half-to-even rule.
            StringValue = $"{Math.Round((double)value, NUM_DECIMAL_PLACES)}";
        }

        public void SetNullValue()
        {
            StringValue = $"-";
        }

        public void SetValue()
        {
            SetValue(NumberValue);
        }

        public void SetUpdateTimerOn()
        {
            _timer.Tick += TimerTick;
            _timer.Start();
        }

        public void SetUpdateTimerOff()
        {
            // _timerStarted stays true, so later NumberValue assignments do not restart the timer;
            // only SetUpdateTimerOn does.
            _timer.Stop();
            _timer.Tick -= TimerTick;
        }

        private void TimerTick(object sender, EventArgs e)
        {
            SetValue();
        }

        public void SetPostMode()
        {
            // One tick every 50 ms instead of the 500 ms set in the constructor.
            _timer.Interval = new TimeSpan(0, 0, 0, 0, 50);
        }
    }
}
