using System.Windows.Controls;

namespace Plot_and_Store.View.UserControls.SettingsTab.Fields;
/// <summary>
/// Interaction logic for ReadOnlyFieldView.xaml
/// </summary>
public partial class ReadOnlyFieldView : UserControl
{
    //--------------------------------Methods--------------------------------

    public ReadOnlyFieldView() => InitializeComponent();
}
