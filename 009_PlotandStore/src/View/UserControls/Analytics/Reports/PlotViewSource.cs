/*
 * Turns a GenericPlot into a PNG stream by hosting a plot container view in a hidden, off-screen
 * window so WPF builds its visual tree. It then forces light theming, applying a SciChart theme to
 * any surface it finds and a dark theme to a donut chart. It flushes the dispatcher so layout and
 * drawing finish, and captures the content with RenderTargetBitmap. TryFindVisualChild does the
 * depth-first tree searches, and ToStream does the PNG encoding.
 */
using EldaDex.Plotter.View;
using Plotter.View.Plots.DonutChart;
using Plotter.ViewModel.Abstract;
using Plotter.ViewModel.Plots.DonutChart;
using SciChart.Charting.Visuals;
using System;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Evrelix.WpfToolkit.Themes;

namespace Plot_and_Store.View.UserControls.Analytics.Reports;

public static class PlotViewSource
{
    public static Stream GetImageStream(GenericPlot plot, double width, double height)
    {
        GenericPlotContainerView view = new()
        {
            DataContext = plot,
            Height = height,
            Width = width
        };
        Window window = new()
        {
            Content = view,
            Visibility = Visibility.Hidden,
            WindowStyle = WindowStyle.None,
            ShowInTaskbar = false,
            ShowActivated = false,
            Left = -1000,
            Top = -1000,
        };
        // Showing the window builds and lays out the visual tree that the child searches below
        // walk.
        window.Show();
        SciChartSurface? surface = TryFindVisualChild<SciChartSurface>(view);
        FrameworkElement? viewBase = view.Content as FrameworkElement;
        if (surface is not null)
            SciChart.Charting.ThemeManager.SetTheme(surface, "BrightSpark");
        // With no framework element as content there is nothing to render, so the window is closed
        // before throwing rather than left open.
        if (viewBase is null)
        {
            window.Close();
            throw new InvalidOperationException("Could not get image stream");
        }
        ThemeManager.ChangeFrameworkElementThemeStatic(viewBase, ThemeManager.StaticLightTheme);
        if (plot is DonutChartPlotViewModel)
        {
            SingleSurfaceDonutChart? chart = TryFindVisualChild<SingleSurfaceDonutChart>(view);
            if (chart is not null)
                ThemeManager.ChangeFrameworkElementThemeStatic(chart, ThemeManager.StaticDarkTheme);
        }
        // Invoking at Render priority, then nesting empty ApplicationIdle and Background invokes,
        // blocks until queued layout and render work has run, so the bitmap captures a fully drawn
        // plot.
        viewBase.Dispatcher.Invoke(DispatcherPriority.Render, new Action(() =>
        {
            viewBase.UpdateLayout();
            viewBase.InvalidateVisual();
            Dispatcher.CurrentDispatcher.Invoke(DispatcherPriority.ApplicationIdle, new Action(() => { }));
            Dispatcher.CurrentDispatcher.Invoke(DispatcherPriority.Background, new Action(() => { }));
        }));
        // At 96 DPI one pixel equals one device-independent unit, so a width of 800.4 gives an
        // 800-pixel-wide image.
        RenderTargetBitmap bitmap = new(Convert.ToInt32(width),
                                        Convert.ToInt32(height),
                                        96d, 96d,
                                        PixelFormats.Pbgra32);
        bitmap.Render(viewBase);
        window.Close();
        return ToStream(bitmap);
    }

    /// <summary>
    /// Pre-order depth-first search: each child is tested before its descendants, the first match
    /// is returned, and null means no match anywhere below.
    /// </summary>
    public static T? TryFindVisualChild<T>(DependencyObject view)
    where T : FrameworkElement
    {
        int num = VisualTreeHelper.GetChildrenCount(view);
        for (int i = 0; i < num; i++)
        {
            DependencyObject child = VisualTreeHelper.GetChild(view, i);
            if (child is T asT)
                return asT;
            T? subResult = TryFindVisualChild<T>(child);
            if (subResult is not null)
                return subResult;
        }
        return null;
    }

    // Convert BitmapSource to Stream
    public static Stream ToStream(BitmapSource source)
    {
        // The stream is returned with its position at the end of the written PNG, so a reader must
        // seek to the start first, and disposing it falls to the caller.
        MemoryStream memoryStream = new();
        PngBitmapEncoder encoder = new();
        encoder.Frames.Add(BitmapFrame.Create(source));
        encoder.Save(memoryStream);
        return memoryStream;
    }
}
