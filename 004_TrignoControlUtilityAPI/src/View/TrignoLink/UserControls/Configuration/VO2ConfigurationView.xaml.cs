/*
 * Code-behind for the VO2 configuration view. It only loads the XAML layout and adds no logic.
 */
using System.Windows.Controls;

namespace TrignoControlUtility_API.View.TrignoLink.UserControls.Configuration
{
    /// <summary>
    /// Interaction logic for VO2ConfigurationView.xaml
    /// </summary>
    public partial class VO2ConfigurationView : UserControl
    {
        public VO2ConfigurationView()
        {
            InitializeComponent();
        }
    }
}
