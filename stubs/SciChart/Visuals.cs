// Stand-in for the SciChart chart library (not served here): the surface, axes, annotations,
// renderable series and point markers of SciChart.Charting.Visuals.*. Plain WPF controls that hold
// their properties; nothing is drawn.
namespace SciChart.Charting
{
    public enum XyDirection { XDirection, YDirection, XYDirection, XyDirection = XYDirection }

    public enum ActionType { Zoom, Pan }

    /// <summary>Hands out the theme providers by name; the stand-in keeps one provider per name.</summary>
    public static class ThemeManager
    {
        /// <summary>
        /// In this stub the dictionary is dropped, whereas SciChart's ThemeManager.AddTheme
        /// registers it so the theme can later be applied by name.
        /// </summary>
        public static void AddTheme(string themeName, System.Windows.ResourceDictionary theme) { }

        /// <summary>
        /// Does nothing in this stub, whereas SciChart applies the named theme to the element.
        /// </summary>
        public static void SetTheme(System.Windows.DependencyObject element, string themeName) { }

        static readonly System.Collections.Generic.Dictionary<string, SciChart.Charting.Themes.IThemeProvider> providers = new();

        /// <summary>
        /// Any name, registered or not, gives a provider made on its first request with both
        /// properties unset, and later calls with that name return the same instance; SciChart's
        /// provider instead carries the colours of the named theme.
        /// </summary>
        public static SciChart.Charting.Themes.IThemeProvider GetThemeProvider(string themeName)
        {
            if (!providers.TryGetValue(themeName, out var provider))
                providers[themeName] = provider = new SciChart.Charting.Themes.ThemeProvider();
            return provider;
        }
    }
}

namespace SciChart.Charting.Themes
{
    using System.Windows.Media;

    public interface IThemeProvider
    {
        Brush SciChartBackground { get; set; }
        Color AxisBandsFill { get; set; }
    }

    public class ThemeProvider : IThemeProvider
    {
        public Brush SciChartBackground { get; set; }
        public Color AxisBandsFill { get; set; }
    }
}

namespace SciChart.Charting.HistoryManagers
{
    public class ZoomHistoryManager
    {
        /// <summary>
        /// Both methods do nothing in this stub, whereas in SciChart they move the axis ranges back
        /// and forward through the recorded zoom history.
        /// </summary>
        public void Undo() { }
        public void Redo() { }
    }
}

namespace SciChart.Charting.Visuals
{
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using SciChart.Charting.ChartModifiers;
    using SciChart.Charting.Visuals.Axes;
    using SciChart.Charting.Visuals.RenderableSeries;

    public enum RenderPriority { Normal, Low }

    public enum ZoomStates { AtExtents, UserZooming }

    public static class VisualXcceleratorEngine
    {
        public static bool WriteWarningsToOutput { get; set; }

        /// <summary>
        /// The settings are ignored here, whereas SciChart restarts its rendering engine with them.
        /// </summary>
        public static void RestartEngine(SciChart.Charting.VisualXcceleratorEngine.VxRenderSettings settings) { }
    }

    public interface ISciChartSurface
    {
        AxisCollection XAxes { get; }
        AxisCollection YAxes { get; }
        IAxis YAxis { get; set; }
        ObservableCollection<IRenderableSeries> RenderableSeries { get; }
        Grid RootGrid { get; }
        UIElement ModifierSurface { get; }
        ZoomStates ZoomState { get; set; }
        void SetMouseCursor(System.Windows.Input.Cursor cursor);
        System.IDisposable SuspendUpdates();
        void InvalidateElement();
    }

    public class SciChartSurface : Control, ISciChartSurface
    {
        public static void SetRuntimeLicenseKey(string key) { }

        public AxisCollection XAxes { get; } = new AxisCollection();
        public AxisCollection YAxes { get; } = new AxisCollection();
        public IAxis XAxis { get; set; }
        public IAxis YAxis { get; set; }
        public ObservableCollection<IRenderableSeries> RenderableSeries { get; } = new ObservableCollection<IRenderableSeries>();
        public IChartModifier ChartModifier { get; set; }
        public RenderPriority RenderPriority { get; set; }
        public Grid RootGrid { get; } = new Grid();
        public UIElement ModifierSurface { get; } = new Canvas();
        public ZoomStates ZoomState { get; set; }
        public SciChart.Charting.HistoryManagers.ZoomHistoryManager ZoomHistoryManager { get; set; }

        public void SetMouseCursor(System.Windows.Input.Cursor cursor) => Cursor = cursor;
        /// <summary>
        /// Nothing is suspended and the returned object's Dispose does nothing, whereas in SciChart
        /// redrawing is held off until the token is disposed.
        /// </summary>
        public System.IDisposable SuspendUpdates() => new Suspension();

        sealed class Suspension : System.IDisposable
        {
            public void Dispose() { }
        }

        public void InvalidateElement() { }
    }

    public interface IPieSegmentViewModel : INotifyPropertyChanged
    {
        double Value { get; set; }
    }
}

namespace SciChart.Charting.Visuals.Axes
{
    using System;
    using System.Collections.ObjectModel;
    using System.Windows;
    using System.Windows.Controls;
    using SciChart.Charting.Services;
    using SciChart.Charting.Visuals.Events;
    using SciChart.Data.Model;

    public enum AxisAlignment { Left, Top, Right, Bottom }

    public enum AutoRange { Always, Never }

    public interface ICoordinateCalculator
    {
        double GetCoordinate(double dataValue);
        double GetDataValue(double pixelCoordinate);
    }

    public interface IAxis
    {
        string Id { get; set; }
        IRange VisibleRange { get; set; }
        IRange VisibleRangeLimit { get; set; }
        RangeClipMode VisibleRangeLimitMode { get; set; }
        IRange DataRange { get; }
        IRange<double> GrowBy { get; set; }
        AutoRange AutoRange { get; set; }
        string AxisTitle { get; set; }
        IComparable MajorDelta { get; set; }
        IComparable MinorDelta { get; set; }
        bool AutoTicks { get; set; }
        bool DrawMajorGridLines { get; set; }
        bool DrawMinorGridLines { get; set; }
        double ActualHeight { get; }
        event EventHandler<VisibleRangeChangedEventArgs> VisibleRangeChanged;
        IRange GetMaximumRange();
        ICoordinateCalculator GetCurrentCoordinateCalculator();
        void AnimateVisibleRangeTo(IRange range, TimeSpan duration);
        void InvalidateElement();
    }

    public abstract class AxisCore : ContentControl
    {
        public static readonly DependencyProperty VisibleRangeProperty =
            DependencyProperty.Register(nameof(VisibleRange), typeof(IRange), typeof(AxisCore), new PropertyMetadata(null, OnVisibleRangeChanged));

        public IRange VisibleRange { get => (IRange)GetValue(VisibleRangeProperty); set => SetValue(VisibleRangeProperty, value); }

        public event EventHandler<VisibleRangeChangedEventArgs> VisibleRangeChanged;

        static void OnVisibleRangeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) =>
            ((AxisCore)d).VisibleRangeChanged?.Invoke(d, new VisibleRangeChangedEventArgs((IRange)e.NewValue));
    }

    /// <summary>Maps data values to pixels linearly over the visible range and the given length.</summary>
    public class LinearCoordinateCalculator : ICoordinateCalculator
    {
        readonly double min, max, length;

        public LinearCoordinateCalculator(double min, double max, double length)
        {
            this.min = min;
            this.max = max;
            this.length = length;
        }

        public double GetCoordinate(double dataValue) => max == min ? 0 : (dataValue - min) / (max - min) * length;
        public double GetDataValue(double pixelCoordinate) => length == 0 ? min : min + pixelCoordinate / length * (max - min);
    }

    public abstract class AxisBase : AxisCore, IAxis
    {
        public string Id { get; set; } = "DefaultAxisId";
        public IRange VisibleRangeLimit { get; set; }
        public RangeClipMode VisibleRangeLimitMode { get; set; }
        public IRange DataRange => CalculateDataRange();
        public IRange<double> GrowBy { get; set; }
        public AutoRange AutoRange { get; set; }
        public AxisAlignment AxisAlignment { get; set; }
        public string TextFormatting { get; set; }
        public string CursorTextFormatting { get; set; }
        public string AxisTitle { get; set; }
        public double TitleFontSize { get; set; }
        public IComparable MajorDelta { get; set; }
        public IComparable MinorDelta { get; set; }
        public bool AutoTicks { get; set; } = true;
        public bool DrawMajorGridLines { get; set; }
        public bool DrawMinorGridLines { get; set; }
        public bool DrawMajorTicks { get; set; } = true;
        public bool DrawMinorTicks { get; set; } = true;
        public bool DrawMajorBands { get; set; }
        public bool DrawLabels { get; set; } = true;

        /// <summary>
        /// Here the maximum range is just the visible range, which is null when none is set, and
        /// DataRange and CalculateYRange give the same; SciChart computes these from the data of
        /// the series on the axis.
        /// </summary>
        public virtual IRange GetMaximumRange() => VisibleRange;
        protected virtual IRange CalculateDataRange() => GetMaximumRange();
        public virtual IRange CalculateYRange(RenderPassInfo renderPassInfo) => GetMaximumRange();

        /// <summary>Clips the range to VisibleRangeLimit, when one is set.</summary>
        protected IRange AdjustRange(IRange range) =>
            VisibleRangeLimit == null ? range : range.ClipTo(VisibleRangeLimit, VisibleRangeLimitMode);

        public ICoordinateCalculator GetCurrentCoordinateCalculator()
        {
            var r = VisibleRange?.AsDoubleRange() ?? new DoubleRange(0, 1);
            return new LinearCoordinateCalculator(r.Min, r.Max, Math.Max(ActualWidth, ActualHeight));
        }

        /// <summary>
        /// Sets the range at once and ignores the duration, whereas SciChart animates the change
        /// over that time; VisibleRangeChanged still fires through the dependency property
        /// callback.
        /// </summary>
        public void AnimateVisibleRangeTo(IRange range, TimeSpan duration) => VisibleRange = range;
        public void InvalidateElement() { }
    }

    public class NumericAxis : AxisBase
    {
    }

    public class AxisCollection : ObservableCollection<IAxis>
    {
    }
}

namespace SciChart.Charting.Visuals.Annotations
{
    using System.Windows.Controls;

    public enum HorizontalAnchorPoint { Right }

    public enum VerticalAnchorPoint { Top, Bottom }

    public enum AnnotationCoordinateMode { Absolute, Relative, RelativeX, RelativeY }

    public abstract class AnnotationBase : ContentControl
    {
    }

    public class CustomAnnotation : AnnotationBase
    {
    }
}

namespace SciChart.Charting.Visuals.Events
{
    using System;
    using SciChart.Data.Model;

    public class VisibleRangeChangedEventArgs : EventArgs
    {
        public VisibleRangeChangedEventArgs(IRange newRange)
        {
            NewVisibleRange = newRange;
        }

        public IRange NewVisibleRange { get; }
    }

    public class AnnotationDragDeltaEventArgs : EventArgs { }

    public class AnnotationDragEndedEventArgs : EventArgs { }
}

namespace SciChart.Charting.Visuals.PaletteProviders
{
    using System.Windows.Media;
    using SciChart.Charting.Model.DataSeries;
    using SciChart.Charting.Visuals.RenderableSeries;

    public interface IPaletteProvider
    {
        void OnBeginSeriesDraw(IRenderableSeries rSeries);
    }

    public interface IFillPaletteProvider : IPaletteProvider
    {
        Brush OverrideFillBrush(IRenderableSeries rSeries, int index, IPointMetadata metadata);
    }

    public interface IHeatmapPaletteProvider : IPaletteProvider
    {
        Color? OverrideCellColor(IRenderableSeries rSeries, int xIndex, int yIndex, System.IComparable zValue, Color cellColor, IPointMetadata metadata);
    }
}

namespace SciChart.Charting.Visuals.PointMarkers
{
    using System.Windows.Controls;

    public interface IPointMarker
    {
    }

    public abstract class BasePointMarker : ContentControl, IPointMarker
    {
    }
}

namespace SciChart.Charting.VisualXcceleratorEngine
{
    using SciChart.Drawing.VisualXcceleratorRasterizer;

    public class VxRenderSettings
    {
        public DirectXMode DirectXMode { get; set; }

        /// <summary>
        /// Ignores isLowMemory and gives settings with DirectXMode left at its default value.
        /// </summary>
        public static VxRenderSettings GetDefault(bool isLowMemory) => new VxRenderSettings();
    }
}
