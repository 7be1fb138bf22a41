/*
 * Code-behind for an internal WPF user control whose only work is building its XAML-defined visual
 * tree when it is constructed.
 */
using System.Windows;
using System.Windows.Controls;

namespace TrignoControlUtility_API.View.TrignoRf.UserControls.Configuration
{
    /// <summary>
    /// Interaction logic for ConfigurationOptionRowView.xaml
    /// </summary>
    internal partial class ConfigurationOptionRowView : UserControl
    {
        public ConfigurationOptionRowView()
        {
            InitializeComponent();
        }
    }
}
