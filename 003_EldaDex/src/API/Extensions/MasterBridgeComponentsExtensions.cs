/*
 * Extension helpers that reshape collections of MasterBridgeComponent without changing the
 * originals. Resampling and filtering both copy each component and channel into a fresh builder
 * through Inform, swap in new channel lists or rates, and build new objects, so callers get new
 * lists. Hiding is the exception: it edits the DisplayChannel flag of the components passed in.
 * Components and channels are matched by Guid and InternalName, so those keys are expected to be
 * unique within a collection.
 */
using EldaDex.Models;
using EldaDex.Models.Interfaces;
using FileReader.Shpf.Builder.Interfaces;
using FileReader.Shpf.Builder.ModelBuilders.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using TrignoControlUtility_API.Bridge.Common;

namespace EldaDex.API.Extensions
{
    internal static class MasterBridgeComponentsExtensions
    {
        /// <summary>
        /// TRIGNO_FRAME_RATE below is the reciprocal of this interval (1 / 0.0135 ≈ 74.074 frames
        /// per second), so the two constants must change together.
        /// </summary>
        private const double FRAME_INTERVAL = 0.0135;
        private const double TRIGNO_FRAME_RATE = 74.07407407407408;

        /// <summary>
        /// Ensures channels in the <paramref name="bridgeComponents"/> are hidden if not selected in <paramref name="tcuComponents"/>.
        /// </summary>
        /// <param name="bridgeComponents">Component container that may have some channels hidden incorrectly.</param>
        /// <param name="tcuComponents">Contains selection state for each channel.</param>
        public static void HideUnselectedChannels(
                    this IEnumerable<MasterBridgeComponent> bridgeComponents,
                    IEnumerable<ISensorBridge> tcuComponents)
        {
            // Only selected sensors are examined; the channels of components whose sensor is not
            // selected are left as they are.
            foreach (ISensorBridge tcuComp in tcuComponents.Where(s => s.IsSelected))
            {
                // SingleOrDefault throws if two bridge components share the same Guid, and returns
                // null when the sensor has no bridge counterpart, which is skipped.
                MasterBridgeComponent bridgeComp = bridgeComponents.SingleOrDefault(s => s.Guid == tcuComp.Id);
                if (bridgeComp == null)
                {
                    continue;
                }
                foreach (ISensorChannelBridge tcuChan in tcuComp.SensorBridgeChannels)
                {
                    MasterBridgeChannel bridgeChan = bridgeComp.Channels.SingleOrDefault(c => c.InternalName == tcuChan.InternalName);
                    if (bridgeChan == null)
                    {
                        continue;
                    }

                    // The &= can only clear the flag: a channel already hidden stays hidden even
                    // if its sensor channel is active, and an active channel keeps whatever state
                    // it had.
                    bridgeChan.DisplayChannel &= tcuChan.IsActive;
                }
            }
        }

        /// <summary>
        /// Constructs new channel and returns a new <see cref="MasterBridgeComponent"/> and it's <see cref="MasterBridgeChannel"/>s
        /// with resampled sample rates.
        /// </summary>
        public static List<MasterBridgeComponent> UpdateComponentsOnResample(
            this IEnumerable<MasterBridgeComponent> components,
            bool isSyncSamplingRate = false,
            int frameConcatenationLength = 1,
            bool resampleVariableChannels = false)
        {
            // These stay at zero unless isSyncSamplingRate is set; they are only read in the
            // fixed-timing branch, which needs that same flag.
            double returnSampleRate = 0;
            int returnSampleCount = 0;
            if (isSyncSamplingRate)
            {
                returnSampleRate = Evrelix.FileUtility.File_Writers.Utility.SampleRateAnalyzer.GetReturnSampleRate(
                        components, frameConcatenationLength);
                // Samples per frame are the shared rate times the frame interval times the number
                // of concatenated frames, truncated toward zero; for example 2000 Hz with
                // frameConcatenationLength 2 gives 2000 × 0.0135 × 2 = 54, while 1000 Hz with
                // length 1 gives 13.5, truncated to 13.
                returnSampleCount = (int)(returnSampleRate * FRAME_INTERVAL * frameConcatenationLength);
            }
            var updatedComponents = new List<MasterBridgeComponent>();
            foreach (MasterBridgeComponent bridgeComponent in components)
            {
                var updatedChannels = new List<MasterBridgeChannel>();
                foreach (MasterBridgeChannel bridgeChannel in bridgeComponent.Channels)
                {
                    double sampleRate = bridgeChannel.SampleRate;
                    int samplingCount = bridgeChannel.SamplesPerFrame;

                    // Update to new sample rate if required
                    if (isSyncSamplingRate && bridgeChannel.ChannelTiming == SolmeLix.Utils.ChannelTiming.Fixed)
                    {
                        sampleRate = returnSampleRate;
                        samplingCount = returnSampleCount;
                    }
                    else if (resampleVariableChannels && bridgeChannel.ChannelTiming == SolmeLix.Utils.ChannelTiming.Variable)
                    {
                        sampleRate = TRIGNO_FRAME_RATE;
                        samplingCount = 1 * frameConcatenationLength;
                    }

                    // Inform copies every channel property into the builder first, so only the two
                    // assignments that follow differ from the source channel.
                    var resampledChannelBuilder = new MasterBridgeChannel.TrialChannelBuilder();
                    bridgeChannel.Inform(resampledChannelBuilder);
                    resampledChannelBuilder.SampleRate = sampleRate;
                    resampledChannelBuilder.SamplesPerFrame = samplingCount;
                    updatedChannels.Add(resampledChannelBuilder.Build());
                }

                var resampledComponentBuilder = new MasterBridgeComponent.TrialComponentBuilder();
                bridgeComponent.Inform(resampledComponentBuilder);
                // The component is rebuilt with the newly built channels, so the result shares no
                // channel instances with the input.
                resampledComponentBuilder.SetChannelBuilders(updatedChannels);
                updatedComponents.Add(resampledComponentBuilder.Build());
            }

            return updatedComponents;
        }

        /// <summary>
        /// Return List of MasterBridgeComponents holding only the channels passed in
        /// </summary>
        /// <param name="channelGuids">Use null to only include display channels</param>
        public static List<MasterBridgeComponent> FilterComponentsChannels(this IEnumerable<MasterBridgeComponent> components,
            IEnumerable<Guid> channelGuids = null,
            bool keepOnlyDisplayedChannels = true)
        {
            var masterBridgeComponents = new List<MasterBridgeComponent>();
            foreach (MasterBridgeComponent component in components)
            {
                // With a Guid list, hidden channels are always kept and displayed channels only if
                // listed. Example: A displayed and listed, B displayed but not listed, C hidden
                // gives all = {A, C} and displayed = {A}; B is dropped in both cases.
                IEnumerable<MasterBridgeChannel> allChannels = channelGuids != null
                    ? component.Channels.Where(c => !c.DisplayChannel || channelGuids.Contains(c.Guid)) // Note we include !c.DisplayChannel channels to ensure we initialize with a full set of channels
                    : component.Channels;
                IEnumerable<MasterBridgeChannel> displayedChannels = allChannels.Where(c => c.DisplayChannel);
                // A component survives only if at least one of its channels is both displayed and
                // kept, even when keepOnlyDisplayedChannels is false.
                if (!displayedChannels.Any()) // Scrap this whole component if there are none of it's channels displayed
                {
                    continue;
                }

                MasterBridgeComponent.TrialComponentBuilder componentBuilder = new();
                component.Inform(componentBuilder);
                // When keepOnlyDisplayedChannels is false the hidden channels are kept as well,
                // giving the full channel set; the deferred queries are enumerated again here.
                componentBuilder.SetChannelBuilders(keepOnlyDisplayedChannels ? displayedChannels : allChannels);
                masterBridgeComponents.Add(componentBuilder.Build());
            }
            return masterBridgeComponents;
        }
    }
}
