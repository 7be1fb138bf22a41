/*
 * Code-behind for a WPF user control whose constructor only builds the visual tree defined in its
 * XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace TrignoControlUtility_API.View.TrignoRf.UserControls
{
    /// <summary>
    /// Interaction logic for SensorBatteryView.xaml
    /// </summary>
    public partial class SensorBatteryView : UserControl
    {
        public SensorBatteryView()
        {
            InitializeComponent();
        }
    }
}
