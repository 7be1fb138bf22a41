using System;
using MathNet.Numerics.IntegralTransforms;

namespace Signals.Filters
{
    /// <summary>
    /// Fast Fourier transform of real data
    /// </summary>
    public class FFT
    {
        /// <summary>
        /// Transform real data of length n in place. The forward result holds bins 0 to n/2-1 as interleaved real and imaginary
        /// parts (DC in slots 0 and 1), scaled by 1/n; the inverse takes that layout back to the n real samples.
        /// </summary>
        public void RealFFT(double[] data, bool forward)
        {
            int n = data.Length;
            // MathNet's real transforms work on n + 2 values (bins 0 to n/2); the Nyquist bin does not fit in place and is dropped.
            double[] work = new double[n % 2 == 0 ? n + 2 : n + 1];
            Array.Copy(data, work, n);
            if (forward)
            {
                Fourier.ForwardReal(work, n, FourierOptions.NoScaling);
                for (int i = 0; i < n; i++) { data[i] = work[i] / n; }
            }
            else
            {
                Fourier.InverseReal(work, n, FourierOptions.NoScaling);
                Array.Copy(work, data, n);
            }
        }
    }
}
