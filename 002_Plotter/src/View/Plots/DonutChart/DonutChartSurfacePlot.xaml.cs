namespace Plotter.View.Plots.DonutChart
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for DonutChartSurfacePlot.xaml
    /// </summary>
    public partial class DonutChartSurfacePlot : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DonutChartSurfacePlot"/> class.
        /// </summary>
        /// <remarks>
        /// No Manual Implementation.
        /// </remarks>
        public DonutChartSurfacePlot()
        {
            // Builds the empty Grid declared in XAML; this class has no code behind beyond that.
            this.InitializeComponent();
        }
    }
}
