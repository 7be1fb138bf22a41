/*
 * Contract for a sensor bridge that can open a configuration view model.
 */
using TrignoControlUtility_API.ViewModel;

namespace TrignoControlUtility_API.Bridge
{
    public interface IConfigurableSensorBridge
    {
        void OpenConfiguration(IConfigurationViewModel configurationViewModel);
    }
}
