using IxdaVik.BaseClasses;

using Plotter.Model;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;


namespace Plotter.Models
{
    /// <summary>
    /// A sensor whose tri-state IsSelected stays in step with its channels: true when all are
    /// selected, false when none are, null when some are.
    /// </summary>
    public class PlotterComponent : PropertyChangedBase, IPlotterComponent
    {

        public PlotterComponent(int sensorId, string name, int type, List<PlotterChannel> channels, byte deviceSource, bool isANT, bool? isSelected)
        {
            SensorId = sensorId;
            Name = name;
            Type = type;
            Channels = channels;
            DeviceSource = deviceSource;
            IsANT = isANT;
            IsSelected = isSelected;
            // Handlers are attached after IsSelected is set, so the constructor's own selection
            // push does not feed back.
            AddPropertyChangedHandlerToChannels();
        }
        public PlotterComponent(IPlotterComponent component)
        {
            SensorId = component.SensorId;
            Name = component.Name;
            Type = component.Type;
            // Channels are copied, so selecting here does not change the source component's
            // channels.
            Channels = component.Channels.Select(channel => new PlotterChannel(channel)).ToList();
            DeviceSource = component.DeviceSource;
            IsANT = component.IsANT;
            IsSelected = component.IsSelected;
            AddPropertyChangedHandlerToChannels();
        }

        public int SensorId { get; }
        public string Name { get; }
        public int Type { get; }
        public List<PlotterChannel> Channels { get; }
        /// <summary>
        /// The interface gets a new list on each read, so adding to it does not change Channels.
        /// </summary>
        List<IPlotterChannel> IPlotterComponent.Channels => Channels.Cast<IPlotterChannel>().ToList();
        public byte DeviceSource { get; }

        public bool IsANT { get; }

        private bool? _isSelected = true;
        public bool? IsSelected
        {
            get { return _isSelected; }
            set
            {
                // No change
                if (_isSelected == value) return;

                // Only set property again if true new value (otherwise recursion from handler further down)
                if (_isSelected != value) SetProperty(ref _isSelected, value);

                // Must be after the property above is set, otherwise this property may be null and UpdateChannels will 
                // throw null reference exception when this happens
                if (_isSelected != null) UpdateChannels(_isSelected.Value);
            }
        }

        public void AddPropertyChangedHandlerToChannels()
        {
            // Attach handler to each channel
            foreach (var channel in Channels) channel.PropertyChanged += PropertyChangedHandler;
        }

        /// <summary>
        /// This will set ALL channels within this component to either selected or deselected (based on what the 
        /// val is when this function is called)
        /// </summary>
        /// <param name="val"></param>
        private void UpdateChannels(bool val)
        {
            foreach (var item in Channels) item.IsSelected = val;
        }
        /// <summary>
        /// Recomputes the component state after any channel change. An empty channel list counts as
        /// zero selected, which gives false.
        /// </summary>
        private void PropertyChangedHandler(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsSelected")
            {
                // Example: with 3 channels, 0 selected gives false, 3 gives true and 1 or 2 gives
                // null.
                var selectedCount = Channels.Count(c => c.IsSelected == true);
                // If all channels are NOT selected
                if (selectedCount == 0) IsSelected = false;

                // If all channels are selected
                else if (selectedCount == Channels.Count) IsSelected = true;

                // If some of channels are selected
                else IsSelected = null;
            }

        }
    }
}
