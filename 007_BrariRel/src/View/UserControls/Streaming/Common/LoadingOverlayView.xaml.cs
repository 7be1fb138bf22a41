using System.Windows.Controls;

namespace BrariRel.View.UserControls.Streaming.Common;

/// <summary>
/// Interaction logic for LoadingOverlayView.xaml
/// </summary>
public partial class LoadingOverlayView : UserControl
{
    public LoadingOverlayView()
    {
        // Loads the overlay's XAML content; no logic runs here.
        InitializeComponent();
    }
}
