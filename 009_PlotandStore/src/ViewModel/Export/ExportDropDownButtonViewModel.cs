/*
 * Builds the Export drop-down with two entries: one runs a command supplied by the caller, the
 * other backs up all trials to a single .evrelix file. The backup shows a loading overlay, asks
 * for a target file through a save dialog, then runs the export on a worker task. It keeps the
 * overlay up for at least two seconds and ends with a success or error popup on the shared
 * overlay.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Input;
using IxdaVik.BaseClasses;
using IxdaVik.Commands;
using IxdaVik.Extensions;
using IxdaVik.MVVM.Overlay;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Plot_and_Store.Properties;
using Plot_and_Store.Service;
using Plot_and_Store.Service.Export;
using Plot_and_Store.ViewModel.Overlay;

namespace Plot_and_Store.ViewModel.Export
{
    public class ExportDropDownButtonViewModel : DropDownButtonViewModelBase
    {
        /// <summary>
        /// Lower bound, in seconds, for how long the backup overlay stays up once the export
        /// starts.
        /// </summary>
        private const int MIN_EXPORT_OVERLAY_TIME_SECONDS = 2;

        private readonly ILogger< ExportDropDownButtonViewModel > _logger;
        private readonly TrialExportService _service;
        private readonly OverlayViewModel _overlay;

        /// <summary>
        /// Save dialog filter for the backup file, built from a localized label plus the .evrelix
        /// pattern.
        /// </summary>
        private static string EXPORT_FILE_FILTER => string.Format( Resources.EvrelixFiles0, "(*.evrelix)|*.evrelix" );

        public override object MainButtonContent { get; } = Resources.Export;

        public ExportDropDownButtonViewModel(
            ILogger< ExportDropDownButtonViewModel > logger,
            TrialExportService service,
            OverlayViewModel overlay,
            ICommand exportSelectedTrialsCommand
            )
        {
            _logger = logger;
            _service = service;
            _overlay = overlay;

            AddDropDownButton( Resources.ExportSelectedTrials, exportSelectedTrialsCommand );
            AddDropDownButton( Resources.BackupRepository, new DelegateCommand( OnBackupRepository ) );
        }

        private void OnBackupRepository(object commandParameter)
        {
            var loadingOverlay = new LoadingOverlayViewModel
            {
                LoadingMessage = Resources.ExportingBackup,
                ShowBackground = true
            };

            // The overlay is shown before the dialog opens, so the cancel path below must hide it
            // again; a cancelled dialog exports nothing.
            _overlay.Show( loadingOverlay );

            var dialog = new SaveFileDialog
            {
                Filter = EXPORT_FILE_FILTER,
                DefaultExt = ".evrelix",
                AddExtension = true
            };

            DialogResult result = dialog.ShowDialog();

            if ( result != DialogResult.OK )
            {
                loadingOverlay.HideLoadingMessage();
                return;
            }

            // The export runs off the calling thread. The remaining time is padded, so an export
            // that takes 0.5 s waits another 1.5 s before the success popup. Exceptions from the
            // task go to HandleBackupRepositoryException, which is passed to ExecuteSafeAsync as
            // its handler.
            Task.Run( async () =>
            {
                var timer = Stopwatch.StartNew();
                await _service.ExportAllTrialsAsDotEvrelixAsync(dialog.FileName);

                TimeSpan remainder = TimeSpan.FromSeconds( MIN_EXPORT_OVERLAY_TIME_SECONDS ) - timer.Elapsed;
                if ( remainder > TimeSpan.Zero )
                {
                    await Task.Delay( remainder );
                }

                _logger.LogInformation( "Successfully exported backup" );

                _overlay.Show( new PopupMessageOverlayViewModel( MessageState.Success, Resources.BackupCompleted, Resources.SuccessfullyExportedRepositoryBackup ) );

            } ).ExecuteSafeAsync( HandleBackupRepositoryException );
        }

        /// <summary>
        /// Logs the failure as a warning and shows the exception message in an error popup on the
        /// same overlay.
        /// </summary>
        private void HandleBackupRepositoryException( Exception ex )
        {
            _logger.LogWarning( ex, "Could not backup database" );

            _overlay.Show( new PopupMessageOverlayViewModel( MessageState.Error, Resources.BackupError, ex.Message ) ); ;
        }
    }
}
