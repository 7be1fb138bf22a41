/*
 * Code-behind for the Link device settings view. It only loads the XAML layout and adds no logic.
 */
using System.Windows;
using System.Windows.Controls;

namespace TrignoControlUtility_API.View.TrignoLink.UserControls.Settings
{
    /// <summary>
    /// Interaction logic for LinkDeviceSettingsView.xaml
    /// </summary>
    public partial class LinkDeviceSettingsView : UserControl
    {
        public LinkDeviceSettingsView()
        {
            InitializeComponent();
        }
    }
}
