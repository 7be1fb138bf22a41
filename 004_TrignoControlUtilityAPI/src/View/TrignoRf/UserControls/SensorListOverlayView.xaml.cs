/*
 * Code-behind for a WPF user control that only builds its XAML-defined visual tree in its
 * constructor.
 */
using System.Windows;
using System.Windows.Controls;

namespace TrignoControlUtility_API.View.TrignoRf.UserControls
{
    /// <summary>
    /// Interaction logic for SensorListOverlayView.xaml
    /// </summary>
    public partial class SensorListOverlayView : UserControl
    {
        public SensorListOverlayView()
        {
            InitializeComponent();
        }
    }
}
