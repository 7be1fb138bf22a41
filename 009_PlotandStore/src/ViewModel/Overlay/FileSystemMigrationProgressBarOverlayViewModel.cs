/*
 * Runs a migration of one file directory as a progress-bar overlay. StartProgressTask hands the
 * progress sink to the migration service and then awaits the migration with the overlay's
 * cancellation token. Any failure, whatever its exception, leads to the same error popup.
 */
using Microsoft.Extensions.Logging;
using Plot_and_Store.Properties;
using Plot_and_Store.Service;
using Plot_and_Store.Service.FileSystemMigration;
using IxdaVik.MVVM.Overlay;
using IxdaVik.MVVM.Overlay.ProgressBar;

namespace Plot_and_Store.ViewModel.Overlay;

public class FileSystemMigrationProgressBarOverlayViewModel : ProgressBarOverlayViewModel
{
    private readonly MigrateFileManagementSystemService _service;
    private readonly string _fileDirectory;

    public FileSystemMigrationProgressBarOverlayViewModel(ILogger<FileSystemMigrationProgressBarOverlayViewModel> logger,
        MigrateFileManagementSystemService service, string fileDirectory)
        : base(logger, service)
    {
        OverlayName = Resources.MigratingFileSystem;
        _service = service;
        _fileDirectory = fileDirectory;
    }

    protected override async Task StartProgressTask(IProgress<ProgressReport> reportProgress, CancellationToken cancellationToken)
    {
        // Set before migrating, so that progress produced during the migration can reach this
        // overlay's bar.
        _service.InitiateStatusTracker(reportProgress);
        await _service.MigrateFilesAsync(_fileDirectory, cancellationToken);
    }

    protected override IOverlayContent GetErrorOverlay(Exception ex)
    {
        // The exception is not inspected, so every failure gets this fixed title and message.
        return new PopupMessageOverlayViewModel(MessageState.Error,
            Resources.MigrationError, Resources.EncounteredErrorWhileMigratingFilesPleaseTryAgain);
    }
}
