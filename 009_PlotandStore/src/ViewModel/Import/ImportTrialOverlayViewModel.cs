/*
 * Confirmation overlay for importing one exported trial file, showing its path read-only. Saving
 * runs the import service on a thread pool task. Only if that finishes without throwing does it
 * close the overlay with a success popup and log the path. A failure lands in HandleSaveException,
 * which leaves the overlay open with an error message.
 */
using IxdaVik.MVVM;
using Microsoft.Extensions.Logging;
using Plot_and_Store.Properties;
using Plot_and_Store.Utility.Factories;
using Plot_and_Store.Service.Export;
using Plot_and_Store.Service.Import;
using Plot_and_Store.ViewModel.Overlay;
using Plot_and_Store.ViewModel.Overlay.Abstract;
using Plot_and_Store.ViewModel.Settings.Fields;
using System;
using System.IO;
using System.Threading.Tasks;
using MessageState = Plot_and_Store.Service.MessageState;

namespace Plot_and_Store.ViewModel.Import
{
    public class ImportTrialOverlayViewModel : AsyncSaveActionOverlayBase
    {
        private readonly ILogger<ImportTrialOverlayViewModel> _logger;
        private readonly ImportTrialService _service;
        private readonly System.IO.FileInfo _exportedTrialFileInfo;

        public ReadOnlyFieldViewModel FilePathField { get; }

        public override string Title { get; } = Resources.ImportFile;

        public ImportTrialOverlayViewModel(ILogger<ImportTrialOverlayViewModel> logger, ImportTrialService service, string exportedTrialFilePath)
            : base(Resources.ImportTrial)
        {
            _logger = logger;
            _service = service;
            // The path becomes a FileInfo once, so FullName feeds the service and the logs while
            // Name, e.g. "a.evrelix", goes into user messages.
            _exportedTrialFileInfo = new System.IO.FileInfo(exportedTrialFilePath);
            FilePathField = new ReadOnlyFieldViewModel(Resources.FilePath, exportedTrialFilePath, false);
        }

        protected async override Task OnSaveAsync()
        {
            // Clears a message left by an earlier failed attempt, so a retry starts clean.
            ClearErrorMessage();
            // Awaiting the task lets an exception from the import propagate, which skips the close
            // and success steps below.
            await Task.Run(async () => { await _service.ImportTrialAsync(_exportedTrialFileInfo.FullName); });
            CloseOverlay(new PopupMessageOverlayViewModel(MessageState.Success, Resources.TrialImported, string.Format(Resources.SuccessfullyImportedTrial, _exportedTrialFileInfo.Name)));
            _logger.LogInformation("Imported File '{exportedTrialPath}'", _exportedTrialFileInfo.FullName);
        }

        protected override void HandleSaveException(Exception ex)
        {
            // Only the file name is shown to the user; the full path and exception go to the log.
            SetErrorMessage(string.Format(Resources.CouldNotImportFile0, _exportedTrialFileInfo.Name));
            _logger.LogWarning(ex, "Could not import file '{exportedTrialPath}'", _exportedTrialFileInfo.FullName);
        }
    }
}
