/*
 * Base for plot view models that attach to and release a plot view. The single static PlotPanel
 * grid is shared by all of them.
 */
using System.Windows.Controls;
using IxdaVik.BaseClasses;
using Plot_and_Store.View.UserControls.Plots;

namespace Plot_and_Store.ViewModel.Plots.Abstract;

public abstract class PlotViewModelBase : PropertyChangedBase
{
    public static Grid PlotPanel { get; } = new();
    public abstract void AttachView(PlotViewBase plotViewBase);
    public abstract void ReleaseView();  
}
