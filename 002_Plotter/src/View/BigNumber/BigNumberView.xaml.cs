/*
 * UserControl that can remove itself from its UniformGrid parent.
 */
using System;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Plotter.View.BigNumber
{
    public partial class BigNumberView : UserControl
    {
        public BigNumberView()
        {
            InitializeComponent();
        }

        public void ClearPlotFromParent()
        {
            var parent = (UniformGrid)Parent;
            // A null parent does nothing; otherwise the removal runs synchronously on the parent's
            // dispatcher thread.
            parent?.Dispatcher.Invoke(new Action(() =>
            {
                parent?.Children.Remove(this);
            }));
        }
    }
}
