using System.Windows.Controls;


namespace Plotter.View.Markers;

/// <summary>
/// Interaction logic for MarkerSearchFilterSortView.xaml
/// </summary>
public partial class MarkerSearchFilterSortView : UserControl
{

    /// <summary>
    /// Creates an instance of <see cref="MarkerSearchFilterSortView"/>
    /// </summary>
    public MarkerSearchFilterSortView()
    {

        // Code-behind only loads the XAML. Filter, sort and channel popups open through their
        // toggle bindings.
        InitializeComponent();
    }
}
