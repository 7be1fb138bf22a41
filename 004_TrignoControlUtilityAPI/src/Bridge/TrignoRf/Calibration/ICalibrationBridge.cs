using BrariRel.Service;

namespace TrignoControlUtility_API.Bridge.TrignoRf.Calibration
{
    /// <summary>
    /// Bridge to the calibration streams of an RF base station, handed to the calibration module.
    /// </summary>
    public interface ICalibrationBridge : ISolmeLixService
    {
    }
}
