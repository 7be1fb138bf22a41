/*
 * Code-behind for a WPF user control whose constructor only loads the element tree declared in its
 * markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Plot_and_Store.View.UserControls.MainViewTab
{
    /// <summary>
    /// Interaction logic for MainTabsView.xaml
    /// </summary>
    public partial class MainTabsView : UserControl
    {
        public MainTabsView()
        {
            InitializeComponent();
        }
    }
}
