/*
 * Code-behind for a WPF user control; the constructor only loads its markup-defined content via
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace Plot_and_Store.View.UserControls.MainViewTab
{
    /// <summary>
    /// Interaction logic for TrialSettingsView.xaml
    /// </summary>
    public partial class TrialSettingsView : UserControl
    {
        public TrialSettingsView()
        {
            InitializeComponent();
        }
    }
}
