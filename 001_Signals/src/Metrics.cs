using System;
using System.Collections.Generic;
using System.Linq;

namespace Signals
{
    public static class Metrics
    {
        /// <summary>
        /// Find the median of a list of numbers
        /// </summary>
        public static double Median(List<double> data, bool sorted = false)
        {
            // An empty list yields NaN rather than throwing. This lets the quartile and whisker
            // methods pass NaN along for empty input.
            if (!data.Any()) { return double.NaN; }

            // With sorted=true the list is used as given and must already be in ascending order.
            // Otherwise a sorted copy is made and the caller's list keeps its order.
            var newList = data;
            if (!sorted) { newList = data.OrderBy(x => x).ToList(); }

            int length = newList.Count;
            // Even counts average the two middle values: [1, 2, 3, 4] gives (2 + 3) / 2 = 2.5.
            return length % 2 != 0 ? newList[length / 2] : (newList[(length - 1) / 2] + newList[length / 2]) / 2;
        }

        /// <summary>
        /// Find the lower quartile of a list of numbers
        /// </summary>
        public static double LowerQuartile(List<double> data, bool sorted = false)
        {
            if (!data.Any()) { return double.NaN; }

            var newList = data;
            if (!sorted) { newList = data.OrderBy(x => x).ToList(); }
            // For odd counts the lower half leaves out the middle value, so 7 values use the first
            // 3. A single value leaves an empty half, so the result is NaN.
            int size = newList.Count / 2;
            return Metrics.Median(newList.Take(size).ToList());
        }

        /// <summary>
        /// Find the upper quartile of a list of numbers
        /// </summary>
        public static double UpperQuartile(List<double> data, bool sorted = false)
        {
            if (!data.Any()) { return double.NaN; }

            var newList = data;
            if (!sorted) { newList = data.OrderBy(x => x).ToList(); }
            int length = newList.Count;
            int halfIndex = length / 2;
            // Odd counts skip the middle value so both halves have the same size, e.g. 7 values
            // use the last 3. This mirrors LowerQuartile.
            return length % 2 == 0 ? Median(newList.Skip(halfIndex).ToList()) : Median(newList.Skip(halfIndex + 1).ToList());
        }

        /// <summary>
        /// Find the minimum height of a whisker of a box plot for a set of numbers
        /// </summary>
        public static double BoxPlotMinimum(List<double> data, double lowerQuartile, double upperQuartile, bool sorted = false)
        {
            // Quartiles of empty data are NaN, so this check also covers an empty list before any
            // sorting.
            if (double.IsNaN(lowerQuartile) || double.IsNaN(upperQuartile)) { return double.NaN; }

            var newList = data;
            if (!sorted) { newList = data.OrderBy(x => x).ToList(); }

            double IQR = upperQuartile - lowerQuartile;
            // The whisker end is the smallest value at or above Q1 - 1.5*IQR, so Q1 = 2 and Q3 = 6
            // give a bound of -4. First throws if no value reaches the bound, which can happen
            // when the quartiles come from other data.
            double lowerBound = lowerQuartile - 1.5 * IQR;

            if (!newList.Any()) { return double.NaN; }
            return newList.First(x => x >= lowerBound);
        }

        /// <summary>
        /// Find the maximum height of a whisker of a box plot for a set of numbers
        /// </summary>
        public static double BoxPlotMaximum(List<double> data, double lowerQuartile, double upperQuartile, bool sorted = false)
        {
            if (double.IsNaN(lowerQuartile) || double.IsNaN(upperQuartile)) { return double.NaN; }

            var newList = data;
            if (!sorted) { newList = data.OrderBy(x => x).ToList(); }

            double IQR = upperQuartile - lowerQuartile;
            // Mirror of the minimum: Q1 = 2 and Q3 = 6 give a bound of 12, and the largest value
            // at or below it is returned.
            double upperBound = upperQuartile + 1.5 * IQR;

            if (!newList.Any()) { return double.NaN; }
            return newList.Last(x => x <= upperBound);
        }

        /// <summary>
        /// Find the least common multiple (LCM) between two integers
        /// </summary>
        public static int LCM(int a, int b)
        {
            // Dividing before multiplying keeps the intermediate value small: LCM(4, 6) = 4 / 2 *
            // 6 = 12. With both inputs zero, GCF returns 0 and the division throws.
            return a / GCF(a, b) * b;
        }

        /// <summary>
        /// Find the greatest common factor (GCF) between two integers
        /// </summary>
        public static int GCF(int a, int b)
        {
            // Euclid's algorithm, where GCF(a, 0) is a. Because % keeps the dividend's sign, the
            // result can be negative, e.g. GCF(4, -6) = -2.
            while (b != 0)
            {
                int temp = b;
                b = a % b;
                a = temp;
            }
            return a;
        }

        /// <summary>
        /// Get the RMS of the "ac" portion of the signal, i.e. where the average has been subtracted before doing the RMS.
        /// </summary>
        public static double ACRMS(double[] signal)
        {
            // Divides by N, not N - 1, so the result equals StandardDev. An empty array makes
            // Average throw.
            var average = signal.Average();
            double sum = 0;

            foreach (var item in signal) { sum += (item - average) * (item - average); }
            return Math.Sqrt(sum / signal.Count());
        }

        /// <summary>
        /// Get the RMS (Root mean square) of a signal: RMS = sqrt( avg(squared values) )
        /// </summary>
        public static double RMS(double[] signal)
        {
            // SquareValues works in place, so the clone keeps the caller's array unchanged.
            var squared = Metrics.SquareValues((double[])signal.Clone());
            return Math.Sqrt(squared.Average());
        }

        /// <summary>
        /// Square every value in a signal array
        /// </summary>
        public static double[] SquareValues(double[] signal)
        {
            // Overwrites the input and returns the same array instance.
            for (int i = 0; i < signal.Length; i++) { signal[i] *= signal[i]; }
            return signal;
        }

        /// <summary>
        /// Get the MAV (Mean Average Value) of a signal: MAV = avg(absolute value of values)
        /// </summary>
        public static double MAV(double[] signal)
        {
            // Cloned for the same reason as in RMS: AbsoluteValue overwrites its argument.
            var absSignal = Metrics.AbsoluteValue((double[])signal.Clone());
            return absSignal.Average();
        }

        /// <summary>
        /// Get the standard deviation of the signal
        /// </summary>
        public static double StandardDev(double[] signal)
        {
            var avg = signal.Average();
            // Population form, dividing by Length: [1, 3] gives sqrt(((1-2)^2 + (3-2)^2) / 2) = 1.
            return Math.Sqrt(signal.Sum(s => (s - avg) * (s - avg)) / (signal.Length));
        }

        /// <summary>
        /// Replace values in signal with their absolute values and return that set
        /// </summary>
        public static double[] AbsoluteValue(double[] signal)
        {
            for (int i = 0; i < signal.Length; i++) { signal[i] = Math.Abs(signal[i]); }
            return signal;
        }

        /// <summary>
        /// Get all the values of the differences of each subsequent pair of items in the signal
        /// </summary>
        public static double[] Differences(double[] signal)
        {
            // The result is one element shorter than the input: [1, 4, 9] gives [3, 5]. An empty
            // input makes the size -1 and the allocation throws.
            double[] differences = new double[signal.Length - 1];
            for (int i = 0; i < differences.Length; i++)
            {
                differences[i] = signal[i + 1] - signal[i];
            }

            return differences;
        }

        /// <summary>
        /// Find the avg of each item in the signal array and return array with signal minus the avg for each item
        /// </summary>
        public static double[] RemoveMean(double[] signal)
        {
            // Writes into a new array, so the input is left as is.
            double[] noMeanSignal = new double[signal.Length];
            var avg = signal.Average();
            for (int i = 0; i < signal.Length; i++)
            {
                noMeanSignal[i] = signal[i] - avg;
            }
            return noMeanSignal;
        }
    }
}
