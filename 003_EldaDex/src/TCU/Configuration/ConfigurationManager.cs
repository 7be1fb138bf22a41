using TrignoControlUtility_API.ViewModel;

namespace EldaDex.TCU.Configuration;

/// <summary>
/// Decides where a sensor's configuration view is shown.
/// </summary>
public abstract class ConfigurationManager
{
    public abstract void OpenConfiguration(IConfigurationViewModel configurationViewModel);
}
