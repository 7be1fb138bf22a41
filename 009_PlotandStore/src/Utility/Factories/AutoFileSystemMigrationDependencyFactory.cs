/*
 * Builds the progress-bar overlay for migrating the file system of one directory. Each call
 * creates a new overlay and returns it as the base ProgressBarOverlayViewModel. The overlay gets a
 * logger made from the shared logger factory and the migration service passed to the constructor.
 */
using IxdaVik.MVVM.Overlay.ProgressBar;
using Microsoft.Extensions.Logging;
using Plot_and_Store.Service.FileSystemMigration;
using Plot_and_Store.ViewModel.Overlay;

namespace Plot_and_Store.Utility.Factories;
public class AutoFileSystemMigrationDependencyFactory
{
    private readonly ILoggerFactory _loggerFactory;
    private readonly MigrateFileManagementSystemService _migrateService;
    public AutoFileSystemMigrationDependencyFactory(ILoggerFactory loggerFactory, MigrateFileManagementSystemService migrateService)
    {
        _loggerFactory = loggerFactory; 
        _migrateService = migrateService;
    }

    public ProgressBarOverlayViewModel GetFileSystemMigrationProgressBarOverlay(string dirPath)
    {
        return new FileSystemMigrationProgressBarOverlayViewModel(_loggerFactory.CreateLogger<FileSystemMigrationProgressBarOverlayViewModel>(), _migrateService, dirPath);
    }
}
