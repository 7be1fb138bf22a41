namespace TrignoControlUtility_API.Utility.Enums
{
    /// <summary>
    /// Overall application mode used to gate UI actions.
    /// </summary>
    internal enum ApplicationState
    {
        CONFIGURING,    // User adding sensors
        PAIRING,        // User pairing a specific sensor
        SCANNING,       // Searching for sensors, either via a recovery scan mode or manually
        STREAMING,      // Application is actively streaming data
        CALIBRATING,    // Application is currently running the calibration module
        POWERING_SENSORS_OFF,   // Application is currently shutting down sensors
        IDLE            // The application is not doing anything
    }
}
