/*
 * Code-behind for a tag filter that only loads its markup.
 */
using System.Windows.Controls;

namespace Plot_and_Store.View.UserControls.Filters
{
    public partial class TagFilter : UserControl
    {
        public TagFilter()
        {
            InitializeComponent();
        }
    }
}
