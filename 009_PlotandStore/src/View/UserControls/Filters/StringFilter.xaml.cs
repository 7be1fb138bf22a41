/*
 * Code-behind for a text filter control that only loads its markup.
 */
using System.Windows.Controls;

namespace Plot_and_Store.View.UserControls.Filters
{
    public partial class StringFilter : UserControl
    {
        public StringFilter()
        {
            InitializeComponent();
        }
    }
}
