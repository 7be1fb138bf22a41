using System;
using System.Collections.Generic;
using MathNet.Numerics.Interpolation;

namespace Signals.Resamplers
{
    /// <summary>
    /// Resample data to a new number of samples. The first and last samples keep their place and the new samples are
    /// spread evenly between them, each interpolated from the original samples around it.
    /// </summary>
    public class DataResampler
    {
        readonly DataSettings settings;
        readonly Utilities.ResampleType type;

        public DataResampler(DataSettings settings, Utilities.ResampleType type)
        {
            this.settings = settings;
            this.type = type;
        }

        /// <summary>
        /// Return the resampled data
        /// </summary>
        public List<double> Resample()
        {
            var y = settings.Data;
            int n = y.Count;
            int m = settings.ResampleTo;
            var result = new List<double>(m);
            IInterpolation pchip = type == Utilities.ResampleType.Pchip && n > 2 ? CubicSpline.InterpolatePchipSorted(Utilities.LinSpace(0, n - 1, n), y.ToArray()) : null;

            for (int i = 0; i < m; i++)
            {
                if (n == 1)
                {
                    result.Add(y[0]);
                    continue;
                }
                // Position of the new sample on the original sample index
                double x = m > 1 ? i * (n - 1) / (double)(m - 1) : 0;
                int k = Math.Min((int)x, n - 2);
                double mu = x - k;

                switch (type)
                {
                    case Utilities.ResampleType.SampleAndHold:
                        result.Add(y[(int)x]);
                        break;
                    case Utilities.ResampleType.Cosine:
                        double mu2 = (1 - Math.Cos(mu * Math.PI)) / 2;
                        result.Add(y[k] * (1 - mu2) + y[k + 1] * mu2);
                        break;
                    case Utilities.ResampleType.Cubic:
                        // Outside the data the neighbours are extended in a straight line
                        double pt0 = k > 0 ? y[k - 1] : 2 * y[k] - y[k + 1];
                        double pt3 = k + 2 < n ? y[k + 2] : 2 * y[k + 1] - y[k];
                        double a0 = pt3 - y[k + 1] - pt0 + y[k];
                        double a1 = pt0 - y[k] - a0;
                        double a2 = y[k + 1] - pt0;
                        result.Add(a0 * mu * mu * mu + a1 * mu * mu + a2 * mu + y[k]);
                        break;
                    // Through two samples PCHIP is the straight line, left to the linear case
                    case Utilities.ResampleType.Pchip when pchip != null:
                        result.Add(pchip.Interpolate(x));
                        break;
                    default:
                        result.Add(y[k] + (y[k + 1] - y[k]) * mu);
                        break;
                }
            }

            return result;
        }
    }
}
