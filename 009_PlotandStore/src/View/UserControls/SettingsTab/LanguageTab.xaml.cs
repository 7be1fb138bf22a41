using System.Windows.Controls;

namespace Plot_and_Store.View.UserControls.SettingsTab;
/// <summary>
/// Interaction logic for LanguageTab.xaml
/// </summary>
public partial class LanguageTab : UserControl
{
    /// <summary>
    /// Only loads the XAML; this tab has no code-behind logic.
    /// </summary>
    public LanguageTab() => InitializeComponent();
}
