/*
 * Code-behind for the event-marker user control, which only loads what its XAML declares.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Controls.Primitives;

namespace EldaDex.Plotter.View
{
    /// <summary>
    /// Interaction logic for MasterBridgeEventMarkersView.xaml
    /// </summary>
    public partial class MasterBridgeEventMarkersView : UserControl
    {
        public MasterBridgeEventMarkersView()
        {
            InitializeComponent();
        }
    }
}
