using System.ComponentModel;

using TrignoControlUtility_API.Utility.Enums;
using TrignoControlUtility_API.ViewModel;

namespace TrignoControlUtility_API.Model
{
    /// <summary>
    /// Interface describing the attributes and behaviors of an application state model;
    /// responsible for determining the application state based upon the current context.
    /// </summary>
    internal interface IApplicationStateModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Represents the current application state.
        /// </summary>
        ApplicationState State { get; set; }

        /// <summary>
        /// Handle the logic for after a scanning operation has concluded.
        /// </summary>
        void HandleScanningComplete<T>() where T : TrignoControlUtility_API.Service.IBridgeService;
    }
}
