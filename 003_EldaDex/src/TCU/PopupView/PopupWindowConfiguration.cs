using EldaDex.TCU.Configuration;
using EldaDex.TCU.View;
using System.Windows;
using TrignoControlUtility_API.ViewModel;

namespace EldaDex.TCU.PopupView;

/// <summary>
/// Shows a sensor's configuration view in a window of its own, closed when the view model closes.
/// </summary>
public class PopupWindowConfiguration : ConfigurationManager
{
    public override void OpenConfiguration(IConfigurationViewModel configurationViewModel)
    {
        var window = new ConfigurationWindow
        {
            DataContext = configurationViewModel,
            Owner = Application.Current.MainWindow,
        };
        configurationViewModel.ConfigurationViewClosed += (_, _) => window.Close();
        window.Show();
    }
}
