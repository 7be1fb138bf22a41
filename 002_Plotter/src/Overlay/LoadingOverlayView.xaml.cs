/*
 * Code-behind for the loading overlay user control; it only loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;
namespace Plotter.Overlay
{
    /// <summary>
    /// Interaction logic for LoadingOverlayView.xaml
    /// </summary>
    public partial class LoadingOverlayView : UserControl
    {
        public LoadingOverlayView()
        {
            InitializeComponent();
        }


    }
}
