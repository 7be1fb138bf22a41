/*
 * Contract for copying a trial's files from the application directory into an export directory,
 * using the export context and returning a Trial.
 */
using Evrelix.FileManager.FileManagement.Context;
using Evrelix.FileManager.FileManagement.Model;

namespace Evrelix.FileManager.FileManagement.Exporters {
  public interface ITrialFileCopier {
    Task<Trial> CopyTrialFilesToExportDirectoryAsync(Trial trial, string appTrialFilesDirectory, string exportedTrialFilesDirectory, FileManagementContext exportContext);

  }
}
