/*
 * Code-behind for a grid splitter between plot container columns; its constructor only loads the
 * XAML markup that defines it.
 */
using System.Windows;
using System.Windows.Controls;

namespace Plotter.View.UserControls.Splitters
{
    /// <summary>
    /// Interaction logic for PlotContainerCloumnsGridSplitter.xaml
    /// </summary>
    public partial class PlotContainerColumnsGridSplitter : GridSplitter
    {
        public PlotContainerColumnsGridSplitter()
        {
            InitializeComponent();
        }
    }
}
