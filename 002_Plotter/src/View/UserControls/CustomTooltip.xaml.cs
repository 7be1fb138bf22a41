/*
 * Tooltip control that exposes its text, width and height as dependency properties, so they can be
 * bound or styled from XAML. Each CLR property only wraps GetValue and SetValue, so anything set
 * through XAML bypasses the wrapper.
 */
using System.Windows;
using System.Windows.Controls;

namespace Plotter.View.UserControls
{
    /// <summary>
    /// Interaction logic for CustomTooltip.xaml
    /// </summary>
    public partial class CustomTooltip : UserControl
    {
        /// <summary>
        /// Defaults to an empty string rather than null, so an unset tooltip shows no text.
        /// </summary>
        public static readonly DependencyProperty TooltipTextProperty =
            DependencyProperty.Register(
            name: "TooltipText",
            propertyType: typeof(string),
            ownerType: typeof(CustomTooltip),
            typeMetadata: new PropertyMetadata(string.Empty));

        public string TooltipText
        {
            get { return (string)GetValue(TooltipTextProperty); }
            set { SetValue(TooltipTextProperty, value); }
        }

        /// <summary>
        /// Typed as int, not double, so binding sources must supply whole numbers; the default is
        /// 0.
        /// </summary>
        public static readonly DependencyProperty TooltipWidthProperty =
                    DependencyProperty.Register(
                    name: "TooltipWidth",
                    propertyType: typeof(int),
                    ownerType: typeof(CustomTooltip),
                    typeMetadata: new PropertyMetadata(0));

        public int TooltipWidth
        {
            get { return (int)GetValue(TooltipWidthProperty); }
            set { SetValue(TooltipWidthProperty, value); }
        }

        /// <summary>
        /// Has the same int type and default of 0 as TooltipWidth.
        /// </summary>
        public static readonly DependencyProperty TooltipHeightProperty =
                    DependencyProperty.Register(
                    name: "TooltipHeight",
                    propertyType: typeof(int),
                    ownerType: typeof(CustomTooltip),
                    typeMetadata: new PropertyMetadata(0));

        public int TooltipHeight
        {
            get { return (int)GetValue(TooltipHeightProperty); }
            set { SetValue(TooltipHeightProperty, value); }
        }

        public CustomTooltip()
        {
            InitializeComponent();
        }
    }
}
