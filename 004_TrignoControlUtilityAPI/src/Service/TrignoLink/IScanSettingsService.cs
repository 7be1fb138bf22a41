/*
 * Shows the scan-settings dialog and returns its nullable boolean dialog result.
 */
using TrignoControlUtility_API.ViewModel.TrignoLink.Scanning;

namespace TrignoControlUtility_API.Service.TrignoLink
{
    internal interface IScanSettingsService
    {
        bool? ShowDialog(ScanSettingsViewModel viewModel);
    }
}
