/*
 * Code-behind for a date range filter that only loads its markup.
 */
using System.Windows.Controls;

namespace Plot_and_Store.View.UserControls.Filters
{
    public partial class DateRangeFilter : UserControl
    {
        public DateRangeFilter()
        {
            InitializeComponent();
        }
    }
}
