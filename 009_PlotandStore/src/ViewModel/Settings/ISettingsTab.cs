using System;
using IxdaVik.MVVM.EventArguments;

namespace Plot_and_Store.ViewModel.Settings
{
    /// <summary>
    /// A tab that exists in the settings menu
    /// </summary>
    public interface ISettingsTab
    {
        /// <summary>
        /// Indicates that the tab has closed its own overlay
        /// </summary>
        event EventHandler<OverlayCloseRequestedEventArgs> CloseRequested;

        /// <summary>
        /// The name of the tab
        /// </summary>
        string TabName { get; }

        /// <summary>
        /// Load logic to perform when the tab is displayed
        /// </summary>
        void Load();

        /// <summary>
        /// Unload logic to perform when the tab is hidden
        /// </summary>
        void Unload();
    }
}
