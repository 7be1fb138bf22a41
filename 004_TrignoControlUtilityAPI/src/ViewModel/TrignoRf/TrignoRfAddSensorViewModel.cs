/*
 * Placeholder item that the control view model keeps as the last entry of its sensor list.
 */
namespace TrignoControlUtility_API.ViewModel.TrignoRf
{
    using TrignoControlUtility_API.Model;

    internal class TrignoRfAddSensorViewModel : TrignoRfSensorViewModelBase
    {
        public TrignoRfAddSensorViewModel() : base()
        {
        }
    }


}
