/*
 * Code-behind for a time span filter that only loads its markup.
 */
using System.Windows.Controls;

namespace Plot_and_Store.View.UserControls.Filters
{
    public partial class TimeSpanFilter : UserControl
    {
        public TimeSpanFilter()
        {
            InitializeComponent();
        }
    }
}
