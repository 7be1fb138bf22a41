/*
 * Code-behind for the Moticon configuration view. It only loads the XAML layout and adds no logic.
 */
using System.Windows.Controls;

namespace TrignoControlUtility_API.View.TrignoLink.UserControls.Configuration
{
    /// <summary>
    /// Interaction logic for MoticonConfigurationView.xaml
    /// </summary>
    public partial class MoticonConfigurationView : UserControl
    {
        public MoticonConfigurationView()
        {
            InitializeComponent();
        }
    }
}
