/*
 * Builds MasterBridgeTrial objects from a file reader or a trial stored in the database, and
 * derives new trials from existing ones by filtering channels, trimming frames and resampling.
 * Each derivation follows the same pattern. The source trial informs a fresh TrialBuilder with its
 * contents, then selected parts such as components, data stream, event markers or metrics are
 * overwritten, and Build produces the new trial. Each derived data stream is constructed over the
 * previous trial's stream or the trial itself, which is why CreateInstanceAsync chains the steps
 * as filter, then trim, then resample.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Microsoft.EntityFrameworkCore;

using SolmeLix.DataConverters.Utility;
using SolmeLix.Utils;

using Evrelix.FileManager.FileManagement.Context;
using Evrelix.FileManager.FileManagement.Extensions;
using Evrelix.FileManager.RepoManagement;

using FileReader.Interface;
using FileReader.Shpf.DataStream;
using FileReader.Shpf.DataAdapter;

using EldaDex.FileManagement.Shpf;
using EldaDex.FileManagement.Utility;
using EldaDex.Models;
using EldaDex.API.Extensions;

using Evrelix.FileManager.Reader;
using FileReader.Shpf.Builder.Interfaces;

namespace EldaDex.Utility
{
    public class DbMasterBridgeTrialFactory
    {
        /// <summary>
        /// This creates a MasterbridgeTrial instance directly from the file reader, since the file reader stores 
        /// all its inner classes as object graph, we can provide inform from file reader a builder to fill up, to reduce coupling 
        /// we provide MasterbridgeTrial builder to freely fill up data we need
        /// </summary>
        /// <param name="fileReader"></param>
        /// <param name="trialName"></param>
        /// <returns></returns>
        public static MasterBridgeTrial CreateInstance(EvrelixFileReader fileReader, string trialName)
        {
            // load into the model builder;
            var mbTrialBuilder = new MasterBridgeTrial.TrialBuilder();

            // inform the file builder to know that I want to convert all 
            // knowledge to the master bridge trials
            fileReader.FileInformer.First().Inform(mbTrialBuilder);
            // The name is set after Inform, so it takes precedence over any name the informer may
            // have written.
            mbTrialBuilder.Name = trialName;

            return mbTrialBuilder.Build();
        }

        /// <summary>
        /// Discards the up-to-date flag from LoadInstanceAsync and returns only the trial.
        /// </summary>
        public static async Task<MasterBridgeTrial> CreateInstanceAsync(IDbContextFactory<FileManagementContext> appContextFactory, RepositoryManager repoManager, int trialId)
        {
            var (_, trial) = await LoadInstanceAsync(appContextFactory, repoManager, trialId);

            return trial;
        }

        /// <summary>
        /// Returns the built trial together with the informer's JsonUpToDate flag.
        /// </summary>
        public static async Task<(bool upToDate, MasterBridgeTrial trial)> LoadInstanceAsync(IDbContextFactory<FileManagementContext> appContextFactory, RepositoryManager repoManager, int trialId)
        {
            // Retrieving the stored trial
            using var appContext = appContextFactory.CreateDbContext();

            // Loads the trial with its dependent models, using split queries instead of one joined
            // query. SingleOrDefaultAsync throws if more than one trial has this id. The context
            // stays alive until the method ends, which is after the informer has read from it.
            var trial = await appContext.Trials
                                        .IncludeAllDependentModels()
                                        .AsSplitQuery()
                                        .SingleOrDefaultAsync(t => t.TrialId == trialId);

            // The repository manager supplies the trial's directory, which is handed to the reader
            // below.
            var trialFilePath = repoManager.GetTrialDirectoryPath(trial);

            var builder = new MasterBridgeTrial.TrialBuilder();
            var informer = trial.GetReaderAndFileInformer(trialFilePath, true);

            // Inform copies the file's contents into the builder. The trial that Build produces is
            // used both for the log entry and as the return value.
            informer.Inform(builder);
            var mbTrial = builder.Build();

            // Logs the start and stop trigger state of the trial just built.
            WriteTriggerInformation(mbTrial.TrialName, trial.Guid, mbTrial.IsStartTriggerEnabled, mbTrial.StartTriggerOffset, mbTrial.IsStopTriggerEnabled, mbTrial.StopTriggerOffset);

            return (informer.JsonUpToDate, mbTrial);
        }

        /// <summary>
        /// Applies the steps from the inside out: channels are filtered first, the result is
        /// trimmed to the requested frames, and only that trimmed trial is resampled. Trimming and
        /// resampling each return their input unchanged when there is nothing to do.
        /// </summary>
        public static async Task<MasterBridgeTrial> CreateInstanceAsync(MasterBridgeTrial trial, int startFrameIndex, int numConcatenatedFrames, IEnumerable<Guid> channelGuids, bool isSyncSamplingRates, bool changeTimeStamps, bool resampleVariableChannels = false, bool removeUndisplayedChannels = true)
        {
            return await ResampleDataAsync(TrimData(FilterDataFromGuids(trial, channelGuids, removeUndisplayedChannels), startFrameIndex, numConcatenatedFrames, changeTimeStamps), isSyncSamplingRates, resampleVariableChannels);
        }

        public static async Task<MasterBridgeTrial> ResampleDataAsync(MasterBridgeTrial trial, bool isSyncSamplingRates, bool resampleVariableChannels = false)
        {
            // Resampling is skipped, and the same trial returned, unless one of three cases holds.
            // DataAnalyzer reports upsampling, or it reports resampling of variable data only, or
            // rates are being synced while some channel has SamplesPerFrame of -1.
            if (!DataAnalyzer.IsUpsamplingData(isSyncSamplingRates, trial.Components) 
                && !DataAnalyzer.IsResamplingVariableDataOnly(trial.Components, isSyncSamplingRates, resampleVariableChannels)
                && !(isSyncSamplingRates && trial.GetChannels().Any(chan => chan.SamplesPerFrame == -1)))
            {
                return trial;
            }

            // determines if we need to avoid upsampling, 
            // or if we have variable length data (must resample that data)
            var dataStream = new ResampledDataStream(trial, isSyncSamplingRates, resampleVariableChannels);

            // The data is resampled before the components are updated, because the update reads
            // the stream's FrameConcatenationLength after resampling.
            await dataStream.ResampleData();

            // Update MetricsComponent.Resampled to true. Change sample rates to new sample rate (if sample rates are synced). New data will be resampled data
            var resampledComponents = trial.Components.UpdateComponentsOnResample(isSyncSamplingRates, dataStream.FrameConcatenationLength, resampleVariableChannels);

            // Copies the trial, then replaces its components and data stream. Both are set after
            // Inform so they override the values copied from the original.
            var trialBuilder = new MasterBridgeTrial.TrialBuilder();
            trial.Inform(trialBuilder);
            trialBuilder.SetComponents(resampledComponents);
            trialBuilder.DataStream = dataStream;

            return trialBuilder.Build();
        }

        public static MasterBridgeTrial TrimData(MasterBridgeTrial trial, int startFrameIndex, int numConcatenatedFrames, bool changeTimeStamps)
        {
            // Returns the original trial when DataAnalyzer reports no trimming for this start and
            // frame count.
            if (!DataAnalyzer.IsTrimmingData(startFrameIndex, numConcatenatedFrames, trial.DataStream))
                return trial;

            IDataStream trimDataStream = new TrimmedDataStream(trial.DataStream, startFrameIndex, numConcatenatedFrames);

            // The converter is configured with the trial's start trigger state and offset, and it
            // turns frame-based sample positions into marker timestamps.
            var triggerConverter = new TimeStampToFrameNumberOffsetConverter(trial.IsStartTriggerEnabled, trial.StartTriggerOffset);

            // Marker bounds are sample positions: a frame index times FrameConcatenationLength.
            // For example, start 10, 5 frames and a length of 2 give samples 20 and 30. The marker
            // file is cloned before trimming, and changeTimeStamps is passed through to
            // TrimMarkers.
            var trimmedMbEventMarkerFile = trial.EventMarkerFile
            .Clone()
            .TrimMarkers(
                triggerConverter.ConvertToTimeStamp(((uint)(startFrameIndex * trial.FrameConcatenationLength), 0)),
                triggerConverter.ConvertToTimeStamp(((uint)((startFrameIndex + numConcatenatedFrames) * trial.FrameConcatenationLength), 0)),
                changeTimeStamps);

            // Must follow the marker trim, since the cloned metrics table takes its event marker
            // times from the trimmed markers.
            var trimmedMbMetricsTableFile = trial.MetricsTable
                                                .Clone()
                                                .UpdateEventMarkerTimes(trimmedMbEventMarkerFile.EventMarkers);

            var trialBuilder = new MasterBridgeTrial.TrialBuilder();
            trial.Inform(trialBuilder);
            // Inform the builder to know that is where we send the object graph, the data stream.
            trialBuilder.DataStream = trimDataStream;
            trialBuilder.MbEventMarkerFile = trimmedMbEventMarkerFile;
            trialBuilder.MbMetricsTableFile = trimmedMbMetricsTableFile;

            // Build is given the original trial's components, so only the data stream, marker file
            // and metrics file differ from the source.
            return trialBuilder.Build(trial.Components);
        }

        public static MasterBridgeTrial FilterDataFromGuids(MasterBridgeTrial trial, IEnumerable<Guid> channelGuids = null, bool removeUndisplayedChannels = true)
        {
            // What a null channelGuids or removeUndisplayedChannels selects is decided by
            // FilterComponentsChannels. The stream allowlist is then the Guids of every channel
            // left in the filtered components, which keeps the data stream and the components in
            // step.
            var filteredChannelComponents = trial.Components.FilterComponentsChannels(channelGuids, removeUndisplayedChannels);

            IDataStream channelAllowlistDataStream = new ChannelAllowlistDataStream(trial.DataStream,
                                                                                    filteredChannelComponents.SelectMany(component => component.Channels.Select(channel => channel.Guid)));

            var trialBuilder = new MasterBridgeTrial.TrialBuilder();
            trial.Inform(trialBuilder);
            trialBuilder.SetComponents(filteredChannelComponents);
            trialBuilder.DataStream = channelAllowlistDataStream;

            return trialBuilder.Build();
        }

        private static void WriteTriggerInformation(string trialName, Guid trialid, bool isStartTriggerEnabled, ushort startTriggerOffset, bool isStopTriggerEnabled, ushort stopTriggerOffset)
        {
            // Writes a three-line entry with tab-indented start and stop lines, each showing
            // Enabled or Disabled followed by its offset in parentheses.
            DebugLog.Write($"Loaded {trialName} with Guid {trialid}:\r\n" +
                $"\tStart trigger = {(isStartTriggerEnabled ? "Enabled" : "Disabled")}({startTriggerOffset})\r\n" +
                $"\tStop trigger = {(isStopTriggerEnabled ? "Enabled" : "Disabled")}({stopTriggerOffset})");
        }
    }
}
