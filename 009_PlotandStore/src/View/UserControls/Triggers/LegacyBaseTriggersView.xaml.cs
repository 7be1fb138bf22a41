/*
 * Switches the trigger layout between a single row and a single column depending on the available
 * width.
 */
using System.Windows;
using System.Windows.Controls;

namespace Plot_and_Store.View.UserControls.Triggers
{
    /// <summary>
    /// Interaction logic for LegacyBaseTriggersView.xaml
    /// </summary>
    public partial class LegacyBaseTriggersView : UserControl
    {
        private const int MIN_HORIZONTAL_LAYOUT_TRIGGER_CONTAINER_WIDTH = 300;

        public LegacyBaseTriggersView()
        {
            InitializeComponent();
        }

        private void OnTriggersContainerSizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (e.WidthChanged)
            {
                // For example, a grid 250 wide stacks the triggers in one column, while at 300 or
                // more they sit in one row. Changes to height alone are ignored.
                if (_triggersGrid.ActualWidth < MIN_HORIZONTAL_LAYOUT_TRIGGER_CONTAINER_WIDTH)
                {
                    _triggersContainer.Rows = 0;
                    _triggersContainer.Columns = 1;
                }
                else
                {
                    _triggersContainer.Rows = 1;
                    _triggersContainer.Columns = 0;
                }
            }
        }
    }
}
