/*
 * Imports legacy .shpf trials from an application files folder into the file management database
 * and tags each trial with its project and subject. The folder is read as project, subject,
 * listing and trial directories, and each trial directory is expected to hold a .shpf named after
 * it. InitiateStatusTracker must run before MigrateFilesAsync. MigrateFilesAsync counts the trial
 * directories for the progress total, imports them one at a time through a single shared context,
 * and logs those it could not import. Each file goes through an import transaction that is
 * committed only after the database save succeeds.
 */
using Evrelix.FileManager.Context;
using Evrelix.FileManager.FileManagement.Context;
using Evrelix.FileManager.FileManagement.Extensions;
using Evrelix.FileManager.FileManagement.Importers;
using Evrelix.FileManager.FileManagement.Model;
using Evrelix.FileManager.RepoManagement;
using Evrelix.WpfToolkit.MVVM.Overlay.ProgressBar;
using IxdaVik.MVVM.Overlay.ProgressBar;
using FileReader.Other.Tags;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Plot_and_Store.Service.FileSystemMigration
{
    /// <summary>
    /// Service which manages all logic pertaining to the file management system migration process
    /// </summary>
    public class MigrateFileManagementSystemService : ProgressBarService
    {
        /// <summary>
        /// Logger for the <see cref="MigrateFileManagementSystemService"/>.
        /// </summary>
        private readonly ILogger<MigrateFileManagementSystemService> _logger;

        private readonly RepositoryManager _repoManager;
        private readonly IDynamicDbContextFactory<Evrelix.FileManager.FileManagement.Context.FileManagementContext> _contextFactory;
        /// <summary>
        /// Set by InitiateStatusTracker; MigrateFilesAsync dereferences it directly, so the tracker
        /// must be initiated before migrating.
        /// </summary>
        private MigrationStatusTracker _statusTracker;

        public MigrateFileManagementSystemService(ILogger<MigrateFileManagementSystemService> logger,
                                                  RepositoryManager repoManager,
                                                  IDynamicDbContextFactory<FileManagementContext> contextFactory)
        {
            _logger = logger;
            _repoManager = repoManager;
            _contextFactory = contextFactory;
        }

        /// <inheritdoc/>
        public override void InitiateStatusTracker(IProgress<ProgressReport> progressReporter)
        {
            _statusTracker = new MigrationStatusTracker(progressReporter);
            _statusTracker.BeginProcessing();
            // Also exposes the tracker through the base class property, while the typed field
            // keeps access to the migration-specific type.
            ProgressBarStatusTracker = _statusTracker;
        }

        /// <param name="cancellationToken">Cancellation token</param>
        public async Task MigrateFilesAsync(string appFilesDirPath, CancellationToken cancellationToken)
        {
            // One context serves every import in this run, so a tag found or created for one trial
            // is reused by the others.
            using var context = _contextFactory.CreateDbContext();

            // The total counts every trial directory, including those without a .shpf, which
            // matches the one Update call per directory during import.
            _statusTracker.AmountTotal = GetImportTrialCount(appFilesDirPath);

            var trialsNotImportedList = await ImportFilesAsync(context, appFilesDirPath, cancellationToken);

            _statusTracker.FinishProcessing();

            // For example, two failed trials are joined with a line break and tab, so each
            // relative path appears on its own indented line of the warning.
            if (trialsNotImportedList.Any())
            {
                var logMessage = string.Join("\r\n\t", trialsNotImportedList);
                _logger.LogWarning("Could not import the following trials from '{appFilesDirPath}':\r\n\t{trialDirPaths}", appFilesDirPath, logMessage);
            }
        }

        /// <summary>
        /// Walks the four directory levels and returns the relative paths of trials that were
        /// missing or failed. Cancellation is checked before each trial and returns the failures
        /// gathered so far without throwing.
        /// </summary>
        private async Task<List<string>> ImportFilesAsync(FileManagementContext context, string appFilesDirPath, CancellationToken cancellationToken)
        {
            List<string> trialsNotImported = new();
            foreach (string projectDirPath in Directory.GetDirectories(appFilesDirPath))
            {
                string projectName = GetCurrentDirectoryName(projectDirPath);
                // Looked up or created once per project folder and shared by all its subjects and
                // trials.
                var projectTag = await context.FindOrCreateTagAsync(TagType.Project, projectName);

                foreach (string subjectDirPath in Directory.GetDirectories(projectDirPath))
                {
                    string subjectName = GetCurrentDirectoryName(subjectDirPath);
                    var subjectTag = await context.FindOrCreateTagAsync(TagType.Subject, subjectName);

                    // The listing level only groups trial directories; its name is not used.
                    foreach (string trialListingDirectory in Directory.GetDirectories(subjectDirPath))
                    {
                        foreach (string trialDirPath in Directory.GetDirectories(trialListingDirectory))
                        {
                            if (cancellationToken.IsCancellationRequested)
                                return trialsNotImported;

                            string trialName = GetCurrentDirectoryName(trialDirPath);
                            string shpfFileName = trialName + ".shpf";
                            string filePath = Path.Combine(trialDirPath, shpfFileName);

                            _logger.LogDebug("Importing file '{@filePath}'", filePath);
                            try
                            {
                                if (File.Exists(filePath))
                                    await ImportFileAsync(context, filePath, _repoManager, projectTag, subjectTag);
                                else
                                {
                                    // Stored relative to the root, e.g.
                                    // ProjA\SubjB\List\T1\T1.shpf when the root holds ProjA.
                                    trialsNotImported.Add(Path.GetRelativePath(appFilesDirPath, filePath));
                                    _logger.LogWarning("Could not find file '{@shpfFileName}' in trial directory '{@trialDirPath}'", shpfFileName, trialDirPath);
                                }
                            }
                            catch (Exception ex)
                            {
                                // A failing import is recorded and logged, and the loop continues
                                // with the next trial.
                                trialsNotImported.Add(Path.GetRelativePath(appFilesDirPath, filePath));
                                _logger.LogWarning(ex, "Could not import file '{@shpfFilePath}'", filePath);
                            }

                            // Progress advances for every trial directory, whether it was
                            // imported, missing or failed.
                            _statusTracker.Update();
                        }
                    }
                }
            }

            return trialsNotImported;
        }

        /// <summary>
        /// Runs the .shpf import transaction, attaches both tags to each resulting trial and saves
        /// them. The transaction is committed only after the save succeeds; on any failure it is
        /// left uncommitted and the exception is rethrown, and in every case it is disposed if it
        /// is disposable.
        /// </summary>
        private static async Task ImportFileAsync(FileManagementContext context, string filePath, RepositoryManager repoManager, Tag projectTag, Tag subjectTag)
        {
            ITransaction<IEnumerable<Trial>> importTransaction = new ShpfImportTransaction(context, filePath, repoManager);
            try
            {
                var trials = await importTransaction.ExecuteAsync();
                foreach (var trial in trials)
                {
                    trial.AddTag(projectTag);
                    trial.AddTag(subjectTag);
                }

                await context.Trials.AddRangeAsync(trials);
                await context.SaveChangesAsync();

                importTransaction.Commit();
            }
            catch
            {
                // Entities still pending insertion are dropped so the shared context does not
                // retry them when a later file is saved.
                foreach (var entry in context.ChangeTracker.Entries().Where(e => e.State == EntityState.Added).ToList())
                    entry.State = EntityState.Detached;
                throw;
            }
            finally
            {
                (importTransaction as IDisposable)?.Dispose();
            }
        }

        /// <summary>
        /// Counts fourth-level directories with the same traversal as the import, without checking
        /// for .shpf files.
        /// </summary>
        private static int GetImportTrialCount(string appFilesDirPath)
        {
            int count = 0;
            string[] projectDirPaths = Directory.GetDirectories(appFilesDirPath);
            foreach (string projectDirPath in projectDirPaths)
            {
                string[] subjectDirPaths = Directory.GetDirectories(projectDirPath);
                foreach (string subjectDirPath in subjectDirPaths)
                {
                    string[] trialListingDirectories = Directory.GetDirectories(subjectDirPath);
                    foreach (string trialListingDirectory in trialListingDirectories)
                    {
                        string[] trialDirPaths = Directory.GetDirectories(trialListingDirectory);
                        foreach (string trialDirPath in trialDirPaths)
                        {
                            count++;
                        }
                    }
                }
            }

            return count;
        }

        private static string GetCurrentDirectoryName(string directoryPath)
        {
            // Takes the text after the last backslash, e.g. C:\Data\ProjA gives ProjA; with no
            // backslash, LastIndexOf returns -1 and the whole string is returned.
            return directoryPath.Substring(directoryPath.LastIndexOf('\\') + 1);
        }

        /// <summary>
        /// Reports progress after every trial, but recomputes the time estimate only when the
        /// completed count is a multiple of REPORT_DELAY.
        /// </summary>
        private class MigrationStatusTracker : StatusTracker
        {
            private const int REPORT_DELAY = 5;

            public MigrationStatusTracker(IProgress<ProgressReport> progressReporter) : base(progressReporter)
            {
            }

            protected override void TryReportProgress()
            {
                // After 5, 10 or 15 completed trials the estimate is recomputed and rounded; after
                // 6 to 9 the previous rounded value is reported again.
                if (AmountComplete % REPORT_DELAY == 0)
                {
                    var timeRemaining = _etaCalculator.EstimatedTimeRemaining;
                    _prevTimeEstimate = Round(timeRemaining);
                }

                ReportProgress(_prevTimeEstimate, _etaCalculator.ElapsedTime, AmountComplete, AmountTotal);
            }
        }
    }
}
