/*
 * Code-behind for a WPF overlay control; its constructor just calls InitializeComponent to create
 * the markup-defined content.
 */
using System.Windows.Controls;

namespace Plot_and_Store.View.UserControls.OverlayContent
{
    /// <summary>
    /// Interaction logic for ProgressBarOverlayView.xaml
    /// </summary>
    public partial class ProgressBarOverlayView : UserControl
    {
        public ProgressBarOverlayView()
        {
            InitializeComponent();
        }
    }
}
