using System.Collections.Generic;
using Evrelix.FileUtility.File_Writers.Pdf;
using Evrelix.FileUtility.File_Writers.Pdf.Model;
using Plot_and_Store.Properties;
using Plot_and_Store.Utility.Analytics;

namespace Plot_and_Store.ViewModel.Analytics.Reports;

/// <summary>
///     A Page Layout that collects user-entered information from the report
///     to use in generating the content of the PDF
/// </summary>
/// <param name="viewModel">the viewModel containing report data</param>
/// <param name="trialName">The source trial name</param>
/// <param name="subject">The source trial subject name</param>
public class NotesPageLayout(AnalyticsNotesViewModel viewModel, string trialName, string subject)
    : IFreeformPageLayout
{
    /// <inheritdoc />
    public HeaderInfo HeaderContentInfo { get; } =
        new(
            ReportUtils.GetLogoImage(),
            Resources.Notes,
            trialName,
            subject,
            // Plot and Store does not use the measurement date or the wire date
            // So they're not even being passed into this constructor
            $"{Resources.TrialNameAnalyticsHeader}:",
            $"{Resources.Subject}:");

    /// <inheritdoc />
    public IEnumerable<ParagraphModel> Content { get; } = new[] { new ParagraphModel(viewModel.Notes) };
}
