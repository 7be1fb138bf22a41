namespace BrariRel.Utility.Instructions
{
    /// <summary>
    /// Represents the range where an instruction
    /// for the user is valid when doing a calibration
    /// </summary>
    internal interface IInstruction : IValueRange
    {
        /// <summary>
        /// The instruction given to the user
        /// </summary>
        public string Instruction { get; }
    }
}
