/*
 * Code-behind for a WPF overlay control whose constructor only builds the element tree declared in
 * its XAML.
 */
using System.Windows.Controls;

namespace Plot_and_Store.View.UserControls.OverlayContent
{
    /// <summary>
    /// Interaction logic for PopupMessageOverlayView.xaml
    /// </summary>
    public partial class PopupMessageOverlayView : UserControl
    {
        public PopupMessageOverlayView()
        {
            InitializeComponent();
        }
    }
}
