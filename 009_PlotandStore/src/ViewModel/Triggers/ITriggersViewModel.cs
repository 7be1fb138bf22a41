using EldaDex.API.Triggers;
using System.ComponentModel;

namespace Plot_and_Store.ViewModel.Triggers
{
    /// <summary>
    /// ViewModel for displaying the "Triggers" section of the settings menu
    /// </summary>
    public interface ITriggersViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Indicates if the features for acquiring an input trigger is shown and accessible
        /// </summary>
        bool IsStartInputTriggerEnabled { get; }

        /// <summary>
        /// Indicates if the features for acquiring an input trigger is shown and accessible
        /// </summary>
        bool IsStopInputTriggerEnabled { get; }

        /// <summary>
        /// Indicates if the features for providing trigger outputs is active
        /// </summary>
        bool IsOutputTriggerEnabled { get; }

        /// <summary>
        /// Displays the control settings that allow a "delayed" acquisition
        /// (ie- an input trigger is used to start and/or stop the device's acquisition)
        /// </summary>
        bool IsDelayedStream { set; }

        /// <summary>
        /// Displays the control settings that allow a "timed" acquisition
        /// (ie- the device's acquisition is forcibly stopped after a set amount of time)
        /// </summary>
        bool IsTimedStream { set; }

        /// <summary>
        /// Gets the currently selected trigger configuration from the ViewModel
        /// </summary>
        /// <returns>A ITriggerConfigurer that holds current config settings</returns>
        ITriggerConfigurer GetTriggerConfigurer();
    }
}
