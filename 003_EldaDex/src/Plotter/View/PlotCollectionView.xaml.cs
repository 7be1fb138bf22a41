using System.Windows.Controls;

namespace EldaDex.Plotter.View
{
    /// <summary>
    /// Interaction logic for PlotCollectionView.xaml: one collection of plot columns, laid out in <see cref="Columns"/>.
    /// </summary>
    public partial class PlotCollectionView : UserControl
    {
        public PlotCollectionView()
        {
            InitializeComponent();
        }
    }
}
