/*
 * Plotted stream view that loads its XAML and exposes its plotContainer grid to
 * BasePlottedStreamView for the plotting behavior.
 */
using System.Windows.Controls;
using BrariRel.View.UserControls.Streaming.Common;

namespace BrariRel.View.UserControls.Streaming;

/// <summary>
/// Interaction logic for PlottedStreamView.xaml
/// </summary>
public partial class PlottedStreamView : BasePlottedStreamView
{
    public PlottedStreamView()
    {
        InitializeComponent();
    }

    protected override Grid PlotContainer => plotContainer;
}
