using System.Windows.Controls;

namespace Plot_and_Store.View.UserControls.SettingsTab;
/// <summary>
/// Interaction logic for TrignoSystemTab.xaml
/// </summary>
public partial class TrignoSystemTab : UserControl
{
    //--------------------------------Methods--------------------------------

    public TrignoSystemTab() => InitializeComponent();
}
