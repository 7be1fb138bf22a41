using System.Windows.Controls;

namespace BrariRel.View.UserControls.Streaming.Common;

/// <summary>
/// Interaction logic for StreamingFooterView.xaml
/// </summary>
public partial class StreamingFooterView : UserControl
{
    public StreamingFooterView()
    {
        // Loads the footer's XAML content; no logic runs here.
        InitializeComponent();
    }
}
