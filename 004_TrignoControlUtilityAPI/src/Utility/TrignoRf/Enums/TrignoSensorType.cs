namespace TrignoControlUtility_API.Utility.TrignoRf.Enums
{
    /// <summary>
    /// Container for values that represent the different types of Trigno Sensors.
    /// </summary>
    public enum TrignoSensorType
    {
        /// <summary>
        /// Used for when a sensor type is not retrievable or errorneous.
        /// </summary>
        Error = -1,

        /// <summary>
        /// Values are explicit and have gaps, such as 15, 26 and 28 being absent. Keep each number
        /// as it is and never renumber, because code that casts a raw type code to this enum
        /// depends on it.
        /// </summary>
        Avanti = 14,
        Quattro = 16,
        Galileo = 17,
        SnapLead = 18,
        SpringContact = 19,
        FSR = 20,
        EKG = 21,
        LoadCell = 22,
        Goni = 23,
        Mini = 24,
        AnalogInput = 25,
        Duo = 27,
        Maize = 29,
        Engineering = 30,
        Bend = 33
    }
}
