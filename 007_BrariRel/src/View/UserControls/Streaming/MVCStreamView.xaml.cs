/*
 * Plotted stream view that supplies its XAML plotContainer grid to the base class and adjusts the
 * channel-values header grid as the scroll viewer resizes.
 */
using System.Windows;
using System.Windows.Controls;
using BrariRel.View.UserControls.Streaming.Common;

namespace BrariRel.View.UserControls.Streaming;

/// <summary>
/// Interaction logic for MVCStreamView.xaml
/// </summary>
public partial class MVCStreamView : BasePlottedStreamView
{
    public MVCStreamView()
    {
        InitializeComponent();
    }

    protected override Grid PlotContainer => plotContainer;

    private void ScrollViewer_SizeChanged(object sender, SizeChangedEventArgs e)
    {
        var scrollViewer = sender as ScrollViewer;
        // The header gets an 18-unit bottom margin only while the horizontal scroll bar is
        // visible, and is reset to zero once it hides.
        this.channelValuesHeaderGrid.Margin = scrollViewer.ComputedHorizontalScrollBarVisibility == Visibility.Visible ? new Thickness(0, 0, 0, 18) : new Thickness(0);
    }
}
