using System.Windows.Controls;

namespace Plotter.View
{
    /// <summary>
    /// Interaction logic for CustomPlotsControlPanel.xaml
    /// </summary>
    public partial class CustomPlotsControlPanel : UserControl
    {
        public CustomPlotsControlPanel()
        {
            InitializeComponent();
        }
    }
}
