/*
 * Analytics window that receives its view model through the constructor and sets DataContext
 * before loading XAML, so bindings resolve at load.
 */
using Evrelix.WpfToolkit.Resources;
using Plot_and_Store.ViewModel.Analytics;

namespace Plot_and_Store.View.UserControls.Analytics;

/// <summary>
/// Interaction logic for TrignoAnalyticsView.xaml
/// </summary>
public partial class TrignoAnalyticsView : CustomWindow
{
    public TrignoAnalyticsView(TrignoAnalyticsViewModel context)
    {
        DataContext = context;
        InitializeComponent();
    }
}
