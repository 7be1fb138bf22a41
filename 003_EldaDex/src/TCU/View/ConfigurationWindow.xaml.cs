/*
 * Hosts the configuration window. Closing clears its owner, and the close button also hides the
 * bootstrapper's shared overlay before closing.
 */
using System.Windows;
using System.Windows.Controls;

namespace EldaDex.TCU.View;

public partial class ConfigurationWindow : Window
{
    public ConfigurationWindow()
    {
        InitializeComponent();
    }

    private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    {
        Owner = null;
    }

    private void OnCloseButtonClick(object sender, RoutedEventArgs e)
    {
        TrignoControlUtility_API.TrignoControlUtilityBootstrapper.OverlayViewModel.Hide();
        Close();
    }
}
