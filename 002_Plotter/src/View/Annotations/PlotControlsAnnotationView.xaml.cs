/*
 * StackPanel code-behind holding three named buttons; it only loads its XAML on construction.
 */
using System.Windows.Controls;

namespace Plotter.View.Annotations
{
    public partial class PlotControlsAnnotationView : StackPanel
    {
        public PlotControlsAnnotationView()
        {
            InitializeComponent();
        }
    }
}
