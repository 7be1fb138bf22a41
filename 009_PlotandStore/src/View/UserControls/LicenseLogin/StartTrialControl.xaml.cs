/*
 * Code-behind for the start trial control that only loads its markup.
 */
using System.Windows.Controls;

namespace Plot_and_Store.View.UserControls.LicenseLogin
{
    public partial class StartTrialControl : UserControl
    {
        public StartTrialControl()
        {
            InitializeComponent();
        }
    }
}
