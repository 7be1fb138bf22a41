using BrariRel.Utility.Enums;
using System;
using System.Collections.Generic;
using BrariRel.Utility.EventArguments;
using System.Windows.Controls;
using BrariRel.Utility.Instructions;
using System.Threading.Tasks;

namespace BrariRel.Service
{
    /// <summary>
    /// Streaming runs in order: configure, start, then stop. Results arrive through the two events.
    /// </summary>
    public interface ISolmeLixService
    {
        /// <summary>
        /// Fires when calibration data has been received
        /// </summary>
        event EventHandler<CalibrationDataCollectedEventArgs> CalibrationDataCollected;

        /// <summary>
        /// Fires when streaming is stopped.
        /// </summary>
        event EventHandler<CalibrationStreamCompletedEventArgs> CalibrationStreamCompleted;

        /// <summary>
        /// The Tuple holds a success flag and an integer result; a channel is named by its internal
        /// name together with its type index.
        /// </summary>
        Task<Tuple<bool, int>> ConfigureCalibrationStreamAsync(CalibrationType calibrationType,
                                                                    int sensorId,
                                                                    IEnumerable<(string channelInternalName, int channelTypeIndex)> channelIds,
                                                                    int streamDelay,
                                                                    int streamLength);

        /// <summary>
        /// Same as ConfigureCalibrationStreamAsync, but the plot is drawn into the given WPF Grid,
        /// so it must be called on the UI thread.
        /// </summary>
        Task<Tuple<bool, int>> ConfigurePlottedCalibrationStreamAsync(CalibrationType calibrationType,
                                                                    int sensorId,
                                                                    IEnumerable<(string channelInternalName, int channelTypeIndex)> channelIds,
                                                                    int streamDelay,
                                                                    int streamLength,
                                                                    Grid plotContainer);

        /// <summary>
        /// Asynchronously starts a streaming session
        /// </summary>
        /// <returns>An empty task representing the asynchronous operation</returns>
        Task StartCalibrationStreamAsync();

        /// <summary>
        /// Asynchronously stops the streaming session
        /// </summary>
        /// <returns>An empty task representing the asynchronous operation</returns>
        Task StopCalibrationStreamAsync();

        /// <summary>
        /// Called by CalibrationViewModel when the CalibrationViewModel is stopping its streaming behavior to give
        /// calibration service a chance to release stream and cleanup resources. 
        /// <para>The module is about to close when this method is called.</para> 
        /// </summary>
        void CleanUp();
    }
}
