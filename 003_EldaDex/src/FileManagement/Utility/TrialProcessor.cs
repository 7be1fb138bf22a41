/*
 * Runs a trial through three steps: filter channels by guid, then trim frames, then resample. Each
 * step delegates to DbMasterBridgeTrialFactory. SetUp stores the three settings that ProcessTrial
 * reads. While the trim or resample setting is null, that step returns the trial unchanged. The
 * read-only constructor flags are passed into the factory calls and shape how each step behaves.
 */
using EldaDex.Models;
using EldaDex.Utility;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace EldaDex.FileManagement.Utility
{
    public class TrialProcessor
    {
        protected readonly bool _changeTimeStampsOnTrim;
        protected readonly bool _resampleVariableChannels;
        protected readonly bool _removeUndisplayedChannels;

        public TrialProcessor(
            bool changeTimeStampsOnTrim = true,
            bool resampleVariableChannels = false,
            bool removeUndisplayedChannels = true
            )
        {
            _changeTimeStampsOnTrim = changeTimeStampsOnTrim;
            _resampleVariableChannels = resampleVariableChannels;
            _removeUndisplayedChannels = removeUndisplayedChannels;
        }

        public virtual IEnumerable<Guid> TrimChannelsConfig { get; set; } = null;
        public virtual (int startFrameIndex, int numFrames)? TrimConfig { get; set; } = null;
        /// <summary>
        /// Subclasses can override these properties, so a value stored by SetUp may be ignored or
        /// replaced.
        /// </summary>
        public virtual bool? ResampleInputConfig { get; set; } = null;

        public void SetUp(int startFrameIndex, int numConcatenatedFrames, IEnumerable<Guid> channelGuids, bool isSyncSamplingRates)
        {
            TrimChannelsConfig = channelGuids;
            TrimConfig = (startFrameIndex, numConcatenatedFrames);
            ResampleInputConfig = isSyncSamplingRates;
        }

        public async Task<MasterBridgeTrial> ProcessTrial(MasterBridgeTrial trial)
        {
            // Each step receives the previous step's result, so trimming and resampling act only
            // on the channels kept by the filter.
            return await ResampleData(TrimData(FilterDataFromGuids(trial, TrimChannelsConfig), TrimConfig), ResampleInputConfig);
        }

        protected virtual MasterBridgeTrial FilterDataFromGuids(MasterBridgeTrial trial, IEnumerable<Guid> channelGuids)
        {
            return DbMasterBridgeTrialFactory.FilterDataFromGuids(trial, channelGuids, _removeUndisplayedChannels);
        }

        protected virtual MasterBridgeTrial TrimData(MasterBridgeTrial trial, (int startFrameIndex, int numFrames)? trimConfig)
        {
            // A null range leaves every frame in place.
            if (trimConfig == null)
            {
                return trial;
            }

            return DbMasterBridgeTrialFactory.TrimData(
                trial, trimConfig.Value.startFrameIndex, trimConfig.Value.numFrames, _changeTimeStampsOnTrim);
        }

        protected virtual async Task<MasterBridgeTrial> ResampleData(MasterBridgeTrial trial, bool? isSyncSamplingRates)
        {
            // Null skips resampling; otherwise the value is passed to the factory as the sync
            // flag.
            if (isSyncSamplingRates == null)
            {
                return trial;
            }

            return await DbMasterBridgeTrialFactory.ResampleDataAsync(trial, (bool)isSyncSamplingRates, _resampleVariableChannels);
        }
    }
}
