/*
 * Code-behind for the settings window: its only handler closes the window, and the layout lives in
 * the XAML.
 */
using System.Windows;

namespace EldaDex.API.ControlPanels;
/// <summary>
/// Interaction logic for APISettingsDialog.xaml
/// </summary>
public partial class APISettingsDialog : Window
{
    public APISettingsDialog()
    {
        InitializeComponent();
    }

    private void Button_Click(object sender, RoutedEventArgs e)
    {
        Close();
    }
}
