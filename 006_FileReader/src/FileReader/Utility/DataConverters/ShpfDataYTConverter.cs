/*
 * Builds the TrialInfo that the base StaticDataYTConverter needs from an IFileTrial. It pairs a
 * per-channel timing description with the trial's data stream, and copies a trigger offset only
 * when that trigger is enabled.
 */
using FileReader.Interface;
using FileReader.Shpf.Enums;
using FileReader.Utility.DataConverters.Models;
using System;
using System.Collections.Generic;

namespace FileReader.Utility.DataConverters
{
    internal class ShpfDataYTConverter : StaticDataYTConverter
    {
        public ShpfDataYTConverter(IFileTrial trial)
            : base(ConvertToTrialInformation(trial))
        {
        }

        public ShpfDataYTConverter()
            : base()
        {

        }

        /// <summary>
        /// This method is static because it runs inside the base constructor call, before the
        /// instance exists.
        /// </summary>
        private static TrialInfo ConvertToTrialInformation(IFileTrial trial)
        {
            var info = new TrialInfo(ConvertToChannelInformation(trial.FileComponents), trial.DataStream);
            if (trial.IsStartTriggerEnabled)
            {
                info.SetStartTriggerOffset(trial.StartTriggerOffset);
            }
            if (trial.IsStopTriggerEnabled)
            {
                info.SetStopTriggerOffset(trial.StopTriggerOffset);
            }
            return info;
        }

        private static IReadOnlyDictionary<Guid, ChannelInfoBase> ConvertToChannelInformation(IEnumerable<IFileComponent> components)
        {
            // Holds one entry per channel Guid; if a Guid repeats across components, Add throws.
            var dict = new Dictionary<Guid, ChannelInfoBase>();
            foreach (var component in components)
            {
                ChannelInfoBase channel = null;
                foreach (var fileChannel in component.FileChannels)
                {
                    if (component.Source == ComponentSource.Link)
                    {
                        channel = new LinkChannelInfo();
                    }
                    else
                    {
                        // Non-link channels get their sample period in seconds; for example, a
                        // 2000 Hz channel gives 1.0 / 2000 = 0.0005.
                        channel = new TrignoChannelInfo(1.0 / fileChannel.SampleRate);
                    }
                    dict.Add(fileChannel.Guid, channel);
                }
            }
            return dict;
        }
    }
}
