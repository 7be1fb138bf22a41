/*
 * Builds the version 1 JSON shape of a whole configuration: the channel set plus one writer model
 * per channel, in list order, with disabled channels included.
 */
using EldaDex.API.AnalogInputs;
using EldaDex.API.Configuration.Json;
using System.Collections.Generic;

namespace EldaDex.API.Configuration.AnalogInput.WriterModels
{
    internal class WriterAnalogInputConfiguration : IVersionedModel
    {
        /// <summary>
        /// Declared first so the reader finds Version as the first property.
        /// </summary>
        public int Version { get; } = 1;
        public List<WriterAnalogInputChannel> AnalogInputChannels { get; } = new();
        public EnabledAnalogInChannels EnabledAnalogInChannels { get; set; }

        public WriterAnalogInputConfiguration(AnalogInputConfiguration analogInputConfiguration)
        {
            foreach (var analogInput in analogInputConfiguration.AnalogInputChannels)
            {
                AnalogInputChannels.Add(new WriterAnalogInputChannel(analogInput));
            }

            EnabledAnalogInChannels = analogInputConfiguration.EnabledAnalogInChannels;
        }
    }
}
