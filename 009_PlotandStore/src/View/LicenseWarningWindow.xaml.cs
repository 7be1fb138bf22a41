/*
 * Shows the licence warning; the days remaining and trial flag go straight into its view model.
 */
using System.Windows;
using Plot_and_Store.ViewModel;

namespace Plot_and_Store.View
{
    public partial class LicenseWarningWindow : Window
    {
        public LicenseWarningWindow(int daysRemaining, bool isTrial)
        {
            InitializeComponent();
            DataContext = new Plot_and_Store.ViewModel.LicenseWarningWindowViewModel(daysRemaining, isTrial);
        }
    }
}
