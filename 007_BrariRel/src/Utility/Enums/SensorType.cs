/*
 * Lists sensor kinds with explicit numeric values, which leave gaps such as 15, 31 and 32.
 */
namespace BrariRel.Utility.Enums
{
    /// <summary>
    /// The types of sensors that can be calibrated
    /// </summary>
    public enum SensorType
    {
        /// <summary>
        /// Error is -1, below all other values listed.
        /// </summary>
        Error = -1,

        Avanti = 14,
        Quattro = 16,
        Galileo = 17,
        SingleSnap = 18,
        SpringContact = 19,
        FSR = 20,
        EKG = 21,
        LoadCell = 22,
        Goniometer = 23,
        Mini = 24,
        AnalogInput = 25,
        Trigger = 26,
        Duo = 27,
        DoubleSnapLead = 28,
        Maize = 29,
        Engineering = 30,
        Bend = 33,
    }
}
