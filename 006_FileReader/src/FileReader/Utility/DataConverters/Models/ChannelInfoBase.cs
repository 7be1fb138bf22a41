using FileReader.Shpf.DataStream;
using System.Collections.Generic;

namespace FileReader.Utility.DataConverters.Models
{
    /// <summary>
    /// Channel Information used when translating the raw double values from the data, into a series of 2-tuples of double.
    /// </summary>
    public abstract class ChannelInfoBase
    {
        /// <summary>
        /// Base version of convert samples. Takes in a series of double data representing a single trigno trial.
        /// </summary>
        /// <param name="startTriggerTimeSeconds">a double value representing the delay of the start trigger</param>
        /// <param name="offset">a double value representing the offset of the resulting timestamps</param>
        /// <param name="samples">an IEnumerable of doubles representing the raw trial data</param>
        /// <returns>returns a list of tuples representing a timestamp (in seconds) and a double value</returns>
        internal abstract List<(double, double)> ConvertSamples(double startTriggerTimeSeconds, double offset, IEnumerable<double> samples);

        /// <summary>
        /// The constructor is internal, so only this assembly can add channel kinds; outside code
        /// must use the shown subclasses.
        /// </summary>
        internal ChannelInfoBase()
        {
        }
    }

}
