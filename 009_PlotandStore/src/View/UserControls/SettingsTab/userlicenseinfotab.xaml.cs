using System.Windows.Controls;

namespace Plot_and_Store.View.UserControls.SettingsTab;
/// <summary>
/// Interaction logic for UserLicenseInfoTab.xaml
/// </summary>
public partial class UserLicenseInfoTab : UserControl
{
    //--------------------------------Methods--------------------------------

    public UserLicenseInfoTab() => InitializeComponent();
}
