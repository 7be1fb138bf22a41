using System.Windows.Controls;

namespace Plot_and_Store.View.UserControls.SettingsTab;
/// <summary>
/// Interaction logic for KeyBindingTab.xaml
/// </summary>
public partial class KeyBindingTab : UserControl
{
    //--------------------------------Methods--------------------------------

    public KeyBindingTab() => InitializeComponent();

}
