/*
 * Hosts a sensor options list and, when a check box whose data item is a MasterBridgeComponent is
 * clicked, sets that component's selection state directly.
 */
using System.Windows;
using System.Windows.Controls;
using EldaDex.Models;

namespace Plot_and_Store.View.UserControls.Export.Fields
{
    /// <summary>
    /// Interaction logic for SensorOptionsView.xaml
    /// </summary>
    public partial class SensorOptionsView : UserControl
    {
        public SensorOptionsView()
        {
            InitializeComponent();
        }

        private void SensorCheckBox_Click(object sender, RoutedEventArgs e)
        {
            if (sender is CheckBox check && check.DataContext is MasterBridgeComponent component)
            {
                // A null (indeterminate) value is assigned false, and any set value is assigned
                // true.
                if (!component.IsSelected.HasValue)
                    component.IsSelected = false;
                else
                    component.IsSelected = true;

                // Marking the click handled stops the routed event from bubbling to ancestor
                // elements.
                e.Handled = true;
            }
        }
    }
}
