using System;
using System.Collections.Generic;

namespace Plotter.Model
{
    /// <summary>
    /// A device or sensor that owns one or more plotter channels.
    /// </summary>
    public interface IPlotterComponent
    {
        /// <summary>
        /// This is the SensorId that we would use to interact with 
        /// collection/RF on HostPC, NOT necessarily any IDs that a device
        /// would report as the "SensorId", such as EMG1 or FSR3.
        /// </summary>
        int SensorId { get; }
        string Name { get; }
        int Type { get; }

        List<IPlotterChannel> Channels { get; }
        /// <summary>
        /// Holds a PlotterComponentSource value stored as a byte.
        /// </summary>
        byte DeviceSource { get; }
        bool IsANT { get; }
        /// <summary>
        /// Nullable so a component can show a mixed state when only some of its channels are
        /// selected.
        /// </summary>
        bool? IsSelected { get; set; }
    }
}
