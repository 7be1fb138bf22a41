using System.Linq;
using Signals.Features;

namespace Signals.Filters
{
    /// <summary>
    /// Root mean square of each window
    /// </summary>
    public class MovingRMS : MovingWindow
    {
        public MovingRMS() : base(null, "RMS") { }

        public MovingRMS(WindowSettings windowSettings, string name) : base(windowSettings, name) { }

        public override double Filter(double[] data) => Metrics.RMS(data);
    }

    /// <summary>
    /// Root mean square of each window after its mean is taken out
    /// </summary>
    public class MovingACRMS : MovingWindow
    {
        public MovingACRMS() : base(null, "ACRMS") { }

        public override double Filter(double[] data) => Metrics.ACRMS(data);
    }

    /// <summary>
    /// Average of each window
    /// </summary>
    public class MovingAverage : MovingWindow
    {
        public MovingAverage() : base(null, "Average") { }

        public MovingAverage(WindowSettings windowSettings, string name) : base(windowSettings, name) { }

        public override double Filter(double[] data) => data.Average();
    }

    /// <summary>
    /// Mean absolute value of each window
    /// </summary>
    public class MovingMAV : MovingWindow
    {
        public MovingMAV() : base(null, "MAV") { }

        public override double Filter(double[] data) => Metrics.MAV(data);
    }

    /// <summary>
    /// Sum of each window
    /// </summary>
    public class MovingSum : MovingWindow
    {
        public MovingSum() : base(null, "Sum") { }

        public override double Filter(double[] data) => data.Sum();
    }

    /// <summary>
    /// Integral over time of each window (trapezoidal rule), using the sample frequency of the window settings
    /// </summary>
    public class MovingIntegral : MovingWindow
    {
        public MovingIntegral(double sampleRate) : base(new WindowSettings(sampleRate), "Integral") { }

        public MovingIntegral(WindowSettings windowSettings, string name) : base(windowSettings, name) { }

        public override double Filter(double[] data)
        {
            double area = 0;
            for (int i = 1; i < data.Length; i++) { area += (data[i - 1] + data[i]) / 2 / WindowSettings.SampleFrequency; }
            return area;
        }
    }

    /// <summary>
    /// Median power frequency of each window, from its FFT
    /// </summary>
    public class MovingMedFreq : MovingWindow
    {
        public MovingMedFreq(double sampleRate) : base(new WindowSettings(sampleRate), "MedFreq") { }

        public override double Filter(double[] data)
        {
            var (mag, freq) = FrequencyDomain.FFT(data, 1 / WindowSettings.SampleFrequency);
            return FrequencyDomain.FFTMedianFreq(mag, freq);
        }
    }
}
