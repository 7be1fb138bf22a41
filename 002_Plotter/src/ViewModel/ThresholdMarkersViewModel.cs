/*
 * Configures a threshold-marker transform. The user sets a source channel, direction, debounce,
 * offset, marker names and an optional event limit. On Add, these are packaged with the horizontal
 * line's Y value and the range and channel selections into a single CreateThresholdTransform
 * event. Construction picks a default component and channel that prefer the RMS type, builds one
 * direction option per enum value and starts at Ascending. Group choice is delegated to
 * SelectGroupMenuViewModel, whose result RequestGroup copies into SelectedGroup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using IxdaVik.Commands;
using IxdaVik.Enums;
using Plotter.Enums;
using Plotter.Events;
using Plotter.Model;
using Plotter.Models;
using Plotter.ViewModel.Controls;
using Plotter.ViewModel.Markers;
using Plotter.ViewModel.Overlay;
using Evrelix.Plotter.Utility.PlotData;
using Evrelix.Plotter.Events;
using Evrelix.Plotter.Properties;

namespace Plotter.ViewModel {
    public class ThresholdMarkersViewModel : TransformPlotOverlayBaseViewModel {

        /// <summary>
        /// When picking defaults, the channel type is matched by exact string equality.
        /// </summary>
        private const string DEFAULT_CHANNEL_TYPE = "RMS";

        private double _debounceTime;
        private double _offset;
        private ThresholdDirectionOption _selectedDirection;
        private bool _generatePairs;
        private bool _limitEventCount;

        private ChannelSelectionViewModel _channelSelectionViewModel;
        /// <summary>
        /// This field is written by RequestGroup and is not read within this class.
        /// </summary>
        public EventMarkerTreeNode SelectedGroup;

        // event name text fields
        private string _markerName = "T";
        private string _marker1Name = Resources.On;
        private string _marker2Name = Resources.Off;
        /// <summary>
        /// Sent only while LimitEventCount is set.
        /// </summary>
        private int _eventCount = 1;

        public ThresholdMarkersViewModel(List<IPlotterComponent> plotterComponents,
                                         PlotDataDepot dataDepot,
                                         PlotMarkerManager plotMarkerManager)
            : base(plotterComponents) {

            SelectGroupMenuViewModel = new SelectGroupMenuViewModel(plotMarkerManager);
            _channelSelectionViewModel = new ChannelSelectionViewModel(plotterComponents);

            // Use RMS data by default for thresholds since it won't have any crazy oscillations
            // If we can't use an RMS channel just default to the first one
            SelectedComponent =
                PlotterComponents.FirstOrDefault(comp => comp.Channels.Any(channel => channel.ChannelType.Equals(DEFAULT_CHANNEL_TYPE)))
                ?? PlotterComponents.FirstOrDefault();

            // The component falls back from the first one with an RMS channel to the first
            // component. The channel then falls back the same way among that component's display
            // channels, ending at null if there are none.
            SelectedChannel =
                FilterComponentChannels(SelectedComponent.Channels).FirstOrDefault(channel => channel.ChannelType.Equals(DEFAULT_CHANNEL_TYPE))
                ?? FilterComponentChannels(SelectedComponent.Channels).FirstOrDefault();

            AddCommand = new DelegateCommand(OnAdd);

            // One option is created per enum value, in the enum's declaration order.
            ThresholdDirectionOptions =
                Enum.GetValues(typeof(ThresholdDirection))
                .Cast<ThresholdDirection>()
                .Select(dir => new ThresholdDirectionOption(dir)).ToList();

            // The backing field is assigned directly, so during construction GeneratePairs stays
            // false and no change notification fires.
            _selectedDirection = ThresholdDirectionOptions.First((t) => t.Direction == ThresholdDirection.Ascending);
        }

        public ChannelSelectionViewModel ChannelSelectionViewModel {
            get { return _channelSelectionViewModel; }
        }

        public SelectGroupMenuViewModel SelectGroupMenuViewModel { get; set; }
        public double DebounceTime {
            get { return _debounceTime; }
            // Values are rounded to two decimals with the default to-even midpoint rule, so 0.125
            // becomes 0.12.
            set { SetProperty(ref _debounceTime, Math.Round(value, 2)); }
        }

        public double Offset {
            get => _offset;
            // Non-negative values round midpoints to even and negative ones round away from zero:
            // 0.125 becomes 0.12, while -0.125 becomes -0.13.
            set {
                if (value >= 0) {
                    SetProperty(ref _offset, Math.Round(value, 2));
                }
                else {
                    SetProperty(ref _offset, Math.Round(value, 2, MidpointRounding.AwayFromZero));
                }
            }
        }

        public string MarkerName {
            get { return _markerName; }
            set { SetProperty(ref _markerName, value); }
        }

        public string Marker1Name {
            get { return _marker1Name; }
            set { SetProperty(ref _marker1Name, value); }
        }

        public string Marker2Name {
            get { return _marker2Name; }
            set { SetProperty(ref _marker2Name, value); }
        }
        public ThresholdDirectionOption SelectedDirection { 
            get { return _selectedDirection; } 
            set {
                // Choosing Both turns GeneratePairs on and any other direction turns it off,
                // overwriting the user's choice. Notifications fire even when the value is
                // unchanged, and CanGeneratePairs is re-announced because it is derived from the
                // direction.
                _selectedDirection = value;
                GeneratePairs = _selectedDirection.Direction == ThresholdDirection.Both;
                RaisePropertyChanged(nameof(SelectedDirection));
                RaisePropertyChanged(nameof(CanGeneratePairs));
            }
        }

        public bool CanGeneratePairs { get => SelectedDirection.Direction == ThresholdDirection.Both; }
        public bool GeneratePairs {
            get => _generatePairs;
            set => SetProperty(ref _generatePairs, value);
        }

        public bool LimitEventCount {
            get => _limitEventCount;
            set => SetProperty(ref _limitEventCount, value);
        }

        public int EventCount {
            get => _eventCount;
            set => SetProperty(ref _eventCount, value);
        }

        public ICommand AddCommand { get; }
        public event EventHandler<PlotterThresholdTransformEventArgs> CreateThresholdTransform;

        /// <summary>
        /// Only components that are not from a live device source and have at least one display
        /// channel are kept.
        /// </summary>
        protected override List<IPlotterComponent> FilterPlotterComponents(List<IPlotterComponent> allPlotterComponents) {
            // Filter out live components, and radar components
            return allPlotterComponents.Where(comp => comp.Channels.Any(chan => chan.DisplayChannel) && (comp.DeviceSource != DeviceSource.Live)).ToList();
        }

        protected override List<IPlotterChannel> FilterComponentChannels(List<IPlotterChannel> allComponentChannels) {
            // Only channels flagged for display can be chosen.
            return allComponentChannels.Where(chann => chann.DisplayChannel).ToList();
        }

        public List<ThresholdDirectionOption> ThresholdDirectionOptions { get; }

        public override void PopulatePlot() {
            base.PopulatePlot();
        }

        public void RequestGroup() {
            // The group menu may raise a new-group request and then resets itself to its defaults.
            // A second call with no new input therefore creates another group under the default
            // name.
            SelectedGroup = SelectGroupMenuViewModel.RequestGroup();
        }

        private void OnAdd(object arg) {
            // The channel selection is refreshed first, so the SelectAll and SelectedChannels
            // values read below are current.
            _channelSelectionViewModel.UpdateSelectedChannels();
            // With LimitEventCount off, 0 is sent regardless of EventCount; for example, an
            // EventCount of 5 is still sent as 0.
            var eventLimit = LimitEventCount ? EventCount : 0;

            var args = new PlotterThresholdTransformEventArgs(
                                                new PlotterThresholdParameters(
                                                    SelectedChannel.Guid,
                                                    MarkerName,
                                                    Marker1Name,
                                                    Marker2Name,
                                                    HorizontalLineViewModel.YValue,
                                                    DebounceTime,
                                                    SelectedDirection.Direction,
                                                    Offset,
                                                    GeneratePairs,
                                                    eventLimit,
                                                    RangeSelectionViewModel.RangeSelection,
                                                    RangeSelectionViewModel.StartTime,
                                                    RangeSelectionViewModel.EndTime,
                                                    _channelSelectionViewModel.SelectAll,
                                                    _channelSelectionViewModel.SelectedChannels));
            // The close is requested before the event is raised, so handlers run after the close
            // request.
            RequestClose();
            CreateThresholdTransform?.Invoke(this, args);
        }

        /// <summary>
        /// Maps each of the three directions to localized display text for the option list.
        /// </summary>
        public class ThresholdDirectionEnumConverter : EnumHelper<ThresholdDirection> {
            protected override Dictionary<ThresholdDirection, string> Conversions { get; } =
                new Dictionary<ThresholdDirection, string>() {
                {ThresholdDirection.Both,  Resources.Both },
                {ThresholdDirection.Ascending, Resources.AscendingThreshold },
                {ThresholdDirection.Descending, Resources.DescendingThreshold },
            };
        }

        public class ThresholdDirectionOption {
            /// <summary>
            /// Each option creates its own converter instance to produce its DisplayName.
            /// </summary>
            private ThresholdDirectionEnumConverter _converter = new ThresholdDirectionEnumConverter();

            public ThresholdDirectionOption(ThresholdDirection direction) {
                Direction = direction;
            }

            public ThresholdDirection Direction { get; }
            public string DisplayName { get => _converter.ToString(Direction); }
        }
    }
}
