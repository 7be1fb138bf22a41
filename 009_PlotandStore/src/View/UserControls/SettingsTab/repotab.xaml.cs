using System.Windows.Controls;

namespace Plot_and_Store.View.UserControls.SettingsTab;
/// <summary>
/// Interaction logic for RepoTab.xaml
/// </summary>
public partial class RepoTab : UserControl
{
    //--------------------------------Methods--------------------------------

    public RepoTab() => InitializeComponent();
}
