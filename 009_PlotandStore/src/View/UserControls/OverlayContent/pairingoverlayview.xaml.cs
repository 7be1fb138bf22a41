using System.Windows.Controls;

namespace Plot_and_Store.View.UserControls.OverlayContent;
/// <summary>
/// Interaction logic for PairingOverlayView.xaml
/// </summary>
public partial class PairingOverlayView : UserControl
{
    //--------------------------------Methods--------------------------------

    public PairingOverlayView() => InitializeComponent();
}
