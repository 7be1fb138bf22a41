/*
 * Describes one analog input channel's settings: its number, name, sample rate and unit, whether
 * it is on, the selected input range, and the mux, input-gain and output-gain values. The three
 * constructors build a disabled placeholder, a ready default for a numbered or mic channel, and a
 * full restore from stored values. InputRangeGains maps each range label to a gain pair. In the
 * presets, InputGain and OutputGain equal the pair stored under SelectedInputRange.
 */
using EldaDex.API.AnalogInputs;
using System;
using System.Collections.Generic;

namespace EldaDex.API.AnalogInputs
{
    public class AnalogInputChannel
    {
        private const string SAMPLE_RATE_UNIT = "KHz";

        /// <summary>
        /// Placeholder channel: it is disabled, has no range selected and has an empty gain table.
        /// SampleRate stays 0 and SampleRateUnit keeps the "KHz" default.
        /// </summary>
        public AnalogInputChannel(int channelNumber)
        {
            ChannelNumber = channelNumber;
            Name = $"Analog_In_{ChannelNumber}";
            IsEnabled = false;
            InputRangeGains = new();
        }

        /// <summary>
        /// Builds an enabled channel with preset ranges. The mic variant reads from Channel2 and
        /// offers two ranges; any other channel reads from Channel1 and offers four.
        /// </summary>
        public AnalogInputChannel(
            int channelNumber,
            int sampleRate,
            bool isMic = false
        )
        {
            ChannelNumber = channelNumber;
            SampleRate = sampleRate;
            IsEnabled = true;

            if (isMic)
            {
                Name = "Mic_In";
                // Range "5" is selected, and the gains set just below match that key's pair in the
                // table.
                SelectedInputRange = "5";
                InputMux = InputMux.Channel2;
                InputGain = InputGain.V1_2;
                OutputGain = OutputGain.V1_375;
                InputRangeGains = new()
                {
                    { "5", Tuple.Create(InputGain.V1_2, OutputGain.V1_375) },
                    { "0.09", Tuple.Create(InputGain.V0_055, OutputGain.V1_375) }
                };
            }
            else
            {
                Name = $"Analog_In_{ChannelNumber}";
                // SelectedInputRange must be one of the InputRangeGains keys, and the gains are
                // the "10" entry's pair.
                SelectedInputRange = "10";
                InputMux = InputMux.Channel1;
                InputGain = InputGain.V5;
                OutputGain = OutputGain.V1_375;
                InputRangeGains = new()
                {
                    { "10", Tuple.Create(InputGain.V5, OutputGain.V1_375) },
                    { "5", Tuple.Create(InputGain.V1_2, OutputGain.V1_375) },
                    { "1", Tuple.Create(InputGain.V1_8, OutputGain.V0) },
                    { "0.1", Tuple.Create(InputGain.V0_055, OutputGain.V2) }
                };
            }
        }

        /// <summary>
        /// Restores every value as given, including SampleRateUnit, which replaces the "KHz"
        /// default. The dictionary passed in is kept by reference.
        /// </summary>
        public AnalogInputChannel(
            string name,
            int channelNum,
            int sampleRate,
            string sampleRateUnit,
            string selectedInputRangeGain,
            Dictionary<string, Tuple<InputGain, OutputGain>> inputRangeGains,
            InputMux inputMux,
            InputGain inputGain,
            OutputGain outputGain,
            bool isEnabled
        )
        {
            Name = name;
            ChannelNumber = channelNum;
            SampleRate = sampleRate;
            SampleRateUnit = sampleRateUnit;
            SelectedInputRange = selectedInputRangeGain;
            InputRangeGains = inputRangeGains;
            InputMux = inputMux;
            InputGain = inputGain;
            OutputGain = outputGain;
            IsEnabled = isEnabled;
        }

        public bool IsEnabled { get; set; }
        public string Name { get; set; }
        public int ChannelNumber { get; }
        public int SampleRate { get; }
        public string SampleRateUnit { get; } = SAMPLE_RATE_UNIT;
        public string SelectedInputRange { get; set; }
        public Dictionary<string, Tuple<InputGain, OutputGain>> InputRangeGains { get; }
        public InputMux InputMux { get; set; }
        public InputGain InputGain { get; set; }
        public OutputGain OutputGain { get; set; }
    }
}
