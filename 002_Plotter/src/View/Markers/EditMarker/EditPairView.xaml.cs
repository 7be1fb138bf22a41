using Plotter.ViewModel.Markers;
using System.Windows.Controls;

namespace Plotter.View.Markers.EditMarker;

/// <summary>
/// Interaction logic for EditPairView.xaml
/// </summary>
public partial class EditPairView : UserControl
{
    /// <summary>
    /// Creates an instance of <see cref="EditPairView"/>
    /// </summary>
    public EditPairView()
    {
        // Code-behind only loads the XAML. Pair editing is handled through bindings to the
        // DataContext.
        InitializeComponent();
    }
}
