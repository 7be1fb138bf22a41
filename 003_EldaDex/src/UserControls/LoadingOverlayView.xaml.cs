using System.Windows.Controls;

namespace EldaDex.UserControls;

/// <summary>
/// Interaction logic for LoadingOverlayView.xaml
/// </summary>
public partial class LoadingOverlayView : UserControl
{
    /// <summary>
    /// Holds no logic; the three loading placeholders are all declared in the XAML.
    /// </summary>
    public LoadingOverlayView()
    {
        InitializeComponent();
    }
}
