using System;
using System.Collections.Generic;

namespace FileReader.Utility.DataConverters.Models
{
    /// <summary>
    /// A utility class that maps frame data to a offset.
    /// </summary>
    public class ChannelFrameData
    {
        /// <summary>
        /// Constructs a new instance of the <see cref="ChannelFrameData"/> class.
        /// </summary>
        public ChannelFrameData(Guid guid, ushort offset, IEnumerable<double> samples, bool isDropped = false)
        {
            // Samples are kept as given and may be a lazy sequence that is enumerated more than
            // once.
            Guid = guid;
            Offset = offset;
            Samples = samples;
            IsDropped = isDropped;
        }

        /// <summary>
        /// The Guid of the channel that this data represents.
        /// </summary>
        public Guid Guid { get; }

        /// <summary>
        /// The offset, in microseconds, that the trial reported this data.
        /// </summary>
        public ushort Offset { get; }

        /// <summary>
        /// The raw sensor data.
        /// </summary>
        public IEnumerable<double> Samples { get; }

        /// <summary>
        /// If the frame is dropped.
        /// </summary>
        public bool IsDropped { get; }
    }
}
