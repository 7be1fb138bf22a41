/*
 * Wraps a stored, immutable SHPF channel and exposes its values, converting the stored timing,
 * type and unit enums into the live API enums through shared static converters. The static
 * InformFromApi goes the other way. It returns an informer that fills a channel builder from a
 * live API channel: it copies identity and rate, works out samples per frame, picks a Y range from
 * the channel type and sensor type, and hides channels that the hidden-channel detector flags.
 * Inform writes this channel back into a builder, including its current DisplayChannel. The nested
 * TrialChannelBuilder gathers builder values and wraps the built immutable channel in a new
 * instance.
 */
using EldaDex.Models.Interfaces;
using System;
using System.Text.Json.Serialization;
using SolmeLix.Channels;
using SolmeLix.Channels.Trigno;
using SolmeLix.Utils;
using EldaDex.FileManagement;
using EldaDex.FileManagement.EnumConverters;
using IxdaVik.BaseClasses;
using IxdaVik.Extensions;
using FileReader.Interface;
using FileReader.Shpf.Builder.Interfaces;
using FileReader.Shpf.Builder.ModelBuilders.Utility;
using FileReader.Shpf.Builder.ModelBuilders.Utility.FileWrapper;
using FileReader.Shpf.Enums;
using FileReader.Shpf.Models;
using Plotter.Model;
using TrignoControlUtility_API.Utility.TrignoRf.Enums;

namespace EldaDex.Models
{
    public class MasterBridgeChannel : PropertyChangedBase, IMasterBridgeChannel
    {
        /// <summary>
        /// Marks variable samples per frame, both as input from the API channel and as the value
        /// GetSamplesPerFrame returns.
        /// </summary>
        private const int VARIABLE_SAMPLES_PER_FRAME = -1;
        /// <summary>
        /// Frame length in seconds, used only to test whether a sample rate gives a whole number of
        /// samples in each frame.
        /// </summary>
        private const double FRAME_INTERVAL = 0.0135;
        /// <summary>
        /// Fixed bound used for Maize EMG and RMS channels and for every channel measured in
        /// percent of MVC.
        /// </summary>
        private const double MAIZE_EMG_RANGE = 100.0;
        private const double AVANTI_EMG_RANGE = 5.5;

        /// <summary>
        /// The converters are shared by all instances; ToOther maps file enums to API enums, and
        /// ToEnum maps the other way.
        /// </summary>
        private static readonly ChannelTypeConverter _channelTypeConverter = new ChannelTypeConverter();
        private static readonly ChannelTimingConverter _channelTimingConverter = new ChannelTimingConverter();
        private static readonly UnitConverter _unitConverter = new UnitConverter();

        /// <summary>
        /// Backing channel that every exporter property reads through; this class never replaces it
        /// after construction.
        /// </summary>
        private ShpfChannel _channel;

        /// <summary>
        /// Starts from the stored channel's flag but can be set later, and Inform writes this
        /// current value rather than the stored one.
        /// </summary>
        public bool DisplayChannel { get; set; }

        public MasterBridgeChannel(ShpfChannel shpfChannel)
        {
            _channel = shpfChannel;
            DisplayChannel = _channel.DisplayChannel;
        }

        #region IShpfExporter members

        public Guid Guid => _channel.Guid;
        public ChannelOrigin Origin => _channel.Origin;
        public byte LocalChannelNumber => _channel.LocalChannelNumber;

        public double InitialOffset => _channel.InitialOffset;
        public double RangeMin => _channel.RangeMin;
        public double RangeMax => _channel.RangeMax;
        public double SampleRate => _channel.SampleRate;
        public bool LogThisChannel => _channel.LogThisChannel;

        public int SamplesPerFrame => _channel.SamplesPerFrame;
        public string Name => _channel.Name;
        public string InternalName => _channel.InternalName;

        /// <summary>
        /// The lambda captures the arguments and reads the API channel only when the informer is
        /// applied to a builder.
        /// </summary>
        public static IShpfInformer<IShpfChannelBuilder> InformFromApi(SolmeLix.Channels.Channel channel, int sensorType, byte localChannelIndex, ChannelOrigin origin, bool isTransform, double initialOffset)
        {
            return new LamdaInformer<IShpfChannelBuilder>(builder =>
            {
                builder.Name = channel.Name;
                builder.InternalName = channel.InternalName;
                builder.Guid = channel.Id;
                builder.LocalChannelNumber = localChannelIndex;
                builder.Origin = origin;
                builder.InitialOffset = initialOffset;
                builder.ChannelTiming = _channelTimingConverter.ToEnum(channel.ChannelTiming);
                builder.ChannelType = _channelTypeConverter.ToEnum(channel.Type);
                builder.SampleRate = channel.SampleRate;
                builder.SamplesPerFrame = GetSamplesPerFrame(channel);
                builder.Units = _unitConverter.ToEnum(channel.Unit);
                (builder.RangeMin, builder.RangeMax) = GetYRange(channel, sensorType);

                // FSR sensors override the minimum of the range to 0, whatever GetYRange
                // returned.
                if (sensorType == (int)TrignoSensorType.FSR)
                {
                    builder.RangeMin = 0.0;
                }

                // One flag drives both logging and display, so a channel the detector hides is
                // neither logged nor shown at first.
                var logThisChannel = !EldaDex.API.Channels.HiddenChannelDetector.ShouldBeHidden(channel);
                builder.LogThisChannel = logThisChannel;
                builder.DisplayChannel = logThisChannel;
            });
        }
        #endregion

        #region IPlotterChannel members

        public SolmeLix.Utils.ChannelTiming ChannelTiming => _channelTimingConverter.ToOther(_channel.ChannelTiming);
        /// <summary>
        /// The file-side timing is derived from the API-side value, so it takes a round trip
        /// through both converters.
        /// </summary>
        FileReader.Shpf.Enums.ChannelTiming IFileChannel.ChannelTiming => _channelTimingConverter.ToEnum(ChannelTiming);

        public ChannelTypes ChannelType
        {
            get
            {
                // Channels stored as TRANSFORM are resolved from the first word of their internal
                // name.
                var type = _channelTypeConverter.ToOther(_channel.ChannelType);

                if (type == ChannelTypes.TRANSFORM)
                {
                    type = GetChannelType(InternalName);
                }

                return type;
            }
        }
        /// <summary>
        /// The file-side type is converted from the resolved API type, so it can differ from the
        /// stored TRANSFORM type.
        /// </summary>
        ChannelType IFileChannel.ChannelType => _channelTypeConverter.ToEnum(ChannelType);
        string IPlotterChannel.ChannelType => ChannelType.ToString();

        public Units Units => _unitConverter.ToOther(_channel.Units);
        /// <summary>
        /// Returns the stored unit directly, without a conversion round trip.
        /// </summary>
        Unit IFileChannel.Units => _channel.Units;
        string IPlotterChannel.Unit => SolmeLix.Channels.Channel.GetUnitName(Units);

        /// <summary>
        /// The order of checks matters: a percent-of-MVC unit wins over every channel type. ACC and
        /// GYRO use the sensor's own symmetric range only when the channel is the Trigno IM
        /// subtype; otherwise they break out to the channel's own limits.
        /// </summary>
        private static (double Min, double Max) GetYRange(SolmeLix.Channels.Channel channel, int sensorType)
        {
            if (channel.Unit == Units.pct_MVC)
            {
                return (0.0, MAIZE_EMG_RANGE);
            }

            switch (channel.Type)
            {
                case ChannelTypes.EMG:
                case ChannelTypes.ANALOG:
                    // Maize sensors get a fixed range of -100 to 100 instead of the channel's
                    // own limits.
                    return sensorType == (int)TrignoSensorType.Maize
                             ? (-MAIZE_EMG_RANGE, MAIZE_EMG_RANGE)
                             : (channel.MinValue, channel.MaxValue);

                // The minimum is 0 for RMS channels; only the maximum depends on the sensor type.
                case ChannelTypes.EMG_RMS:
                    return sensorType == (int)TrignoSensorType.Maize
                             ? (0.0, MAIZE_EMG_RANGE)
                             : (0.0, channel.MaxValue);

                case ChannelTypes.ACC:
                    if (channel is not ChannelTrignoImAcc accChannel)
                        break;
                    return (-accChannel.ChannelRange, accChannel.ChannelRange);

                case ChannelTypes.GYRO:
                    if (channel is not ChannelTrignoImGyro gyroChannel)
                        break;
                    return (-gyroChannel.ChannelRange, gyroChannel.ChannelRange);
            }

            return (channel.MinValue, channel.MaxValue);
        }

        #endregion

        #region IShpfInformer methods

        /// <summary>
        /// FileChannelWrapper handles the standard members through this object's interface
        /// properties, and the extended display flag is set afterwards.
        /// </summary>
        public void Inform(IShpfChannelBuilder value)
        {
            // Inform the standard members
            (new FileChannelWrapper(this)).Inform(value);

            // Extended members
            value.DisplayChannel = DisplayChannel;
        }

        #endregion

        #region Private Utility Methods
        /// <summary>
        /// Example: 1000 Hz × 0.0135 = 13.5, which is not whole, so the result is -1. For 2000 Hz
        /// the product is 27, which is whole, and the channel's own SamplesPerFrame is returned
        /// rather than the computed 27.
        /// </summary>
        private static int GetSamplesPerFrame(SolmeLix.Channels.Channel channel)
        {
            // SPF:
            // --> variable = -1
            // --> fixed = SPF
            //      * SPF = sampleRate * frameInterval (0.0135) to get samples per frame.
            //      * If not a whole number, set back to -1 for variable.

            if (channel.SamplesPerFrame == VARIABLE_SAMPLES_PER_FRAME) 
            {
                return VARIABLE_SAMPLES_PER_FRAME;
            }

            var spf = channel.SampleRate * FRAME_INTERVAL;
            return spf.IsWholeNumber() ? channel.SamplesPerFrame : VARIABLE_SAMPLES_PER_FRAME;
        }

        private ChannelTypes GetChannelType(string internalName)
        {
            // Example: "EMG RMS 2" gives EMG_RMS, "EMG 2" gives EMG, and an unlisted first word
            // such as "Foo" falls back to TRANSFORM.
            var parts = internalName.Split(' ');

            return parts[0] switch
            {
                "ACC" => ChannelTypes.ACC,
                "ACCURACY" => ChannelTypes.ACCDROP,
                "ANALOG" => ChannelTypes.ANALOG,
                "ArithmeticMean" => ChannelTypes.ARITHMETIC_MEAN,
                "Debug" => ChannelTypes.DEBUG,
                "EMG" => (parts.Length > 1 && parts[1] == "RMS") ? ChannelTypes.EMG_RMS : ChannelTypes.EMG,
                "RMS" => ChannelTypes.EMG_RMS,
                "GYRO" => ChannelTypes.GYRO,
                "MAG" => ChannelTypes.MAG,
                "MedianFrequency" => ChannelTypes.MEDIAN_FREQUENCY,
                "ORIENTATION" => ChannelTypes.ORIENTATION,
                "SkinCheck" => ChannelTypes.SKIN_CHECK,
                "UNKNOWN" => ChannelTypes.TRANSFORM,
                _ => ChannelTypes.TRANSFORM
            };
        }
        #endregion

        #region IMasterBridgeChannel members

        /// <summary>
        /// Channels start out selected.
        /// </summary>
        private bool _isSelected = true;

        public bool IsSelected {
            get => _isSelected;
            set
            {
                // An unchanged value raises no change notification.
                if (_isSelected == value) return;
                _isSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }

        #endregion
        /// <summary>
        /// Values set through the opt-in decorator go to the wrapped SHPF builder. Each Build call
        /// makes an immutable channel from the builder's current state and wraps it in a new
        /// MasterBridgeChannel.
        /// </summary>
        public class TrialChannelBuilder : OptInChannelDecorator
        {
            private ShpfChannel.ShpfChannelBuilder _shpfChannelBuilder =
                new ShpfChannel.ShpfChannelBuilder();

            protected override IShpfChannelBuilder DecoratedChannelBuilder => _shpfChannelBuilder;

            public MasterBridgeChannel Build()
            {
                return new MasterBridgeChannel(_shpfChannelBuilder.BuildImmutable());
            }
        }

    }
}
