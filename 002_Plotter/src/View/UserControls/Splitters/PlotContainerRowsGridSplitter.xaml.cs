/*
 * Code-behind for a grid splitter between plot container rows; its constructor only loads its XAML
 * markup.
 */
using System.Windows.Controls;

namespace Plotter.View.UserControls.Splitters
{
    /// <summary>
    /// Interaction logic for PlotContainerRowsGridSplitter.xaml
    /// </summary>
    public partial class PlotContainerRowsGridSplitter : GridSplitter
    {
        public PlotContainerRowsGridSplitter()
        {
            InitializeComponent();
        }
    }
}
