using System.Collections.Generic;
using Evrelix.FileReader.ReportLayout.Input;
using Plot_and_Store.ViewModel.Analytics.Display;

namespace Plot_and_Store.ViewModel.Analytics.MetricSettings
{
    public interface IMetricSettings
    {
        /// <summary>
        /// Returns the time filter that specifies what the end user would like to compute
        /// </summary>
        /// <returns>The requested time filter</returns>
        ITimeFilter GetTimeFilter();

        /// <summary>
        /// The first rep to report on; IReportDisplay.GetPdfContentAsync also receives a start rep.
        /// </summary>
        int StartRep { get; }

        /// <summary>
        /// Takes start and end time pairs and returns only the pairs the end user's settings keep.
        /// </summary>
        public IEnumerable<(double start, double stop)> FilterMetrics(IEnumerable<(double start, double stop)> times);
    }
}
