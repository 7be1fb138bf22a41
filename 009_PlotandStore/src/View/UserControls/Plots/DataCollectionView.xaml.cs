/*
 * Plot view that hands its two XAML-named grids to the plot-view base, which fills them on load
 * and empties them on unload.
 */
using Plot_and_Store.ViewModel.Plots.Abstract;
using System.Windows;
using System.Windows.Controls;

namespace Plot_and_Store.View.UserControls.Plots;

public partial class DataCollectionView
{
    public DataCollectionView()
    {
        InitializeComponent();
    }

    protected override Grid PlotContainer => _plotContainer;

    protected override Grid PlotControlBarContainer => _plotControlBarContainer;
}
