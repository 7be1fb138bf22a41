/*
 * SciChart custom annotation whose constructor only loads its content from the paired XAML.
 */
using SciChart.Charting.Visuals.Annotations;

namespace Plotter.View.Annotations
{
    public partial class PlotTitle : CustomAnnotation
    {
        public PlotTitle()
        {
            InitializeComponent();
        }
    }
}
