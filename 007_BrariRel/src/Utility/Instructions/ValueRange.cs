/*
 * An interval of doubles whose constructor refuses empty or reversed bounds. Its range test lets
 * the caller decide whether each end counts.
 */
using System;


namespace BrariRel.Utility.Instructions
{
    internal class ValueRange : IValueRange
    {
        public ValueRange(double start, double end)
        {
            if (end <= start)
            {
                throw new ArgumentException($"{end} must be greater than {start}");
            }
            Start = start;
            End = end;
        }
        public double Start { get; }
        public double End { get; }
        public bool WithinRange(double testValue, bool containStart = false, bool containEnd = false)
        {
            var comparisonToStart = testValue.CompareTo(Start);
            var comparisonToEnd = testValue.CompareTo(End);

            // Both ends are excluded by default. For (0, 1), testing 1 gives false unless
            // containEnd is set, and testing 0 gives false unless containStart is set.
            return (containStart ? comparisonToStart >= 0 : comparisonToStart > 0) && (containEnd ? comparisonToEnd <= 0 : comparisonToEnd < 0);
        }
        public override string ToString()
        {
            return $"({Start}, {End})";
        }
    }
}
