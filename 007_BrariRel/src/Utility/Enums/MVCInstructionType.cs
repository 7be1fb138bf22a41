namespace BrariRel.Utility.Enums
{
    /// <summary>
    /// An instruction for a user when doing
    /// an MVC calibration
    /// </summary>
    internal enum MVCInstructionType
    {
        /// <summary>
        /// Rest shares the value 0 with Unknown, so the two cannot be told apart at runtime and
        /// ToString may return either name.
        /// </summary>
        Unknown = 0,
        Rest = 0,
        Active,
    }
}
