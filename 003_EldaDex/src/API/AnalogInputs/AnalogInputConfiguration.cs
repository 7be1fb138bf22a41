using System;
using System.Collections.Generic;

namespace EldaDex.API.AnalogInputs
{
    /// <summary>
    /// Holds all analog input channels plus the flag telling which channel set is enabled.
    /// </summary>
    public class AnalogInputConfiguration
    {
        private static readonly EnabledAnalogInChannelsEnumConverter _enabledAnalogInChannelsEnumConverter = new();
        private static readonly InputMuxEnumConverter _inputMuxEnumConverter = new();
        private static readonly InputGainEnumConverter _inputGainEnumConverter = new();
        private static readonly OutputGainEnumConverter _outputGainEnumConverter = new();

        /// <summary>
        /// Default used when no file can be read: nothing enabled and no channels.
        /// </summary>
        public AnalogInputConfiguration() : this(EnabledAnalogInChannels.None, new())
        {
        }
        public AnalogInputConfiguration(
            EnabledAnalogInChannels enabledAnalogInChannels,
            List<AnalogInputChannel> analogInputChannels
        )
        {
            EnabledAnalogInChannels = enabledAnalogInChannels;
            // A null list is rejected, so a malformed file fails loading instead of producing a
            // partial configuration.
            AnalogInputChannels = analogInputChannels ?? throw new ArgumentNullException(nameof(analogInputChannels));
        }

        public List<AnalogInputChannel> AnalogInputChannels { get; }
        public EnabledAnalogInChannels EnabledAnalogInChannels { get; }
    }
}
