/*
 * Mirrors a version 1 configuration object. Its channel list is read through the channel converter
 * registered in the same options.
 */
using EldaDex.API.AnalogInputs;
using EldaDex.API.Configuration.Json;
using System.Collections.Generic;

namespace EldaDex.API.Configuration.AnalogInput.ReaderModels
{
    internal class AnalogInputConfigurationV1 : VersionedJsonModel<AnalogInputConfiguration>
    {
        private const int VERSION = 1;

        public AnalogInputConfigurationV1() : base(VERSION)
        {
        }

        public List<AnalogInputChannel> AnalogInputChannels { get; set; }
        public EnabledAnalogInChannels EnabledAnalogInChannels { get; set; }

        /// <summary>
        /// If the JSON has no channel list, the null list makes the constructor throw, and the file
        /// reader then returns an empty configuration.
        /// </summary>
        internal override AnalogInputConfiguration ConvertToLatestModelVersion()
        {
            return new AnalogInputConfiguration(EnabledAnalogInChannels, AnalogInputChannels);
        }
    }
}
