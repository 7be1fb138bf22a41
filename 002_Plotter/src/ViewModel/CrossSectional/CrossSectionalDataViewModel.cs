using Evrelix.Plotter.Utility.PlotData;
using Plotter.ViewModel.Abstract;
using Plotter.ViewModel.CrossSectional;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Plotter.ViewModel.CrossSectional
{
    /// <summary>
    /// Base for displays that show one number per channel, taken as the live value, the middle
    /// value or the value at a chosen time.
    /// </summary>
    public abstract class CrossSectionalDataViewModel : GenericPlot
    {
        protected PlotDataDepot dataDepot = PlotDataDepot.Instance;
        /// <summary>
        /// Length of the throttle window; with 1000 ms, refreshes via Update are skipped for one
        /// second after SetValuesWithCooldown starts a cooldown.
        /// </summary>
        protected const int UPDATE_FREQUENCY_MS = 1000; // ms

        private Dictionary<Guid,double> numberValues;
        public abstract void SetValue(Guid chanId);
        private bool _isOnCooldown;

        public CrossSectionalDataViewModel(Guid plotId, Plotter.Enums.PlotType plotType) : base(plotId, plotType)
        {
            numberValues = new Dictionary<Guid, double>();
            ChannelIds = new List<Guid>();

            IsActive = true;
        }

        public bool IsActive { get; set; }

        public List<Guid> ChannelIds { get; set; }

        public Dictionary<Guid, double> NumberValues
        {
            get => numberValues;
            set
            {
                numberValues = value;
                // The field is assigned before SetProperty, so if SetProperty compares old and new
                // values, it may see no change and skip the notification.
                SetProperty (ref numberValues, value);
            }
        }


        public virtual void Update()
        {
            // Only Update honours the cooldown; UpdatePost and SetValuesByTime always refresh.
            if (IsActive && !_isOnCooldown)
            {
                foreach (Guid chanId in ChannelIds)
                {

                    var value = dataDepot.GetLastValue(chanId);
                    // A NaN reading leaves the channel's previous value in place instead of
                    // overwriting it.
                    if (!double.IsNaN(value)) NumberValues[chanId] = value;

                }

                SetValues();
            }
        }

        public virtual void UpdatePost()
        {
            foreach (Guid chanId in ChannelIds)
            {
                var value = dataDepot.GetMiddleValue(chanId);
                if (!double.IsNaN(value)) NumberValues[chanId] = value;
            }

            SetValues();
        }

        /// <summary>
        /// This method sets the plot value at a given time. It goes to the PlotData classes and determines the 
        /// index of the element in the list that is closest to target.
        /// </summary>
        /// <param name="seconds">The time in seconds.</param>
        public void SetValuesByTime(double seconds)
        {
            foreach (Guid chanId in ChannelIds)
            {
                var value = dataDepot.GetValueByTime(chanId, seconds);
                // A null result means no value was found for that time, and the channel keeps its
                // previous value.
                if (value != null) NumberValues[chanId] = (double)value;

            }

            SetValues();
        }

        /// <summary>
        /// Sets and updates the display values on plot with a throttle.
        /// </summary>
        public void SetValuesWithCooldown()
        {
            // Values are pushed immediately and only later refreshes through Update are throttled,
            // so the first call is never delayed.
            SetValues();
            CooldownCounter();
        }

        /// <summary>
        /// Sets and updates the display values on plot.
        /// </summary>
        public virtual void SetValues()
        {
            foreach (Guid chanId in ChannelIds)
            {
                SetValue(chanId);
            }
        }

        /// <summary>
        /// Starts a cooldown period of UPDATE_FREQUENCY_MS for updating cross-sectionals for any value with a signal emitter.
        /// </summary>
        protected async void CooldownCounter()
        {
            // Calls made during an active cooldown do not extend it; the window always ends
            // UPDATE_FREQUENCY_MS after it started.
            if (_isOnCooldown) return;

            _isOnCooldown = true;
            // The method is async void, so callers return at once; it runs on the caller's
            // context, so the flag is reset on the same thread.
            await Task.Delay(UPDATE_FREQUENCY_MS);
            _isOnCooldown = false;
        }

        /// <summary>
        /// Populates the channel id list and dictionary with the given parameters and initializes dictionary values.
        /// </summary>
        /// <param name="chanIds">List of channel ids</param> 
        protected void FillChannelIds(List<Guid> chanIds)
        {

            ChannelIds = chanIds;
            // Dictionary.Add throws if a channel id is already a key, so this must run once per
            // id, and duplicate ids in chanIds throw.
            foreach (Guid id in ChannelIds) NumberValues.Add(id, 0);
        }

        /// <summary>
        /// Searches a sorted list for the value closest to the input.
        /// </summary>
        /// <param name="l">a sorted list of doubles</param>
        /// <param name="value">a double value to find the closest value for in the list.</param>
        /// <returns>The index of the value closest to the input, or -1 if the value lies below the start of the list.</returns>
        private int FindClosestXValue(IList<double> l, double value)
        {
            int start = 0;
            // With an empty list, end is -1, and ElementAt(0) throws on the first pass.
            int end = l.Count() - 1;
            int mid = 0;

            do
            {
                mid = start + (end - start) / 2;

                if (value > l.ElementAt(mid)) start = mid + 1;
                else end = mid - 1;

            }
            while (start <= end);

            // The -1 result requires value to be more than 1 below the first element; for example,
            // with l[0] = 5, value 4.5 returns 0 and value 3.9 returns -1.
            if (mid == 0 && value + 1 < l[0]) return -1;

            // The returned index is the last midpoint probed, which is next to the closest element
            // but not always the nearest one.
            return mid;

        }
    }
}
