namespace Plotter.View.Plots
{
    /// <summary>
    /// Interaction logic for MultiSurfaceStackedPlot.xaml
    /// </summary>
    public partial class MultiSurfaceStackedPlot : BaseStackedPlot
    {
        /// <summary>
        /// All content comes from the XAML, and no code-behind setup is needed.
        /// </summary>
        public MultiSurfaceStackedPlot()
        {
            InitializeComponent();
        }
    }
}
