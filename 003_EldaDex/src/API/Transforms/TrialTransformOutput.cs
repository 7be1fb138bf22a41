/*
 * Holds the components, frames and output-to-input channel map that one transform step produces,
 * and chains steps by composing their maps.
 */
using System.Diagnostics.CodeAnalysis;
using SolmeLix.Utils;
using FileReader.Interface;

namespace EldaDex.API.Transforms
{
    [ExcludeFromCodeCoverage(Justification = "Simple class, does not require testing")]
    public class TrialTransformOutput(IList<IFileComponent> components, IEnumerable<Dictionary<Guid, (ushort, List<double>)>> frames, Dictionary<Guid, List<Guid>> mapOutToIn)
    {
        public IList<IFileComponent> Components { get; } = components;
        public IEnumerable<Dictionary<Guid, (ushort framerate, List<double> samples)>> Frames { get; } = frames;
        public Dictionary<Guid, List<Guid>> MapFromOutputChannelsToInputChannels { get; } = mapOutToIn;

        /// <summary>
        /// The chained result takes the next step's components and frames and a composed map; map
        /// keys come only from this step, so entries of the next map whose key is never an input
        /// here drop out.
        /// </summary>
        public TrialTransformOutput TransitiveOutputMap(TrialTransformOutput nextTransformOutput)
        {
            return new TrialTransformOutput(nextTransformOutput.Components, nextTransformOutput.Frames, SquashMapInto(MapFromOutputChannelsToInputChannels, nextTransformOutput.MapFromOutputChannelsToInputChannels));
        }

        private Dictionary<Guid, List<Guid>> SquashMapInto(Dictionary<Guid, List<Guid>> original, Dictionary<Guid, List<Guid>> next)
        {
            var result = new Dictionary<Guid, List<Guid>>();

            foreach (var (originalChannel, originalInputChannels) in original)
            {
                // The original inputs are kept and the next map's entries for each input are
                // appended without removing duplicates; for example, A mapped to B, with B mapped
                // to C and D, becomes A mapped to B, C and D.
                var innerChannelList = new List<Guid>(originalInputChannels);

                foreach (var originalInputChannel in originalInputChannels)
                {
                    if (next.TryGetValue(originalInputChannel, out var finalChannels))
                    {
                        innerChannelList.AddRange(finalChannels);
                    }
                }

                result.Add(originalChannel, innerChannelList);
            }

            return result;
        }
    }
}
