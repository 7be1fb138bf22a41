using System.Windows.Controls;

namespace Plotter.View.UserControls
{
    /// <summary>
    /// Interaction logic for DropdownMenu.xaml
    /// </summary>
    public partial class DropdownMenu : UserControl
    {
        /// <summary>
        /// Only loads the XAML; the menu's behaviour is defined there and through binding.
        /// </summary>
        public DropdownMenu()
        {
            InitializeComponent();
        }
    }
}
