using System.Windows.Controls;
namespace Plot_and_Store.View.UserControls.OverlayContent;
/// <summary>
/// Interaction logic for LoadingOverlayView.xaml
/// </summary>
public partial class LoadingOverlayView : UserControl
{
    //--------------------------------Methods--------------------------------

    public LoadingOverlayView() => InitializeComponent();
}
