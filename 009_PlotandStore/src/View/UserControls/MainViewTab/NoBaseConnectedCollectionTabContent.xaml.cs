/*
 * Code-behind for a WPF user control; its constructor does nothing beyond building the
 * XAML-defined content through InitializeComponent.
 */
using System.Windows.Controls;

namespace Plot_and_Store.View.UserControls.MainViewTab
{
    /// <summary>
    /// Interaction logic for NoBaseConnectedCollectionTabContent.xaml
    /// </summary>
    public partial class NoBaseConnectedCollectionTabContent : UserControl
    {
        public NoBaseConnectedCollectionTabContent()
        {
            InitializeComponent();
        }
    }
}
