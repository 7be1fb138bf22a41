using System.Collections.Generic;
using System.Diagnostics.SymbolStore;
using System.Linq;
using Signals.Filters;
using Signals.Features;

namespace Signals.Features
{
    public static class TimeDomain
    {
        /// <summary>
        /// Calculate the zero crossing of a signal given the debounce delay
        /// </summary>
        /// <param name="signal"></param>
        /// <param name="debounceDelay"></param>
        /// <returns></returns>
        public static (int[] indexes, int[] polarity) ZeroCrossings(double[] signal, uint debounceDelay = 0)
        {
            return Threshold(signal, 0, debounceDelay);
        }

        /// <summary>
        /// Get zero crossing of a signal given the debounce delay
        /// </summary>
        /// <param name="signal"></param>
        /// <param name="debounceDelay"></param>
        /// <returns></returns>
        public static (int[] indexes, int[] polarity) GetZeroCrossings(this double[] signal, uint debounceDelay = 0)
        {
            return ZeroCrossings(signal, debounceDelay);
        }

        /// <summary>
        /// Calculate the threshold fuction of a signal given the debounce delay.
        /// Returns a tuple containing the indexes of the cross and the polarity of the cross index.
        /// </summary>
        /// <param name="signal"></param>
        /// <param name="threshold"></param>
        /// <param name="samplesDebounceDelay"></param>
        /// <returns></returns>
        public static (int[] indexes, int[] polarity) Threshold(double[] signal, double threshold, uint samplesDebounceDelay = 0)
        {
            List<int> index = new();
            List<int> polarity = new();

            // positive slope
            for (int j = 0; j < signal.Length-1; j++)
            {
                // Samples exactly equal to the threshold count as neither side, so a signal that
                // touches the threshold and then returns yields no crossing.
                if (signal[j] < threshold && signal[j + 1] > threshold)
                {
                    // The reported index is the last sample before the crossing. A new crossing is
                    // accepted only when it is more than samplesDebounceDelay samples after the
                    // previously accepted one, whatever its direction.
                    if (index.Count == 0 || j - index.Last() > samplesDebounceDelay)
                    {
                        index.Add(j);
                        polarity.Add(1); // add polarity
                    }
                }
                else if (signal[j] > threshold && signal[j + 1] < threshold)
                {
                    if (index.Count == 0 || j - index.Last() > samplesDebounceDelay)
                    {
                        index.Add(j);
                        polarity.Add(-1); // add polarity
                    }
                }
            }
            return (index.ToArray(), polarity.ToArray());
        }

        /// <summary>
        /// Calculate the threshold fuction of a signal given the debounce delay.
        /// Returns  string indicating the signals crossing indications [-1,1,0]
        /// </summary>
        /// <param name="signal"></param>
        /// <param name="threshold"></param>
        /// <param name="samplesDebounceDelay"></param>
        /// <returns></returns>
        public static double[] Thresholding(double[] signal, double threshold, uint samplesDebounceDelay = 0)
        {
            List<double> cleanSignal = new();
            // This holds the last accepted state and starts at 0, so the output carries 0 only
            // when no sample is ever accepted.
            int first = 0;
            int lastChange = 0;
            // positive slope
            for (int i = 0; i < signal.Length; i++)
            {
                if (signal[i] >= threshold)
                {
                    // The list holds state values of -1, 0 or 1, so the position of the last
                    // change is kept in lastChange and compared with i.
                    if (first != 1 && (cleanSignal.Count == 0 || i - lastChange >= samplesDebounceDelay))
                    {
                        lastChange = i;
                        first = 1; // 1
                    }
                }
                else if (signal[i] < threshold)
                {
                    if (first != -1 && (cleanSignal.Count == 0 || i - lastChange >= samplesDebounceDelay))
                    {
                        lastChange = i;
                        first = -1; // -1
                    }
                }
                // One value is written for every input sample, so the output has the same length
                // as the signal.
                cleanSignal.Add(first);
            }
            return cleanSignal.ToArray();
        }

        /// <summary>
        /// Calculate the threshold fuction of a signal given the debounce delay.
        /// Returns a tuple containing the indexes of the cross and the polarity of the cross index.
        /// </summary>
        /// <param name="signal"></param>
        /// <param name="threshold"></param>
        /// <param name="samplesDebounceDelay"></param>
        /// <returns></returns>
        public static (int[] indexes, int[] polarity) GetThreshold(this double[] signal, double threshold, uint samplesDebounceDelay = 0)
        {
            return Threshold(signal, threshold, samplesDebounceDelay);
        }

        /// <summary>
        /// Calculate the threshold fuction of a signal given the debounce delay.
        /// Returns  string indicating the signals crossing indications [-1,1,0]
        /// </summary>
        /// <param name="signal"></param>
        /// <param name="threshold"></param>
        /// <param name="samplesDeboundDelsay"></param>
        /// <returns></returns>
        public static double[] GetThresholding(this double[] signal, double threshold, uint samplesDeboundDelsay = 0)
        {
            return Thresholding(signal, threshold, samplesDeboundDelsay);
        }

        /// <summary>
        /// Determines if the slope sign for a given datum is positive, negative, or undefined.
        /// </summary>
        /// <param name="signal">The data signal to be analysed.</param>
        /// <param name="threshold">The amount above noise for a signal to be considered.</param>
        public static int[] SlopeSignChanges(double[] signal, double threshold = 0)
        {
            List<int> signalIndecies = new();

            // The first and last samples have no neighbour on one side and are never reported.
            for (int i = 1; i < signal.Length - 1; i++)
            {
                // The names are as they stand: "behind positive" is true when the previous sample
                // is higher, so equal flags mark a local peak or trough.
                bool slopeAheadPositive = signal[i + 1] > signal[i];
                bool slopeBehindPositive = signal[i - 1] > signal[i];

                bool slopeAheadEqual = Utilities.NearlyEqual(signal[i + 1], signal[i], threshold);
                bool slopeBehindEqual = Utilities.NearlyEqual(signal[i - 1], signal[i], threshold);

                // Index i is reported at a local extremum, unless both neighbours are within the
                // threshold of it, which makes it a plateau.
                if (slopeBehindPositive == slopeAheadPositive && !(slopeAheadEqual && slopeBehindEqual))
                {
                    signalIndecies.Add(i);
                }
                else if (!(slopeAheadEqual))
                {
                    if (i > 2)
                    {
                        // When the previous sample is level with i, the sample two back decides
                        // whether a plateau edge is a turning point.
                        bool slopeBehind2Positive = signal[i - 2] > signal[i];

                        if (slopeBehindEqual && slopeBehind2Positive == slopeAheadPositive)
                        {
                            signalIndecies.Add(i);
                        }
                    }
                    else if (i > 3)
                    {
                        bool slopeBehind2Equal = Utilities.NearlyEqual(signal[i - 2], signal[i], threshold);
                        bool slopeBehind3Positive = signal[i - 3] > signal[i];

                        if (slopeBehind2Equal && slopeBehind3Positive == slopeAheadPositive)
                        {
                            signalIndecies.Add(i);
                        }
                    }
                }
            }
            return signalIndecies.ToArray();
        }

        /// <summary>
        /// Calculate the waveform length (WL) of a signal.
        /// Returns the sum of the absolute differences between consecutive samples of the given signal.
        /// </summary>
        /// <param name="signal"></param>
        /// <returns></returns>
        public static double WaveformLength(double[] signal)
        {
            // The absolute first differences are summed. For example, [1, 3, 2] gives 2 + 1 = 3.
            return Metrics.AbsoluteValue(Metrics.Differences(signal)).Sum();
        }
    }
}
