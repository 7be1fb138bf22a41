/*
 * Builds symmetric window-weight arrays of a requested length, plus a sinc coefficient array for
 * an ideal low-pass response, and GetWindow maps a Utilities.WindowType value to the matching
 * generator. Each generator allocates an array of the given length and fills each index from a
 * closed-form expression of that index. Most divide by length - 1, so index 0 and index length - 1
 * mirror each other. No state is shared between calls. A length of 0 gives an empty array, and a
 * length of 1 makes the length - 1 divisor zero, so the single value comes out as NaN.
 */
using System;
using System.Linq;
using MathNet.Numerics;

namespace Signals.Windows
{
    public static class WindowGenerators
    {
        #region Generators

        /// <summary>
        /// Generate a Hann window of length n
        /// </summary>
        public static double[] HanningWindow(int length)
        {
            double[] w = new double[length];
            // Using length - 1 puts both ends at 0 and the peak at the middle; for length 5, a = 4
            // and i = 2 gives cos(pi) = -1, so w[2] = 1.
            int a = length - 1;
            for (int i = 0; i < length; i++)
            {
                w[i] = 0.5 * (1 - Math.Cos((2.0 * Math.PI * i) / a));
            }
            return w.ToArray();
        }

        /// <summary>
        /// Generate a Hamming window of length n
        /// </summary>
        public static double[] HammingWindow(int length)
        {
            double[] w = new double[length];
            int a = length - 1;
            for (int n = 0; n < length; n++)
            {
                // Unlike Hann, the ends stay raised at 0.54 - 0.46 = 0.08 instead of falling to
                // zero.
                w[n] = 0.54 - 0.46 * Math.Cos((2.0 * Math.PI * n) / a);
            }

            return w.ToArray();
        }

        /// <summary>
        /// Generate a Blackman Window of length n
        /// </summary>
        public static double[] BlackmanWindow(int length)
        {
            double[] w = new double[length];
            int a = length - 1;
            for (int n = 0; n < length; n++)
            {
                // At the ends the terms cancel to 0.42 - 0.5 + 0.08 = 0, and at the centre they
                // add to 1.
                w[n] = 0.42 - 0.5 * Math.Cos((2.0 * Math.PI * n) / a) + 0.08 * Math.Cos((4.0 * Math.PI * n) / a);
            }

            return w.ToArray();
        }

        /// <summary>
        /// Generate a Bartlett-Hann window of length n
        /// </summary>
        public static double[] BartHannWindow(int length)
        {
            double[] w = new double[length];
            double length_cast = Convert.ToDouble(length) - 1;

            for (var i = 0; i < length; ++i)
            {
                var a = Convert.ToDouble(i);
                // a / length_cast runs from 0 to 1, and subtracting 0.5 centres it, so the ends
                // give 0.62 - 0.24 - 0.38 = 0 and the centre gives 0.62 + 0.38 = 1.
                w[i] = 0.62 - 0.48 * Math.Abs((a / length_cast) - 0.5) + 0.38 * Math.Cos(2.0 * Math.PI * ((a / length_cast) - 0.5));
            }

            return w.ToArray();
        }

        /// <summary>
        /// Generate a Bartlett window (triangular window with 0 values at end points) of length n
        /// </summary>
        public static double[] BartlettWindow(int length)
        {
            double[] w = new double[length];
            double real = Convert.ToDouble(length) - 1;
            double b;

            // The first half rises as 2i/(length - 1) and the second half falls as 2 - 2n/(length
            // - 1); for length 5 this gives 0, 0.5, 1, 0.5, 0, and for length 4 it gives 0, 0.667,
            // 0.667, 0.
            for (int i = 0; i < length / 2; i++)
            {
                b = Convert.ToDouble(i); w[i] = 2.0 * b / real;
            }

            for (int n = length / 2; n < length; n++)
            {
                b = Convert.ToDouble(n); w[n] = 2.0 - 2.0 * b / real;
            }

            return w.ToArray();
        }

        /// <summary>
        /// Generate a Blackman-Harris window of length n
        /// </summary>
        public static double[] BlackmanHarrisWindow(int length)
        {
            double[] w = new double[length];
            double x;
            var a = Convert.ToDouble(length) - 1;
            double a0 = 0.35875;
            double a1 = 0.48829;
            double a2 = 0.14128;
            double a3 = 0.01168;

            for (int i = 0; i < length; i++)
            {
                x = Convert.ToDouble(i);
                // This is a four-term cosine sum; the coefficients add to 1 at the centre and
                // leave about 0.00006 at each end.
                w[i] = (a0 - a1 * Math.Cos(2 * Math.PI * x / a) + a2 * Math.Cos(4 * Math.PI * x / a) - a3 * Math.Cos(6 * Math.PI * x / a));
            }

            return w.ToArray();
        }

        /// <summary>
        /// Generate a Flat-Top window of length n
        /// </summary>
        public static double[] FlatTopWindow(int length)
        {
            double[] w = new double[length];
            double a0 = 0.21557895, a1 = 0.41663158, a2 = 0.277263158, a3 = 0.083578947, a4 = 0.006947368;

            for (int i = 0; i < length; i++)
            {
                // The five coefficients add to about 1 at the centre, while the alternating sum at
                // the ends is slightly negative, about -0.0004.
                w[i] = (a0 - a1 * Math.Cos(2.0 * Math.PI * i / (length - 1)) + a2 * Math.Cos(4.0 * Math.PI * i / (length - 1)) - a3 * Math.Cos(6.0 * Math.PI * i / (length - 1)) + a4 * Math.Cos(8.0 * Math.PI * i / (length - 1)));
            }

            return w.ToArray();
        }

        /// <summary>
        /// Generate a Gaussian window of length n
        /// </summary>
        public static double[] GaussianWindow(int length, double alpha = 2.5)
        {
            double[] w = new double[length];
            var realLength = Convert.ToDouble(length);
            for (int i = 0; i < length; i++)
            {
                // n is the offset from the centre, and dividing it by the half-width (length -
                // 1)/2 keeps the ratio within -1 to 1. The centre is therefore 1 and the ends are
                // exp(-0.5 * alpha^2); the default alpha of 2.5 gives about 0.044.
                var n = Convert.ToDouble(i) - ((realLength - 1) / 2.0);
                w[i] = Math.Exp(-0.5 * Math.Pow((alpha * n) / ((realLength - 1.0) / 2.0), 2));
            }

            return w.ToArray();
        }

        /// <summary>
        /// Generate a Nutall-Blackman-Harris window of length n
        /// </summary>
        public static double[] NutallBlackmanHarrisWindow(int length)
        {
            double[] w = new double[length];
            double a0 = 0.3635819;
            double a1 = 0.4891775;
            double a2 = 0.1365995;
            double a3 = 0.0106411;
            var a = Convert.ToDouble(length) - 1;

            for (int i = 0; i < length; i++)
            {
                double x = i;
                // This uses the same four-term form as Blackman-Harris with different
                // coefficients, which leave about 0.00036 at each end.
                w[i] = (a0 - a1 * Math.Cos(2.0 * Math.PI * x / a) + a2 * Math.Cos(4.0 * Math.PI * x / a) - a3 * Math.Cos(6.0 * Math.PI * x / a));
            }

            return w.ToArray();
        }

        /// <summary>
        /// Generate a rectangular window of all 1's with length n
        /// </summary>
        public static double[] RectWindow(int length)
        {
            double[] w = new double[length];
            for (int i = 0; i < length; i++)
            {
                w[i] = 1;
            }

            return w.ToArray();
        }

        /// <summary>
        /// Generate a triangular window of length n
        /// </summary>
        public static double[] TriangWindow(int length)
        {
            double[] w = new double[length];
            double b;
            var real = Convert.ToDouble(length);

            // Here the divisor is length, not length - 1, so the ends stay above zero. Length 4
            // gives 0.25, 0.75, 0.75, 0.25. The odd branch divides by length + 1, so length 5
            // gives 0.333, 0.667, 1, 0.667, 0.333.
            if (length % 2 == 0) // Even n
            {
                for (int i = 0; i < length / 2; i++)
                {
                    b = Convert.ToDouble(i) + 1;
                    w[i] = (2.0 * b - 1) / real;
                }
                for (int i = length / 2; i < length; i++)
                {
                    b = Convert.ToDouble(i) + 1;
                    w[i] = 2.0 - (2.0 * b - 1) / real;
                }
            }
            else // Odd n
            {
                for (int i = 0; i < ((length + 1) / 2); i++)
                {
                    b = Convert.ToDouble(i) + 1;
                    w[i] = (2.0 * b) / (real + 1);
                }

                for (int i = (length + 1) / 2; i < length; i++)
                {
                    b = Convert.ToDouble(i) + 1;
                    w[i] = 2.0 - (2.0 * b) / (real + 1);
                }
            }

            return w.ToArray();
        }

        /// <summary>
        /// Generate a Parzen window of length n
        /// </summary>
        public static double[] ParzenWindow(int length)
        {
            double[] w = new double[length];
            var real = Convert.ToDouble(length);

            for (var i = 0; i < length; i++)
            {
                // b simplifies to i - (length - 1)/2, the offset from the centre. Offsets within a
                // quarter of the span use the cubic polynomial, and the rest use the outer cube.
                // For length 5 the offsets are -2 to 2, giving 0.016, 0.424, 1, 0.424, 0.016.
                var b = Convert.ToDouble(i) + 1 - (real - 1) / 2 - 1;
                if (Math.Abs(b) <= (real - 1) / 4)
                {
                    w[i] = 1 - 6 * Math.Pow(Math.Abs(b) / (real / 2), 2) + 6 * Math.Pow(Math.Abs(b) / (real / 2), 3);
                }

                else
                {
                    w[i] = 2 * Math.Pow(1 - Math.Abs(b) / (real / 2), 3);
                }
            }

            return w.ToArray();
        }

        /// <summary>
        /// Calculate coefficients of a ideal low-pass filter
        /// </summary>
        public static double[] SincCoefficients(double N, double Fn)
        {
            // N is truncated to an int for the array size, so a fractional N still loops on its
            // full value.
            double[] coeffs = new double[(int)N];
            if (N == 0)
            {
                return coeffs;
            }

            // Define sample points to generate sinc() at (from -(N-1)/2 to (N-1)/2 by 1)
            for (double Ns = -(N - 1) / 2; Ns <= (N / 2); Ns++)
            {
                //The required filter of cutoff frequency 'wc' in continuous time domain is i(t) = sin(wc*n)/pi*n. Its discrete time equivalent is i(n) = i(n*1/fs) = sin(wc*n*1/fs)/pi*n*1/fs = sin(2*fc/fs*pi*n)/n*pi = 2*fc/fs*sinc(2*fc/fs*n)
                coeffs[(int)(Ns + (N - 1) / 2)] = Trig.Sinc(2 * Fn * Ns);
            }

            return coeffs;
        }
        #endregion

        #region Public Generators
        /// <summary>
        /// Get an array of one of the available windows
        /// </summary>
        public static double[] GetWindow(Utilities.WindowType window, int length)
        {
            // The Gaussian case always uses the default alpha of 2.5. Padded, NoDataStart and any
            // other unlisted value fall through to the rectangular window.
            switch (window)
            {
                case Utilities.WindowType.Hanning:
                    return HanningWindow(length);

                case Utilities.WindowType.Hamming:
                    return HammingWindow(length);

                case Utilities.WindowType.Blackman:
                    return BlackmanWindow(length);

                case Utilities.WindowType.BartlettHanning:
                    return BartHannWindow(length);

                case Utilities.WindowType.Bartlett:
                    return BartlettWindow(length);

                case Utilities.WindowType.BlackmanHarris:
                    return BlackmanHarrisWindow(length);

                case Utilities.WindowType.FlatTop:
                    return FlatTopWindow(length);

                case Utilities.WindowType.Gaussian:
                    return GaussianWindow(length);

                case Utilities.WindowType.NutallBlackmanHarris:
                    return NutallBlackmanHarrisWindow(length);

                case Utilities.WindowType.Rectangular:
                    return RectWindow(length);

                case Utilities.WindowType.Triangular:
                    return TriangWindow(length);

                case Utilities.WindowType.Parzen:
                    return ParzenWindow(length);

                default:
                    return RectWindow(length);
            }
        }
        #endregion
    }
}
