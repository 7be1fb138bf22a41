/*
 * Code-behind for a WPF user control that only builds its XAML-defined visual tree when
 * constructed.
 */
using System.Windows.Controls;

namespace TrignoControlUtility_API.View.TrignoRf.UserControls
{
    /// <summary>
    /// Interaction logic for TrignoRfSensorListView.xaml
    /// </summary>
    public partial class TrignoRfSensorListView : UserControl
    {
        public TrignoRfSensorListView()
        {
            InitializeComponent();
        }
    }
}
