/*
 * Binds itself to the AnalogInputConfig of the first control utility when that utility is a
 * TrignoRfControlUtilityViewModel. It forwards its channel button event and Save calls to that
 * AnalogInputConfigurationViewModel.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using TrignoControlUtility_API.Utility;
using TrignoControlUtility_API.ViewModel.TrignoRf;
using TrignoControlUtility_API.ViewModel.TrignoRf.AnalogInput;

namespace TrignoControlUtility_API.View.TrignoRf.UserControls.AnalogInput
{
    /// <summary>
    /// Interaction logic for AnalogInputConfigurationView.xaml
    /// </summary>
    public partial class AnalogInputConfigurationView : UserControl
    {
        public AnalogInputConfigurationView()
        {
            // Setting the data context before InitializeComponent lets markup bindings resolve
            // against it from the start; it is null when there is no first utility or it is of
            // another type.
            this.DataContext = (Singleton.Instance.TrignoControlUtilityViewModel.ControlUtilities.FirstOrDefault() as TrignoRfControlUtilityViewModel)?.AnalogInputConfig;
            InitializeComponent();
        }

        private void SetAnalogInChannels(object sender, RoutedEventArgs e)
        {
            (DataContext as AnalogInputConfigurationViewModel).SetAnalogInChannels();
        }

        /// <summary>
        /// Saves the ViewModel of this View Control
        /// </summary>
        public void Save()
        {
            (DataContext as AnalogInputConfigurationViewModel).SaveAnalogInputs();
        }
    }
}
