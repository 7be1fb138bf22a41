/*
 * Code-behind for a help message control with two dependency properties whose change callbacks
 * push values into the XAML content. A TextBlock style is stored in the control's resources under
 * the key "TextBlockStyle". A spacing value becomes the top margin of the _pairHelpHeader element.
 * Because the work happens in change callbacks, values set in XAML or through bindings take effect
 * without extra calls.
 */
using System.Windows;
using System.Windows.Controls;

namespace TrignoControlUtility_API.View.TrignoRf.UserControls
{
    /// <summary>
    /// Interaction logic for SensorConnectionHelpMessage.xaml
    /// </summary>
    public partial class SensorConnectionHelpMessage : UserControl
    {
        /// <summary>
        /// Default spacing, in device-independent units, used for the InstructionSpacing metadata
        /// and as the getter's fallback.
        /// </summary>
        private const double DEFAULT_INSTRUCTION_SPACING = 10;

        #region Dependency Properties
        public static readonly DependencyProperty TextBlockStyleDependencyProperty =
            DependencyProperty.Register(
                "TextBlockStyle",
                typeof(Style),
                typeof(SensorConnectionHelpMessage),
                new PropertyMetadata(null, OnTextBlockStyleChanged));
        private static void OnTextBlockStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only a style whose TargetType is exactly TextBlock is stored; null or a style for
            // another type leaves the previous resource in place.
            if(e.NewValue is Style style && style.TargetType == typeof(TextBlock))
            {
                (d as SensorConnectionHelpMessage).Resources["TextBlockStyle"] = style;
            }
        }
        public Style TextBlockStyle
        {
            get { return GetValue(TextBlockStyleDependencyProperty) as Style; }
            set { SetValue(TextBlockStyleDependencyProperty, value); }
        }

        public static readonly DependencyProperty InstructionSpacingDependencyProperty =
            DependencyProperty.Register(
                "InstructionSpacing",
                typeof(double),
                typeof(SensorConnectionHelpMessage),
                new PropertyMetadata(DEFAULT_INSTRUCTION_SPACING, OnInstructionSpacingChanged));

        private static void OnInstructionSpacingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var myObject = d as SensorConnectionHelpMessage;
            // The callback runs only on real changes, so the default of 10 is not applied here;
            // until the first change, the header keeps the margin set in XAML. Assigning a new
            // Thickness also resets any left, right or bottom margin on the header to zero.
            myObject._pairHelpHeader.Margin = new Thickness(0, myObject.InstructionSpacing, 0, 0);
        }
        public double InstructionSpacing
        {
            get { return (GetValue(InstructionSpacingDependencyProperty) as double?).GetValueOrDefault(DEFAULT_INSTRUCTION_SPACING); }
            set { SetValue(InstructionSpacingDependencyProperty, value); }
        }
        #endregion Dependency Properties
        public SensorConnectionHelpMessage()
        {
            InitializeComponent();
        }
    }
}
