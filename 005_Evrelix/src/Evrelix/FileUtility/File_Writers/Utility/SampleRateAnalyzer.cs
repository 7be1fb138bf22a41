/*
 * Returns the highest sample rate among the chosen channels, snapped to a whole number of samples
 * per block.
 */
#region

using System.Linq;
using FileReader.Interface;

#endregion

namespace Evrelix.FileUtility.File_Writers.Utility
{
    public class SampleRateAnalyzer
    {
        public static double GetReturnSampleRate(IEnumerable<IFileComponent> components, int frameConcat, IEnumerable<Guid>? channelGuids = null)
        {
            var sampleRate = -1.0;

            foreach (var component in components)
            {
                // A null Guid list selects the channels marked for logging instead.
                foreach (var channel in channelGuids == null
                    ? component.FileChannels.Where(c => c.LogThisChannel)
                    : component.FileChannels.Where(c => channelGuids.Contains(c.Guid)))
                {
                    sampleRate = sampleRate < channel.SampleRate ? channel.SampleRate : sampleRate;
                }
            }

            // Example: frameConcat 10 gives a 0.135 s block; a rate of 100 gives 13.5 samples,
            // rounded to 14, returning about 103.7. With no channels the rate stays -1, rounds to
            // 0 and is raised to 1, giving about 7.41.
            var rSampleSec = frameConcat * 0.0135;
            var maxSampleRate = Math.Max(Math.Round(sampleRate * rSampleSec), 1);
            return maxSampleRate / rSampleSec;
        }
    }
}
