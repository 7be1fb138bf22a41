/*
 * Loads the overlay's XAML layout; it adds no logic of its own.
 */
using System.Windows.Controls;

namespace Plot_and_Store.View.UserControls
{
    public partial class OverlayView : UserControl
    {
        public OverlayView()
        {
            InitializeComponent();
        }
    }
}
