/*
 * Code-behind for a WPF user control whose constructor just builds the content declared in its
 * XAML.
 */
using System.Windows.Controls;

namespace Plot_and_Store.View.UserControls.MainViewTab
{
    /// <summary>
    /// Interaction logic for ConfigurationOverview.xaml
    /// </summary>
    public partial class ConfigurationOverview : UserControl
    {
        public ConfigurationOverview()
        {
            InitializeComponent();
        }
    }
}
