using FileUtility.File_Writers.Csv.Csv_Grid;
using Evrelix.FileUtility.File_Writers.Pdf;
using Evrelix.FileUtility.File_Writers.Pdf.Model;
using Plot_and_Store.Properties;
using Plot_and_Store.Utility.Analytics;

namespace Plot_and_Store.ViewModel.Analytics.Reports;

/// <summary>
///     A Page Layout that collects user-entered information from the report
///     to use in generating the content of the PDF
/// </summary>
/// <param name="reportName">The name of the report</param>
/// <param name="trialName">The source trial name</param>
/// <param name="subjectName">The source trial subject name</param>
/// <param name="content">The report layout</param>
/// <param name="csvGrid">The csv grid with all data</param>
/// <param name="displayGrid">The csv grid containing only the display values of the report</param>
public class CustomReportLayout(
    string reportName,
    string trialName,
    string subjectName,
    GridModel content,
    ICsvGrid<string> csvGrid,
    ICsvGrid<string> displayGrid)
    : IReportLayout
{
    /// <inheritdoc />
    public HeaderInfo HeaderContentInfo { get; } = new(
        ReportUtils.GetLogoImage(),
        reportName,
        trialName,
        subjectName,
        // Plot and Store does not use the measurement date or the wire date
        // So they're not even being passed into this constructor
        $"{Resources.TrialNameAnalyticsHeader}:", $"{Resources.Subject}:");

    /// <inheritdoc />
    public GridModel Content { get; } = content;

    /// <inheritdoc />
    public ICsvGrid<string> AllCalculatedDataGrid { get; } = csvGrid;

    /// <inheritdoc />
    public ICsvGrid<string> DisplayedDataGrid { get; } = displayGrid;

    /// <inheritdoc />
    public string Title { get; } = reportName;
}
