/*
 * Attached properties that, once Mask is set to Integer or Decimal on a TextBox, hook its text
 * input, paste and lost-focus events so the text stays a number in the current culture, optionally
 * negative and clamped to MinimumValue and MaximumValue. Each keystroke is rebuilt by hand in the
 * preview handler, which marks the event handled so WPF never inserts the character itself. Pasted
 * text, and the whole text when focus is lost, go through ValidateValue instead. A private
 * attached LastValidValue keeps, per text box, the text to restore when focus leaves with an empty
 * or unparsable value. Changing any of the four public properties reruns ValidateTextBox.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace IxdaVik.AttachedProperty
{
    /// <summary>
    /// Attached behavior that restricts a text box to numeric input.
    /// </summary>
    public class NumericTextBoxMaskBehavior
    {
        #region Minimum Property

        /// <summary>
        /// NaN, the default, means no lower bound, because ValidateLimits skips NaN limits.
        /// </summary>
        public static readonly DependencyProperty MinimumValueProperty =
                                DependencyProperty.RegisterAttached("MinimumValue",
                                typeof(double),
                                typeof(NumericTextBoxMaskBehavior),
                                new FrameworkPropertyMetadata(double.NaN, new PropertyChangedCallback(MinimumValueChangedCallback)));
        public static double GetMinimumValue(DependencyObject obj)
        {
            return (double)obj.GetValue(MinimumValueProperty);
        }

        public static void SetMinimumValue(DependencyObject obj, double value)
        {
            obj.SetValue(MinimumValueProperty, value);
        }

        /// <summary>
        /// Reapplies the rules to the current text; a non-TextBox target becomes null and
        /// ValidateTextBox ignores it.
        /// </summary>
        private static void MinimumValueChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ValidateTextBox(d as TextBox);
        }

        #endregion

        #region Maximum Property

        /// <summary>
        /// Defaults to NaN, meaning no upper bound.
        /// </summary>
        public static readonly DependencyProperty MaximumValueProperty =
                                DependencyProperty.RegisterAttached("MaximumValue",
                                typeof(double),
                                typeof(NumericTextBoxMaskBehavior),
                                new FrameworkPropertyMetadata(double.NaN, new PropertyChangedCallback(MaximumValueChangedCallback)));

        public static double GetMaximumValue(DependencyObject obj)
        {
            return (double)obj.GetValue(MaximumValueProperty);
        }

        public static void SetMaximumValue(DependencyObject obj, double value)
        {
            obj.SetValue(MaximumValueProperty, value);
        }

        private static void MaximumValueChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ValidateTextBox(d as TextBox);
        }

        #endregion

        #region Mask Property

        /// <summary>
        /// Any is the default value of Mask, since its metadata gives no default, and leaves input
        /// unrestricted because no handlers are attached for it.
        /// </summary>
        public enum MaskType
        {
            Any,
            Integer,
            Decimal
        }

        /// <summary>
        /// Numeric Text box with mask
        /// </summary>
        /// <remarks>
        /// Numeric - Integer or decimal depending on the mask type
        /// Allow Negative - Property name speaks for itself
        /// </remarks>
        public static readonly DependencyProperty MaskProperty =
            DependencyProperty.RegisterAttached(
            "Mask",
            typeof(MaskType),
            typeof(NumericTextBoxMaskBehavior),
            new FrameworkPropertyMetadata(new PropertyChangedCallback(MaskChangedCallback)));

        public static MaskType GetMask(DependencyObject obj)
        {
            return (MaskType)obj.GetValue(MaskProperty);
        }

        public static void SetMask(DependencyObject obj, MaskType value)
        {
            obj.SetValue(MaskProperty, value);
        }

        private static void MaskChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Handlers are always removed first, so setting Mask twice never subscribes them twice
            // and switching to Any detaches them.
            if (d is TextBox element)
            {
                element.PreviewTextInput -= TextBox_PreviewTextInput;
                element.LostFocus -= TextBox_LostFocus;
                DataObject.RemovePastingHandler(element, TextBoxPastingEventHandler);
            }

            if (!(d is TextBox textBox)) return;
            // Only Integer and Decimal attach handlers; the text is validated afterwards for every
            // mask, though ValidateTextBox does nothing for Any.
            if ((MaskType)e.NewValue != MaskType.Any)
            {
                textBox.PreviewTextInput += TextBox_PreviewTextInput;
                textBox.LostFocus += TextBox_LostFocus;
                DataObject.AddPastingHandler(textBox, TextBoxPastingEventHandler);
            }
            ValidateTextBox(textBox);
        }

        #endregion

        #region AllowNegative Property

        /// <summary>
        /// Defaults to false, so the negative sign is rejected unless this is enabled.
        /// </summary>
        public static readonly DependencyProperty AllowNegativeProperty =
            DependencyProperty.RegisterAttached("AllowNegative",
            typeof(bool),
            typeof(NumericTextBoxMaskBehavior),
            new FrameworkPropertyMetadata(false, new PropertyChangedCallback(AllowNegativeChangedCallback)));

        public static bool GetAllowNegative(DependencyObject obj)
        {
            return (bool)obj.GetValue(AllowNegativeProperty);
        }

        public static void SetAllowNegative(DependencyObject obj, bool value)
        {
            obj.SetValue(AllowNegativeProperty, value);
        }

        private static void AllowNegativeChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ValidateTextBox(d as TextBox);
        }

        #endregion

        #region LastValidValue Property

        /// <summary>
        /// Per-box text restored by TextBox_LostFocus when the value fails validation; it stays
        /// empty until ValidateTextBox first seeds it.
        /// </summary>
        private static readonly DependencyProperty LastValidValueProperty = DependencyProperty.RegisterAttached(
            "LastValidValue",
            typeof(string),
            typeof(NumericTextBoxMaskBehavior),
            new FrameworkPropertyMetadata(string.Empty)
        );

        private static string GetLastValidValue(DependencyObject obj)
        {
            return (string)obj.GetValue(LastValidValueProperty);
        }

        private static void SetLastValidValue(DependencyObject obj, string value)
        {
            obj.SetValue(LastValidValueProperty, value);
        }

        /// <summary>
        /// Validates the content of the text box.
        /// </summary>
        /// <param name="_this">The _this.</param>
        private static void ValidateTextBox(TextBox _this)
        {
            if (_this == null)
                return;

            // Seeds the fallback with the text present when a property first changes, so a later
            // failed edit can revert to it.
            if (string.IsNullOrEmpty(GetLastValidValue(_this)))
            {
                SetLastValidValue(_this, _this.Text);
            } 

            if (GetMask(_this) != MaskType.Any)
            {
                // Text that fails ValidateValue becomes empty here, and valid text is normalised;
                // in a culture using '.', Integer turns ' 3.0 ' into '3', and MaximumValue 10
                // turns '12' into '10'.
                _this.Text = ValidateValue(GetMask(_this), _this.Text, GetMinimumValue(_this), GetMaximumValue(_this), GetAllowNegative(_this));
            }
        }

        /// <summary>
        /// Textboxes the pasting event handler.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="DataObjectPastingEventArgs" /> instance containing the event data.</param>
        private static void TextBoxPastingEventHandler(object sender, DataObjectPastingEventArgs e)
        {
            TextBox textBox = sender as TextBox;

            // Reads the clipboard as text; non-text data gives null, which ValidateValue turns
            // into an empty string, so nothing is pasted.
            string clipboard = e.DataObject.GetData(typeof(string)) as string;
            clipboard = ValidateValue(GetMask(textBox), clipboard, GetMinimumValue(textBox), GetMaximumValue(textBox), GetAllowNegative(textBox));

            // A valid paste replaces the whole text rather than being inserted at the caret.
            if (!string.IsNullOrEmpty(clipboard))
            {
                textBox.Text = clipboard;
                SetLastValidValue(textBox, clipboard);
            }

            // The paste is cancelled in every case, so the raw clipboard text never reaches the
            // box.
            e.CancelCommand();
            e.Handled = true;
        }

        /// <summary>
        /// Handles the TextInput event of the control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Input.TextCompositionEventArgs"/> instance containing the event data.</param>
        private static void TextBox_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            TextBox textBox = sender as TextBox;

            // Only digits, plus the decimal separator for Decimal and the negative sign when
            // allowed, pass; anything else stays blocked because Handled is left true.
            bool symbolValid = IsSymbolValid(textBox, GetMask(textBox), e.Text);

            e.Handled = !symbolValid;

            // Valid symbol
            if (symbolValid)
            {
                int ci = textBox.CaretIndex;
                string text = textBox.Text;
                bool skipMiniLogic = false;
                int selectionLength = 0;

                // Typing over a selection first deletes it and moves the caret to where the
                // selection began.
                if (textBox.SelectionLength > 0)
                {
                    text = text.Substring(0, textBox.SelectionStart) + text.Substring(textBox.SelectionStart + textBox.SelectionLength);
                    ci = textBox.SelectionStart;
                }

                // A second separator moves rather than duplicates: every existing one is stripped,
                // with the caret adjusted, before the new one is placed.
                if (e.Text.Equals(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator))
                {
                    int indx;
                    while ((indx = text.IndexOf(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator)) != -1)
                    {
                        text = text.Substring(0, indx) + text.Substring(indx + 1);

                        if (ci > indx)
                            ci--;
                    }

                    // A separator typed at the start gets a zero in front of it, and one typed
                    // after a lone negative sign gets the zero between them; typing '.' into an
                    // empty box ends as '0.0'.
                    if (ci == 0)
                    {
                        text = "0" + text;
                        ci++;
                    }
                    else if (ci == 1 && text[0].ToString() == System.Globalization.NumberFormatInfo.CurrentInfo.NegativeSign)
                    {
                        text = System.Globalization.NumberFormatInfo.CurrentInfo.NegativeSign + "0" + text.Substring(1);
                        ci++;
                    }

                    // At the end of the text the separator is added with a trailing zero that is
                    // left selected, so the next digit replaces it: '12' becomes '12.0' with the
                    // caret at 3 and the '0' selected.
                    if (ci == text.Length)
                    {
                        selectionLength = 1;

                        skipMiniLogic = true;
                        text += System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator + "0";
                        ci++;
                    }
                }
                else if (e.Text.Equals(System.Globalization.NumberFormatInfo.CurrentInfo.NegativeSign))
                {
                    // The negative sign toggles instead of being inserted at the caret: if signs
                    // are present they are all removed, otherwise one is prefixed.
                    skipMiniLogic = true;

                    if (textBox.Text.Contains(System.Globalization.NumberFormatInfo.CurrentInfo.NegativeSign))
                    {
                        text = text.Replace(System.Globalization.NumberFormatInfo.CurrentInfo.NegativeSign, string.Empty);

                        if (ci != 0)
                            ci--;
                    }
                    else
                    {
                        text = System.Globalization.NumberFormatInfo.CurrentInfo.NegativeSign + textBox.Text;
                        ci++;
                    }
                }

                // Digits, and a separator not typed at the end, are inserted at the caret; for
                // example '123' with the caret at 1 plus '.' gives '1.23'.
                if (!skipMiniLogic)
                {
                    text = text.Substring(0, ci) + e.Text + (ci < textBox.Text.Length ? text.Substring(ci) : string.Empty);
                    ci++;
                }

                // '-' alone, or '-' followed by the separator, cannot be parsed, so these
                // in-between states are written as they are and skip clamping.
                if (GetAllowNegative(textBox))
                {
                    if (text == System.Globalization.NumberFormatInfo.CurrentInfo.NegativeSign ||
                        text == (System.Globalization.NumberFormatInfo.CurrentInfo.NegativeSign + System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator))
                    {
                        textBox.Text = text;
                        textBox.CaretIndex = ci;
                        e.Handled = true;
                        return;
                    }
                }

                // Parses with the current culture and clamps; an out-of-range value is replaced by
                // the limit and stored as the last valid value, so MaximumValue 100 turns '150'
                // into '100'. A failed parse keeps the built text unchanged.
                try
                {
                    double d = Convert.ToDouble(text);
                    double res = ValidateLimits(GetMinimumValue(textBox), GetMaximumValue(textBox), d);

                    if (d != res)
                    {
                        text = res.ToString(System.Globalization.CultureInfo.CurrentCulture);
                        SetLastValidValue(textBox, text);
                    }
                }
                catch
                {
                }

                // Strips leading zeros not followed by the separator: '007' becomes '7', while
                // '0.5' stays.
                while (text.Length > 1 && text[0] == '0' && text[1].ToString() != System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator)
                {
                    text = text.Substring(1);

                    if (ci > 0)
                        ci--;
                }

                // Does the same for zeros after a negative sign: '-05' becomes '-5'.
                while (text.Length > 2 && text[0].ToString() == System.Globalization.NumberFormatInfo.CurrentInfo.NegativeSign && text[1] == '0' && text[2].ToString() != System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator)
                {
                    text = System.Globalization.NumberFormatInfo.CurrentInfo.NegativeSign + text.Substring(2);

                    if (ci > 1)
                        ci--;
                }

                // Clamping or stripping can shorten the text, so the caret is kept within it.
                if (ci > text.Length)
                {
                    ci = text.Length;
                }

                textBox.Text = text;
                textBox.CaretIndex = ci;

                textBox.SelectionStart = ci;
                textBox.SelectionLength = selectionLength;

                // Handled stays true so WPF does not insert the typed text a second time.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Handles the LostFocus event of the TextBox control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private static void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // Revalidates the whole text; an empty or invalid result restores the last valid
            // value, otherwise the normalised text becomes the new last valid value.
            TextBox textBox = sender as TextBox;
            string input = textBox.Text;

            string result = ValidateValue(GetMask(textBox), input, GetMinimumValue(textBox), GetMaximumValue(textBox), GetAllowNegative(textBox));

            if (string.IsNullOrEmpty(result))
            {
                textBox.Text = GetLastValidValue(textBox);
            }   
            else
            {
                textBox.Text = result;
                SetLastValidValue(textBox, result);
            }

            // The text was set directly, so stale validation errors on its Text binding are
            // cleared.
            ClearBindingValidationErrors(textBox);
        }

        /// <summary>
        /// Validates the value.
        /// </summary>
        /// <param name="mask">Symbol mask.</param>
        /// <param name="value">Raw Textbox value.</param>
        /// <param name="min">The minimum value allowed in the value.</param>
        /// <param name="max">The maximum value allowed in the value.</param>
        /// <param name="allowNegative">True if the value may start with the negative sign.</param>
        /// <returns>
        /// Validated value.
        /// </returns>
        private static string ValidateValue(MaskType mask, string value, double min, double max, bool allowNegative)
        {
            // Empty or whitespace input yields an empty string, which every caller treats as
            // invalid.
            if (string.IsNullOrWhiteSpace(value))
            {
                return string.Empty;
            }
            else
            {
                value = value.Trim();
            }

            // With negatives disallowed, a leading sign makes the whole value invalid rather than
            // being dropped.
            if (!allowNegative && value.StartsWith(System.Globalization.NumberFormatInfo.CurrentInfo.NegativeSign))
                return string.Empty;

            double d = 0;

            try
            {
                // A FormatException or OverflowException from the parse is caught below and yields
                // an empty string.
                d = Convert.ToDouble(value, System.Globalization.CultureInfo.CurrentCulture);

                // Integer rejects fractional values instead of rounding them: '2.5' gives an empty
                // string, while '3.0' gives '3'.
                if (mask == MaskType.Integer && d != Math.Truncate(d))
                    return string.Empty;

                d = ValidateLimits(min, max, d);

                return d.ToString(System.Globalization.CultureInfo.CurrentCulture);
            }
            catch
            {
                return string.Empty;
            }
        }

        private static double ValidateLimits(double min, double max, double value)
        {
            // A NaN limit is ignored. The minimum is tested first, so if the minimum exceeds the
            // maximum a low value returns the minimum. With limits 1 and 10, 0 gives 1, 12 gives
            // 10 and 5 stays 5.
            if (!double.IsNaN(min))
            {
                if (value < min)
                {
                    return min;
                }
            }

            if (!double.IsNaN(max))
            {
                if (value > max)
                {
                    return max;
                }
            }

            return value;
        }

        /// <summary>
        /// Determines whether the specified letter is valid with specified mask.
        /// </summary>
        /// <param name="mask">The current mask.</param>
        /// <param name="str">Input string</param>
        /// <returns>
        ///   <c>true</c> if [is symbol valid] [the specified previous text]; otherwise, <c>false</c>.
        /// </returns>
        private static bool IsSymbolValid(TextBox textBox, MaskType mask, string str)
        {
            // Any returns true, though the handler is only attached for the other masks. The sign
            // and the separator are accepted only as the whole input string; otherwise every
            // character must pass char.IsDigit, which also accepts non-ASCII decimal digits.
            bool allowNegative = GetAllowNegative(textBox);

            switch (mask)
            {
                case MaskType.Any:
                    {
                        return true;
                    }

                case MaskType.Integer:
                    {
                        if (allowNegative && str == System.Globalization.NumberFormatInfo.CurrentInfo.NegativeSign)
                        {
                            return true;
                        }
                    }

                    break;

                case MaskType.Decimal:
                    {
                        if (str == System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator)
                        {
                            return true;
                        }

                        if (allowNegative && str == System.Globalization.NumberFormatInfo.CurrentInfo.NegativeSign)
                        {
                            return true;
                        }
                    }

                    break;
            }

            // An empty string has no characters to check and so passes.
            if (mask.Equals(MaskType.Integer) || mask.Equals(MaskType.Decimal))
            {
                foreach (char charcter in str)
                {
                    if (!char.IsDigit(charcter))
                    {
                        return false;
                    }
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Clear binding locks
        /// </summary>
        /// <param name="textBox">The text box.</param>
        private static void ClearBindingValidationErrors(TextBox textBox)
        {
            // Nothing is cleared when Text has no binding.
            System.Windows.Data.BindingExpression binding = System.Windows.Data.BindingOperations.GetBindingExpression(textBox, TextBox.TextProperty);
            if (binding != null)
            {
                Validation.ClearInvalid(binding);
            }
        }

        #endregion
    }
}
