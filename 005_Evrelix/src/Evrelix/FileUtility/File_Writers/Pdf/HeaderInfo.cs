/*
 * Carries a page header's logo, title, and the trial and subject names with their labels.
 */
using Evrelix.FileUtility.File_Writers.Pdf.Model;

namespace Evrelix.FileUtility.File_Writers.Pdf
{
    public record HeaderInfo(ImageModel Logo, string Title, string TrialName, string SubjectName, string TrialLabel, string SubjectLabel);
}
