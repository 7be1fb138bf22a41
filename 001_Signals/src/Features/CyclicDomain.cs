using Signals.Filters;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Dynamic;
using Signals.Resamplers;
using System.Numerics;


namespace Signals.Features
{
    public static class CyclicDomain
    {
        public enum CalculationType
        {
            Average,
            Integral,
            MAV,
            Max,
            MedFreq,
            Min,
            PeakPoint,
            PeakPercent,
            TimeToPeak,
            RMS,
            ACRMS,
            StandardDeviation,
            Sum,
            PearsonCoActivation,
            AUCCoActivation
        };

        /// <summary>
        /// Analyse a list of cycles using the given calculation.
        /// Returns a list of floats of size equal to the number of cycles.
        /// Standardization of cycles not required.
        /// Calculations available:
        /// Average
        /// Integral (requires sample rate)
        /// MAV
        /// Max
        /// MedFreq (requires sample rate)
        /// Min
        /// StandardDeviation
        /// </summary>
        /// <param name="cycles"></param>
        /// <param name="type"></param>
        /// <param name="sampleRate"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public static List<double> CycleMetricAnalysis(List<List<double>> cycles, CalculationType type, double sampleRate = 0)
        {
            // Only Integral and MedFreq are checked here. TimeToPeak also divides by the sample
            // rate, and with the default of 0 it returns infinity, or NaN when the peak is at
            // index 0.
            if (type is CalculationType.Integral or CalculationType.MedFreq)
            {
                if (sampleRate <= 0)
                {
                    throw new Exception($"Invalid sample rate of {sampleRate} for calculation {type}");
                }
            }

            List<double> results = new();

            foreach (List<double> cycle in cycles)
            {
                results.Add(GetCalculation(cycle, type, sampleRate));
            }

            return results;
        }

        /// <summary>
        /// Analyse a list of cycles using the given calculation.
        /// Returns a list of floats of size equal to the length of the included cycles.
        /// Calculation types Must be point by point calculations, such as Max, Min, Average, StandardDeviation, etc.
        /// Standardization of cycles not required.
        /// </summary>
        /// <param name="cycles"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public static List<double> CyclePointAnalysis(List<List<double>> cycles, CalculationType type)
        {
            // Every cycle must match the first cycle's length, because each output point reads the
            // same index from every cycle. An empty list throws here on cycles[0], since the
            // lambda is run for the first cycle when Any is evaluated.
            if (cycles.Where(c => c.Count != cycles[0].Count).Any())
            {
                throw new Exception("Unable to run CyclePointAnalysis on unequal cycles.");
            }

            // Integral and MedFreq need a sample rate, which this method never passes, and the
            // peak types return an index rather than a value of the point, so all four are
            // refused.
            if (type == CalculationType.Integral || type is CalculationType.MedFreq ||
                type is CalculationType.PeakPoint || type is CalculationType.PeakPercent)
            {
                throw new Exception($"Invalid calculation {type} for point by point calculations.");
            }

            List<double> results = new();

            // Point i gathers the i-th sample of every cycle, so the result has one entry per
            // sample position, not one per cycle.
            for (int i = 0; i < cycles[0].Count; i++)
            {
                results.Add(GetCalculation(cycles.Select(cycle => cycle[i]).ToList(), type));
            }

            return results;
        }

        /// <summary>
        /// Standardize the size for each cycle inside a cycles list.
        /// Cycles are resized to the size of the biggest cycle.
        /// Returns a list of cycles of the same size.
        /// </summary>
        /// <param name="cycles"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static List<List<double>> CycleStandardization(List<List<double>> cycles, Utilities.ResampleType type = Utilities.ResampleType.Pchip)
        {
            if (!cycles.Any())
            {
                return cycles;
            }

            // Starting at int.MinValue lets the first cycle always set the target; the list is
            // known to be non-empty at this point.
            int resampleTo = int.MinValue;

            foreach (List<double> cycle in cycles)
            {
                // The longest cycle wins, so shorter cycles are stretched and none lose samples.
                // For example, lengths 98, 101 and 100 all become 101.
                resampleTo = cycle.Count > resampleTo ? cycle.Count : resampleTo;
            }

            return CycleStandardization(cycles, resampleTo, type);
        }

        /// <summary>
        /// Standardize the size for each cycle inside a cycles list.
        /// Cycles are resized to the specified length.
        /// Returns a list of cycles of the same size.
        /// </summary>
        /// <param name="cycles"></param>
        /// <param name="type"></param>
        /// <param name="resampleTo"></param>
        /// <returns></returns>
        public static List<List<double>> CycleStandardization(List<List<double>> cycles, int resampleTo, Utilities.ResampleType type = Utilities.ResampleType.Pchip)
        {
            // When nothing needs resizing, the input list itself is returned rather than a copy,
            // so callers may share the same lists.
            if (!cycles.Any() || cycles.All((x) => x.Count == resampleTo))
            {
                return cycles;
            }

            List<List<double>> edited = new();

            foreach (List<double> cycle in cycles)
            {
                // Each cycle is resampled on its own to the requested length, using the chosen
                // interpolation.
                DataResampler r = new(new DataSettings(cycle, resampleTo), type);
                edited.Add(r.Resample());
            }

            return edited;
        }

        /// <summary>
        /// Used to list the mean and standard deviation upper and lower bounds of cycles.
        /// The top list is the upper bound of the standard deviation. The middle list is the average. the bottom list is the lower bound of the standard deviation.
        /// The cycles to be graphed must be standardized for this analysis.
        /// </summary>
        /// <param name="cycles"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public static List<List<double>> CyclicGraph(List<List<double>> cycles)
        {
            // The bands are built per sample index, so unequal cycles cannot be combined. As in
            // CyclePointAnalysis, an empty list throws on cycles[0].
            if (cycles.Where(c => c.Count != cycles[0].Count).Any())
            {
                throw new Exception("Unable to create CycleGraph on unequal cycles.");
            }

            List<double> topResults = new();
            List<double> midResults = new();
            List<double> lowerResults = new();

            for (int i = 0; i < cycles[0].Count; i++)
            {
                double avg = GetCalculation(cycles.Select(cycle => cycle[i]).ToList(), CalculationType.Average);
                double std = GetCalculation(cycles.Select(cycle => cycle[i]).ToList(), CalculationType.StandardDeviation);

                // With a mean of 2.0 and a deviation of 0.5 at a point, the three bands at that
                // point are 2.5, 2.0 and 1.5.
                topResults.Add(avg + std);
                midResults.Add(avg);
                lowerResults.Add(avg - std);
            }

            return new List<List<double>>() { topResults, midResults, lowerResults };
        }

        /// <summary>
        /// Calculate the co-activation of equal sized muscle cycles 
        /// The sampling rate for each muscle must be equal. The length of each muscle must be equal to the corresponding muscle.
        /// If the cycles are not equal they will be standardized first.
        /// </summary>
        /// <param name="cycles1"></param>
        /// <param name="cycles2"></param>
        /// <param name="calcType"></param> 
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public static List<double> CyclicCoActivation(List<List<double>> cycles1, List<List<double>> cycles2, CalculationType calcType)
        {
            // Cycles are paired by position, so cycle i of the first muscle is only ever compared
            // with cycle i of the second.
            if (cycles1.Count != cycles2.Count)
            {
                throw new Exception("Unable to Run Co-Activation analysis on unequal cycles.");
            }

            switch (calcType)
            {
                case CalculationType.PearsonCoActivation:

                    List<double> resultsP = new();
                    for (int i = 0; i < cycles1.Count; i++)
                    {
                        // Only the pair is standardised, to the longer of the two, so different
                        // pairs can end up with different lengths.
                        List<List<double>> standardized = CycleStandardization(new List<List<double>>() { cycles1[i], cycles2[i] });

                        // Taking out the mean first makes the ratio below the Pearson correlation,
                        // which ranges from -1 to 1.
                        double[] m1 = Metrics.RemoveMean(standardized[0].ToArray());
                        double[] m2 = Metrics.RemoveMean(standardized[1].ToArray());

                        IEnumerable<double> xy = m1.Zip(m2, (x, y) => x * y);
                        IEnumerable<double> xx = m1.Select(x => x * x);
                        IEnumerable<double> yy = m2.Select(x => x * x);

                        // A flat cycle has a zero sum of squares, which gives 0/0 or x/0 here.
                        double result = (xy.Sum() / Math.Sqrt(xx.Sum() * yy.Sum()));

                        // A NaN is still added for such a cycle so that the output keeps one entry
                        // per input pair.
                        if (!double.IsNaN(result) && !double.IsInfinity(result))
                        {
                            resultsP.Add(result);
                        }
                        else
                        {
                            resultsP.Add(double.NaN);
                        }
                    }

                    return resultsP;

                case CalculationType.AUCCoActivation:

                    List<double> resultsA = new();
                    for (int i = 0; i < cycles1.Count; i++)
                    {
                        List<List<double>> standardized = CycleStandardization(new List<List<double>>() { cycles1[i], cycles2[i] });

                        double auc = 0;
                        for (int j = 0; j < standardized[0].Count; j++)
                        {
                            // The ratio of the smaller to the larger value is 1 where both muscles
                            // match. For example, 2 and 4 give 0.5.
                            double result = (Math.Min(standardized[0][j], standardized[1][j]) / Math.Max(standardized[0][j], standardized[1][j]));

                            // Points where both values are 0 produce NaN and are skipped, but they
                            // are still counted in the divisor below.
                            if (!double.IsNaN(result) && !double.IsInfinity(result))
                            { 
                                auc += result;
                            }
                        }

                        // This is the mean ratio as a percentage. With ratios of 1, 0.5 and 0.5
                        // over three points the result is 66.67.
                        resultsA.Add((auc / standardized[0].Count) * 100);
                    }

                    return resultsA;

                default:
                    throw new Exception($"Unable to run analysis with calculation type: {calcType} for Co-Activation");
            }
        }

        /// <summary>
        /// Get specified metric from the given data set.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="calcType"></param>
        /// <param name="sampleRate"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        static double GetCalculation(List<double> data, CalculationType calcType, double sampleRate = 0)
        {
            switch (calcType)
            {
                case CalculationType.Max:
                    return data.Max();
                case CalculationType.Min:
                    return data.Min();
                case CalculationType.PeakPoint:
                    // IndexOf returns the first position of the maximum, so ties resolve to the
                    // earliest sample.
                    return data.IndexOf(data.Max());
                case CalculationType.PeakPercent:
                    // The peak position is a fraction of the cycle length. For example, a peak at
                    // index 25 of 100 samples gives 0.25, not 25.
                    return (data.IndexOf(data.Max()) / (double)data.Count());
                case CalculationType.TimeToPeak:
                    // An index divided by the sample rate gives seconds. For example, index 50 at
                    // 1000 Hz gives 0.05.
                    return data.IndexOf(data.Max()) * (1 / sampleRate);
                case CalculationType.Average:
                    // Each call creates a new filter, so no state carries over between cycles or
                    // points.
                    MovingAverage ma = new();
                    return ma.Filter(data.ToArray());
                case CalculationType.Integral:
                    MovingIntegral mi = new(sampleRate);
                    return mi.Filter(data.ToArray());
                case CalculationType.MAV:
                    MovingMAV mv = new();
                    return mv.Filter(data.ToArray());
                case CalculationType.MedFreq:
                    MovingMedFreq mf = new(sampleRate);
                    return mf.Filter(data.ToArray());
                case CalculationType.RMS:
                    MovingRMS mr = new();
                    return mr.Filter(data.ToArray());
                case CalculationType.ACRMS:
                    MovingACRMS hr = new();
                    return hr.Filter(data.ToArray());
                case CalculationType.Sum:
                    MovingSum ms = new();
                    return ms.Filter(data.ToArray());
                case CalculationType.StandardDeviation:
                    return Metrics.StandardDev(data.ToArray());


                default:
                    throw new Exception($"Unable to run analysis with calculation type: {calcType}");
            }
        }
    }
}
