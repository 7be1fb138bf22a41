using System.Windows.Controls;

namespace Plotter.View
{
    /// <summary>
    /// Interaction logic for MetricsView.xaml
    /// </summary>
    public partial class MetricsView : UserControl
    {
        /// <summary>
        /// The view has no code-behind logic; all state comes from binding.
        /// </summary>
        public MetricsView()
        {
            InitializeComponent();
        }
    }
}
