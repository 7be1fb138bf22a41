/*
 * Code-behind that only loads the ComboChannelSelectorView XAML layout.
 */
using System.Windows.Controls;

namespace Plotter.View.UserControls
{
    /// <summary>
    /// Interaction logic for ComboChannelSelectorView.xaml
    /// </summary>
    public partial class ComboChannelSelectorView : UserControl
    {
        public ComboChannelSelectorView()
        {
            InitializeComponent();
        }
    }
}
