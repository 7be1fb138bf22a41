/*
 * Smooths a ProgressBar by animating each value change from the old value to the new one over
 * AnimationDuration seconds. Changes that arrive during an animation are not animated at once.
 * When an animation completes, a further animation runs from its end to the bar's current value,
 * until the two match.
 */
using Microsoft.Xaml.Behaviors;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace IxdaVik.Behaviors;

public class SmoothProgressBarAnimationBehavior : Behavior<ProgressBar>
{
    public static readonly DependencyProperty AnimationDurationProperty =
        DependencyProperty.Register(nameof(AnimationDuration), typeof(double), typeof(SmoothProgressBarAnimationBehavior), new PropertyMetadata(DEFAULT_ANIMATION_DURATION));
    public double AnimationDuration
    {
        get { return (double)GetValue(AnimationDurationProperty); }
        set
        {
            // Checked only when this CLR setter is used; values set through SetValue, bindings or
            // XAML skip this check.
            if (value <= 0f)
                throw new ArgumentException("Must be a positive value", nameof(AnimationDuration));

            SetValue(AnimationDurationProperty, value);
        }
    }

    private const double DEFAULT_ANIMATION_DURATION = 1f;
    private bool _isAnimating;
    private double _previousAnimationEnd;

    protected override void OnAttached()
    {
        AssociatedObject.ValueChanged += OnProgressBarValueChanged;
    }
    protected override void OnDetaching()
    {
        AssociatedObject.ValueChanged -= OnProgressBarValueChanged;
    }

    private void OnProgressBarValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
    {
        if (_isAnimating)
            return;

        BeginProgressAnimation(e.OldValue);
        e.Handled = true;
    }

    private void OnAnimationCompleted(object? sender, EventArgs e)
    {
        if (_previousAnimationEnd == AssociatedObject.Value)
        {
            _isAnimating = false;
            return;
        }

        // For example, animating from 0 to 20 while the value moved to 50 chains a second
        // animation from 20 to 50.
        BeginProgressAnimation(_previousAnimationEnd);
    }

    private void BeginProgressAnimation(double startValue)
    {
        _isAnimating = true;
        _previousAnimationEnd = AssociatedObject.Value;
        // With FillBehavior.Stop, the animated value is released at the end, so the bar then shows
        // its own Value.
        var progressAnimation = new DoubleAnimation(
            startValue,
            _previousAnimationEnd,
            new Duration(TimeSpan.FromSeconds(AnimationDuration)),
            FillBehavior.Stop
            );

        progressAnimation.Completed += OnAnimationCompleted;
        AssociatedObject.BeginAnimation(ProgressBar.ValueProperty, progressAnimation);
    }
}
