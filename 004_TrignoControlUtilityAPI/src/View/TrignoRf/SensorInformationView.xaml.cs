/*
 * Code-behind for the sensor information view; it only loads the XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace TrignoControlUtility_API.View.TrignoRf
{
    public partial class SensorInformationView : UserControl
    {
        public SensorInformationView()
        {
            InitializeComponent();
        }
    }
}
