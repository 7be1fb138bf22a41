/*
 * Code-behind for the main Trigno RF view. It forwards the header checkbox click to its
 * TrignoRfControlUtilityViewModel and sets the sensor list to one or two columns according to the
 * grid's width.
 */
using System.Windows;
using System.Windows.Controls;
using TrignoControlUtility_API.ViewModel.TrignoRf;

namespace TrignoControlUtility_API.View.TrignoRf.UserControls
{
    /// <summary>
    /// Interaction logic for TrignoRfControlUtilityView.xaml
    /// </summary>
    public partial class TrignoRfControlUtilityView : UserControl
    {
        const double MAX_SINGLE_COLUMN_SENSOR_LIST_WIDTH = 1000.0;
        public TrignoRfControlUtilityView()
        {
            InitializeComponent();
        }

        private void HeaderCheckBox_Click(object sender, RoutedEventArgs e)
        {
            (DataContext as TrignoRfControlUtilityViewModel).OnSelectAllCheckboxClicked();
        }

        private void Grid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Widths strictly above 1000 give two columns and anything up to 1000 gives one; for
            // example, 1000 stays single and 1001 switches to two.
            if (e.WidthChanged)
            {               
                (DataContext as TrignoRfControlUtilityViewModel).SensorListColumns = 
                    e.NewSize.Width > MAX_SINGLE_COLUMN_SENSOR_LIST_WIDTH ? 2 : 1;
            }
        }
    }
}
