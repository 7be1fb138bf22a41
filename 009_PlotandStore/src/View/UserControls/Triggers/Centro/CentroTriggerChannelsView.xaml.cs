/*
 * Code-behind for the Centro trigger channels view, loading only its XAML.
 */
using System.Windows.Controls;

namespace Plot_and_Store.View.UserControls.Triggers.Centro;

public partial class CentroTriggerChannelsView : UserControl
{
    public CentroTriggerChannelsView()
    {
        InitializeComponent();
    }
}
