// Stand-in for the device SDK (namespace SolmeLix.Channels): channel descriptions. GetUnitName
// and GetUnits turn units into the names shown in exports, reports and displays and back.
using SolmeLix.Utils;

namespace SolmeLix.Channels
{
    public class Channel
    {
        public ChannelTypes Type { get; set; }

        public double SampleRate { get; set; }

        public Guid Id { get; set; }

        public string InternalName { get; set; }

        public string Name { get; set; }

        public double MaxValue { get; set; }

        public double MinValue { get; set; }

        public Units Unit { get; set; }

        public int SamplesPerFrame { get; set; }

        public ChannelTiming ChannelTiming { get; set; }

        public bool IsEnabled { get; set; }

        public bool IsBound { get; set; }

        /// <summary>
        /// The time, in seconds, of the channel's first sample in its first frame.
        /// </summary>
        public virtual double GetInitialOffset() => 0;

        public string GetUnitName() => GetUnitName(Unit);

        /// <summary>
        /// The name a unit is shown with; a unit with no name gives an empty string.
        /// </summary>
        public static string GetUnitName(Units unit)
        {
            return UnitNames.TryGetValue(unit, out var name) ? name : string.Empty;
        }

        /// <summary>
        /// The unit shown with the given name; an unknown name gives <see cref="Units.None"/>.
        /// </summary>
        public static Units GetUnits(string unitName)
        {
            return UnitNames.FirstOrDefault(pair => pair.Value == unitName).Key;
        }

        /// <summary>
        /// Units of the same meaning share a name; the first of them is the one GetUnits gives.
        /// </summary>
        private static readonly Dictionary<Units, string> UnitNames = new Dictionary<Units, string>
        {
            { Units.None, "" },
            { Units.Volt, "V" },
            { Units.MilliVolt, "mV" },
            { Units.MicroVolt, "\u00b5V" },
            { Units.NanoVolt, "nV" },
            { Units.EMG_Signal, "mV" },
            { Units.MicroVoltsPerMeter, "\u00b5V/m" },
            { Units.MicroAmp, "\u00b5A" },
            { Units.PerS2, "G" },
            { Units.DegPerS, "deg/s" },
            { Units.Gyro_Signal, "deg" },
            { Units.Rom, "deg" },
            { Units.MicroTesla, "\u00b5T" },
            { Units.Hertz, "Hz" },
            { Units.KiloHertz, "kHz" },
            { Units.Percent, "%" },
            { Units.percent, "%" },
            { Units.PercentPoints, "%pts" },
            { Units.pct_MVC, "%MVC" },
            { Units.Second, "s" },
            { Units.Millisecond, "ms" },
            { Units.MicroSecond, "\u00b5s" },
            { Units.Minute, "min" },
            { Units.Sample, "samples" },
            { Units.Count, "count" },
            { Units.Bytes, "bytes" },
            { Units.AU, "AU" },
            { Units.DegC, "\u00b0C" },
            { Units.Millibar, "mbar" },
            { Units.cmH2O, "cmH2O" },
            { Units.Liter, "L" },
            { Units.ml, "mL" },
            { Units.mlPerS, "mL/s" },
            { Units.BreathsPerS, "breaths/s" },
            { Units.WattPerM2, "W/m\u00b2" },
            { Units.Impedance, "k\u03a9" },
            { Units.ImpedanceAngle, "deg" },
        };
    }
}

namespace SolmeLix.Channels.Transform
{
    /// <summary>
    /// A channel made by a transform.
    /// </summary>
    public class ChannelTransform : SolmeLix.Channels.Channel
    {
        public double InitialOffset { get; set; }

        public override double GetInitialOffset() => InitialOffset;
    }
}

namespace SolmeLix.Channels.Simulated
{
    /// <summary>
    /// A channel standing for a recorded channel, so that transforms can be run on its data.
    /// </summary>
    public class ChannelSim : SolmeLix.Channels.Transform.ChannelTransform
    {
        public ChannelSim(int sensorId, int samplesPerFrame, SolmeLix.Utils.Units units, SolmeLix.Utils.ChannelTiming channelTiming, SolmeLix.Utils.Simulated.SignalType signalType, double sampleRate)
        {
            SamplesPerFrame = samplesPerFrame;
            Unit = units;
            ChannelTiming = channelTiming;
            SampleRate = sampleRate;
            IsEnabled = true;
        }
    }
}

namespace SolmeLix.Channels.Trigno
{
    public class ChannelTrigno : SolmeLix.Channels.Channel
    {
    }

    public class ChannelTrignoImAcc : ChannelTrigno
    {
        public int ChannelRange { get; set; }
    }

    public class ChannelTrignoImGyro : ChannelTrigno
    {
        public int ChannelRange { get; set; }
    }
}

namespace SolmeLix.Channels.Link
{
    public class ChannelLink : SolmeLix.Channels.Channel
    {
    }
}
