using System.Windows.Controls;

namespace Plot_and_Store.View.UserControls.SettingsTab.Fields;
/// <summary>
/// Interaction logic for EraseDeviceMemoryFieldView.xaml
/// </summary>
public partial class EraseDeviceMemoryFieldView : UserControl
{
    //--------------------------------Methods--------------------------------

    public EraseDeviceMemoryFieldView() => InitializeComponent();

}
