/*
 * Copies an AnalogInputChannel into the shape written to JSON for version 1, which
 * AnalogInputChannelV1 reads back. Version is declared first because the read converter rejects
 * objects whose first property is not Version. SelectedInputRange is stored under the name
 * InputRange, and the gain table is the channel's own dictionary, not a copy.
 */
using EldaDex.API.AnalogInputs;
using EldaDex.API.Configuration.Json;
using System;
using System.Collections.Generic;

namespace EldaDex.API.Configuration.AnalogInput.WriterModels
{
    public class WriterAnalogInputChannel : IVersionedModel
    {
        public int Version { get; } = 1;

        public WriterAnalogInputChannel(AnalogInputChannel analogInput)
        {
            Name = analogInput.Name;
            ChannelNumber = analogInput.ChannelNumber;
            SampleRate = analogInput.SampleRate;
            SampleRateUnit = analogInput.SampleRateUnit;
            InputRange = analogInput.SelectedInputRange;
            InputRangeGains = analogInput.InputRangeGains;
            InputMux = analogInput.InputMux;
            InputGain = analogInput.InputGain;
            OutputGain = analogInput.OutputGain;
            IsEnabled = analogInput.IsEnabled;
        }

        public string Name { get; set; }
        public int ChannelNumber { get;  }
        public int SampleRate { get; }
        public string SampleRateUnit { get; }
        public string InputRange { get; set; }
        public Dictionary<string, Tuple<InputGain, OutputGain>> InputRangeGains { get; }
        public InputMux InputMux { get; set; }
        public InputGain InputGain { get; set; }
        public OutputGain OutputGain { get; set; }
        public bool IsEnabled { get; }
    }
}
