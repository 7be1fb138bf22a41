/*
 * Code-behind for the loading progress overlay, which only loads its XAML layout.
 */
using System.Windows.Controls;

namespace Evrelix.Plotter.View.UserControls.Overlay
{
    public partial class DataLoadingProgressBar : UserControl
    {
        public DataLoadingProgressBar()
        {
            InitializeComponent();
        }
    }
}
