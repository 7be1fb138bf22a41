using System.Windows;
using System.Windows.Controls;

namespace EldaDex.Plotter.View
{
    /// <summary>
    /// Interaction logic for PlotCollectionColumnView.xaml: stacked plots, one row each, every row as
    /// high as its number of charts.
    /// </summary>
    public partial class PlotCollectionColumnView : UserControl
    {
        public PlotCollectionColumnView()
        {
            InitializeComponent();
        }

        public void AddPlot(UIElement plot, int numberOfCharts)
        {
            Plots.RowDefinitions.Add(new RowDefinition { Height = new GridLength(numberOfCharts, GridUnitType.Star), Tag = numberOfCharts });
            Grid.SetRow(plot, Plots.RowDefinitions.Count - 1);
            Plots.Children.Add(plot);
        }

        /// <summary>
        /// Gives every row back the height it was added with.
        /// </summary>
        public void ResetPlotSizes()
        {
            foreach (var row in Plots.RowDefinitions)
            {
                row.Height = new GridLength((int)row.Tag, GridUnitType.Star);
            }
        }
    }
}
