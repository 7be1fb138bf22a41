/*
 * Code-behind for an offline activation control that copies the password box's text into its data
 * context.
 */
using System.Windows.Controls;
using System.Windows;

namespace Plot_and_Store.View.UserControls.LicenseLogin
{
    /// <summary>
    /// Interaction logic for OfflineActivationControl.xaml
    /// </summary>
    public partial class OfflineActivationControl : UserControl
    {
        public OfflineActivationControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// WPF's PasswordBox.Password is not a dependency property, so it is copied by hand on each
        /// change; the data context must have a settable Password or the dynamic call throws.
        /// </summary>
        private void passwordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // handle password change if needed
            if (DataContext != null)
                ((dynamic)DataContext).Password = ((PasswordBox)sender).Password;
        }
    }
}
