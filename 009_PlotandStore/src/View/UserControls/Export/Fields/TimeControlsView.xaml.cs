/*
 * Code-behind for a time controls panel that only loads its markup; its inputs and bindings are
 * all defined in the XAML.
 */
using System.Windows;
using System.Windows.Controls;
using Plot_and_Store.Properties;

namespace Plot_and_Store.View.UserControls.Export.Fields
{
    /// <summary>
    /// Interaction logic for TimeControlsView.xaml
    /// </summary>
    public partial class TimeControlsView : UserControl
    {
        public TimeControlsView()
        {
            InitializeComponent();
        }
    }
}
