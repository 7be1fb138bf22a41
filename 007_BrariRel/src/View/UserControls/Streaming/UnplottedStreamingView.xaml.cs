using System.Windows.Controls;

namespace BrariRel.View.UserControls.Streaming;

/// <summary>
/// Interaction logic for UnplottedStreamingView.xaml
/// </summary>
public partial class UnplottedStreamingView : UserControl
{
    public UnplottedStreamingView()
    {
        // Builds the XAML content only; it does no stream wiring of its own.
        InitializeComponent();
    }
}
