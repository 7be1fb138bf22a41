using System;
using System.Collections.Generic;
using System.Linq;
using Signals.Filters;

namespace Signals
{

    public static class Utilities
    {
        public enum WindowType
        {
            Hanning,
            Hamming,
            Blackman,
            BartlettHanning,
            Bartlett,
            BlackmanHarris,
            FlatTop,
            Gaussian,
            NutallBlackmanHarris,
            Rectangular,
            Triangular,
            Parzen,
            // How a windowed transform treats the start of the data: padded, or no output before the first full window
            Padded,
            NoDataStart
        }

        public enum PassType
        {
            Lowpass,
            Highpass,
            Bandpass,
            Bandstop
        }

        public enum ResampleType
        {
            Linear,
            Pchip,
            SampleAndHold,
            Cosine,
            Cubic
        }

        /// <summary>
        /// Normalize an array so that the sum of all of its elements is 1. Return the normalized array.
        /// </summary>  
        public static double[] Normalize(double[] array)
        {
            var normalized = new double[array.Length];
            // A total of zero gives infinite or NaN entries. Example: [1, 3] becomes [0.25, 0.75].
            var total = array.Sum();

            for (int i = 0; i < array.Length; i++) { normalized[i] = array[i] / total; }

            return normalized;
        }

        /// <summary>
        /// Linear space array generator with a given size of start, end, and target length
        /// </summary>
        public static double[] LinSpace(int start, int end, int n)
        {
            // LinSpace(0, 10, 5) gives 0, 2.5, 5, 7.5, 10. Each value adds step to the previous
            // one, so rounding can build up and the last value need not equal end exactly;
            // Linspace pins it. n = 1 returns just start, and n = 0 makes x[0] throw.
            var step = (end - (double)start) / (n - 1);
            var x = new double[n];
            x[0] = start;
            for (int i = 1; i < n; i++) { x[i] = x[i - 1] + step; }

            return x;
        }

        /// <summary>
        /// Linear space array generator with a given size of start, end, and target length
        /// </summary>
        public static double[] LinSpace(double start, double end, int n)
        {
            // Values build up the same way as in the int overload.
            var step = (end - start) / (n - 1);
            var x = new double[n];
            x[0] = start;
            for (int i = 1; i < n; i++) { x[i] = x[i - 1] + step; }

            return x;
        }

        /// <summary>
        /// Get an array of values starting with start value and populated with increment values until a value is found to be greater than or equal to the end value. When using this method the end value is modified to be the largest number less than or equal to end that follows the pattern of start value and is populated with increment values.
        /// </summary>
        public static int[] IncrementSpace(int start, int end, int increment)
        {
            // Integer division truncates, so the last value never passes end: (0, 10, 3) gives n =
            // 4 and 0, 3, 6, 9. An increment of 0 throws. An end at or below start - increment
            // gives a size of zero or less, which also throws.
            var n = ((end - start) / increment) + 1;
            var x = new int[n];
            x[0] = start;
            for (int i = 1; i < n; i++) { x[i] = x[i - 1] + increment; }

            return x;
        }

        /// <summary>
        /// Get an array of values starting with start value and populated with increment values until a value is found to be greater than or equal to the end value. When using this method the end value is modified to be the largest number less than or equal to end that follows the pattern of start value and is populated with increment values.
        /// </summary>
        public static double[] IncrementSpace(double start, double end, double increment)
        {
            // Floor keeps the last value at or below end: (0, 1, 0.3) gives n = 4 and 0, 0.3, 0.6,
            // 0.9, up to rounding.
            var n = (int)Math.Floor((end - start) / increment) + 1;
            var x = new double[n];
            x[0] = start;
            for (int i = 1; i < n; i++) { x[i] = x[i - 1] + increment; }

            return x;
        }

        /// <summary>
        /// Get all the moving window settings from each filter and create a dictionary with the index of each filter and its window settings.
        /// </summary>
        public static Dictionary<int, WindowSettings> GetAllWindowSettings(this Dictionary<int, MovingWindow> movingWindows)
        {
            // The keys are enumeration positions 0..Count-1; the original dictionary keys are
            // discarded.
            return movingWindows.Select((element, index) => new { index, WindowSettings = element.Value.WindowSettings }).ToDictionary(mw => mw.index, mw => mw.WindowSettings);
        }

        /// <summary>
        /// Used to determine if two doubles are close to each other. epsilon represents how close they must be to consider them equal (usually very small such as 0.001).
        /// </summary>
        public static bool NearlyEqual(double a, double b, double epsilon)
        {
            var absA = Math.Abs(a);
            var absB = Math.Abs(b);
            var diff = Math.Abs(a - b);

            // Exact equality is tested first, so equal infinities count as equal before the
            // subtraction would turn them into NaN.
            if (a == b)
            {
                return true;
            }

            // if a or b is zero or both are extremely close to it
            // relative error is less meaningful here so we use absolute error
            if (a == 0 || b == 0 || diff < double.Epsilon)
            {
                return diff < epsilon;
            }

            // Relative error against the sum of magnitudes: 100 and 100.05 give 0.05 / 200.05 ≈
            // 0.00025, which passes an epsilon of 0.001.
            return (diff / (absA + absB)) < epsilon;
        }

        /// <summary>
        /// Used to determine if two ints are close to each other. epsilon represents how close they must be to consider them equal (usually very small such as 0.001).
        /// </summary>
        public static bool NearlyEqual(int a, int b, int epsilon)
        {
            // The comparison uses the absolute difference: 5 and 7 count as equal with epsilon 3
            // but not with epsilon 2.
            var diff = Math.Abs(a - b);

            if (a == b)
            {
                return true;
            }

            // if a or b is zero or both are extremely close to it
            // relative error is less meaningful here so we use absolute error
            if (a == 0 || b == 0 || diff < double.Epsilon)
            {
                return diff < epsilon;
            }

            return diff < epsilon;
        }

        /// <summary>
        /// Used to determine if two double arrays are close to each other. epsilon represents how close they must be to consider them equal (usually very small such as 0.001).
        /// </summary>
        public static bool NearlyEqual(double[] a, double[] b, double epsilon)
        {
            // Arrays of different lengths are never equal. Two empty arrays are equal, since All
            // over no items is true.
            if (a.Length != b.Length)
            {
                return false;
            }

            // Every pair is compared even after a mismatch, and the result is the AND of all
            // pairs.
            List<bool> result = new(a.Length);
            foreach (var x in a.Zip(b, (d1, d2) => new { A = d1, B = d2 }))
            {
                result.Add(NearlyEqual(x.A, x.B, epsilon));
            }

            return result.All(oB => oB);
        }

        /// <summary>
        /// Used to determine if two int arrays are close to each other. epsilon represents how close they must be to consider them equal (usually very small such as 0.001).
        /// </summary>
        public static bool NearlyEqual(int[] a, int[] b, int epsilon)
        {
            if (a.Length != b.Length)
            {
                return false;
            }

            List<bool> result = new(a.Length);
            foreach (var x in a.Zip(b, (d1, d2) => new { A = d1, B = d2 }))
            {
                result.Add(NearlyEqual(x.A, x.B, epsilon));
            }

            return result.All(oB => oB);
        }

        /// <summary>
        /// Convolve a signal using a filter array that you create.
        /// </summary>
        public static double[] Convolve(double[] filter, double[] signal)
        {
            // Full convolution, so the output length is signal + filter - 1; lengths 5 and 3 give
            // 7.
            var yC = new double[signal.Length + filter.Length - 1];
            int i, j;
            double temp;

            // first part
            for (i = 0; i < filter.Length; i++)
            {
                // Outputs 0 to filter.Length-1: yC[i] sums signal[k] * filter[i - k] while both
                // indices stay in range.
                temp = 0;
                int k;
                for (j = i, k = 0; k < signal.Length && j >= 0; j--, k++)
                {
                    temp += (signal[k] * filter[j]);
                }
                yC[i] = temp;
            }

            // second part
            var index = filter.Length;
            var signalIndex = 0;
            while (index < (filter.Length + signal.Length - 1))
            {
                double sum = 0;
                // k starts at index - filter.Length + 1, the smallest signal index whose filter
                // tap, index - k, is still inside the filter.
                for (var k = signalIndex + 1; k < signal.Length && k <= index; k++)
                {
                    sum += signal[k] * filter[index - k];
                }
                yC[index] = sum;
                index++;
                signalIndex++;
            }
            return yC;
        }

        /// <summary>
        /// Populate an array of a given type with a given value.
        /// </summary>  
        public static void Populate<T>(this T[] array, T value)
        {
            for (int i = 0; i < array.Length; i++) { array[i] = value; }
        }

        /// <summary>
        /// Convert an ArraySegment to a comma delimited string.
        /// </summary>
        public static string ArraySegmentAsString<T>(ArraySegment<T> arraySegment)
        {
            return String.Join(",", arraySegment.ToArray());
        }

        /// <summary>
        /// Convert an array to a comma delimited string.
        /// </summary>
        public static string ArrayAsString<T>(T[] array)
        {
            return String.Join(",", array);
        }

        /// <summary>
        /// Subtract two arrays of doubles and return the results
        /// </summary>
        public static double[] SubtractDoubleArrays(double[] first, double[] second)
        {
            // confirm both arrays are the same size
            if (first.Length != second.Length)
            {
                // Mismatched lengths return null instead of throwing, so callers must check for
                // it. On success the returned array is first itself, overwritten in place.
                return null;
            }

            // subtract each value in the arrays and put this data into the first array
            for (int i = 0; i < first.Length; i++)
            {
                first[i] = first[i] - second[i];
            }

            return first;
        }

        /// <summary>
        /// Convert spaces to underscores. Useful when storing file names and titles.
        /// </summary>
        public static string SpacesToUnderscores(string word)
        {
            return word.Replace(" ", "_");
        }

        /// <summary>
        /// Convert underscores to spaces. Useful when storing file names and titles.
        /// </summary>
        public static string UnderscoresToSpaces(string word)
        {
            return word.Replace("_", " ");
        }

        /// <summary>
        /// Find the next power of 2 after an integer
        /// </summary>
        public static int NextPowerOf2(int x)
        {
            if (x < 2)
            {
                return 1;
            }
            // Returns x itself when x is already a power of two. For 8, log2(7) ≈ 2.81 truncates
            // to 2, so the result is 2^3 = 8; 5 also gives 8. Inputs below 2 give 1.
            return (int)Math.Pow(2, (int)Math.Log(x - 1, 2) + 1);
        }

        /// <summary>
        /// Find the next power of 2 after a number
        /// </summary>
        public static int NextPowerOf2(double x)
        {
            // Convert.ToInt32 rounds halves to even: 4.5 becomes 4 (result 4) and 5.5 becomes 6
            // (result 8).
            return NextPowerOf2(Convert.ToInt32(x));
        }

        /// <summary>
        /// Take the derivative of a function.
        /// </summary>
        public static double[] Derivative(double[] signal, double step_size = 1.0, int order = 1)
        {
            // Orders other than 1 and 2 leave the result all zeros.
            var derivative = new double[signal.Length];

            for (int i = 0; i < derivative.Length; i++)
            {

                if (order == 1) //First derivative (Precise)
                {
                    // Interior points use the central difference (s[i+1] - s[i-1]) / 2h, and the
                    // ends fall back to one-sided differences. [0, 1, 4, 9] with h = 1 gives 1, 2,
                    // 4, 5. A single-sample signal throws because the first point reads signal[1].
                    int un = 1, ln = 1;
                    double c = 2;

                    //First element (Forward derivative)
                    if (i == 0)
                    {
                        ln = 0;
                        c = 1;
                    }

                    //Last element (Backward derivative)
                    else if (i == signal.Length - 1)
                    {
                        un = 0;
                        ln = -1;
                        c = 1;
                    }

                    derivative[i] = (signal[i + un] - signal[i + ln]) / (c * step_size);
                }

                else if (order == 2) //Second derivative (Precise)
                {
                    // Uses a three-point stencil. The ends reuse the stencil centred on their
                    // neighbour, so the signal needs at least 3 samples.
                    int un = 1, mn = 0, ln = -1;

                    //First element (Forward derivative)
                    if (i == 0)
                    {
                        un = 2;
                        mn = 1;
                        ln = 0;
                    }

                    //Last element (Backward derivative)
                    else if (i == signal.Length - 1)
                    {
                        un = 0;
                        mn = -1;
                        ln = -2;
                    }

                    derivative[i] = (signal[i + un] - 2 * signal[i + mn] + signal[i + ln]) / (step_size * step_size);
                }
            }

            return derivative;
        }

        /// <summary>
        /// Calculates the integral of an array of data. x_values should be given for the curve to be integrated if isUniformGrid is false. Returns the value of the integral and the integral array.
        /// </summary>  
        public static (double, double[]) Integral(double[] signal, double[] x_values, bool isUniformGrid = true)
        {
            var integral = new double[signal.Length];

            double area = 0;
            // x_values needs at least two entries even on a uniform grid, because the spacing is
            // read from its first pair.
            double deltaX = x_values[1] - x_values[0];
            // Uses the trapezoid rule when the grid is not uniform, when there are fewer than 2
            // samples, or when the interval count divides by neither 3 nor 2. For example, [1, 3]
            // with spacing 0.5 gives 1. The 3/8 test comes first, so 6 intervals use 3/8.
            if (isUniformGrid == false || signal.Length < 2 || ((signal.Length - 1) % 3 != 0 & (signal.Length - 1) % 2 != 0))
            {
                for (var i = 1; i < signal.Length; i++)
                {
                    if (!isUniformGrid)
                    {
                        deltaX = x_values[i] - x_values[i - 1];
                    }

                    area = (signal[i - 1] + signal[i]) / 2 * deltaX; //Trapezoidal Rule
                    integral[i] = integral[i - 1] + area;
                }
            }

            else if ((signal.Length - 1) % 3 == 0) //Simpson's 3/8 Rule
            {
                double coeff = 0;
                // Weights 1, 3, 3, 2, ..., 3, 3, 1 are multiplied by 3h/8: [1, 1, 1, 1] with h = 1
                // gives 8 * 3/8 = 3. Only the last entry is the full integral; earlier entries are
                // running sums of weighted terms.
                double c = ((double)3 / 8);
                for (var i = 0; i < signal.Length; i++)
                {
                    if (i == 0 || i == signal.Length - 1)
                    {
                        coeff = 1;
                    }

                    else if (i % 3 == 0)
                    {
                        coeff = 2;
                    }

                    else
                    {
                        coeff = 3;
                    }

                    area = coeff * signal[i] * deltaX * c;
                    if (i == 0)
                    {
                        integral[i] = area;
                        continue;
                    }

                    integral[i] = integral[i - 1] + area;
                }
            }

            else if ((signal.Length - 1) % 2 == 0) //Simpson's 1/3 Rule
            {
                double coeff = 0;
                double c = (double)1 / 3;

                for (var i = 0; i < signal.Length; i++)
                {
                    if (i == 0 || i == signal.Length - 1)
                    {
                        coeff = 1;
                    }

                    else if (i % 2 == 0)
                    {
                        coeff = 2;
                    }

                    else
                    {
                        coeff = 4;
                    }

                    area = coeff * signal[i] * deltaX * c;
                    if (i == 0)
                    {
                        integral[i] = area;
                        continue;
                    }

                    integral[i] = integral[i - 1] + area;
                }

                //Trapezoidal rule for the last element because there is one element more than intervals
                var m = signal.Length - 1;
                integral[m] = integral[m - 1] + signal[m] * deltaX * c;
            }

            return (integral[integral.Length - 1], integral);
        }

        /// <summary>
        /// Produces n points linearly spaced between the starting and ending point
        /// </summary>  
        public static List<double> Linspace(double start, double end, int totalPoints)
        {
            var result = new List<double>();

            // totalPoints = 1 divides by zero, but the last-point assignment then leaves just
            // [end]. A value of 0 makes that assignment throw.
            double increment = (end - start) / (totalPoints - 1); //Increment between each numnber

            for (var i = 0; i < totalPoints; i++)
            {
                // Each point is computed from start rather than from the previous point, so
                // rounding error does not build up.
                result.Add(start + i * increment);
            }
            result[totalPoints - 1] = end; //Float point fix
            return result;
        }
    }
}
