/*
 * Code-behind for an internal WPF user control that holds no logic of its own; its constructor
 * only builds the visual tree defined in the matching XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace TrignoControlUtility_API.View.TrignoRf.UserControls.Configuration
{
    /// <summary>
    /// Interaction logic for CollapsibleConfigurationOptionRowView.xaml
    /// </summary>
    internal partial class CollapsibleConfigurationOptionRowView : UserControl
    {
        public CollapsibleConfigurationOptionRowView()
        {
            InitializeComponent();
        }
    }
}
