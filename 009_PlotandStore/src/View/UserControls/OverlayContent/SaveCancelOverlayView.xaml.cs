/*
 * Code-behind for a save/cancel overlay that, once loaded, moves keyboard focus to the element
 * named saveButton, which only exists after InitializeComponent has built the XAML content.
 */
using System.Windows;

namespace Plot_and_Store.View.UserControls.OverlayContent
{
    /// <summary>
    /// Interaction logic for SaveCancelOverlayView.xaml
    /// </summary>
    public partial class SaveCancelOverlayView
    {
        public SaveCancelOverlayView()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            saveButton.Focus();
        }
    }
}
