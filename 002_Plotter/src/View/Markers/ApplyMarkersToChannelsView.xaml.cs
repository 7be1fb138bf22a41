namespace Plotter.View.Markers;

using System.Windows.Controls;

/// <summary>
/// Interaction logic for ApplyMarkersToChannelsView.xaml.
/// </summary>
public partial class ApplyMarkersToChannelsView : UserControl
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ApplyMarkersToChannelsView"/> class.
    /// </summary>
    public ApplyMarkersToChannelsView()
    {
        // Builds the channelSelection border declared in XAML.
        this.InitializeComponent();
    }
}
