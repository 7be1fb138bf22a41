using System.Windows.Controls;

namespace Plot_and_Store.View.UserControls.Analytics.Reports;

/// <summary>
/// Interaction logic for ReportHeaderView.xaml
/// </summary>
public partial class ReportHeaderView : UserControl
{
    /// <summary>
    /// Only loads the XAML layout; this view has no code-behind logic.
    /// </summary>
    public ReportHeaderView()
    {
        InitializeComponent();
    }
}
