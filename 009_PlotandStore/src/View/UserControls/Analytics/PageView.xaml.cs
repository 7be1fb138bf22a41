/*
 * User control code-behind whose constructor only loads its XAML content.
 */
using System.Windows.Controls;

namespace Plot_and_Store.View.UserControls.Analytics
{
    public partial class PageView : UserControl
    {
        public PageView()
        {
            InitializeComponent();
        }
    }
}
