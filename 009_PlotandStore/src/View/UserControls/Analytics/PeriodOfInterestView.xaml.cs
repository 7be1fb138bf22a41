using System.Windows.Controls;

namespace Plot_and_Store.View.UserControls.Analytics;

/// <summary>
/// Interaction logic for PeriodOfInterestView.xaml
/// </summary>
public partial class PeriodOfInterestView : UserControl
{
    /// <summary>
    /// Only loads the XAML layout; this view has no code-behind logic.
    /// </summary>
    public PeriodOfInterestView()
    {
        InitializeComponent();
    }
}
