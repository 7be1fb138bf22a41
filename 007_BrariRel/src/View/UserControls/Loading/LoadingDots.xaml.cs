/*
 * Exposes fill and stroke brushes for the loading dots as dependency properties. When either
 * property changes, its color is copied into a brush resource found by key, so every element using
 * that resource recolors without being rebound.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace BrariRel.View.UserControls.Loading
{
    /// <summary>
    /// Interaction logic for LoadingDots.xaml
    /// </summary>
    public partial class LoadingDots : UserControl
    {
        /// <summary>
        /// The gray default does not fire the change callback, so the resources keep the colors
        /// from the markup until the property is actually set.
        /// </summary>
        public static readonly DependencyProperty DotsFillProperty =
            DependencyProperty.Register("DotsFill", typeof(SolidColorBrush),
                                        typeof(LoadingDots),
                                        new PropertyMetadata(Brushes.Gray, OnDotsFillChanged));
        public SolidColorBrush DotsFill
        {
            get => (SolidColorBrush)GetValue(DotsFillProperty);
            set => SetValue(DotsFillProperty, value);
        }

        private static void OnDotsFillChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            (sender as LoadingDots).SetSolidColorBrushResource("Dots.Fill", (SolidColorBrush)e.NewValue);
        }

        public static readonly DependencyProperty DotsStrokeProperty =
            DependencyProperty.Register("DotsStroke", typeof(SolidColorBrush),
                                        typeof(LoadingDots),
                                        new PropertyMetadata(Brushes.Gray, OnDotsStrokeChanged));
        public SolidColorBrush DotsStroke
        {
            get => (SolidColorBrush)GetValue(DotsStrokeProperty);
            set => SetValue(DotsStrokeProperty, value);
        }

        private static void OnDotsStrokeChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            (sender as LoadingDots).SetSolidColorBrushResource("Dots.Stroke", (SolidColorBrush)e.NewValue);
        }

        public LoadingDots()
        {
            InitializeComponent();
        }

        private void SetSolidColorBrushResource(object resourceKey, SolidColorBrush newValue)
        {
            // The found brush is changed in place rather than replaced, so existing references to
            // it keep working. The null check skips a resource that is not a SolidColorBrush.
            var scb = FindResource(resourceKey) as SolidColorBrush;

            if (scb is not null)
                scb.Color = newValue.Color;
        }
    }
}
