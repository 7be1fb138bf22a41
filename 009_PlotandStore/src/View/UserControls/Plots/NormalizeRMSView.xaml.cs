/*
 * Code-behind for a user control that only loads its XAML content.
 */
using System.Windows.Controls;

namespace Plot_and_Store.View.UserControls.Plots;

public partial class NormalizeRMSView : UserControl
{
    public NormalizeRMSView()
    {
        InitializeComponent();
    }
}
