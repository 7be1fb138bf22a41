namespace BrariRel.Utility.Instructions
{
    /// <summary>
    /// Represents a range of values that is
    /// appropriate for a certain thing
    /// </summary>
    internal interface IValueRange
    {
        /// <summary>
        /// The start of the valid range of values
        /// </summary>
        public double Start { get; }

        /// <summary>
        /// The end of the valid range of values
        /// </summary>
        public double End { get; }

        /// <summary>
        /// Test a value and determine if it is within
        /// the given range. The value will be tested
        /// inclusively if the start or end values are
        /// defined as contained.
        /// </summary>
        /// <param name="testValue">Value being tested</param>
        /// <param name="containStart">
        /// True if the start value should be contained in the range, false otherwise
        /// </param>
        /// <param name="containEnd">
        /// True if the end value should be contained in the range, false otherwise
        /// </param>
        /// e.g.) For a given range of [0, 5), WithinRange(5, false, false) would
        /// evaluate to false (since both the end value and evaluated value do not
        /// need to be contained in the range.) However, WithinRange(5, false, true)
        /// would be true, because even though the value 5 is not within the domain
        /// specified, since the end value is supposed to be contained, the test value
        /// was within range.
        /// <returns>True if the value is in range, false otherwise</returns>
        public bool WithinRange(double testValue, bool containStart = false, bool containEnd = false);
    }
}
