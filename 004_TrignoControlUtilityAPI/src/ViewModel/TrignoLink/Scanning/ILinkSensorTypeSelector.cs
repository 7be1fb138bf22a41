using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using TrignoControlUtility_API.Service.TrignoLink;

namespace TrignoControlUtility_API.ViewModel.TrignoLink.Scanning
{
    /// <summary>
    /// Interface that defines a type that encompasses typical operations that allow a client to 
    /// select what sensors shall be attempted to scan for by TrignoLink. It mainly allows to:
    /// Check <see cref="CanScan"/>,
    /// Retrieving and Setting the <see cref="SelectedTypes"/>,
    /// Retrieving the Mode 
    /// Select all/none via <see cref="SelectAllCommand"/>,
    /// Loading the initial items (<see cref="LoadInitialScanDeviceTypes(int, ITrignoLinkService)"/>),
    /// and setting the new scan types (<see cref="SetScanDeviceTypes(int, ITrignoLinkService)"/>).
    /// </summary>
    internal interface ILinkSensorTypeSelector : INotifyPropertyChanged
    {
        #region Properties

        /// <summary>
        /// Indicates if the <see cref="ILinkSensorTypeSelector"/>  has selected any scan types.
        /// </summary>
        bool CanScan { get; }

        /// <summary>
        /// <see langword="null" /> -> Nothing/all selected
        /// <see langword="true" /> -> All Selected
        /// <see langword="false" /> -> Nothig selected
        /// </summary>
        bool? AllSelected { get; }

        /// <summary>
        /// Represents the resulting scan mode from the <see cref="SelectedTypes"/>
        /// </summary>
        string Mode { get; }

        /// <summary>
        /// List containing all selected types to scan for.
        /// </summary>
        IEnumerable<string> SelectedTypes { get; set; }
        
        /// <summary>
        /// List containing all possible values.
        /// </summary>
        IEnumerable<string> Types { get; }


        #endregion Properties

        #region Methods

        /// <summary>
        /// Used to initialize the <see cref="ILinkSensorTypeSelector"/> to the current scan device types. Ideal
        /// for when the dialog is showing and TrignoLink Hub device properties have been retrieved.
        /// </summary>
        /// <param name="deviceIndex"></param>
        /// <param name="service"></param>
        void LoadInitialScanDeviceTypes(int deviceIndex, ITrignoLinkService service);

        /// <summary>
        /// Tells the <paramref name="service"/> to update hub devices of index <paramref name="deviceIndex"/> with
        /// the newly scan types defined by <see cref="SelectedTypes"/>.
        /// </summary>
        /// <param name="deviceIndex"></param>
        /// <param name="service"></param>
        /// <returns></returns>
        bool SetScanDeviceTypes(int deviceIndex, ITrignoLinkService service);

        #endregion Methods

        #region Commands

        /// <summary>
        /// Represents a command that will select all possible values in <see cref="Types"/> of this interface.
        /// </summary>
        ICommand SelectAllCommand { get;  }

        #endregion
    }
}
