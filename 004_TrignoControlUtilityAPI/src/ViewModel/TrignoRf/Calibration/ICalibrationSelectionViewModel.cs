using TrignoControlUtility_API.Bridge.Common;

namespace TrignoControlUtility_API.ViewModel.TrignoRf.Calibration
{
    /// <summary>
    /// The calibration choice of one sensor inside its configuration.
    /// </summary>
    internal interface ICalibrationSelectionViewModel
    {
        event Action CalibrationServiceClosed;

        IEnumerable<ISensorChannelBridge> Channels { get; set; }

        void SaveChanges();
    }
}
