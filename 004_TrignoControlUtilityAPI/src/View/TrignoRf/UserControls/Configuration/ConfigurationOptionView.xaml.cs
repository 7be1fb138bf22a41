/*
 * Hosts one configuration option, and its Clear button calls ClearSelectedValue on the
 * ConfigurationOptionViewModel in its data context.
 */
using System.Windows;
using System.Windows.Controls;

namespace TrignoControlUtility_API.View.TrignoRf.UserControls.Configuration
{
    /// <summary>
    /// ConfigurationOptionView.xaml の相互作用ロジック
    /// </summary>
    internal partial class ConfigurationOptionView : UserControl
    {
        public ConfigurationOptionView()
        {
            InitializeComponent();
        }

        private void Clear_Button_Click(object sender, RoutedEventArgs e)
        {
            (DataContext as TrignoControlUtility_API.ViewModel.TrignoRf.Configuration.ConfigurationOptionViewModel).ClearSelectedValue();
        }
    }
}
