using Plot_and_Store.Service.Analytics;
using Plot_and_Store.Utility.Filters;
using Evrelix.FileReader.ReportLayout.Input;
using System.Threading.Tasks;
using Plot_and_Store.ViewModel.Analytics;
using Plot_and_Store.ViewModel.Analytics.EventMarkers;
using Plot_and_Store.ViewModel.Analytics.MetricSettings;
using Evrelix.FileUtility.File_Writers.Pdf.Model;
using FileUtility.File_Writers.Csv.Csv_Grid;

namespace Plot_and_Store.ViewModel.Analytics.Display
{
    /// <summary>
    /// Associated with a single column in the data display
    /// The ReportLayoutGridViewModel holds the column headers that this IReportDisplay corresponds to
    /// </summary>
    public interface IReportDisplay
    {
        /// <summary>
        /// Row and column spans give how many grid cells this display covers in the report layout.
        /// </summary>
        int RowSpan { get; }
        int ColumnSpan { get; }

        public ICsvGrid<string> Data { get; }
        /// <summary>
        /// startRep is passed with the calculator when the PDF content is built, so content from
        /// the same display can differ by starting rep.
        /// </summary>
        public Task<IPdfContent> GetPdfContentAsync(IMetricCalculator metricCalculator, int startRep);
    }
}
