/*
 * Routes the configuration screen's Clear, Exit and Save buttons, and its unloading, to the
 * ConfigurationViewModel in its data context.
 */
using System.Windows;
using System.Windows.Controls;

namespace TrignoControlUtility_API.View.TrignoRf.UserControls.Configuration
{
    /// <summary>
    /// RfSensorConfigurationView.xaml の相互作用ロジック
    /// </summary>
    public partial class RfSensorConfigurationView : UserControl
    {
        public RfSensorConfigurationView()
        {
            InitializeComponent();
        }

        private void ClearButton_Click(object sender, RoutedEventArgs e)
        {
            (DataContext as TrignoControlUtility_API.ViewModel.TrignoRf.Configuration.ConfigurationViewModel).ClearConfiguration();
        }

        /// <summary>
        /// Exit and unloading both call CloseConfiguration and differ only in the flag, true here
        /// and false on unload.
        /// </summary>
        private void ExitButton_Click(object sender, RoutedEventArgs e)
        {
            (DataContext as TrignoControlUtility_API.ViewModel.TrignoRf.Configuration.ConfigurationViewModel).CloseConfiguration(true);
        }

        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            (DataContext as TrignoControlUtility_API.ViewModel.TrignoRf.Configuration.ConfigurationViewModel).SaveExitConfiguration();
        }

        /// <summary>
        /// Runs whenever the control is unloaded, whichever button was pressed before, if any.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            (DataContext as TrignoControlUtility_API.ViewModel.TrignoRf.Configuration.ConfigurationViewModel).CloseConfiguration(false);
        }
    }
}
