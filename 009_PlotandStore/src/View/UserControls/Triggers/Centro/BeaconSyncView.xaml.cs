/*
 * Code-behind for the beacon sync view; it only loads its XAML.
 */
using System.Windows.Controls;

namespace Plot_and_Store.View.UserControls.Triggers.Centro;

public partial class BeaconSyncView : UserControl
{
    public BeaconSyncView()
    {
        InitializeComponent();
    }
}
