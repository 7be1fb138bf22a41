/*
 * Code-behind that only loads the XAML; all layout and bindings for this view are defined in the
 * markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace TrignoControlUtility_API.View.TrignoRf.UserControls.AnalogInput
{
    /// <summary>
    /// Interaction logic for AnalogInputChannelView.xaml
    /// </summary>
    public partial class AnalogInputChannelView : UserControl
    {
        public AnalogInputChannelView()
        {
            InitializeComponent();
        }
    }
}
