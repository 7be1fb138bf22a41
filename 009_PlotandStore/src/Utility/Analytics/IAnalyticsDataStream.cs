using Plot_and_Store.Model.Analytics;
using Plot_and_Store.ViewModel.Analytics;
using Signals;
using System.Collections.Generic;
using System.Linq;

namespace Plot_and_Store.Utility.Analytics
{
    /// <summary>
    /// Computes partitioned sensor data for data points from a given channel.
    /// </summary>
    public interface IAnalyticsDataStream
    {
        /// <summary>
        /// One inner list per repetition; lengths may differ between repetitions.
        /// </summary>
        public List<List<double>> GetPartitionedData(AnalyticsChannelProperties channel);

        /// <summary>
        /// Gets the number of samples in the trial that has the most samples
        /// </summary>

        public int MaxSamplesInAnyRep { get; }

    }
}
