using BrariRel.Utility.EventArguments;
using BrariRel.Utility.Enums;
using BrariRel.Service;
using System.ComponentModel;
using System.Threading.Tasks;

namespace BrariRel.ViewModel.Streaming.Behaviors
{
    /// <summary>
    /// Interface for calibration behaviors. It contains methods relevant to 
    /// each phase of the calibration process
    /// </summary>
    internal interface IStreamBehavior : INotifyPropertyChanged
    {
        /// <summary>
        /// Length of stream in samples
        /// </summary>
        int StreamLength { get; }

        /// <summary>
        /// Used for when the calibration behavior has a string in the 
        /// CalibrationResults TextBox once the calibration is complete
        /// </summary>
        string CalibrationResults { get; }

        /// <summary>
        /// Whether the "OK" button should be enabled
        /// </summary>
        bool CanSaveChanges { get; }


        /// <summary>
        /// Used to configure the sensors before calibration (ie. Bias correct position sensors)
        /// </summary>
        /// <param name="apiService">Used to send commands to the SDK</param>
        /// <param name="delay">Delay used while configuring</param>
        /// <returns>Returns 0 if successful, otherwise an error code</returns>
        Task<int> ConfigureStreamAsync(ISolmeLixService apiService, int delay);

        /// <summary>
        /// Used for whenever IStreamer.StreamStateUpdated is called
        /// </summary>
        /// <param name="newState">New stream state</param>
        void OnStreamStateUpdated(StreamingState newState);

        /// <summary>
        /// Used for whenever IStreamer.StreamDataCollected is called
        /// </summary>
        /// <param name="elapsedTime">How much time (sec) has elapsed since it started</param>
        /// <param name="e">Data collected on the SDK's side</param>
        void OnDataCollected(double elapsedTime, CalibrationDataCollectedEventArgs e);

        /// <summary>
        /// Used for when the streaming is complete (could be completed or canceled)
        /// </summary>
        /// <param name="e">Data collected on SDK's side</param>
        void OnStreamCompleted(CalibrationStreamCompletedEventArgs e);

        /// <summary>
        /// Used for when the OK or Cancel button is pressed (applies to the first stream only)
        /// </summary>
        /// <param name="saveChanges">If true, save any applicable data</param>
        void OnExit(bool saveChanges);
    } 
}
