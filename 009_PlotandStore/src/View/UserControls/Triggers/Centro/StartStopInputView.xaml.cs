/*
 * Code-behind for the start/stop input view; it loads its XAML only.
 */
using System.Windows.Controls;

namespace Plot_and_Store.View.UserControls.Triggers.Centro;

public partial class StartStopInputView : UserControl
{
    public StartStopInputView()
    {
        InitializeComponent();
    }
}
