/*
 * Draws a ring of dots on a Grid and spins the whole grid with a repeating storyboard. A change to
 * the fill, dot width, diameter, opacity range or dot count rebuilds every dot, while
 * RotationSpeed only changes the storyboard's speed ratio. The constructor installs the
 * RotateTransform that the animation targets, builds the dots, then begins the storyboard paused;
 * Loaded resumes it and Unloaded pauses it again.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace IxdaVik.Controls
{
    /// <summary>
    /// Grid representing a loading spinner
    /// </summary>
    public class LoadingSpinner : Grid
    {
        #region Public fields and properties

        public static readonly DependencyProperty MaxOpacityProperty =
            DependencyProperty.Register(
                "MaxOpacity",
                typeof(double),
                typeof(LoadingSpinner),
                new PropertyMetadata(DEFAULT_MAX_OPACITY, OnDotsParameterChanged));

        public static readonly DependencyProperty MinOpacityProperty =
            DependencyProperty.Register(
                "MinOpacity",
                typeof(double),
                typeof(LoadingSpinner),
                new PropertyMetadata(DEFAULT_MIN_OPACITY, OnDotsParameterChanged));

        /// <summary>
        /// The validators on this property, DotWidth and Diameter reject negative values, so
        /// setting one throws ArgumentException and the old value stays.
        /// </summary>
        public static readonly DependencyProperty NumDotsProperty =
            DependencyProperty.Register(
                "NumDots",
                typeof(int),
                typeof(LoadingSpinner),
                new PropertyMetadata(DEFAULT_NUM_DOTS, OnDotsParameterChanged),
                IsValidNumDots);

        public static readonly DependencyProperty DotWidthProperty =
            DependencyProperty.Register(
                "DotWidth",
                typeof(double),
                typeof(LoadingSpinner),
                new PropertyMetadata(DEFAULT_DOT_WIDTH, OnDotsParameterChanged),
                IsValidDotWidth);

        public static readonly DependencyProperty DiameterProperty =
            DependencyProperty.Register(
                "Diameter",
                typeof(double),
                typeof(LoadingSpinner),
                new PropertyMetadata(DEFAULT_DIAMETER, OnDotsParameterChanged),
                IsValidDiameter);

        public static readonly DependencyProperty FillProperty =
            DependencyProperty.Register(
                "Fill",
                typeof(Brush),
                typeof(LoadingSpinner),
                new PropertyMetadata(Brushes.White, OnDotsParameterChanged));

        public static readonly DependencyProperty RotationSpeedProperty =
            DependencyProperty.Register(
                "RotationSpeed",
                typeof(double),
                typeof(LoadingSpinner),
                new PropertyMetadata(DEFAULT_ROTATION_SPEED, OnRotationSpeedChanged));

        public double MaxOpacity
        {
            get { return (double)GetValue(MaxOpacityProperty); }
            set { SetValue(MaxOpacityProperty, value); }
        }

        public double MinOpacity
        {
            get { return (double)GetValue(MinOpacityProperty); }
            set { SetValue(MinOpacityProperty, value); }
        }

        public int NumDots
        {
            get { return (int)GetValue(NumDotsProperty); }
            set { SetValue(NumDotsProperty, value); }
        }

        private static bool IsValidNumDots(Object value)
        {
            int n = (int)value;
            return n >= 0;
        }

        public double DotWidth
        {
            get { return (double)GetValue(DotWidthProperty); }
            set { SetValue(DotWidthProperty, value); }
        }

        private static bool IsValidDotWidth(Object value)
        {
            double n = (double)value;
            return n >= 0;
        }

        public double Diameter
        {
            get { return (double)GetValue(DiameterProperty); }
            set { SetValue(DiameterProperty, value); }
        }

        private static bool IsValidDiameter(Object value)
        {
            double n = (double)value;
            return n >= 0;
        }

        public Brush Fill
        {
            get { return (Brush)GetValue(FillProperty); }
            set { SetValue(FillProperty, value); }
        }

        /// <summary>
        /// Gets or sets the rate of rotation that the spinner should have.
        /// </summary>
        public double RotationSpeed
        {
            get { return (double)GetValue(RotationSpeedProperty); }
            set { SetValue(RotationSpeedProperty, value); }
        }

        #endregion

        #region Private Static Methods

        /// <summary>
        /// Callback called by WPF when "Fill", "DotWidth", "Diameter", "MaxOpacity", "MinOpacity", or "NumDots" are changed.
        /// </summary>
        private static void OnDotsParameterChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // A change to any of the six dot properties rebuilds every ellipse rather than
            // updating the existing ones.
            LoadingSpinner _this = d as LoadingSpinner;
            if(_this != null)
                _this.RefreshDots();
        }

        /// <summary>
        /// Callback called by WPF when "RotationSpeed" is changed.
        /// </summary>
        private static void OnRotationSpeedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            LoadingSpinner _this = d as LoadingSpinner;
            if(_this != null)
                _this.UpdateAnimationSpeed();
        }

        /// <summary>
        /// Sets up animation, should be called anytime the animation needs to be recreated.
        /// </summary>
        private static void SetupAnimation(LoadingSpinner spinner, Storyboard storyboard)
        {
            // One full turn per second before the speed ratio is applied; the storyboard's
            // RepeatBehavior.Forever repeats it.
            DoubleAnimation animation = new DoubleAnimation(0, 360, new Duration(TimeSpan.FromSeconds(1)));

            Storyboard.SetTarget(animation, spinner);
            // Targets the Angle of the RotateTransform assigned to RenderTransform, so that
            // transform must exist before the storyboard begins.
            Storyboard.SetTargetProperty(animation, new PropertyPath("RenderTransform.(RotateTransform.Angle)"));

            // Clearing first keeps a repeated setup from stacking animations.
            storyboard.Children.Clear();
            storyboard.Children.Add(animation);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Animates the spinner by speeding it up by the <see cref="RotationSpeed"/> parameter.
        /// </summary>
        private void UpdateAnimationSpeed()
        {
            // Since one turn lasts one second, the ratio is turns per second: RotationSpeed 2
            // gives a turn every half second.
            _spinningAnimation.SetSpeedRatio(this, RotationSpeed);
        }

        /// <summary>
        /// Recreates the Ellipse items that WPF uses to display the loading spinner.
        /// </summary>
        private void RefreshDots()
        {
            // With the defaults, center is 25, the angle step is 2π/8 ≈ 0.785 rad and opacityStep
            // is (1.0 − 0.2)/7 ≈ 0.114.
            double center = Diameter / 2;
            double radians = 2 * Math.PI / NumDots;
            double opacityStep = (MaxOpacity - MinOpacity) / (NumDots - 1);

            var dots = new List<Shape>();
            // With NumDots 0 the loop adds nothing and the grid ends up empty.
            for (int i = 0; i < NumDots; i++)
            {
                // Dot i sits at angle θ = i times the step and gets a left margin of cos θ·center
                // and a bottom margin of sin θ·center; with the defaults, dot 2 (θ = π/2) gets
                // about 0 and 25.
                double theta = radians * i;
                // Opacity falls by opacityStep per dot starting from 1.0, so with the defaults dot
                // 0 is 1.0 and dot 7 is 0.2; every ellipse shares the same Fill brush.
                dots.Add(new Ellipse
                         {
                             Fill = Fill,
                             Height = DotWidth,
                             Width = DotWidth,
                             Margin = new Thickness(Math.Cos(theta) * center, 0, 0, Math.Sin(theta) * center),
                             Opacity = 1.0 - opacityStep * i
                         });
            }

            // The new ellipses are built before the old ones are removed, then added in angle
            // order.
            Children.Clear();
            foreach (var item in dots)
            {
                Children.Add(item);
            }
        }

        /// <summary>
        /// Event handler for when this control is loaded, starts animation back up
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Resume continues the paused storyboard from its current angle rather than restarting
            // at 0.
            _spinningAnimation.Resume(this);
        }

        /// <summary>
        /// Event handler for when this control is unloaded, pauses the animation
        /// </summary>
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            _spinningAnimation.Pause(this);
        }

        #endregion

        #region Constructors and Private instance fields

        private const int DEFAULT_NUM_DOTS = 8;
        private const double DEFAULT_DOT_WIDTH = 7;
        private const double DEFAULT_DIAMETER = 50;
        private const double DEFAULT_ROTATION_SPEED = 1;
        private const double DEFAULT_MAX_OPACITY = 1.0;
        private const double DEFAULT_MIN_OPACITY = 0.2;

        private readonly Storyboard _spinningAnimation;

        public LoadingSpinner()
        {
            _spinningAnimation = new Storyboard {RepeatBehavior = RepeatBehavior.Forever };

            this.Loaded += OnLoaded;
            this.Unloaded += OnUnloaded;

            // The transform and origin are set before SetupAnimation, whose property path points
            // at this RotateTransform; the origin (0.5, 0.5) spins the grid about its middle.
            this.RenderTransform = new RotateTransform(0);
            this.RenderTransformOrigin = new Point(0.5, 0.5);

            RefreshDots();
            SetupAnimation(this, _spinningAnimation);
            // Begun as controllable so that Pause, Resume and SetSpeedRatio can act on it later,
            // then paused at once until Loaded. The default RotationSpeed of 1 never reaches the
            // change callback and matches the storyboard's default ratio of 1.
            _spinningAnimation.Begin(this, true);
            _spinningAnimation.Pause(this);
        }

        #endregion
    }
}
