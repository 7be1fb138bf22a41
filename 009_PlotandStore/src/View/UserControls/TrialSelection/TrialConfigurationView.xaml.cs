/*
 * Code-behind for the trial configuration view; it loads its XAML layout only.
 */
using System.Windows.Controls;

namespace Plot_and_Store.View.UserControls.TrialSelection;

public partial class TrialConfigurationView : UserControl
{
    public TrialConfigurationView()
    {
        InitializeComponent();
    }
}
