using EldaDex.TCU.Configuration;
using TrignoControlUtility_API.ViewModel;

namespace EldaDex.TCU.PopupView;

/// <summary>
/// Leaves the configuration view to the control utility, which shows the returned view model in
/// its own user control.
/// </summary>
public class UserControlConfiguration : ConfigurationManager
{
    public override void OpenConfiguration(IConfigurationViewModel configurationViewModel)
    {
    }
}
