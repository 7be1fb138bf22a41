/*
 * Code-behind for the sensor configuration view; its constructor only loads the XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace TrignoControlUtility_API.View.UserControls
{
    public partial class SensorConfigurationView : UserControl
    {
        public SensorConfigurationView()
        {
            InitializeComponent();
        }
    }
}
