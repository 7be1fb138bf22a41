/*
 * Plot view that adds a third grid on top of the two it gives the plot-view base. This grid holds
 * a plot overview control, and each Populate call appends one without clearing first. The overview
 * grid is emptied along with the others on unload.
 */
using Plot_and_Store.ViewModel.Plots.Abstract;
using System.Windows;
using System.Windows.Controls;

namespace Plot_and_Store.View.UserControls.Plots;

public partial class StaticReviewView
{
    public StaticReviewView()
    {
        InitializeComponent();
    }

    protected override Grid PlotContainer => _plotContainer;

    protected override Grid PlotControlBarContainer => _plotControlBarContainer;

    public void PopulatePlotOverview(Control plotOverview)
    {
        _plotOverviewContainer.Children.Add(plotOverview);
    }

    protected override void ClearForUnloading()
    {
        base.ClearForUnloading();
        _plotOverviewContainer.Children.Clear();
    }
}
