namespace TrignoControlUtility_API.ViewModel.TrignoRf.AnalogInput
{
    /// <summary>
    /// The analog input configuration shown by the RF control utility; a disabled one is used when
    /// the host supplies no analog input controls.
    /// </summary>
    internal interface IAnalogInputConfigurationViewModel
    {
    }
}
