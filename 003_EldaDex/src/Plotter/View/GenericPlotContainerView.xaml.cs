/*
 * Code-behind for a user control that only loads what its XAML declares.
 */
using System.Windows.Controls;

namespace EldaDex.Plotter.View
{
    /// <summary>
    /// Interaction logic for GenericPlotContainerView.xaml
    /// </summary>
    public partial class GenericPlotContainerView : UserControl
    {
        public GenericPlotContainerView()
        {
            InitializeComponent();
        }
    }
}
