/*
 * Holds the selectable state of one plot for one sensor. That state is a collection of
 * ChannelOptionViewModel children, selected and enabled flags, and optional bar-chart thresholds,
 * and it is also exposed through IPreStreamPlotInfo. Each constructor builds Channels, subscribes
 * every child's ChannelChangedEvent to OnChannelOptionChanged, and sets the dropdown and grid
 * flags from whether there are exactly 16 channels. State flows both ways: setting IsSelected or
 * IsEnabled pushes state down to the channels, while a channel change recomputes both flags from
 * the children. Threshold edits rebuild YThresholds through UpdateYThresholds.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Plot_and_Store.Model.Configuration;
using IxdaVik.Commands;
using Plotter.Enums;
using Plotter.Models;
using IxdaVik.BaseClasses;

namespace Plot_and_Store.ViewModel.MainViewTab.TrialSettings.PlotConfiguration
{
    public class PlotOptionViewModel : PropertyChangedBase, IPreStreamPlotInfo
    {
        private string _plotOptionString;
        private bool _isSelected;
        private bool _isEnabled;

        private bool _areChannelsManipulatable;

        private PlotType _type;

        private bool _areSubOptionsVisible;

        private readonly DelegateCommand _toggleDropdown;

        private AComponentDto _sensor;

        private string _name;
        private string _channelType;
        private bool _isMaizeGrid;

        //Barchart Stuff
        private double _maxThreshold;
        private double _minThreshold;
        private bool _isBarThresholdEnabled;
        /// <summary>
        /// Starts true, so turning thresholds on without touching the mode yields a single
        /// threshold taken from MaxThreshold.
        /// </summary>
        private bool _isSingleThresholdMode = true;
        /// <summary>
        /// Rebuilt by UpdateYThresholds: empty when thresholds are off, one value in single mode,
        /// otherwise min followed by max.
        /// </summary>
        public List<double> YThresholds { get; set; } = [];

        /// <summary>
        /// Raised by IsSelected only on an actual change, and by IsEnabled and AreSubOptionsVisible
        /// on every set, with PropertyChangedEventArgs naming the property.
        /// </summary>
        public event EventHandler<EventArgs> OptionChangedEvent;
        public PlotOptionViewModel(AComponentDto sensor)
        {
            _sensor = sensor;
            SensorName = _sensor.Name;
            // FillChannelNames replaces Channels, so it must run before the Count checks below.
            FillChannelNames(_sensor.Channels);
            PlotId = Guid.NewGuid();

            // Set through the property so each channel gets IsEnabled equal to its IsChannelActive
            // flag; this also raises OptionChangedEvent before anyone can have subscribed.
            IsEnabled = true;
            _areChannelsManipulatable = true;

            // With exactly 16 channels the dropdown starts collapsed and IsMaizeGrid is set; any
            // other count starts expanded with IsMaizeGrid false.
            _areSubOptionsVisible = Channels.Count != 16;

            _toggleDropdown = new DelegateCommand(ToggleDropdown);

            _isMaizeGrid = Channels.Count == 16;
        }

        /// <summary>
        /// SensorName is left null by this constructor, and ChannelType is taken from the first
        /// channel only.
        /// </summary>
        public PlotOptionViewModel(Guid sensorId, IEnumerable<ChannelDto> channels)
        {
            SensorGuid = sensorId;
            FillChannelNames(channels);
            PlotId = Guid.NewGuid();
            _channelType = GetChannelType(channels);

            IsEnabled = true;
            _areChannelsManipulatable = true;

            _areSubOptionsVisible = Channels.Count != 16;

            _toggleDropdown = new DelegateCommand(ToggleDropdown);

            _isMaizeGrid = Channels.Count == 16;
        }

        /// <summary>
        /// Channels is created here because this FillChannelNames overload only adds to an existing
        /// collection.
        /// </summary>
        public PlotOptionViewModel(Guid sensorId, IDictionary<string, bool> channelVis)
        {
            SensorGuid = sensorId;
            Channels = new ObservableCollection<ChannelOptionViewModel>();

            FillChannelNames(channelVis);
            PlotId = Guid.NewGuid();

            IsEnabled = true;
            _areChannelsManipulatable = true;

            _areSubOptionsVisible = Channels.Count != 16;
            _toggleDropdown = new DelegateCommand(ToggleDropdown);

            _isMaizeGrid = Channels.Count == 16;
        }

        public bool IsMaizeGrid
        {
            get => _isMaizeGrid;
            set => SetProperty(ref _isMaizeGrid, value);
        }

        public bool AreSubOptionsVisible
        {
            get => _areSubOptionsVisible;
            set
            {
                SetProperty(ref _areSubOptionsVisible, value);
                OptionChangedEvent?.Invoke(this, new PropertyChangedEventArgs(nameof(AreSubOptionsVisible)));
            }
        }

        public string SensorName
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }
        public string ChannelType
        {
            get => _channelType;
            set => SetProperty(ref _channelType, value);
        }
        public string PlotOptionString
        {
            get => _plotOptionString;
            set => SetProperty(ref _plotOptionString, value);
        }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                // SetProperty returns false when the value is unchanged, so the channel cascade
                // and OptionChangedEvent run only on a real change.
                if (SetProperty(ref _isSelected, value))
                {
                    if (Channels != null)
                    {
                        var noOtherChannelsEnabled = true;
                        // Only channels already selected are touched: their enabled state is
                        // refreshed, and when the plot is being deselected they are deselected
                        // too, so turning off a plot with channels A and B selected leaves both
                        // unselected.
                        foreach (var channel in Channels.Where(c => c.IsSelected))
                        {
                            noOtherChannelsEnabled = false;
                            channel.IsEnabled = IsEnabled && channel.IsChannelActive; //If the plot is not enabled dont allow the channels to be enabled
                            if(!value) channel.IsSelected = false;
                        }
                        // Reached only when turning the plot on with no channel selected; then
                        // every active channel is selected, not just one.
                        if (value && noOtherChannelsEnabled)
                        {
                            //I am doing this only for the bar chart, so that if all of the channsl are diabled it enables the one select chanel
                            foreach (var channel in Channels.Where(c => c.IsChannelActive))
                            {
                                channel.IsSelected = true;
                            }
                        }
                    }

                    OptionChangedEvent?.Invoke(this, new PropertyChangedEventArgs(nameof(IsSelected)));
                }
            }
        }

        public bool AreChannelsManipulatable
        {
            get => _areChannelsManipulatable;
            set => SetProperty(ref _areChannelsManipulatable, value);
        }

        public bool IsEnabled
        {
            get => _isEnabled;
            set
            {
                // Unlike IsSelected, the channel cascade and OptionChangedEvent below run on every
                // set, even when the value is unchanged.
                SetProperty(ref _isEnabled, value);
                if (Channels != null)
                {
                    foreach (var channel in Channels)
                    {
                        channel.IsEnabled = value && channel.IsChannelActive; //If the plot is not enabled dont allow the channels to be enabled
                    }
                }
                OptionChangedEvent?.Invoke(this, new PropertyChangedEventArgs(nameof(IsEnabled)));
            }
        }
        public double MaxThreshold
        {
            get => _maxThreshold;
            set
            {
                // Rounded to two decimals before comparing, so 3.456 is stored as 3.46.
                value = Math.Round(value, 2);
                // A max below the current min swaps the pair: with min 5 and a new max 2,
                // MinThreshold is set to 2 through its setter and max becomes the old 5.
                if (value < _minThreshold)
                {
                    (MinThreshold, _maxThreshold) = (value, _minThreshold);
                }
                else
                    _maxThreshold = value;

                RaisePropertyChanged(nameof(MaxThreshold));
                // Every set rebuilds YThresholds, so the list follows the current pair.
                UpdateYThresholds();
            }
        }

        public double MinThreshold
        {
            get => _minThreshold;
            set
            {
                value = Math.Round(value, 2);
                // Compared against the MaxThreshold property; a larger min swaps the pair, so with
                // min 1, max 4 and a new min 9, max becomes 9 and min becomes 4.
                if (value > MaxThreshold)
                {
                    (MaxThreshold, _minThreshold) = (value, _maxThreshold);
                }
                else
                    _minThreshold = value;

                RaisePropertyChanged(nameof(MinThreshold));
                UpdateYThresholds();
            }
        }

        public PlotType PlotType { get => _type; set => SetProperty(ref _type, value); }

        public bool IsBarThresholdEnabled
        {
            get => _isBarThresholdEnabled;
            set
            {
                // Only a real change rebuilds the threshold list.
                if (SetProperty(ref _isBarThresholdEnabled, value)) UpdateYThresholds();
            }
        }

        public bool IsSingleThresholdMode
        {
            get => _isSingleThresholdMode;
            set
            {
                if (SetProperty(ref _isSingleThresholdMode, value))
                    UpdateYThresholds();
            }
        }
        public ObservableCollection<ChannelOptionViewModel> Channels { get; set; }
        public Guid SensorGuid { get; set; }
        public Guid PlotId { get; set; }
        /// <summary>
        /// Builds a new dictionary on every read, keyed by InternalChannelName with the selection
        /// flag; channels that are neither active nor enabled are left out, and Add throws if two
        /// channels share an internal name.
        /// </summary>
        public Dictionary<string, bool> ChannelVisibility
        {
            get
            {
                var channelVisibility = new Dictionary<string, bool>();

                foreach (var channel in Channels.Where(c => c.IsChannelActive || c.IsEnabled))
                {
                    channelVisibility.Add(channel.InternalChannelName, channel.IsSelected);
                }

                return channelVisibility;
            }
        }

        public ICommand ToggleDropdownCommand => _toggleDropdown;

        /// <summary>
        /// Explicit interface members expose the same data through the interface's read-only types.
        /// </summary>
        IDictionary<string, bool> IPreStreamPlotInfo.ChannelVisibility => ChannelVisibility;

        IEnumerable<double> IPreStreamPlotInfo.YThresholds => YThresholds;

        public string PlotName { get; set; }
        public Guid StackId { get; set; }
        public bool IsInStack { get; set; }
        public double? YAxisMax { get; set; }


        void ToggleDropdown(object obj)
        {
            // Goes through the property, so PropertyChanged and OptionChangedEvent are raised.
            AreSubOptionsVisible = !AreSubOptionsVisible;
        }

        /// <summary>
        /// Creates a new collection and subscribes each child, so any channel change feeds back
        /// into OnChannelOptionChanged.
        /// </summary>
        void FillChannelNames(IEnumerable<ChannelDto> channels)
        {
            Channels = new ObservableCollection<ChannelOptionViewModel>();
            foreach (var channel in channels)
            {
                var channelVM = new ChannelOptionViewModel(channel);
                channelVM.ChannelChangedEvent += OnChannelOptionChanged;
                Channels.Add(channelVM);
            }
        }

        /// <summary>
        /// Adds to the existing Channels rather than creating it, so the caller must have
        /// initialised the collection first.
        /// </summary>
        void FillChannelNames(IDictionary<string, bool> channelVis)
        {
            foreach (var channel in channelVis)
            {
                var channelVM = new ChannelOptionViewModel(channel.Key, channel.Value, channel.Key);
                channelVM.ChannelChangedEvent += OnChannelOptionChanged;
                Channels.Add(channelVM);
            }
        }

        private string GetChannelType(IEnumerable<ChannelDto> channels)
        {
            var channel = channels.FirstOrDefault();
            return channel.Type;
        }

        /// <summary>
        /// Derives plot state from the children: selected if any channel is selected, enabled if
        /// any channel is enabled; setting these properties then cascades back down to the
        /// channels.
        /// </summary>
        void OnChannelOptionChanged(object sender, EventArgs e)
        {
            var selectChannel = Channels.Any(channel => channel.IsSelected);
            var enController = Channels.Any(channel => channel.IsEnabled);
            IsSelected = selectChannel;
            IsEnabled = enController;
        }

        /// <summary>
        /// Clears the list and YAxisMax first, so turning thresholds off leaves no earlier values
        /// behind.
        /// </summary>
        private void UpdateYThresholds()
        {
            //If no barchart, no thresholds
            YThresholds.Clear();
            YAxisMax = null;
            if (!IsBarThresholdEnabled)
                return;
            //If in single threshold mode, pass only maxThreshold
            if (IsSingleThresholdMode)
            {
                YThresholds.Add(MaxThreshold);
                return;
            }



            //Else, add min and max threshold
            YThresholds.Add(MinThreshold);
            YThresholds.Add(MaxThreshold);
        }
    }
}
