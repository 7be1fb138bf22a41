/*
 * A Grid whose layout and content come from its markup, loaded by the constructor.
 */
using System.Windows;
using System.Windows.Controls;
using Plotter.View.TemplateSelectors;
using Plotter.ViewModel.Overlay;

namespace Plotter.View.Plots;

public partial class PlotContainer : Grid
{
    public PlotContainer()
    {
        InitializeComponent();
    }
    public void ClearFromParent()
    {
    }
}
