/*
 * Code-behind for a WPF user control; the constructor only calls InitializeComponent to create its
 * XAML content.
 */
using System.Windows.Controls;

namespace Plot_and_Store.View.UserControls.MainViewTab
{
    /// <summary>
    /// Interaction logic for FirmwareUpdateTabContent.xaml
    /// </summary>
    public partial class FirmwareUpdateTabContent : UserControl
    {
        public FirmwareUpdateTabContent()
        {
            InitializeComponent();
        }
    }
}
