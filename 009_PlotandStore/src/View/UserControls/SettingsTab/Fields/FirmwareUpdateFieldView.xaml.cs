using System.Windows.Controls;

namespace Plot_and_Store.View.UserControls.SettingsTab.Fields;
/// <summary>
/// Interaction logic for FirmwareUpdateFieldView.xaml
/// </summary>
public partial class FirmwareUpdateFieldView : UserControl
{
    //--------------------------------Methods--------------------------------

    public FirmwareUpdateFieldView() => InitializeComponent();
}
