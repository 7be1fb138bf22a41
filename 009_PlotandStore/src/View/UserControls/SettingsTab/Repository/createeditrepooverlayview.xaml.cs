using System.Windows.Controls;

namespace Plot_and_Store.View.UserControls.SettingsTab.Repository;
/// <summary>
/// Interaction logic for CreateEditRepoOverlayView.xaml
/// </summary>
public partial class CreateEditRepoOverlayView : UserControl
{
    //--------------------------------Methods--------------------------------

    public CreateEditRepoOverlayView() => InitializeComponent();
}
