/*
 * Code-behind for a WPF user control; its constructor only builds the XAML-defined content, and
 * the class adds no further behaviour.
 */
using System.Windows;
using System.Windows.Controls;

using Plot_and_Store.ViewModel.MainViewTab;

namespace Plot_and_Store.View.UserControls.MainViewTab
{
    /// <summary>
    /// Interaction logic for ReviewTabView.xaml
    /// </summary>
    public partial class ReviewTabView : UserControl
    {
        public ReviewTabView()
        {
            InitializeComponent();
        }
    }
}
