/*
 * Code-behind that tells the bound Link configuration view model when the view unloads by calling
 * its HandleViewUnloaded.
 */
using System.Windows;
using System.Windows.Controls;
using TrignoControlUtility_API.ViewModel.TrignoLink.Configuration;

namespace TrignoControlUtility_API.View.TrignoLink.UserControls.Configuration
{
    /// <summary>
    /// Interaction logic for LinkSensorConfigurationView.xaml
    /// </summary>
    public partial class LinkSensorConfigurationView : UserControl
    {
        public LinkSensorConfigurationView()
        {
            // The handler is attached before the layout loads and stays attached for the life of
            // the control.
            Unloaded += OnUnloaded;

            InitializeComponent();
        }

        /// <summary>
        /// Precondition: when the view unloads, the DataContext must be a
        /// LinkConfigurationViewModelBase.
        /// </summary>
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
           (base.DataContext as LinkConfigurationViewModelBase).HandleViewUnloaded();
        }
    }
}
