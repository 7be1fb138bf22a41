/*
 * Hosts a caller-supplied plot control in a container panel. FillSinglePlot clears the panel
 * first, so after it runs the panel holds exactly the one plot passed in.
 */
using System.Windows.Controls;

namespace Plotter.View.Plots
{
    /// <summary>
    /// Interaction logic for CustomStackedPlot.xaml
    /// </summary>
    public partial class CustomStackedPlot
    {
        public CustomStackedPlot(UserControl plotView)
        {
            InitializeComponent();
            plotContainer.Children.Add(plotView);
        }

        public void FillSinglePlot(UserControl plotView)
        {
            plotContainer.Children.Clear();
            plotContainer.Children.Add(plotView);
        }
    }
}
