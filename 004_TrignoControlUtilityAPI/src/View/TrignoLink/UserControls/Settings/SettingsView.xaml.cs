/*
 * Settings window whose only code-behind logic is a routed event handler that closes it.
 */
using System.Windows;

namespace TrignoControlUtility_API.View.TrignoLink.UserControls.Settings
{
    /// <summary>
    /// Interaction logic for SettingsView.xaml
    /// </summary>
    public partial class SettingsView : Window
    {
        public SettingsView()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Ignores the sender and arguments and closes this window.
        /// </summary>
        private void Close_Window(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
