/*
 * Holds the chosen channel set and the per-channel settings, and turns them into the device's
 * wired analog input settings. ToApi maps the channel set through one converter and each enabled
 * channel's mux and gains through three others, keeping list order. The channel count it sends
 * comes from EnabledAnalogInChannels alone, not from how many channels are enabled.
 */
using System;
using System.Collections.Generic;

namespace EldaDex.API.AnalogInputs
{
    public class AnalogInputConfiguration
    {
        /// <summary>
        /// The converters hold only fixed tables, so one instance of each is shared by all
        /// configurations.
        /// </summary>
        private static readonly EnabledAnalogInChannelsEnumConverter _enabledAnalogInChannelsEnumConverter = new();
        private static readonly InputMuxEnumConverter _inputMuxEnumConverter = new();
        private static readonly InputGainEnumConverter _inputGainEnumConverter = new();
        private static readonly OutputGainEnumConverter _outputGainEnumConverter = new();

        public AnalogInputConfiguration() : this(EnabledAnalogInChannels.None, new())
        {
        }
        public AnalogInputConfiguration(
            EnabledAnalogInChannels enabledAnalogInChannels,
            List<AnalogInputChannel> analogInputChannels
        )
        {
            EnabledAnalogInChannels = enabledAnalogInChannels;
            // A null list is rejected here, so AnalogInputChannels is never null afterward.
            AnalogInputChannels = analogInputChannels ?? throw new ArgumentNullException(nameof(analogInputChannels));
        }

        public List<AnalogInputChannel> AnalogInputChannels { get; }
        public EnabledAnalogInChannels EnabledAnalogInChannels { get; }

        /// <summary>
        /// The device's form of this configuration: the channel set and each enabled channel's gains.
        /// </summary>
        public SolmeLix.Utils.TrignoCentro.WiredAnalogInputSettings ToApi()
        {
            var settings = new SolmeLix.Utils.TrignoCentro.WiredAnalogInputSettings { NumberOfChannels = _enabledAnalogInChannelsEnumConverter.ToOther(EnabledAnalogInChannels) };
            // Disabled channels are skipped. With channels 1, 2 and 3 where 2 is off, two tuples
            // are added: one for 1, then one for 3.
            foreach (var channel in AnalogInputChannels.Where(c => c.IsEnabled))
                settings.Channels.Add((_inputMuxEnumConverter.ToOther(channel.InputMux), _inputGainEnumConverter.ToOther(channel.InputGain), _outputGainEnumConverter.ToOther(channel.OutputGain)));
            return settings;
        }
    }
}
