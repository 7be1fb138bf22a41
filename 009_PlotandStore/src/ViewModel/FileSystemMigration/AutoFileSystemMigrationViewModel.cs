/*
 * Offers a one-time move of an older file layout into the new file management system.
 * MigrateIfNecessary stops if the service already records the migration. It then reads a working
 * directory from a text file under the roaming application data folder and looks for the old
 * folder beneath it, and logs and stops if either is missing. Otherwise it shows a popup carrying
 * the progress-bar overlay. The migration is marked done only when that overlay asks to close, so
 * until then each call can prompt again.
 */
using IxdaVik.Extensions;
using Microsoft.Extensions.Logging;
using Plot_and_Store.Properties;
using Plot_and_Store.Utility.Factories;
using Plot_and_Store.ViewModel.Overlay;
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using MessageState = Plot_and_Store.Service.MessageState;

namespace Plot_and_Store.ViewModel.FileSystemMigration
{
    public class AutoFileSystemMigrationViewModel
    {
        private readonly AutoFileSystemMigrationDependencyFactory _dependencyFactory;
        private readonly ILogger<AutoFileSystemMigrationViewModel> _logger;
        private readonly Service.FileSystemMigration.AutoFileSystemMigrationService _service;
        private readonly IxdaVik.MVVM.Overlay.OverlayViewModel _overlay;
        /// <summary>
        /// Built once per process from the roaming application data folder plus fixed vendor and
        /// application subfolders.
        /// </summary>
        private static readonly string _workingDirFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Example Vendor", "Trigno Discover", "WorkingDirectory.txt");

        public AutoFileSystemMigrationViewModel(AutoFileSystemMigrationDependencyFactory dependencyFactory, ILogger<AutoFileSystemMigrationViewModel> logger, Service.FileSystemMigration.AutoFileSystemMigrationService service, IxdaVik.MVVM.Overlay.OverlayViewModel overlay)
        {
            _dependencyFactory = dependencyFactory;
            _logger = logger;
            _service = service;
            _overlay = overlay;
        }

        public async Task MigrateIfNecessary()
        {
            if (await _service.HasFileSystemBeenMigratedAsync()) { return; }

            if (!File.Exists(_workingDirFilePath))
            {
                _logger.LogInformation($"Could not locate WorkingDirectory.txt at \"{_workingDirFilePath}\". Skipping auto-migration for file system.");
                return;
            }

            // Trim drops the line break a text file often ends with, so "D:\Data\r\n" becomes
            // "D:\Data" before it is combined.
            var workingDirectoryPath = File.ReadAllText(_workingDirFilePath).Trim();
            var oldFileSystemPath = Path.Combine(workingDirectoryPath, "Trigno Discover");

            if (!Directory.Exists(oldFileSystemPath))
            {
                _logger.LogInformation($"Could not locate old file system at \"{oldFileSystemPath}\". Skipping auto-migration for file system.");
                return;
            }

            var overlay = _dependencyFactory.GetFileSystemMigrationProgressBarOverlay(oldFileSystemPath);
            // Subscribed before the popup is shown, so the progress overlay's close request is not
            // missed.
            overlay.CloseRequested += OnMigrationCompleted;
            var popupMessage = new PopupMessageOverlayViewModel(MessageState.Info, Resources.NewFileManagementSystem, Resources.ClickToStartMigratingYourFilesToTheNewFileManagementSystem, overlay);
            _overlay.Show(popupMessage);
        }

        /// <summary>
        /// Detaches itself first, so one overlay triggers the status write only once.
        /// </summary>
        private void OnMigrationCompleted(object sender, IxdaVik.MVVM.EventArguments.OverlayCloseRequestedEventArgs e)
        {
            (sender as IxdaVik.MVVM.Overlay.IOverlayContent).CloseRequested -= OnMigrationCompleted;
            // The write runs on a thread pool task with HandleSetMigrationStatusError as its error
            // callback; the event arguments are ignored, so any close request marks the migration
            // as done.
            Task.Run(_service.SetFileSystemMigrationStatusToTrueAsync).ExecuteSafeAsync(HandleSetMigrationStatusError);
        }

        private void HandleSetMigrationStatusError(Exception ex)
        {
            _logger.LogWarning(ex, "Failed to update file system migration status");
        }
    }
}
