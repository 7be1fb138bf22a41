/*
 * Code-behind for a WPF user control whose constructor simply builds the content declared in XAML.
 */
using System.Windows.Controls;

namespace Plot_and_Store.View.UserControls.MainViewTab
{
    /// <summary>
    /// Interaction logic for StreamSettingsView.xaml
    /// </summary>
    public partial class StreamSettingsView : UserControl
    {
        public StreamSettingsView()
        {
            InitializeComponent();
        }
    }
}
