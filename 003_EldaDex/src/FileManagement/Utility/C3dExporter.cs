using SolmeLix.Utils;
using EldaDex.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace EldaDex.FileManagement.Utility
{
    /// <summary>
    /// Class for creating a File given a list of DbTrials to be converted. Creation constructs an object
    /// used for writing Evrelix Trigno data to a C3D file type. Classes that inherit from FileUtility
    /// implement their own create and write methods based on the method being used.
    /// </summary>
    public class C3dExporter : Exporter
    {
        /// <summary>
        /// Default constructor for the C3d writer class
        /// </summary>
        public C3dExporter() :
            base(true, false, true)
        { }

        /// <summary>
        /// Writes a C3D file with the given parameters.
        /// Variable sampled channels are always filtered out of C3D files, and C3D files are
        /// not affected by the trim channels configuration here since they cannot be downsampled.
        /// </summary>
        /// <param name="exportTo"></param>
        /// <param name="fileUtility"></param>
        /// <param name="trial"></param>
        /// <returns></returns>
        public override async Task Export(string exportTo, FileUtilityBridge fileUtility, MasterBridgeTrial trial)
        {
            // The trial is narrowed to the configured channels, trimmed and resampled before the
            // converter sees it, so the file reflects SetUp and not the raw recording.
            var newTrial = await ProcessTrial(trial);

            fileUtility.C3DConverter.WriteFromTrial(newTrial, exportTo);
        }
        /// <summary>
        /// Gets the file extension of C3D
        /// </summary>
        /// <returns>the file extension of the file this exporter writes</returns>
        public override string GetExtension() => "c3d";


        /// <summary>
        /// Always reports true and ignores assignments, so ResampleData never skips resampling for
        /// C3D even when SetUp passes false.
        /// </summary>
        public override bool? ResampleInputConfig { get => true; set { } }

        protected override MasterBridgeTrial FilterDataFromGuids(MasterBridgeTrial trial, IEnumerable<Guid> channelGuids)
        {
            // Variable-rate channels are removed here, before the base filter runs, so they are
            // dropped regardless of which channels were selected.
            var newChanGuids = FilterOutVariableChannels(trial, channelGuids);
            return base.FilterDataFromGuids(trial, newChanGuids);
        }

        private static IEnumerable<Guid> FilterOutVariableChannels(MasterBridgeTrial trial, IEnumerable<Guid> channelGuids)
        {
            // Despite its name, this keeps only the channels whose timing is not Variable.
            IEnumerable<Guid> variableTimingChannelGuids = trial.Components.SelectMany(
                comp => comp.Channels.Where(chan => chan.ChannelTiming != ChannelTiming.Variable)
                    .Select(chan => chan.Guid));

            // A null selection means every non-variable channel is kept; otherwise the result is
            // the intersection with the selection.
            if (channelGuids != null)
            {
                variableTimingChannelGuids = variableTimingChannelGuids.Where(guid => channelGuids.Contains(guid)) ;
            }

            return variableTimingChannelGuids;
        }
    }
}
