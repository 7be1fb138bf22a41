using System.Collections.Generic;
using System.Linq;

namespace FileReader.Utility.DataConverters.Models
{
    /// <summary>
    /// Channel Information used when translating the raw double values from the data, into a series of 2-tuples of double.
    /// </summary>
    public class LinkChannelInfo : ChannelInfoBase
    {
        /// <summary>
        /// One frame spans 0.0135 seconds; every call to ConvertSamples treats its samples as
        /// exactly one frame.
        /// </summary>
        const double FRAME_INTERVAL = .0135;
        private long _numFramesProcessed=0;

        /// <summary>
        /// Stateful: each call advances the frame counter, so frames must be passed in order and an
        /// instance must not be reused across trials.
        /// </summary>
        internal override List<(double,double)> ConvertSamples(double startTriggerTimeSeconds,double offset, IEnumerable<double> samples)
        {
            var numSamples = samples.Count();
            // The frame interval minus the offset is spread evenly over the samples, e.g. offset
            // 0.0015 and 4 samples give 0.003 s apart. An empty frame divides by zero but adds no
            // points.
            var sampleTime = (FRAME_INTERVAL - offset) / numSamples;
            // Frame 2 with offset 0.0015 starts at 2 * 0.0135 + 0.0015 = 0.0285 s.
            var offsetFrameTime = this._numFramesProcessed * FRAME_INTERVAL + offset;
            // The counter advances even for an empty frame, so later frames keep their slot in
            // time.
            this._numFramesProcessed++;

            List<(double,double)> returnVal = new List<(double,double)>();
            var currSample = 0;
            foreach (var sampleValue in samples)
            {
                var value = sampleTime * (currSample++) - startTriggerTimeSeconds;//trigger time relative to first sample
                var timestampValue = offsetFrameTime + value; 
                returnVal.Add((timestampValue, sampleValue));
            }
            return returnVal;
        }

    }

}
