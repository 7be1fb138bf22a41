/*
 * Login window with its own title-bar buttons for minimize, maximize/restore and close.
 */
using System.Windows;
using System.Windows.Controls;

namespace Plot_and_Store.View
{
    public partial class UserLoginWindow : Window
    {
        public UserLoginWindow()
        {
            InitializeComponent();
        }

        private void OnMinimizeButtonClick(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        private void OnMaximizeRestoreButtonClick(object sender, RoutedEventArgs e)
        {
            if (this.WindowState == WindowState.Maximized)
            {
                this.WindowState = WindowState.Normal;
                RefreshMaximizeRestoreButton();
            }
            else
            {
                this.WindowState = WindowState.Maximized;
                RefreshMaximizeRestoreButton();
            }
        }

        private void RefreshMaximizeRestoreButton()
        {
            // Only the button for the next action is visible: a maximized window shows restore,
            // otherwise maximize shows. Hidden keeps its layout space, so the title bar does not
            // shift.
            if (this.WindowState == WindowState.Maximized)
            {
                this.maximizeButton.Visibility = Visibility.Hidden;
                this.restoreButton.Visibility = Visibility.Visible;
            }
            else
            {
                this.maximizeButton.Visibility = Visibility.Visible;
                this.restoreButton.Visibility = Visibility.Hidden;
            }
        }

        private void OnCloseButtonClick(object sender, RoutedEventArgs e)
        {
            // Closing raises Closed, where the builder ends the program unless the main window is
            // already visible.
            this.Close();
        }
    }
}
