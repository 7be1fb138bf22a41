using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;

namespace IxdaVik.AttachedProperty
{   /// <summary>
    /// An attached property that takes an input string and converts it to a tool tip
    /// on the attached textblock.
    /// </summary>
    public class TooltipOnOverflow
    {
        // The attached property
        public static readonly DependencyProperty AutoTooltipProperty =
            DependencyProperty.RegisterAttached("AutoTooltip", typeof(bool), 
                                                typeof(TooltipOnOverflow),
                                                new PropertyMetadata(false, OnAutoTooltipPropertyChanged));

        /// <summary>
        /// Gets the value of the AutoTooltip atatched property.
        /// </summary>
        /// <param name="obj">The textblock that has the AutoTooltip property attached.</param>
        /// <returns>The bool value of the AutoTooltip property attached.</returns>
        public static bool GetAutoTooltip(DependencyObject obj)
        {
            return (bool)obj.GetValue(AutoTooltipProperty);
        }
        /// <summary>
        /// Sets the value of the AutoTooltip attached property, which is used to create the tool tip behaviours
        /// of textblock controls.
        /// </summary>
        /// <param name="obj">The textblock to have the AutoTooltip property attached.</param>
        /// <param name="value">The boolean value to assign to the attached property.</param>
        public static void SetAutoTooltip(DependencyObject obj, bool value)
        {
            obj.SetValue(AutoTooltipProperty, value);
        }

        /// <summary>
        /// The event that handles the AutoTooltip attached property changing value.
        /// </summary>
        /// <param name="d">The object (textblock) that owns the AutoTooltip property.</param>
        /// <param name="e">The change event args used to compute the event.</param>
        static void OnAutoTooltipPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only a TextBlock gets the behaviour; other elements ignore the property.
            if (!(d is TextBlock tblock))
                return;

            // Turning it on computes the tooltip at once and again on every size change. Turning
            // it off unsubscribes but leaves any current tooltip in place.
            if (e.NewValue.Equals(true))
            {
                ComputeAutoTooltip(tblock);
                tblock.SizeChanged += TextBlock_SizeChanged;
            }
            else
            {
                tblock.SizeChanged -= TextBlock_SizeChanged;
            }
        }

        /// <summary>
        /// An event that handles the text box size changing event.  If the text box
        /// size changes, we should always make sure the tool tip behaviour is correct.
        /// </summary>
        /// <param name="sender">The origin of the event (often the textbox).</param>
        /// <param name="e">The args used to process the textbox size changing.</param>
        private static void TextBlock_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            ComputeAutoTooltip(sender as TextBlock);
        }

        /// <summary>
        /// Determines if the string to output in to the textblock is larger than the width of the textblock.  
        /// If so, show the tool tip, otherwise do not.
        /// </summary>
        /// <param name="textBlock">The textblock to set the binding behaviours for.</param>
        private static void ComputeAutoTooltip(TextBlock textBlock)
        {
            if (textBlock == null)
                return;

            string txtString = textBlock.Text;

            //If the textblock is empty, then we don't need a tool tip.
            if (string.IsNullOrEmpty(txtString))
            {
                ToolTipService.SetToolTip(textBlock, null);
                return;
            }

            #region Calculate the width of the string to be rendered
            try
            {
                // Measuring with the element's own DPI gives a width in the same
                // device-independent units as ActualWidth.
                var dpiScale = VisualTreeHelper.GetDpi(textBlock).PixelsPerDip;

                var typeface = new Typeface(textBlock.FontFamily, textBlock.FontStyle, textBlock.FontWeight, textBlock.FontStretch);
                var ftext = new FormattedText(txtString, System.Globalization.CultureInfo.CurrentUICulture,
                        textBlock.FlowDirection, typeface, textBlock.FontSize, Brushes.Black, dpiScale);

                // Trailing whitespace counts, so text that fits only without its trailing spaces
                // still gets a tooltip.
                double totalLength = ftext.WidthIncludingTrailingWhitespace;
                // The 0.5 allowance keeps rounding differences from adding a tooltip to text that
                // just fits.
                bool isOverflow = (textBlock.ActualWidth + 0.5 < totalLength);

                // The tooltip is the full text itself, and it is cleared when the text fits.
                ToolTipService.SetToolTip(textBlock, isOverflow ? txtString : null);
            }
            //If measuring the formatted text fails, fall back to the desired size of the textblock.
            catch 
            {
                try
                {
                    // Measuring with unlimited space gives the unwrapped width. This fallback
                    // compares without the 0.5 allowance.
                    textBlock.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                    double totalLength = textBlock.DesiredSize.Width;
                    bool isOverflow = (textBlock.ActualWidth < totalLength);
                    ToolTipService.SetToolTip(textBlock, isOverflow ? txtString : null);
                }
                catch
                {
                    // If both measurements fail, no tooltip is shown.
                    ToolTipService.SetToolTip(textBlock, null);
                }
            }
            #endregion
        }
    }
}
