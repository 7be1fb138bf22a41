/*
 * Switches an export panel between two tabs, sensor options and time controls, by toggling which
 * content is visible and restyling both tab buttons from application brush resources. Each handler
 * shows its own content and gives its button the selected background and border, while the other
 * button gets the inactive brushes. Hidden is used rather than Collapsed, so the hidden content
 * still keeps its layout space and the area does not resize when the tab changes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Plot_and_Store.View.UserControls.Plots;

public partial class ExportAdvancedView
{
    public ExportAdvancedView()
    {
        InitializeComponent();
        // The handler ignores both arguments, so a blank RoutedEventArgs is enough to apply the
        // starting state with sensor options selected.
        SensorOptionsClick(SensorOptionsButton, new RoutedEventArgs());
        SensorOptionsButton.Focus();
    }

    private void SensorOptionsClick(object sender, RoutedEventArgs e)
    {
        this.SensorOptionsControl.Visibility = Visibility.Visible;
        this.TimeControls.Visibility = Visibility.Hidden;

        // FindResource throws when a key cannot be found, and each cast assumes the resource is a
        // SolidColorBrush.
        this.SensorOptionsButton.Background = (SolidColorBrush)FindResource("SecondaryBackgroundColor");
        this.SensorOptionsButton.Foreground = (SolidColorBrush)FindResource("MainForegroundColor");
        this.SensorOptionsButton.BorderBrush = (SolidColorBrush)FindResource("PrimaryButtonBackground");

        this.TimeControlButton.Background = (SolidColorBrush)FindResource("ButtonInactiveBackground");
        this.TimeControlButton.Foreground = (SolidColorBrush)FindResource("MainForegroundColor");
        this.TimeControlButton.BorderBrush = (SolidColorBrush)FindResource("ButtonInactiveBackground");
    }

    private void TimeControlClick(object sender, RoutedEventArgs e)
    {
        this.SensorOptionsControl.Visibility = Visibility.Hidden;
        this.TimeControls.Visibility = Visibility.Visible;

        this.SensorOptionsButton.Background = (SolidColorBrush)FindResource("ButtonInactiveBackground");
        this.SensorOptionsButton.Foreground = (SolidColorBrush)FindResource("MainForegroundColor");
        this.SensorOptionsButton.BorderBrush = (SolidColorBrush)FindResource("ButtonInactiveBackground");

        this.TimeControlButton.Background = (SolidColorBrush)FindResource("SecondaryBackgroundColor");
        this.TimeControlButton.Foreground = (SolidColorBrush)FindResource("MainForegroundColor");
        this.TimeControlButton.BorderBrush = (SolidColorBrush)FindResource("PrimaryButtonBackground");
    }
}
