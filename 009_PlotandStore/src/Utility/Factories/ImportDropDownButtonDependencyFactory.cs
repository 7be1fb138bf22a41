/*
 * Creates the overlay view models behind the import drop-down: one for importing an exported trial
 * file, and one that shows progress while a directory is migrated. Each call gets its own logger,
 * and each import overlay gets a new ImportTrialService. Every migration overlay reuses the single
 * MigrateFileManagementSystemService built in the constructor from the same repository manager and
 * context factory.
 */
using Evrelix.FileManager.Context;
using Evrelix.FileManager.FileManagement.Context;
using Evrelix.FileManager.RepoManagement;
using IxdaVik.MVVM.Overlay.ProgressBar;
using Microsoft.Extensions.Logging;
using Plot_and_Store.Service.FileSystemMigration;
using Plot_and_Store.Service.Import;
using Plot_and_Store.ViewModel.Import;
using Plot_and_Store.ViewModel.Overlay;

namespace Plot_and_Store.Utility.Factories
{
    public class ImportDropDownButtonDependencyFactory
    {
        private readonly ILoggerFactory _loggerFactory;
        private readonly RepositoryManager _repoManager;
        private readonly IDynamicDbContextFactory<FileManagementContext> _contextFactory;

        private readonly MigrateFileManagementSystemService _migrateService;

        public ImportDropDownButtonDependencyFactory(ILoggerFactory loggerFactory, RepositoryManager repoManager, IDynamicDbContextFactory<FileManagementContext> contextFactory)
        {
            _loggerFactory = loggerFactory;
            _repoManager = repoManager;
            _contextFactory = contextFactory;

            // Created once so that successive migration overlays share the same service instance.
            _migrateService = new MigrateFileManagementSystemService(_loggerFactory.CreateLogger<MigrateFileManagementSystemService>(), _repoManager, _contextFactory);
        }

        public ImportTrialOverlayViewModel GetImportTrialOverlay(string exportedTrialFilePath)
        {
            var logger = _loggerFactory.CreateLogger<ImportTrialOverlayViewModel>();
            // A new import service per overlay, built over the shared repository manager and
            // context factory.
            var importService = new ImportTrialService(_repoManager, _contextFactory);
            return new ImportTrialOverlayViewModel(logger, importService, exportedTrialFilePath);
        }

        public ProgressBarOverlayViewModel GetFileSystemMigrationProgressBarOverlay(string fileDirectory)
        {
            var logger = _loggerFactory.CreateLogger<FileSystemMigrationProgressBarOverlayViewModel>();
            // Returned as the base ProgressBarOverlayViewModel type, so callers depend only on the
            // progress-bar contract.
            return new FileSystemMigrationProgressBarOverlayViewModel(logger, _migrateService, fileDirectory);
        }
    }
}
