/*
 * Keeps a multi-select list of sensor type names in step with a view model in both directions.
 * When the list's DataContext becomes an ILinkSensorTypeSelector, the view subscribes to that
 * selector's SelectedTypes changes and copies them into the list's selection. When the user
 * changes the selection, the selected strings are written to SelectedScanMode on the control's own
 * DataContext. A shared flag stops the code-driven rebuild of the selection from being written
 * back.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using TrignoControlUtility_API.ViewModel.TrignoLink;
using TrignoControlUtility_API.ViewModel.TrignoLink.Scanning;

namespace TrignoControlUtility_API.View.TrignoLink.UserControls.Scanning
{
    /// <summary>
    /// Interaction logic for DeviceScanSettingsView.xaml
    /// </summary>
    public partial class DeviceScanSettingsView : UserControl
    {
        /// <summary>
        /// True except while UpdateViewTypeSelection rebuilds the selection. SelectionChanged
        /// checks this flag.
        /// </summary>
        private bool _shouldUpdateDataContext = true;

        public DeviceScanSettingsView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The new selector is subscribed to and mirrored first, and then the old selector is
        /// released.
        /// </summary>
        private void SensorTypesSelection_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is ILinkSensorTypeSelector newSelector)
            {
                // The weak event manager does not let the selector keep this view alive, and it
                // delivers only SelectedTypes changes.
                PropertyChangedEventManager.AddHandler(newSelector, OnLinkSensorTypeSelectorSelectedTypesPropertyChanged, nameof(ILinkSensorTypeSelector.SelectedTypes));
                // Copies the current selection right away, so the list matches before any change
                // event arrives.
                UpdateViewTypeSelection(newSelector.SelectedTypes);
            }
            // Unsubscribing stops a replaced view model's changes from overwriting this list.
            if (e.OldValue is ILinkSensorTypeSelector oldSelector)
            {
                PropertyChangedEventManager.RemoveHandler(oldSelector, OnLinkSensorTypeSelectorSelectedTypesPropertyChanged, nameof(ILinkSensorTypeSelector.SelectedTypes));
            }
        }

        /// <summary>
        /// The sender is always an ILinkSensorTypeSelector, because only those are registered
        /// above.
        /// </summary>
        private void OnLinkSensorTypeSelectorSelectedTypesPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            UpdateViewTypeSelection((sender as ILinkSensorTypeSelector).SelectedTypes);
        }

        /// <summary>
        /// Rebuilds the selection from scratch. For example, with {B, C} selected and SelectedTypes
        /// {A, B}, it clears everything and then adds A and then B.
        /// </summary>
        private void UpdateViewTypeSelection(IEnumerable<string> selectedTypes)
        {
            // Clear and each Add raise SelectionChanged. Without this flag the view model would
            // get an empty selection and then a growing one in the middle of the rebuild.
            _shouldUpdateDataContext = false;
            SensorTypesListView.SelectedItems.Clear();
            foreach (var type in selectedTypes)
            {
                SensorTypesListView.SelectedItems.Add(type);
            }
            _shouldUpdateDataContext = true;
        }

        private void SensorTypesListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Writes the whole selection back as strings to the control's own DataContext, which
            // must be a TrignoLinkDeviceViewModel. If that setter raises the SelectedTypes change
            // observed above, the rebuild that follows runs with the flag off, so it does not loop
            // back here.
            if (_shouldUpdateDataContext)
            {
                (base.DataContext as TrignoLinkDeviceViewModel).SelectedScanMode.SelectedTypes = SensorTypesListView.SelectedItems.Cast<string>();
            }
        }
    }
}
