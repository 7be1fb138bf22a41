using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace IxdaVik.UserControls
{
    /// <summary>
    /// Control that displays 3 dots growing in size one after the other,<br/>
    /// the color is defined by the brushes defined in their respective <see cref="DependencyProperty"/>
    /// </summary>
    public partial class LoadingDots : UserControl
    {
        #region Dependency Properties
        /// <summary>
        /// brush used to fill each of the 3 circles indicating the loading
        /// </summary>
        public static readonly DependencyProperty DotsFillProperty = DependencyProperty.Register(
            nameof(DotsFill),
            typeof(SolidColorBrush),
            typeof(LoadingDots),
            new PropertyMetadata(
                Brushes.Gray,
                OnDotsFillChanged)
            );

        /// <summary>
        /// brush used to fill each of the 3 circles indicating the loading
        /// </summary>
        public SolidColorBrush DotsFill
        {
            // A brush of another type, or null, reads back as null.
            get => GetValue(DotsFillProperty) as SolidColorBrush;
            set => SetValue(DotsFillProperty, value);
        }

        static void OnDotsFillChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            (sender as LoadingDots).SetSolidColorBrushResource("Dots.Fill", e.NewValue as SolidColorBrush);
        }

        public static readonly DependencyProperty DotsStrokeProperty = DependencyProperty.Register(
            nameof(DotsStroke),
            typeof(SolidColorBrush),
            typeof(LoadingDots),
            new PropertyMetadata(
                Brushes.Gray,
                OnDotsStrokeChanged)
        );

        public SolidColorBrush DotsStroke
        {
            get => GetValue(DotsStrokeProperty) as SolidColorBrush;
            set => SetValue(DotsStrokeProperty, value);
        }

        static void OnDotsStrokeChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            (sender as LoadingDots).SetSolidColorBrushResource("Dots.Stroke", e.NewValue as SolidColorBrush);
        }
        #endregion

        public LoadingDots()
        {
            InitializeComponent();
        }

        void SetSolidColorBrushResource(object resourceKey, SolidColorBrush newValue)
        {
            // The brush resource is changed in place instead of being replaced. Every template
            // that uses it through DynamicResource picks up the new color.
            if (FindResource(resourceKey) is SolidColorBrush dotBrush)
            {
                // A null brush passed in throws here. The brush found must also be unfrozen for
                // its Color to be set.
                dotBrush.Color = newValue.Color;
            }
        }
    }
}
