using System.Windows.Controls;

namespace Plotter.View
{
    /// <summary>
    /// Interaction logic for CurrentFrameControl.xaml
    /// </summary>
    public partial class CurrentFrameControl : UserControl
    {
        public CurrentFrameControl()
        {
            InitializeComponent();
        }
    }
}
