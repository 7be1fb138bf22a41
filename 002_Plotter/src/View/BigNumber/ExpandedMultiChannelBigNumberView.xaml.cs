/*
 * Hosts BigNumberView children in a UniformGrid. AddBigNumberToView moves each child into the grid
 * and widens the control as children accumulate. A resize handler caps each child's width and
 * number height to its share of the control, so the caps update only when the size changes.
 */
using System;
using System.Windows.Controls;

namespace Plotter.View.BigNumber
{
    public partial class ExpandedMultiChannelBigNumberView : UserControl
    {
        public ExpandedMultiChannelBigNumberView()
        {
            InitializeComponent();
            SizeChanged += (s, e) =>
            {
                if (ActualWidth > 0 && ChildGrid.Children.Count > 0)
                {
                    foreach (object child in ChildGrid.Children)
                    {
                        if (child is BigNumberView bigNumber)
                        {
                            // Each child gets 80% of an equal width share, and its number gets up
                            // to 40% of the height; for example, a width of 1000 with 4 children
                            // gives 200.
                            bigNumber.mainPanel.MaxWidth = 0.8 * (ActualWidth / ChildGrid.Children.Count);
                            bigNumber.NumberViewbox.MaxHeight = 0.4 * ActualHeight;
                        }
                    }
                }
            };
        }

        public void ClearPlotFromParent()
        {
            var parent = (Grid)Parent;
            parent?.Dispatcher.Invoke(new Action(() =>
            {
                parent?.Children.Remove(this);
            }));
        }

        public void AddBigNumberToView(BigNumberView bn)
        {
            bn.ClearPlotFromParent();
            ChildGrid.Children.Add(bn);
            if (ChildGrid.Children.Count > 6)
            {
                ChildGrid.Rows = 2;
            }
            // This is the ceiling of children over rows: 7 children in 2 rows give 3 + 1 = 4
            // columns, so MaxWidth becomes 4*300+500 = 1700.
            int columns = ChildGrid.Children.Count / ChildGrid.Rows + (ChildGrid.Children.Count % ChildGrid.Rows > 0 ? 1 : 0);
            MaxWidth = columns * 300 + 500;
        }
    }
}
