using System.Windows.Controls;

namespace BrariRel.View.UserControls.StreamSettings;

/// <summary>
/// Interaction logic for MVCStreamSettingsView.xaml
/// </summary>
public partial class MVCStreamSettingsView : UserControl
{
    public MVCStreamSettingsView()
    {
        // Loads the settings view's XAML content; no logic runs here.
        InitializeComponent();
    }
}
