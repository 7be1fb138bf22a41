/*
 * Code-behind for the BLEMoxy configuration view. It only loads the XAML layout and adds no logic.
 */
using System.Windows.Controls;

namespace TrignoControlUtility_API.View.TrignoLink.UserControls.Configuration
{
    /// <summary>
    /// Interaction logic for BLEMoxyConfigurationView.xaml
    /// </summary>
    public partial class BLEMoxyConfigurationView : UserControl
    {
        public BLEMoxyConfigurationView()
        {
            InitializeComponent();
        }
    }
}
