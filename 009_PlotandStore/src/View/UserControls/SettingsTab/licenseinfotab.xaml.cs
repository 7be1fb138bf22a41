using System.Windows.Controls;

namespace Plot_and_Store.View.UserControls.SettingsTab;
/// <summary>
/// Interaction logic for LicenseInfoTab.xaml
/// </summary>
public partial class LicenseInfoTab : UserControl
{
    //--------------------------------Methods--------------------------------

    public LicenseInfoTab() => InitializeComponent();
}
