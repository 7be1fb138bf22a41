/*
 * Holds the settings of one analog input channel: name, number, sample rate, enabled flag,
 * selected input range, mux, the input/output gain pair, and a table from range text to gain pair.
 * One constructor builds a disabled placeholder, one an enabled channel with preset mic or normal
 * defaults, and one a channel restored field by field from saved values.
 */
using EldaDex.TCU.TrignoRf.AnalogInput;
using System.Collections.Generic;
using TrignoControlUtility_API.Bridge.TrignoRf.AnalogInput;

namespace EldaDex.TCU.TrignoRf.AnalogInput
{
    public class AnalogInputChannel : IAnalogInputChannel
    {
        private const string SAMPLE_RATE_UNIT = "KHz";
        /// <summary>
        /// The initializer sets KHz; only the restoring constructor replaces it, with whatever unit
        /// was saved.
        /// </summary>
        public string SampleRateUnit { get; } = SAMPLE_RATE_UNIT;
        /// <summary>
        /// Builds a disabled placeholder: SampleRate stays 0, InputRange stays null, the gain table
        /// is empty, and mux and gains keep their enum defaults.
        /// </summary>
        public AnalogInputChannel(int channelNumber)
        {
            ChannelNumber = channelNumber;
            Name = string.Format(Properties.Resources.Analog_In_0, ChannelNumber);

            IsEnabled = false;
            InputRangeGains = new Dictionary<string, System.Tuple<InputGain, OutputGain>>();
        }
        /// <summary>
        /// Builds an enabled channel whose starting range and gains come from the one preset that
        /// isMic selects.
        /// </summary>
        public AnalogInputChannel(int channelNumber, int sampleRate, bool isMic = false)
        {
            ChannelNumber = channelNumber;
            SampleRate = sampleRate;
            IsEnabled = true;

            if (isMic)
            {
                Name = Properties.Resources.Mic_In;
                InputRange = "0.09";
                InputMux = InputMux.MIGHT_INPUT;
                // The starting gains are the pair the 0.09 range maps to.
                InputGain = InputGain.INPUT_GAIN_X32;
                OutputGain = OutputGain.OUTPUT_GAIN_X1;
                // The mic table holds a single entry, so 0.09 is the only range it offers.
                InputRangeGains = new Dictionary<string, System.Tuple<InputGain, OutputGain>>
                {
                    { "0.09", new System.Tuple<InputGain, OutputGain>(InputGain.INPUT_GAIN_X32, OutputGain.OUTPUT_GAIN_X1) }
                };
            } 
            else
            {
                Name = string.Format(Properties.Resources.Analog_In_0, ChannelNumber);
                InputRange = "10";
                InputMux = InputMux.NORMAL_DIFF;
                // The starting gains are the pair listed for range "10".
                InputGain = InputGain.INPUT_GAIN_X4;
                OutputGain = OutputGain.OUTPUT_GAIN_X1;
                // Keys are plain text, so a lookup must use the exact string, "10" and not "10.0".
                // Lower ranges pair a higher input gain with a lower output gain, e.g. "1" maps to
                // X16 with X0_5.
                InputRangeGains = new Dictionary<string, System.Tuple<InputGain, OutputGain>>
                {
                    { "10", new System.Tuple<InputGain, OutputGain>(InputGain.INPUT_GAIN_X4, OutputGain.OUTPUT_GAIN_X1) },
                    { "5", new System.Tuple<InputGain, OutputGain>(InputGain.INPUT_GAIN_X8, OutputGain.OUTPUT_GAIN_X1) },
                    { "1", new System.Tuple<InputGain, OutputGain>(InputGain.INPUT_GAIN_X16, OutputGain.OUTPUT_GAIN_X0_5) },
                    { "0.1", new System.Tuple<InputGain, OutputGain>(InputGain.INPUT_GAIN_X32, OutputGain.OUTPUT_GAIN_X0_25) }
                };
            }
        }
        /// <summary>
        /// Restores a channel from saved values; the gain dictionary is kept as the reference
        /// passed in, not copied.
        /// </summary>
        public AnalogInputChannel(string name, int channelNum, int sampleRate, string sampleRateUnit, string inputRange, Dictionary<string, System.Tuple<InputGain, OutputGain>> inputRangeGains, InputMux inputMux, InputGain inputGain, OutputGain outputGain, bool isEnabled)
        {
            Name = name;
            ChannelNumber = channelNum;
            SampleRate = sampleRate;
            SampleRateUnit = sampleRateUnit;
            InputRange = inputRange;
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
        public string InputRange { get; set; }
        /// <summary>
        /// Only the reference is read-only; entries can still be added or removed through it.
        /// </summary>
        public Dictionary<string, System.Tuple<InputGain, OutputGain>> InputRangeGains { get; }
        public InputMux InputMux { get; set; }
        public InputGain InputGain { get; set; }
        public OutputGain OutputGain { get; set; }
    }
}
