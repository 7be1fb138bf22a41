/*
 * Code-behind for a WPF overlay control whose constructor only loads the content described in its
 * XAML.
 */
using System.Windows.Controls;

namespace Plot_and_Store.View.UserControls.OverlayContent
{
    /// <summary>
    /// Interaction logic for ToastOverlayView.xaml
    /// </summary>
    public partial class ToastOverlayView : UserControl
    {
        public ToastOverlayView()
        {
            InitializeComponent();
        }
    }
}
