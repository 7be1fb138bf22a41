using System.Windows.Controls;

namespace Plotter.View
{
    /// <summary>
    /// Interaction logic for Overview.xaml
    /// </summary>
    public partial class Overview : UserControl
    {
        /// <summary>
        /// Code-behind only loads the XAML; the overview is driven by binding.
        /// </summary>
        public Overview()
        {
            InitializeComponent();
        }
    }
}
