/*
 * Opens the scan settings window as a modal dialog bound to the given view model, centred over the
 * application's main window, and returns its dialog result.
 */
using TrignoControlUtility_API.View.TrignoLink.UserControls.Scanning;
using TrignoControlUtility_API.ViewModel.TrignoLink.Scanning;

namespace TrignoControlUtility_API.Service.TrignoLink;

internal class ScanSettingsService : IScanSettingsService
{
    public bool? ShowDialog(ScanSettingsViewModel viewModel) =>
        new ScanSettingsView(viewModel)
        {
            Owner = System.Windows.Application.Current.MainWindow,
            WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner
        }.ShowDialog();
}
