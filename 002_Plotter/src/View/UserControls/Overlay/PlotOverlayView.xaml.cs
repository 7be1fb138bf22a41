/*
 * Code-behind for a plot overlay control; its constructor only loads the XAML markup that defines
 * it.
 */
using System.Windows;
using System.Windows.Controls;

namespace Plotter.View.UserControls.Overlay
{
    /// <summary>
    /// Interaction logic for PlotOverlayView.xaml
    /// </summary>
    public partial class PlotOverlayView : UserControl
    {
        public PlotOverlayView()
        {
            InitializeComponent();
        }
    }
}
