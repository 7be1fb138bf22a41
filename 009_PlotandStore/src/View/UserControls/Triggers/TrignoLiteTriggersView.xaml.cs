/*
 * Code-behind for TrignoLiteTriggersView; it only loads its XAML.
 */
using System.Windows.Controls;

namespace Plot_and_Store.View.UserControls.Triggers;

public partial class TrignoLiteTriggersView : UserControl
{
    public TrignoLiteTriggersView()
    {
        InitializeComponent();
    }
}
