using FileReader.Shpf.DataStream;
using System.Collections.Generic;
using System.Linq;

namespace FileReader.Utility.DataConverters.Models
{
    /// <summary>
    /// Channel Information used when translating the raw double values from the data, into a series of 2-tuples of double.
    /// </summary>
    public class TrignoChannelInfo : ChannelInfoBase
    {
        private readonly double _samplingPeriod;
        /// <summary>
        /// Counts samples across all calls, so timestamps continue from one call to the next and an
        /// instance belongs to one trial.
        /// </summary>
        private long _numSamplesProcessed=0;//long for overflow safety

        /// <summary>
        /// Constructor for TrignoChannelInfo.
        /// </summary>
        /// <param name="samplingPeriod">a double value representing the time between the samples.</param>
        public TrignoChannelInfo( double samplingPeriod)
        {
            _samplingPeriod = samplingPeriod;
        }

        internal override List<(double, double)> ConvertSamples(double startTriggerTimeSeconds, double offset, IEnumerable<double> samples)
        {
            // ToList forces the Select at once; the counter is bumped inside the lambda, so a lazy
            // sequence would shift timestamps on re-enumeration.
            return samples.Select(sampleValue =>
            {
                // The offset argument is ignored here. With period 0.001, sample 5 and a trigger
                // at 0.002 s, the timestamp is 0.003 s; samples before the trigger get negative
                // times.
                var timestampValue = (_samplingPeriod * _numSamplesProcessed++) - startTriggerTimeSeconds;//trigger time relative to first sample
                return (timestampValue, sampleValue);
            }).ToList();
        }
    }
}
