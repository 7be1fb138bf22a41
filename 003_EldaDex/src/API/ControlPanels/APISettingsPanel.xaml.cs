using System.Windows.Controls;

namespace EldaDex.API.ControlPanels;

/// <summary>
/// Interaction logic for APISettingsPanel.xaml: the time skew inputs of the dialog's view model, and
/// the command that saves them.
/// </summary>
public partial class APISettingsPanel : UserControl
{
    public APISettingsPanel()
    {
        InitializeComponent();
    }
}
