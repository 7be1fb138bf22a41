/*
 * Adds an Import drop-down with two entries: one imports a single exported file and one migrates a
 * folder the user picks. Each entry opens a Windows Forms dialog and asks the dependency factory
 * for the matching overlay with the chosen path. It then hooks the shared close handler and shows
 * the overlay. If building or showing that overlay throws, the failure is logged and an error
 * popup is shown instead. When either child overlay asks to close, the handler detaches and raises
 * ChildOverlayCloseRequested so the owner can react.
 */
using IxdaVik.BaseClasses;
using IxdaVik.Commands;
using IxdaVik.MVVM.EventArguments;
using IxdaVik.MVVM.Overlay;
using Microsoft.Extensions.Logging;
using Plot_and_Store.Properties;
using Plot_and_Store.Utility.Factories;
using Plot_and_Store.ViewModel.Overlay;
using System;
using System.Windows.Forms;
using MessageState = Plot_and_Store.Service.MessageState;

namespace Plot_and_Store.ViewModel.Import
{
    public class ImportDropDownButtonViewModel : DropDownButtonViewModelBase
    {
        private readonly ILogger<ImportDropDownButtonViewModel> _logger;
        private readonly ImportDropDownButtonDependencyFactory _dependencyFactory;
        private readonly OverlayViewModel _overlay;
        private string IMPORT_FILE_FILTER
        {
            // The filter has the pattern "Description|patterns"; the description text comes from
            // the resource and the part after the pipe limits the dialog to .evrelix and .shpf
            // files.
            get { return string.Format(Resources.EvrelixFiles0, $" (*.evrelix;*.shpf)|*.evrelix;*.shpf"); }
        }
        /// <summary>
        /// Raised with empty arguments once for each child overlay that requests to close, whether
        /// it came from import or from migration.
        /// </summary>
        public event EventHandler ChildOverlayCloseRequested;

        public ImportDropDownButtonViewModel(ILogger<ImportDropDownButtonViewModel> logger, ImportDropDownButtonDependencyFactory dependencyFactory, OverlayViewModel overlay)
        {
            _logger = logger;
            _dependencyFactory = dependencyFactory;
            _overlay = overlay;

            // Both commands ignore their parameter; the entries differ only in the dialog they
            // open and the overlay they request.
            AddDropDownButton(Resources.ImportFile, new DelegateCommand(OnImportFile));
            AddDropDownButton(Resources.MigrateFileSystem, new DelegateCommand(OnMigrateFileSystem));
        }

        public override object MainButtonContent => Resources.Import;

        private void OnImportFile(object obj)
        {
            var ofd = new OpenFileDialog();
            ofd.Filter = IMPORT_FILE_FILTER;

            // Any result other than OK, such as Cancel, leaves everything unchanged.
            if (ofd.ShowDialog() == DialogResult.OK)
            {
                // Kept so the error popup can name just the file, e.g. "a.evrelix" from
                // "C:\trials\a.evrelix".
                var selectedFileInfo = new System.IO.FileInfo(ofd.FileName);
                // Only overlay creation and display are guarded; the dialog itself runs outside
                // the try.
                try
                {
                    var overlay = _dependencyFactory.GetImportTrialOverlay(selectedFileInfo.FullName);
                    overlay.CloseRequested += OnUpdateTrialsOverlayCloseRequested;
                    _overlay.Show(overlay);
                }
                catch (Exception ex)
                {
                    _logger.LogWarning(ex, "Could not open ImportTrialOverlayViewModel");
                    _overlay.Show(new PopupMessageOverlayViewModel(MessageState.Error, Resources.FileImportError, string.Format(Resources.CouldNotImportFile0, selectedFileInfo.Name)));
                }
            }
        }

        private void OnMigrateFileSystem(object obj)
        {
            var fbd = new FolderBrowserDialog();

            // A cancelled folder dialog likewise does nothing.
            if (fbd.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    // The chosen folder is treated as the old file system root, the same kind of
                    // argument the automatic migration passes.
                    var overlay = _dependencyFactory.GetFileSystemMigrationProgressBarOverlay(fbd.SelectedPath);
                    overlay.CloseRequested += OnUpdateTrialsOverlayCloseRequested;
                    _overlay.Show(overlay);
                }
                catch (Exception ex)
                {
                    _logger.LogWarning(ex, "Could migrate file system");
                    _overlay.Show(new PopupMessageOverlayViewModel(MessageState.Error, Resources.MigrationError, Resources.CouldNotMigrateFileSystem));
                }
            }
        }

        private void OnUpdateTrialsOverlayCloseRequested(object sender, OverlayCloseRequestedEventArgs e)
        {
            (sender as IOverlayContent).CloseRequested -= OnUpdateTrialsOverlayCloseRequested;
            // Detaching before raising keeps one overlay from raising ChildOverlayCloseRequested
            // more than once.
            ChildOverlayCloseRequested?.Invoke(this, EventArgs.Empty);
        }
    }
}
