using System.Windows;
using System.Windows.Controls;

namespace Plotter.View.Markers;

/// <summary>
/// Interaction logic for ThresholdMarkersView.xaml
/// </summary>
public partial class ThresholdMarkersView : UserControl
{
    /// <summary>
    /// Creates an instance of <see cref="ThresholdMarkersView"/>
    /// </summary>
    public ThresholdMarkersView()
    {
        // Code-behind only loads the XAML. The range boxes and group selection menu get their
        // behaviour through bindings.
        InitializeComponent();
    }
}
