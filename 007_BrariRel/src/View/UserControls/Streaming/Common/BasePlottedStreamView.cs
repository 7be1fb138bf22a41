/*
 * Base for plotting stream views: on each DataContext change, the subclass's PlotContainer grid is
 * handed to the new view model's plotting behavior.
 */
using System.Windows;
using System.Windows.Controls;
using BrariRel.ViewModel.Streaming;
using BrariRel.ViewModel.Streaming.Behaviors;

namespace BrariRel.View.UserControls.Streaming.Common;

public abstract class BasePlottedStreamView : UserControl
{
    public BasePlottedStreamView()
    {
        DataContextChanged += BasePlottedStream_DataContextChanged;
    }

    protected abstract Grid PlotContainer { get; }

    private void BasePlottedStream_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        var model = e.NewValue as StreamViewModel;

        // A null context, a non-StreamViewModel context, or a behavior not implementing
        // IPlottedStream is skipped silently.
        if (model?.StreamBehavior is IPlottedStream plotStream)
        {
            plotStream.PlotContainer = PlotContainer;
        }
    }
}
