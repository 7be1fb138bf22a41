/*
 * Code-behind for an advanced search filter that only loads its markup.
 */
using System.Windows.Controls;

namespace Plot_and_Store.View.UserControls.Filters
{
    public partial class AdvancedSearchFilter : UserControl
    {
        public AdvancedSearchFilter()
        {
            InitializeComponent();
        }
    }
}
