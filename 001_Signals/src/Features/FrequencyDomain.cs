using Signals.Filters;
using System;
using System.Linq;

namespace Signals.Features
{
    public static class FrequencyDomain
    {
        /// <summary>
        /// Complex FFT of a signal
        /// </summary>
        /// <param name="signal"></param>
        /// <param name="sample_period">Time in seconds between samples</param>
        /// <returns>Tuple with item1 = mag, item2 = freq</returns>
        public static (double[] mag, double[] freq) FFT(double[] signal, double sample_period)
        {
            // zero pad
            int size = signal.Length;
            double[] signalPad = (double[])signal.Clone();
            // The test (size & (size-1)) != 0 is true when size is not a power of two. The zero
            // padding raises the length to one, for example from 1000 to 1024.
            if ((size & (size - 1)) != 0)
            {
                int newSize = Utilities.NextPowerOf2(size);
                signalPad = new double[newSize];

                for (int i = 0; i < newSize; i++)
                {
                    if (i < signal.Length)
                    {
                        signalPad[i] = signal[i];
                    }
                    else
                    {
                        signalPad[i] = 0;
                    }
                }
            }
            FFT fft = new();
            // The transform works in place on signalPad, which is always a copy, so the caller's
            // input signal is left unchanged.
            fft.RealFFT(signalPad, true);

            double[] mag = FFTMag(signalPad);
            double[] freq = FFTFreqs(signalPad.Length, sample_period);

            return (mag, freq);
        }

        private static double[] FFTMag (double[] data2)
        {
            // Each output bin reads a real and imaginary pair from interleaved data, so N values
            // give N/2 bins.
            double[] mag = new double[data2.Length / 2];

            for (int i = 0; i < data2.Length/2; i++)
            {
                double r = data2[2 * i];
                double c = data2[2 * i + 1];
                // Doubling folds the mirrored negative-frequency half into the one-sided spectrum.
                mag[i] = 2 * Math.Sqrt(r * r + c * c);
            }
            // correction of DC component
            mag[0] = mag[0] / 2;

            return mag;
        }

        private static double[] FFTFreqs(int size, double sample_period)
        {
            double[] freq = new double[size / 2];

            for (int i = 0; i < size / 2; i++)
            {
                // Bin i sits at i/(N·T) Hz. For example, N=1024 and T=0.001 s give a spacing of
                // about 0.977 Hz.
                freq[i] = (Convert.ToDouble(i) / Convert.ToDouble(size)) / Convert.ToDouble(sample_period);
            }
            return freq;
        }

        /// <summary>
        /// Calculate the Median Power Frequency of the FFT Magnitude signal
        /// </summary>
        /// <param name="fft_mag"></param>
        /// <param name="fft_freq"></param>
        /// <param name="threshold"></param>
        /// <returns></returns>
        public static double FFTMedianFreq(double[] fft_mag, double[] fft_freq, double threshold = 0)
        {
            // ZeroBelowThreshold works on a copy, so the caller's magnitude array is left unchanged.
            if (threshold != 0)
            {
                fft_mag = ZeroBelowThreshold(fft_mag, threshold);
            }
            // With no power at all there is no median frequency; the loop below would run past the end.
            if (fft_mag.Sum() == 0) { return double.NaN; }

            double mag_i = 0;
            int index = -1;
            // This grows the prefix one bin at a time until its sum passes half the total power.
            // Each step re-sums both the prefix and the whole array.
            while (mag_i <= fft_mag.Sum() / 2)
            {
                index++;
                mag_i = new ArraySegment<double>(fft_mag, 0, index).Sum();
            }

            // The last prefix excludes bin index, so the bin that crossed half the total is
            // index-1.
            return fft_freq[index - 1];
        }

        /// <summary>
        /// Returns a tuple with two values [Freq, Mag] corresponding the the peak frequency and magnitude of the frequency spectrum 
        /// </summary>
        /// <param name="fft_mag"></param>
        /// <param name="fft_freq"></param>
        /// <returns></returns>
        public static (double freq, double mag) FFTPeakFreq(double[] fft_mag, double[] fft_freq)
        {
            double max = fft_mag.Max();
            // When several bins share the maximum, the lowest-frequency one is reported.
            int index = fft_mag.ToList().IndexOf(max);
            double maxFreq = fft_freq[index];

            return (maxFreq, max);
        }

        /// <summary>
        /// Calculates the arc length of the magnitude frequency response.
        /// </summary>
        /// <param name="fft_mag"></param>
        /// <param name="fft_freq"></param>
        /// <param name="threshold"></param>
        /// <returns></returns>
        public static double SpectralArcLength(double[] fft_mag, double[] fft_freq, double threshold = 0)
        {
            if (threshold != 0)
            {
                fft_mag = ZeroBelowThreshold(fft_mag, threshold);
            }

            double sal = 0;

            // This is the sum of straight segment lengths between consecutive spectrum points,
            // with Hz and magnitude units mixed as they stand.
            for (int i = 0; i < fft_mag.Length - 1; i++)
            {
                double d_freq = Math.Pow((fft_freq[i + 1] - fft_freq[i]),2);
                double d_mag = Math.Pow((fft_mag[i + 1] - fft_mag[i]),2);
                double d_sal = Math.Sqrt(d_freq + d_mag);
                sal = sal + d_sal;
            }

            return sal;
        }

            /// <summary>
            /// This returns a copy of the array with the values below the threshold set to 0.
            /// </summary>
            private static double[] ZeroBelowThreshold(double[] signal, double threshold)
        {
            signal = (double[])signal.Clone();
            for (int i = 0; i < signal.Length; i++)
            {
                if (signal[i] < threshold)
                {
                    signal[i] = 0;
                }
            }
            return signal;
        }
    }
}
