using System;

using Plotter.ViewModel;
using Plotter.ViewModel.RenderableSeries;

namespace Plotter.Model
{
    /// <summary>
    /// A single data channel of a component, identified by its Guid.
    /// </summary>
    public interface IPlotterChannel
    {
        Guid Guid { get; }

        /// <summary>
        /// The string defined in the device's configuration file that represents how the 
        /// data should be stored in our database. This will be structured as ComponentSensorIdChannelIndex,
        /// for example one of our new sensors with SensorId 100 with two data channels would have the 
        /// database-ready names "100A" and "100B", so the two channels corresponding to this sensor would
        /// have the internal names "100A" and "100B" respectively.
        /// </summary>
        string InternalName { get;  }

        /// <summary>
        /// The string defined in the device's configuration file that represents what the 
        /// data is measuring. For example, an IMU have data channels such as "Accel_X", and
        /// the corresponding channel name would also be "Accel_X", since that's what the 
        /// sensor data is measuring.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// The min possible value that will appear as part of the data.
        /// </summary>
        double RangeMin { get; }

        /// <summary>
        /// The max possible value that will appear as part of the data.
        /// </summary>
        double RangeMax { get; }

        /// <summary>
        /// The rate at which the data is sampled.
        /// </summary>
        double SampleRate { get; }

        string Unit { get; }

        string ChannelType { get; }

        /// <summary>
        /// Settable so the plot can show or hide the channel at run time.
        /// </summary>
        bool DisplayChannel { get; set; }

        bool IsSelected { get; set; }
    }
}
