/*
 * Wrap panel whose rows can be left-, centre- or right-aligned. Measure and arrange use the same
 * greedy line breaking over each child's desired size. A child wider than the available width gets
 * a row of its own. Each row is then placed as a unit, shifted by the alignment.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace IxdaVik.Resources
{
    public class AlignableWrapPanel : Panel
    {
        /// <summary>
        /// Horizontal content alignment of child items within the panel
        /// </summary>
        public HorizontalAlignment HorizontalContentAlignment
        {
            get => (HorizontalAlignment)GetValue(HorizontalContentAlignmentProperty);
            set => SetValue(HorizontalContentAlignmentProperty, value);
        }

        /// <summary>
        /// Registered with AffectsArrange, because row breaks do not depend on alignment and only
        /// the positions within a row change.
        /// </summary>
        public static readonly DependencyProperty HorizontalContentAlignmentProperty =
            DependencyProperty.Register("HorizontalContentAlignment", typeof(HorizontalAlignment), typeof(AlignableWrapPanel), new FrameworkPropertyMetadata(HorizontalAlignment.Left, FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// The panel's size is the widest row by the sum of row heights. For example, at width 100,
        /// children 40×10, 50×20 and 30×15 give rows 90×20 and 30×15, so the result is 90×35. An
        /// infinite width keeps every child in one row.
        /// </summary>
        protected override System.Windows.Size MeasureOverride(System.Windows.Size constraint)
        {
            var curLineSize = new System.Windows.Size();
            var panelSize = new System.Windows.Size();

            var children = InternalChildren;

            for (int i = 0;  i < children.Count; i++)
            {
                UIElement child = children[i];
                // Each child is measured against the whole constraint, not against the space left
                // in its row.
                child.Measure(constraint);
                Size childSize = child.DesiredSize;

                if (curLineSize.Width + childSize.Width > constraint.Width) //need to switch to another line
                {
                    panelSize.Width = Math.Max(curLineSize.Width, panelSize.Width);
                    panelSize.Height += curLineSize.Height;
                    curLineSize = childSize;

                    // The over-wide child is counted as a finished row by itself, and the next row
                    // starts empty.
                    if (childSize.Width > constraint.Width) // if the element is wider then the constraint - give it a separate line                    
                    {
                        panelSize.Width = Math.Max(childSize.Width, panelSize.Width);
                        panelSize.Height += childSize.Height;
                        curLineSize = new Size();
                    }
                }
                else //continue to accumulate a line
                {
                    curLineSize.Width += childSize.Width;
                    curLineSize.Height = Math.Max(childSize.Height, curLineSize.Height);
                }
            }

            // Adds the last row, which is still open.
            panelSize.Width = Math.Max(curLineSize.Width, panelSize.Width);
            panelSize.Height += curLineSize.Height;

            return panelSize;
        }

        /// <summary>
        /// Repeats the line breaking on the measured DesiredSize, but against the final width, and
        /// arranges each row as it closes. The panel claims the full bounds it is given.
        /// </summary>
        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            var firstInLine = 0;
            var curLineSize = new System.Windows.Size();
            double accumulatedHeight = 0;
            var children = InternalChildren;

            for (int i = 0; i < children.Count; i++)
            {
                Size childSize = children[i].DesiredSize;

                if (curLineSize.Width + childSize.Width > arrangeBounds.Width) //need to switch to another line
                {
                    // Arranges children firstInLine up to i - 1; if the very first child is
                    // already too wide, the range is empty.
                    ArrangeLine(accumulatedHeight, curLineSize, arrangeBounds.Width, firstInLine, i);

                    accumulatedHeight += curLineSize.Height;
                    curLineSize = childSize;
                    firstInLine = i;

                    if (childSize.Width > arrangeBounds.Width) //the element is wider then the constraint - give it separate line                    
                    {
                        // Arranges the oversized child alone, and the next row starts after it
                        // so it is not placed again.
                        ArrangeLine(accumulatedHeight, childSize, arrangeBounds.Width, i, i + 1);
                        accumulatedHeight += childSize.Height;
                        curLineSize = new Size();
                        // The row after the lone over-wide child starts at the next index, so that
                        // child is not arranged twice.
                        firstInLine = i + 1;
                    }
                }
                else //continue to accumulate a line
                {
                    curLineSize.Width += childSize.Width;
                    curLineSize.Height = Math.Max(childSize.Height, curLineSize.Height);
                }
            }

            // Skipped when the last child was an over-wide one that was already arranged alone.
            if (firstInLine < children.Count)           
                ArrangeLine(accumulatedHeight, curLineSize, arrangeBounds.Width, firstInLine, children.Count);            

            return arrangeBounds;
        }

        /// <summary>
        /// Centre uses half the spare width and Right uses all of it; any other alignment, Stretch
        /// included, stays at the left. At width 100, a centred row 70 wide starts at 15. An
        /// over-wide row gives a negative offset when it is centred or right-aligned.
        /// </summary>
        private void ArrangeLine(double y, Size lineSize, double boundsWidth, int start, int end)
        {          
            double offsetX = 0;

            if (HorizontalContentAlignment == HorizontalAlignment.Center)
                offsetX = (boundsWidth - lineSize.Width) / 2;
            else if (HorizontalContentAlignment == HorizontalAlignment.Right)
                offsetX = (boundsWidth - lineSize.Width);

            var children = InternalChildren;
            for (int i = start; i < end; i++)
            {
                UIElement child = children[i];
                // Each child gets its desired width and the full height of its row.
                child.Arrange(new Rect(offsetX, y, child.DesiredSize.Width, lineSize.Height));
                offsetX += child.DesiredSize.Width;
            }
        }
    }


}
