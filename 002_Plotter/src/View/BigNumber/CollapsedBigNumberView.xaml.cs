/*
 * UserControl code-behind whose constructor only loads its XAML, exposing a named Viewbox.
 */
using System.Windows.Controls;

namespace Plotter.View.BigNumber
{
    public partial class CollapsedBigNumberView : UserControl
    {
        public CollapsedBigNumberView()
        {
            InitializeComponent();
        }
    }
}
