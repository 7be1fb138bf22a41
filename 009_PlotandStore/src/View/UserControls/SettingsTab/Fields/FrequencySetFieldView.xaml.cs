using System.Windows.Controls;

namespace Plot_and_Store.View.UserControls.SettingsTab.Fields;
/// <summary>
/// Interaction logic for FrequencySetFieldView.xaml
/// </summary>
public partial class FrequencySetFieldView : UserControl
{
    //--------------------------------Methods--------------------------------

    public FrequencySetFieldView() => InitializeComponent();
}
