/*
 * Code-behind for a WPF overlay control; its constructor does nothing beyond creating the
 * XAML-defined element tree.
 */
using System.Windows.Controls;

namespace Plot_and_Store.View.UserControls.OverlayContent
{
    /// <summary>
    /// Interaction logic for TCUErrorMessageOverlayView.xaml
    /// </summary>
    public partial class TCUErrorMessageOverlayView : UserControl
    {
        public TCUErrorMessageOverlayView()
        {
            InitializeComponent();
        }
    }
}
