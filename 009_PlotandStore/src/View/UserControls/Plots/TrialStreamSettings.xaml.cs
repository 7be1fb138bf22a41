/*
 * Settings control whose close handler shuts the popup by setting its IsOpen property to false.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Plot_and_Store.View.UserControls.Plots;

public partial class TrialStreamSettings : UserControl
{
    public TrialStreamSettings()
    {
        InitializeComponent();
    }

    private void ClosePopup(object sender, RoutedEventArgs e)
    {
        ToggledPopup.IsOpen = false;
    }
}
