/*
 * Code-behind that only loads the XAML; all layout and bindings for this view are defined in the
 * markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace TrignoControlUtility_API.View.TrignoRf.UserControls.Configuration
{
    /// <summary>
    /// NeuroMapCompatibilityView.xaml の相互作用ロジック
    /// </summary>
    public partial class NeuroMapCompatibilityView : UserControl
    {
        public NeuroMapCompatibilityView()
        {
            InitializeComponent();
        }
    }
}
