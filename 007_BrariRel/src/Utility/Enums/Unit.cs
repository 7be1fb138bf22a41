namespace BrariRel.Utility.Enums
{
    /// <summary>
    /// Enum representing the client-side units.
    /// Will contain the writeable value except for
    /// unknown and error values.
    /// </summary>
    public enum Unit
    {
        /// <summary>
        /// Indicates error or unknown unit. Phrase used for
        /// entering unknown values into the database. This unit
        /// will be accepted, but never actually selected
        /// during client operation.
        /// </summary>
        Unknown,
        /// <summary>
        /// Channel InputUnit and OutputUnit are stored as INTEGER, so new members must be appended
        /// at the end, never inserted.
        /// </summary>
        Millivolts,
        Degrees,
        Volts,
        G,
        Microtesla,
        DegreesPerSecond,
        Quaternion,
        OrientationAccuracy,
        Hz,
        Percent,
        Newtons,
    }
}
