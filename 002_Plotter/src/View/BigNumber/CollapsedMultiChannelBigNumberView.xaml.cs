/*
 * UserControl code-behind; the constructor loads the visual tree from its paired XAML.
 */
using System.Windows.Controls;

namespace Plotter.View.BigNumber
{
    public partial class CollapsedMultiChannelBigNumberView : UserControl
    {
        public CollapsedMultiChannelBigNumberView()
        {
            InitializeComponent();
        }
    }
}
