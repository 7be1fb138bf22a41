namespace TrignoControlUtility_API.ViewModel.TrignoLink.Scanning
{
    /// <summary>
    /// The scan settings of a link device, shown in the scan settings dialog.
    /// </summary>
    internal interface IScanSettingsViewModel
    {
    }
}
