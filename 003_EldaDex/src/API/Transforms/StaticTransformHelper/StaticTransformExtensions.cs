/*
 * Computes per-channel statistics over a trial's data stream and builds file components for
 * transform output channels. The statistics path reads the stream in chunks and hands each chunk
 * to one task per channel. Each task feeds that channel's samples into its own aggregator, and the
 * caller then reads each aggregator's result. The component path keeps only trial components whose
 * channels map to transform outputs and rebuilds each with those output channels through builder
 * informers.
 */
using SolmeLix.Channels;
using SolmeLix.Transforms;
using SolmeLix.Utils;
using EldaDex.API.Extensions;
using EldaDex.Models;
using FileReader.Interface;
using FileReader.Shpf.Builder.Interfaces;
using FileReader.Shpf.Builder.ModelBuilders.Utility;
using FileReader.Shpf.Builder.ModelBuilders.Utility.FileWrapper;
using FileReader.Shpf.DataStream;

namespace EldaDex.API.Transforms.StaticTransformHelper
{
    /// <summary>
    /// Running mean: for samples 2, 4 and 9 the sum is 15 over a count of 3, giving 5; with no
    /// samples Average is 0 rather than a division by zero.
    /// </summary>
    public class AverageAggregator : ISampleAggregator
    {
        #region Field and Properties

        private double _sum = 0;
        private ulong _count = 0;

        public double Average => _count == 0 ? 0 : _sum / _count;

        #endregion

        public void ProcessSample(double sample)
        {
            _sum += sample;
            _count++;
        }
    }

    public class MinMaxAggregator : ISampleAggregator
    {
        public void ProcessSample(double sample)
        {
            if (sample < Min) Min = sample;
            if (sample > Max) Max = sample;
        }

        /// <summary>
        /// With no samples Min stays double.MaxValue and Max double.MinValue; NaN samples fail both
        /// comparisons and are ignored.
        /// </summary>
        public double Min { get; private set; } = double.MaxValue;
        public double Max { get; private set; } = double.MinValue;
    }

    public static class TrialStaticTransformExtensions
    {
        public static List<Guid> GetEmgChannels(this MasterBridgeTrial trial)
        {
            return trial.Components.SelectMany(comp => comp.Channels)
                    .Where(chan => chan.ChannelType == ChannelTypes.EMG)
                    .Select(chan => chan.Guid)
                    .ToList();
        }

        /// <summary>
        /// Duplicate Guids in channels make ToDictionary throw; a channel with no samples averages
        /// to 0.
        /// </summary>
        public static Dictionary<Guid, double> AggregateAverage(this MasterBridgeTrial trial, List<Guid> channels)
        {
            var aggregators = channels.ToDictionary(channelId => channelId, channelId => new AverageAggregator());
            AggregateOverFramesMultiThread(trial.DataStream, aggregators);

            return aggregators.ToDictionary(pair => pair.Key, pair => pair.Value.Average);
        }

        public static Dictionary<Guid, (double Min, double Max)> AggregateMinMax(this IDataStream dataStream, List<Guid> channels)
        {
            var aggregators = channels.ToDictionary(channelId => channelId, channelId => new MinMaxAggregator());
            AggregateOverFramesMultiThread(dataStream, aggregators);

            return aggregators.ToDictionary(pair => pair.Key, pair => (pair.Value.Min, pair.Value.Max));
        }

        private static Dictionary<Guid, TAggregator> AggregateOverFramesMultiThread<TAggregator>(IDataStream dataStream, Dictionary<Guid, TAggregator> processSample) where TAggregator : ISampleAggregator
        {
            return AggregateOverFramesMultiThread(dataStream.AsEnumerableChunks([.. processSample.Keys]), processSample);
        }

        /// <summary>
        /// Each chunk gets one task per channel. The previous chunk's tasks are awaited before the
        /// next chunk's tasks start, so an aggregator is only ever touched by one task at a time,
        /// while fetching the next chunk from the enumerable overlaps the running tasks. The final
        /// wait covers the last chunk, and an empty stream returns the aggregators untouched.
        /// </summary>
        private static Dictionary<Guid, TAggregator> AggregateOverFramesMultiThread<TAggregator>(IEnumerable<Dictionary<Guid, (ushort framerate, List<double> samples)>[]> dataStream, Dictionary<Guid, TAggregator> processSample) where TAggregator : ISampleAggregator
        {
            var tasks = Array.Empty<Task>();

            foreach (var frameChunk in dataStream)
            {
                if (tasks.Length > 0)
                {
                    Task.WaitAll(tasks);
                }

                tasks = processSample.Select(pair =>
                    Task.Run(() =>
                    {
                        foreach (var frame in frameChunk)
                        {
                            // Frames lacking the channel are skipped, so a channel absent from
                            // every frame keeps its aggregator's initial values.
                            if (frame.TryGetValue(pair.Key, out var channelSamples))
                            {
                                foreach (var sample in channelSamples.samples)
                                {
                                    pair.Value.ProcessSample(sample);
                                }
                            }
                        }
                    })
                ).ToArray();

            }

            if (tasks.Length > 0)
            {
                Task.WaitAll(tasks);
            }

            return processSample;
        }

        /// <summary>
        /// Components with no transform output channels are left out; each kept component is
        /// rebuilt from its own file details with only its transform output channels.
        /// </summary>
        public static List<IFileComponent> GetComponents(this MasterBridgeTrial trial, StaticTransform transforms, List<TransformSet> transformSets)
        {
            var switchableComponents = trial.Components
                .Select(comp => (comp, transformChannels: GetCorrespondingTransformChannels(comp, transforms, transformSets)))
                .Where(pair => pair.transformChannels.Any())
                .ToList();

            return switchableComponents.Select(comp =>
                BuilderUtility.InformationTransfer(new LamdaInformer<IShpfComponentBuilder>(builder => InformBuilderForShpfComponents(builder, comp.comp, comp.transformChannels)), new MasterBridgeComponent.TrialComponentBuilder()).Build()
            ).ToList<IFileComponent>();
        }

        /// <summary>
        /// Every output id mapped from a channel must match a final output channel of some set;
        /// First throws InvalidOperationException otherwise.
        /// </summary>
        private static List<Channel> GetCorrespondingTransformChannels(MasterBridgeComponent comp, StaticTransform transforms, List<TransformSet> transformSets)
        {
            return comp.Channels
                .Where(chan => transforms.StaticTransformMap.ContainsKey(chan.Guid))
                .SelectMany(chan => transforms.StaticTransformMap[chan.Guid])
                .Select(id => transformSets.SelectMany(set => set.GetFinalOutputChannels()).First(output => output.Id == id))
                .ToList();
        }

        private static void InformBuilderForShpfComponents(IShpfComponentBuilder builder, MasterBridgeComponent comp, List<Channel> transformChannels)
        {
            // The counter is captured by the channel informers and increments as each runs, so
            // channels get local indices 0, 1, 2 in the order the informers are invoked.
            byte localChannelIndex = 0;

            new FileComponentWrapper(comp).Inform(builder);

            builder.SetChannelBuilders(transformChannels.Select(chan => new LamdaInformer<IShpfChannelBuilder>(channelBuilder =>
            {
                MasterBridgeChannel
                    .InformFromApi(chan, comp.Type, localChannelIndex++, comp.Source.GetChannelOrigin(), true, chan.GetInitialOffset())
                    .Inform(channelBuilder);
            })));
        }

        /// <summary>
        /// Returns the first match in component-then-channel order and throws if the Guid appears
        /// in no component.
        /// </summary>
        public static (MasterBridgeComponent Component, MasterBridgeChannel Channel) GetComponentChannel(this MasterBridgeTrial trial, Guid channelGuid)
        {
            foreach (var comp in trial.Components)
            {
                foreach (var chan in comp.Channels)
                {
                    if (channelGuid == chan.Guid) return (comp, chan);
                }
            }

            throw new InvalidOperationException($"Could not find channel with guid = '{channelGuid}'");
        }
    }
}
