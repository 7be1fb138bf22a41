using System.Windows.Controls;

namespace Plot_and_Store.View.UserControls.Analytics;

/// <summary>
/// Interaction logic for ExportSettingsView.xaml
/// </summary>
public partial class ExportSettingsView : UserControl
{
    /// <summary>
    /// Only loads the XAML layout; this view has no code-behind logic.
    /// </summary>
    public ExportSettingsView()
    {
        InitializeComponent();
    }
}
