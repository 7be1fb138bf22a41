/*
 * Mirrors the JSON shape of a version 1 channel, as the writer model produces it, and builds the
 * current AnalogInputChannel from it. Property names must stay equal to the writer's because they
 * are matched by name. InputRange here becomes SelectedInputRange.
 */
using EldaDex.API.AnalogInputs;
using EldaDex.API.Configuration.Json;
using System;
using System.Collections.Generic;

namespace EldaDex.API.Configuration.AnalogInput.ReaderModels
{
    internal class AnalogInputChannelV1 : VersionedJsonModel<AnalogInputChannel>
    {
        private const int VERSION = 1;

        public AnalogInputChannelV1() : base(VERSION)
        {
        }

        public string Name { get; set; }
        public int ChannelNumber { get; set; }
        public int SampleRate { get; set; }
        public string SampleRateUnit { get; set; }
        public string InputRange { get; set; }
        public Dictionary<string, Tuple<EldaDex.API.AnalogInputs.InputGain, EldaDex.API.AnalogInputs.OutputGain>> InputRangeGains { get; set; }
        public EldaDex.API.AnalogInputs.InputMux InputMux { get; set; }
        public EldaDex.API.AnalogInputs.InputGain InputGain { get; set; }
        public EldaDex.API.AnalogInputs.OutputGain OutputGain { get; set; }
        public bool IsEnabled { get; set; }

        /// <summary>
        /// Passes every field to the full constructor, so a stored SampleRateUnit replaces the
        /// default and a gain table absent from the JSON stays null.
        /// </summary>
        internal override AnalogInputChannel ConvertToLatestModelVersion()
        {
            return new AnalogInputChannel(
                Name,
                ChannelNumber,
                SampleRate,
                SampleRateUnit,
                InputRange,
                InputRangeGains,
                InputMux,
                InputGain,
                OutputGain,
                IsEnabled
            );
        }
    }
}
