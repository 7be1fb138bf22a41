using System;
using System.Collections.Generic;

namespace EldaDex.FileManagement.Shpf
{
    /// <summary>
    /// Represents an object that has YT data (i.e. Channel data over a period of time) such as an object reading a file or a database
    /// </summary>
    public interface IYtDataStream
    {
        /// <summary>
        /// Returns the YT data for the given channels between the given start and end times.
        /// </summary>
        public Dictionary<Guid, List<(double, double)>> GetYTData(double? startTime, double? endTime, IEnumerable<Guid> channelGuids);
        /// <summary>
        /// Returns the YT data for the given channels based on all the received frames. 
        /// </summary>
        public Dictionary<Guid, List<(double, double)>> GetYTData(IEnumerable<Guid> channelGuids)
        {
            // Null start and end times mean the whole received range.
            return GetYTData(null, null, channelGuids);
        }
    }
}
