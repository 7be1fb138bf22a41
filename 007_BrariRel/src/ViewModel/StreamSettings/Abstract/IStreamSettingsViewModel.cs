namespace BrariRel.ViewModel.StreamSettings.Abstract
{
    /// <summary>
    /// Marks a view model that edits the settings of a calibration stream, so it is shown with the
    /// stream settings template.
    /// </summary>
    internal interface IStreamSettingsViewModel
    {
    }
}
