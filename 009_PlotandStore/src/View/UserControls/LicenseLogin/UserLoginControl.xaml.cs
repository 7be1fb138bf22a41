/*
 * Code-behind for a user login control that copies the password box's text into its data context.
 */
using System.Windows;
using System.Windows.Controls;

namespace Plot_and_Store.View.UserControls.LicenseLogin
{
    /// <summary>
    /// Interaction logic for UserLoginControl.xaml
    /// </summary>
    public partial class UserLoginControl : UserControl
    {
        public UserLoginControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Password is not bindable in WPF, so each change is pushed by hand; a data context
        /// without a settable Password makes the dynamic call throw.
        /// </summary>
        private void passwordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // handle password change if needed
            if (DataContext != null)
                ((dynamic)DataContext).Password = ((PasswordBox)sender).Password;
        }
    }
}
