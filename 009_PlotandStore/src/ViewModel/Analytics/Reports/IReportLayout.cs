using Evrelix.FileUtility.File_Writers.Pdf;
using Plot_and_Store.ViewModel.Analytics.Display;
using FileUtility.File_Writers.Csv.Csv_Grid;

namespace Plot_and_Store.ViewModel.Analytics.Reports
{
    /// <summary>
    /// This represents to the logical organization of each report
    /// 
    /// The ContentModel is built by filling in logical positions of the report
    /// With the desired content.
    /// </summary>
    public interface IReportLayout : IStructuredPageLayout
    {
        string Title { get; }
        
        /// <summary>
        /// The grid of every calculated value, which may hold more than DisplayedDataGrid.
        /// </summary>
        public ICsvGrid<string> AllCalculatedDataGrid { get; }

        /// <summary>
        /// Only the values shown in the data display.
        /// </summary>
        public ICsvGrid<string> DisplayedDataGrid { get; }
        
    }
}
