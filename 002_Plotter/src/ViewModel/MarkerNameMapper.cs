using Plotter.ViewModel.Markers;


namespace Plotter.ViewModel;

public enum PlotView
{
    Default = 0,
    Custom
}

/// <summary>
/// Scrolling is 0 and therefore the default state.
/// </summary>
public enum ViewState
{
    Scrolling = 0,  //Scrolling through entire plot - show all markers in red
    Static          // Selection a range to view in greater detail
}
