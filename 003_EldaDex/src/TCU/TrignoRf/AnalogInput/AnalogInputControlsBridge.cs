/*
 * Connects the analog input settings to the Trigno RF base, the TCU sensor bridge and saved
 * storage. A channel-count mode and its list of channel objects are held as shared state, and
 * every later step reads them. Applying pushes a converted configuration to the base and then
 * copies enabled channel names onto the wired analog component. Saving and loading round-trip the
 * same configuration through storage, converting each enum with the small converter classes below.
 * Changing or loading channels renames the TCU sensor channels, refreshes sensors and raises
 * AreAnalogInputsEnabledChanged.
 */
using SolmeLix.Channels.Trigno;
using SolmeLix.Components;
using SolmeLix.Components.TrignoRf;
using SolmeLix.Contracts;
using EldaDex.API.Configuration.AnalogInput;
using EldaDex.Utility;
using IxdaVik.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using TrignoControlUtility_API.Bridge.TrignoRf.AnalogInput;

namespace EldaDex.TCU.TrignoRf.AnalogInput
{
    internal class AnalogInputControlsBridge : IAnalogInputControls, IAnalogInputSettings
    {
        private readonly ITrignoRfManager _rfDataSource;
        private readonly AnalogInputStorage _analogInputStorage;
        private readonly TCUBridge _tcuBridge;
        /// <summary>
        /// Current channel-count mode, replaced by GetAnalogInputChannels or LoadAnalogInputs; any
        /// value other than the enum default counts as enabled.
        /// </summary>
        private EnabledAnalogInChannels _enabledAnalogInChannels;
        /// <summary>
        /// Channel list that goes with _enabledAnalogInChannels; after GetAnalogInputChannels it
        /// has six entries, after loading it has as many as storage held.
        /// </summary>
        private IEnumerable<IAnalogInputChannel> _analogInputChannels;
        /// <summary>
        /// Static so the static mapping helpers below can use them.
        /// </summary>
        private static readonly EnabledAnalogInChannelsEnumConverter _enabledAnalogInChannelsEnumConverter = new EnabledAnalogInChannelsEnumConverter();
        private static readonly InputMuxEnumConverter _inputMuxEnumConverter = new InputMuxEnumConverter();
        private static readonly InputGainEnumConverter _inputGainEnumConverter = new InputGainEnumConverter();
        private static readonly OutputGainEnumConverter _outputGainEnumConverter = new OutputGainEnumConverter();

        public event EventHandler AreAnalogInputsEnabledChanged;

        /// <summary>
        /// Starts in the enum's default mode, which also pushes names and refreshes sensors, so
        /// parentBridge must already be usable when this object is built; no handler can be
        /// attached yet, so that first event goes unheard.
        /// </summary>
        public AnalogInputControlsBridge(ITrignoRfManager rfDataSource, AnalogInputStorage analogInputStorage, TCUBridge parentBridge)
        {
            _rfDataSource = rfDataSource;
            _analogInputStorage = analogInputStorage;
            _tcuBridge = parentBridge;
            GetAnalogInputChannels(default);
        }
        public bool AreAnalogInputsEnabled => _enabledAnalogInChannels != default;
        /// <summary>
        /// Builds six channels for the mode, e.g. FOUR_UNIPOLAR gives channels 1 to 4 enabled at 12
        /// and channels 5 to 6 as disabled placeholders; in every mode count times rate is 48
        /// (1×48, 2×24, 4×12, 6×8). An unknown value throws before any state changes. Afterwards
        /// the state is replaced, listeners are told, TCU names are updated, sensors are refreshed,
        /// and the same list is returned.
        /// </summary>
        public IEnumerable<IAnalogInputChannel> GetAnalogInputChannels(EnabledAnalogInChannels analogInChannelCount)
        {
            IEnumerable<IAnalogInputChannel> analogInputChannels = analogInChannelCount switch
            {
                EnabledAnalogInChannels.ZERO => GenerateAnalogInputChannels(0, 0),
                EnabledAnalogInChannels.ONE_MIC => GenerateAnalogInputChannels(1, 48, isMic: true),
                EnabledAnalogInChannels.ONE_UNIPOLAR => GenerateAnalogInputChannels(1, 48),
                EnabledAnalogInChannels.TWO_UNIPOLAR => GenerateAnalogInputChannels(2, 24),
                EnabledAnalogInChannels.FOUR_UNIPOLAR => GenerateAnalogInputChannels(4, 12),
                EnabledAnalogInChannels.SIX_UNIPOLAR => GenerateAnalogInputChannels(6, 8),
                _ => throw new InvalidOperationException($"Unknown value '{analogInChannelCount}'")
            };

            _enabledAnalogInChannels = analogInChannelCount;
            _analogInputChannels = analogInputChannels;
            AreAnalogInputsEnabledChanged?.Invoke(this, EventArgs.Empty);

            // Runs after the state is replaced because UpdateTcuNames reads _analogInputChannels.
            UpdateTcuNames();
            _tcuBridge.RefreshSensors();

            return _analogInputChannels;
        }
        public void ApplyAnalogInputSettings()
        {
            // Set Wired Analog configuration in Base first, so that a WiredAnalogComponent exists after refresh
            _rfDataSource.SetWiredAnalogInputConfiguration(0, GetAnalogInputConfiguration().ToApi());
            // SingleOrDefault gives null when no such component exists and throws when there is
            // more than one.
            WiredAnalogInputComponent component = _rfDataSource.Components.OfType<WiredAnalogInputComponent>().SingleOrDefault();
            // With no component there is nothing to name or select, so nothing further happens.
            if (component is null)
                return;
            // Names are matched by position, so the counts must agree; with two enabled channels
            // and three component channels, names are left alone and the component is not
            // selected.
            if (_analogInputChannels.Count(a => a.IsEnabled) != component.TrignoChannels.Count())
            {
                DebugLog.Write("Could not set wired analog input channel names: wired analog input component channel length does not match configuration's channel length");
                return;
            }

            int componentChannelIndex = 0;
            // Only enabled channels take part, in list order, so the nth enabled channel names the
            // nth component channel.
            foreach (IAnalogInputChannel analogInputChannel in _analogInputChannels.Where(a => a.IsEnabled))
            {
                // The cast throws if the component channel is not a ChannelTrigno.
                ChannelTrigno trignoChannel = (ChannelTrigno)component.TrignoChannels[componentChannelIndex];
                trignoChannel.Name = analogInputChannel.Name;
                componentChannelIndex++;
            }
            // Reached only when every name was copied.
            component.IsSelected = true;
        }

        /// <summary>
        /// Returns six channels numbered 1 to 6: the first count are enabled with sampleRate and
        /// isMic, and the rest are disabled placeholders. A count above six still gives six
        /// channels, all enabled.
        /// </summary>
        private IEnumerable<IAnalogInputChannel> GenerateAnalogInputChannels(int count, int sampleRate, bool isMic = false)
        {
            var list = new List<IAnalogInputChannel>();

            for (int channelNumber = 0; channelNumber < 6; channelNumber++)
            {
                if (channelNumber < count)
                    list.Add(new AnalogInputChannel(channelNumber + 1, sampleRate, isMic));
                else
                    list.Add(new AnalogInputChannel(channelNumber + 1));
            }

            return list;
        }

        /// <summary>
        /// Builds the API form of the current state, converting the mode and every channel,
        /// disabled ones included, so saved and applied configurations hold all entries in list
        /// order.
        /// </summary>
        private API.AnalogInputs.AnalogInputConfiguration GetAnalogInputConfiguration()
        {
            API.AnalogInputs.EnabledAnalogInChannels analogInChannelCount = _enabledAnalogInChannelsEnumConverter.ToOther(_enabledAnalogInChannels);

            List<API.AnalogInputs.AnalogInputChannel> analogInputChannels = new();
            foreach (IAnalogInputChannel analogInputChannel in _analogInputChannels)
            {
                API.AnalogInputs.AnalogInputChannel bridgeAnalogInputChannel = GetBridgeAnalogInputChannel(analogInputChannel);
                analogInputChannels.Add(bridgeAnalogInputChannel);
            }

            return new API.AnalogInputs.AnalogInputConfiguration(analogInChannelCount, analogInputChannels);
        }
        public void SaveAnalogInputs()
        {
            _analogInputStorage.Write(GetAnalogInputConfiguration());
        }
        /// <summary>
        /// Reads storage and makes it current. An empty channel list falls back to the default mode
        /// through GetAnalogInputChannels, which already updates names, refreshes and raises the
        /// event, so in that branch these steps run twice. Otherwise the mode and channels are
        /// taken as stored, without rebuilding a six-entry list.
        /// </summary>
        public (EnabledAnalogInChannels EnabledAnalogInChannels, IEnumerable<IAnalogInputChannel> Channels) LoadAnalogInputs()
        {
            var analogInputConfiguration = _analogInputStorage.Read();
            if (analogInputConfiguration.AnalogInputChannels.Count == 0)
            {
                GetAnalogInputChannels(default);
            }
            else
            {
                this._enabledAnalogInChannels = _enabledAnalogInChannelsEnumConverter.ToEnum(analogInputConfiguration.EnabledAnalogInChannels);
                List<IAnalogInputChannel> inputChannels = new();
                foreach (API.AnalogInputs.AnalogInputChannel analogInputChannel in analogInputConfiguration.AnalogInputChannels)
                {
                    var bridgeAnalogInputChannel = GetTcuAnalogInputChannel(analogInputChannel);
                    inputChannels.Add(bridgeAnalogInputChannel);
                }
                this._analogInputChannels = inputChannels;
            }

            // Here the event fires after the refresh, the reverse of the order in
            // GetAnalogInputChannels.
            UpdateTcuNames();
            _tcuBridge.RefreshSensors();
            AreAnalogInputsEnabledChanged?.Invoke(this, EventArgs.Empty);
            return (_enabledAnalogInChannels, _analogInputChannels);
        }

        // Update the channel names in the TCU sensor bridge with the names from the analog input configuration 
        private void UpdateTcuNames()
        {
            // Only the first sensor whose SensorType is 238 is renamed; if none exists, nothing
            // changes.
            var wiredAnalogInputSensorBridge = _tcuBridge.RfBridge.RfSensors.FirstOrDefault(sensor => sensor.SensorType == 238);

            if (wiredAnalogInputSensorBridge == null)
                return;
            // Zip pairs by position and stops at the shorter list, so six config channels against
            // four sensor channels rename only the first four; disabled config channels take part
            // too, unlike in ApplyAnalogInputSettings.
            foreach (var (channel, configInputChannel) in wiredAnalogInputSensorBridge.Channels.Zip(_analogInputChannels))
            {
                channel.Name = configInputChannel.Name;
            }
        }

        /// <summary>
        /// Converts a TCU channel to the API type, mapping every gain pair in the range table and
        /// the selected mux and gains through the converters; name, number, rate, unit, range and
        /// enabled flag pass through unchanged.
        /// </summary>
        private static API.AnalogInputs.AnalogInputChannel GetBridgeAnalogInputChannel(IAnalogInputChannel analogInputChannel)
        {
            Dictionary<string, System.Tuple<API.AnalogInputs.InputGain, API.AnalogInputs.OutputGain>> inputRangeGains = new();
            // Each entry deconstructs into the key plus the tuple's two items, input gain then
            // output gain.
            foreach (var (key, (item1, item2)) in analogInputChannel.InputRangeGains)
            {
                API.AnalogInputs.InputGain newInputGain = _inputGainEnumConverter.ToOther(item1);
                API.AnalogInputs.OutputGain newOutputGain = _outputGainEnumConverter.ToOther(item2);
                inputRangeGains.Add(key, System.Tuple.Create(newInputGain, newOutputGain));
            }

            var inputGain = _inputGainEnumConverter.ToOther(analogInputChannel.InputGain);
            var inputMux = _inputMuxEnumConverter.ToOther(analogInputChannel.InputMux);
            var outputGain = _outputGainEnumConverter.ToOther(analogInputChannel.OutputGain);
            return new API.AnalogInputs.AnalogInputChannel(analogInputChannel.Name,
                                                           analogInputChannel.ChannelNumber,
                                                           analogInputChannel.SampleRate,
                                                           analogInputChannel.SampleRateUnit,
                                                           analogInputChannel.InputRange,
                                                           inputRangeGains,
                                                           inputMux,
                                                           inputGain,
                                                           outputGain,
                                                           analogInputChannel.IsEnabled);
        }

        /// <summary>
        /// Reverse of GetBridgeAnalogInputChannel; the API object's SelectedInputRange becomes
        /// InputRange, so a save followed by a load keeps the selected range.
        /// </summary>
        private static IAnalogInputChannel GetTcuAnalogInputChannel(API.AnalogInputs.AnalogInputChannel channel)
        {
            Dictionary<string, System.Tuple<InputGain, OutputGain>> inputRangeGains = new();
            foreach (var (key, (item1, item2)) in channel.InputRangeGains)
            {
                InputGain newInputGain = _inputGainEnumConverter.ToEnum(item1);
                OutputGain newOutputGain = _outputGainEnumConverter.ToEnum(item2);
                inputRangeGains.Add(key, System.Tuple.Create(newInputGain, newOutputGain));
            }

            var inputGain = _inputGainEnumConverter.ToEnum(channel.InputGain);
            var inputMux = _inputMuxEnumConverter.ToEnum(channel.InputMux);
            var outputGain = _outputGainEnumConverter.ToEnum(channel.OutputGain);
            return new AnalogInputChannel(channel.Name,
                                          channel.ChannelNumber,
                                          channel.SampleRate,
                                          channel.SampleRateUnit,
                                          channel.SelectedInputRange,
                                          inputRangeGains,
                                          inputMux,
                                          inputGain,
                                          outputGain,
                                          channel.IsEnabled);
        }
    }
    /// <summary>
    /// Pairs each local channel-count mode with the API member of the same name; ToOther goes from
    /// local to API and ToEnum goes back, as the calls above show.
    /// </summary>
    internal class EnabledAnalogInChannelsEnumConverter : EnumHelper<EnabledAnalogInChannels,
                                                                     API.AnalogInputs.EnabledAnalogInChannels>
    {
        protected override Dictionary<EnabledAnalogInChannels, API.AnalogInputs.EnabledAnalogInChannels> Conversions { get; } = new()
        {
            { EnabledAnalogInChannels.ZERO, API.AnalogInputs.EnabledAnalogInChannels.ZERO },
            { EnabledAnalogInChannels.ONE_MIC, API.AnalogInputs.EnabledAnalogInChannels.ONE_MIC },
            { EnabledAnalogInChannels.ONE_UNIPOLAR, API.AnalogInputs.EnabledAnalogInChannels.ONE_UNIPOLAR },
            { EnabledAnalogInChannels.TWO_UNIPOLAR, API.AnalogInputs.EnabledAnalogInChannels.TWO_UNIPOLAR },
            { EnabledAnalogInChannels.FOUR_UNIPOLAR, API.AnalogInputs.EnabledAnalogInChannels.FOUR_UNIPOLAR },
            { EnabledAnalogInChannels.SIX_UNIPOLAR, API.AnalogInputs.EnabledAnalogInChannels.SIX_UNIPOLAR }
        };
    }
    /// <summary>
    /// Same pattern for the six input mux values.
    /// </summary>
    internal class InputMuxEnumConverter : EnumHelper<InputMux,
                                                      API.AnalogInputs.InputMux>
    {
        protected override Dictionary<InputMux, API.AnalogInputs.InputMux> Conversions { get; } = new()
        {
            { InputMux.NORMAL_DIFF, API.AnalogInputs.InputMux.NORMAL_DIFF },
            { InputMux.MIGHT_INPUT, API.AnalogInputs.InputMux.MIGHT_INPUT },
            { InputMux.INTERNAL, API.AnalogInputs.InputMux.INTERNAL },
            { InputMux.REVERSED_DIFF, API.AnalogInputs.InputMux.REVERSED_DIFF },
            { InputMux.SINGLE_ENDED, API.AnalogInputs.InputMux.SINGLE_ENDED },
            { InputMux.TEST_SIGNAL, API.AnalogInputs.InputMux.TEST_SIGNAL }
        };
    }
    /// <summary>
    /// Twelve input gain pairs, matched by name.
    /// </summary>
    internal class InputGainEnumConverter : EnumHelper<InputGain,
                                                      API.AnalogInputs.InputGain>
    {
        protected override Dictionary<InputGain, API.AnalogInputs.InputGain> Conversions { get; } = new()
        {
            { InputGain.INPUT_GAIN_X1, API.AnalogInputs.InputGain.INPUT_GAIN_X1 },
            { InputGain.INPUT_GAIN_X2, API.AnalogInputs.InputGain.INPUT_GAIN_X2 },
            { InputGain.INPUT_GAIN_X4, API.AnalogInputs.InputGain.INPUT_GAIN_X4 },
            { InputGain.INPUT_GAIN_X8, API.AnalogInputs.InputGain.INPUT_GAIN_X8 },
            { InputGain.INPUT_GAIN_X10, API.AnalogInputs.InputGain.INPUT_GAIN_X10 },
            { InputGain.INPUT_GAIN_X12, API.AnalogInputs.InputGain.INPUT_GAIN_X12 },
            { InputGain.INPUT_GAIN_X16, API.AnalogInputs.InputGain.INPUT_GAIN_X16 },
            { InputGain.INPUT_GAIN_X20, API.AnalogInputs.InputGain.INPUT_GAIN_X20 },
            { InputGain.INPUT_GAIN_X25, API.AnalogInputs.InputGain.INPUT_GAIN_X25 },
            { InputGain.INPUT_GAIN_X32, API.AnalogInputs.InputGain.INPUT_GAIN_X32 },
            { InputGain.INPUT_GAIN_X50, API.AnalogInputs.InputGain.INPUT_GAIN_X50 },
            { InputGain.INPUT_GAIN_X64, API.AnalogInputs.InputGain.INPUT_GAIN_X64 }
        };
    }
    /// <summary>
    /// Three output gain pairs, matched by name.
    /// </summary>
    internal class OutputGainEnumConverter : EnumHelper<OutputGain,
                                                       API.AnalogInputs.OutputGain>
    {
        protected override Dictionary<OutputGain, API.AnalogInputs.OutputGain> Conversions { get; } = new()
        {
            { OutputGain.OUTPUT_GAIN_X0_5, API.AnalogInputs.OutputGain.OUTPUT_GAIN_X0_5 },
            { OutputGain.OUTPUT_GAIN_X0_25, API.AnalogInputs.OutputGain.OUTPUT_GAIN_X0_25 },
            { OutputGain.OUTPUT_GAIN_X1, API.AnalogInputs.OutputGain.OUTPUT_GAIN_X1 }
        };
    }

}
