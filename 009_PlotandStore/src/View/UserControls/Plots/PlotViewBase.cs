/*
 * Base class for plot views that place one shared plot panel and a control bar into grids supplied
 * by subclasses. On load it adds the panel and attaches the view to the plot view model, on unload
 * it empties both grids, and a data-context change releases the old model.
 */
using Plot_and_Store.ViewModel.Plots.Abstract;
using System.Windows;
using System.Windows.Controls;

namespace Plot_and_Store.View.UserControls.Plots;

public abstract class PlotViewBase : UserControl
{
    protected abstract Grid PlotContainer { get; }

    protected abstract Grid PlotControlBarContainer { get; }

    public PlotViewBase()
    {
        Loaded += OnLoaded;
        Unloaded += OnUnloaded;
        DataContextChanged += OnDataContextChanged;
    }

    public void PopulatePlotControlBar(UserControl plotControlBar)
    {
        PlotControlBarContainer.Children.Clear();
        PlotControlBarContainer.Children.Add(plotControlBar);
    }

    protected virtual void ClearForUnloading()
    {

    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        if (DataContext is PlotViewModelBase viewModel)
        {
            // The panel is static, and a WPF element can have only one parent, so the previous
            // view must already have cleared it on unload or this Add throws.
            PlotContainer.Children.Add(PlotViewModelBase.PlotPanel);
            viewModel.AttachView(this);
        }
    }

    private void OnUnloaded(object sender, RoutedEventArgs e)
    {
        PlotContainer.Children.Clear();
        PlotControlBarContainer.Children.Clear();
        ClearForUnloading();
    }

    private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        if (e.OldValue is PlotViewModelBase viewModel)
        {
            viewModel.ReleaseView();
        }
    }
}
