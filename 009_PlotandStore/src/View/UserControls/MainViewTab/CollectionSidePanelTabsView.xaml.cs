/*
 * Fills, saves and clears the Centro-specific tabs of a collection side panel. On load, when the
 * CollectionTabViewModel in DataContext reports IsCentro, it builds an analog-input view and a
 * trigger-settings view bound to the Centro trigger configuration taken from the trial's streaming
 * settings. The save handler reads those same tab contents back and calls each one's save method,
 * so it relies on the load step having placed them. On unload both tab contents are cleared. For a
 * non-Centro view model, the load and save handlers return without touching the tabs.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using EldaDex.UserControls;
using Plot_and_Store.View.UserControls.Triggers.Centro;
using Plot_and_Store.ViewModel.MainViewTab;
using Plot_and_Store.ViewModel.Triggers;
using Plot_and_Store.ViewModel.Triggers.Centro;

namespace Plot_and_Store.View.UserControls.MainViewTab
{
    /// <summary>
    /// Interaction logic for CollectionSidePanelTabsView.xaml
    /// </summary>
    public partial class CollectionSidePanelTabsView : UserControl
    {
        public CollectionSidePanelTabsView()
        {
            InitializeComponent();
        }

        TabItem LastTab;

        private void TabControlLoaded(object sender, RoutedEventArgs e)
        {
            CollectionTabViewModel vm = DataContext as CollectionTabViewModel;

            // Non-Centro view models get no generated content in these two tabs.
            if (vm.IsCentro == false) return;

            AnalogInputsTab.Content = new AnalogInputConfigurationView();
            CentroTriggersViewModel centroTriggersVM = vm.TrialSettings.StreamingInfo.TriggersSettings as CentroTriggersViewModel;
            CentroTriggersTab.Content = new CentroTriggerSettings
            {
                DataContext = centroTriggersVM.CentroTriggerConfigurationVM
            };
        }

        private void SaveConfiguration(object sender, MouseButtonEventArgs e)
        {
            CollectionTabViewModel vm = DataContext as CollectionTabViewModel;

            if (!vm.IsCentro)
            {
                return;
            }

            CentroTriggerSettings control = CentroTriggersTab.Content as CentroTriggerSettings;
            CentroTriggerConfigViewModel centroConfigViewModel = control.DataContext as CentroTriggerConfigViewModel;
            centroConfigViewModel.SaveChanges();
            AnalogInputConfigurationView analogConfig = AnalogInputsTab.Content as AnalogInputConfigurationView;
            analogConfig.Save();
        }

        private void TabControlUnloaded(object sender, RoutedEventArgs e)
        {
            if (AnalogInputsTab.Content != null)
            {
                // Dropping the views built on load means the next load creates fresh ones bound to
                // the current view model.
                AnalogInputsTab.Content = null;
            }

            if (CentroTriggersTab.Content != null)
            {
                CentroTriggersTab.Content = null;
            }
        }
    }
}
