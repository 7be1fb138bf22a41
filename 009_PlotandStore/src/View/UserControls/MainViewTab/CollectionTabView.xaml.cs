/*
 * Code-behind for a WPF user control; its constructor only builds the XAML-defined content through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace Plot_and_Store.View.UserControls.MainViewTab
{
    /// <summary>
    /// Interaction logic for CollectionTabView.xaml
    /// </summary>
    public partial class CollectionTabView : UserControl
    {
        public CollectionTabView()
        {
            InitializeComponent();
        }
    }
}
