namespace BrariRel.Utility.Enums
{
    /// <summary>
    /// Represents the different types of calibrations
    /// and their behaviors:
    /// 
    /// Manual: Manually specified calibration behavior based on user input.
    /// Collected: Calibration information received through streaming.
    /// MVC: Calibration streaming that prompts the user to exert their
    /// muscles.
    /// </summary>
    public enum CalibrationType
    {
        /// <summary>
        /// The values are stored as INTEGER in the Calibrations table, so they must never be
        /// renumbered.
        /// </summary>
        Error = 0,
        Manual = 1,
        Collected = 2,
        MVC = 3,
        /// <summary>
        /// The type of the default calibration a sensor has when none is chosen.
        /// </summary>
        DEFAULT = Error
    }
}
