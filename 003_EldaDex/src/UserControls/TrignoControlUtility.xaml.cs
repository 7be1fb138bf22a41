/*
 * Opens the API settings dialog from a button, reusing one view model across openings.
 */
using System.Windows;
using System.Windows.Controls;
using EldaDex.API.ControlPanels;

namespace EldaDex.UserControls;

/// <summary>
/// Interaction logic for TrignoControlUtility.xaml
/// </summary>
public partial class TrignoControlUtility : UserControl
{
    private readonly APISettingsDialogViewModel _apiSettingsViewModel = new();

    public TrignoControlUtility()
    {
        InitializeComponent();
    }

    private void UpdateAPISettingsButton_Click(object sender, RoutedEventArgs e)
    {
        // OnOpening prepares the shared view model before each new non-modal dialog is shown with
        // it as the data context.
        _apiSettingsViewModel.OnOpening();

        APISettingsDialog apiSettingsDialog = new()
        {
            DataContext = _apiSettingsViewModel
        };

        apiSettingsDialog.Show();
    }
}
