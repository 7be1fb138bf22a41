/*
 * Base user control that forwards the ticks of a DispatcherTimer to a DataContext implementing
 * IDispatcherTimerModel. The timer runs only between Loaded and Unloaded, and on Loaded the
 * interval is first taken from the model's UpdateInterval. Changing the priority or the interval
 * replaces the timer, and the new one is started if the old one was running.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Evrelix.WpfToolkit.BaseClasses;

namespace IxdaVik.Controls
{
    public abstract class DispatcherTimerUserControl : UserControl
    {
        private DispatcherTimer Timer = null;
        private DispatcherPriority _dispatcherPriority;
        private TimeSpan _intervalMs;

        public DispatcherTimerUserControl(DispatcherPriority dispatcherPriority,
                                          int interval_ms)
        {
            _dispatcherPriority = dispatcherPriority;
            // The interval is given in milliseconds: the default 500 becomes a half-second
            // TimeSpan.
            _intervalMs = new TimeSpan(0, 0, 0, 0, interval_ms);
            // The timer is created here but not started; Loaded starts it.
            CreateTimer();
            this.Loaded += new RoutedEventHandler(OnLoad);
            this.Unloaded += new RoutedEventHandler(OnUnload);
        }

        public DispatcherTimerUserControl(int interval_ms) : this(DispatcherPriority.Render, interval_ms) { }
        public DispatcherTimerUserControl() : this(DispatcherPriority.Render, 500) { }

        /// <summary>
        /// Assigning an equal value does nothing; a different value rebuilds the timer through
        /// CreateTimer.
        /// </summary>
        protected DispatcherPriority DispatcherPriority
        {
            get { return _dispatcherPriority; }
            set {
                if (_dispatcherPriority != value)
                {
                    _dispatcherPriority = value;
                    CreateTimer();
                }
            }
        }
        protected TimeSpan Interval
        {
            get { return _intervalMs; }
            set {
                if (_intervalMs != value)
                {
                    _intervalMs = value;
                    CreateTimer();
                }
            }
        }

        private void CreateTimer()
        {
            // Whether the old timer was running decides whether the replacement starts, so a
            // change while loaded keeps ticks coming and a change before Loaded does not start
            // them early.
            bool enabled = false;
            if (Timer != null)
            {
                enabled = Timer.IsEnabled;
                if (enabled)
                {
                    Timer.Stop();
                }
            }
            Timer = new DispatcherTimer(DispatcherPriority, this.Dispatcher);
            Timer.Interval = Interval;
            if (enabled) StartSubscribeTimer();
        }

        private void OnTick(object sender, EventArgs e)
        {
            // The DataContext is read on every tick, so a new DataContext takes effect without a
            // restart; a context of another type makes the tick do nothing.
            IDispatcherTimerModel dispatcherTimerModel = this.DataContext as IDispatcherTimerModel;
            if (dispatcherTimerModel != null)
            {
                dispatcherTimerModel.OnTimerTick();
            }
        }

        private void OnLoad(object sender, EventArgs e)
        {
            IDispatcherTimerModel dispatcherTimerModel = this.DataContext as IDispatcherTimerModel;
            if (dispatcherTimerModel != null)
            {
                Interval = dispatcherTimerModel.UpdateInterval;
            }
            this.Dispatcher.Invoke(new Action(() => StartSubscribeTimer()));
        }
        private void OnUnload(object sender, EventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() => StopUnsubscribeTimer()));
        }
        /// <summary>
        /// Each call adds one Tick subscription and is paired through Loaded and Unloaded with
        /// StopUnsubscribeTimer, which removes it.
        /// </summary>
        private void StartSubscribeTimer()
        {
            Timer.Tick += new EventHandler(OnTick);
            Timer.Start();
        }

        private void StopUnsubscribeTimer()
        {
            Timer.Stop();
            Timer.Tick -= new EventHandler(OnTick);
        }

    }
}
