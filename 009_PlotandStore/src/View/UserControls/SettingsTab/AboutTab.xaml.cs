using System.Windows.Controls;

namespace Plot_and_Store.View.UserControls.SettingsTab;
/// <summary>
/// Interaction logic for AboutTab.xaml
/// </summary>
public partial class AboutTab : UserControl
{
    //--------------------------------Methods--------------------------------

    public AboutTab() => InitializeComponent();
}
