using System.Windows.Controls;

namespace Plot_and_Store.View.UserControls.SettingsTab.TrignoSystem;
/// <summary>
/// Interaction logic for TrignoDeviceView.xaml
/// </summary>
public partial class TrignoDeviceView : UserControl
{
    //--------------------------------Methods--------------------------------

    public TrignoDeviceView() => InitializeComponent();
}
