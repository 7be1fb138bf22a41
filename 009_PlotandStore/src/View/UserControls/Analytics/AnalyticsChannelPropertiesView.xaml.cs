/*
 * Code-behind for a user control whose constructor only loads its XAML content.
 */
using System.Windows.Controls;

namespace Plot_and_Store.View.UserControls.Analytics;

public partial class AnalyticsChannelPropertiesView : UserControl
{
    public AnalyticsChannelPropertiesView()
    {
        InitializeComponent();
    }
}
