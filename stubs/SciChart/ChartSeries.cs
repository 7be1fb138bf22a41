// Stand-in for the SciChart chart library (not served here): the MVVM view models of
// SciChart.Charting.Model.ChartSeries. They hold the values set on them; nothing is drawn.
namespace SciChart.Charting.Model.ChartSeries
{
    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Media;
    using SciChart.Charting;
    using SciChart.Charting.Model.DataSeries;
    using SciChart.Charting.Visuals.Annotations;
    using SciChart.Charting.Visuals.Axes;
    using SciChart.Charting.Visuals.Events;
    using SciChart.Charting.Visuals.PaletteProviders;
    using SciChart.Charting.Visuals.PointMarkers;
    using SciChart.Charting.Visuals.RenderableSeries;
    using SciChart.Data.Model;

    public interface IRenderableSeriesViewModel : INotifyPropertyChanged
    {
        IDataSeries DataSeries { get; set; }
        bool IsVisible { get; set; }
        string YAxisId { get; set; }
        string StyleKey { get; set; }
        Color? Stroke { get; set; }
    }

    public abstract class BaseRenderableSeriesViewModel : BindableObject, IRenderableSeriesViewModel
    {
        public IDataSeries DataSeries { get; set; }
        public bool IsVisible { get; set; } = true;
        public string YAxisId { get; set; } = "DefaultAxisId";
        public string StyleKey { get; set; }
        public Color? Stroke { get; set; }
        public int StrokeThickness { get; set; } = 1;
        public double Opacity { get; set; } = 1;
        public IPointMarker PointMarker { get; set; }
        public IPaletteProvider PaletteProvider { get; set; }
        public ISeriesInfoProvider SeriesInfoProvider { get; set; }
    }

    public class LineRenderableSeriesViewModel : BaseRenderableSeriesViewModel
    {
    }


    public class XyScatterRenderableSeriesViewModel : BaseRenderableSeriesViewModel
    {
    }

    public class StackedColumnRenderableSeriesViewModel : BaseRenderableSeriesViewModel
    {
        public Brush Fill { get; set; }
        public double DataPointWidth { get; set; }
        public string StackedGroupId { get; set; }
        public double Spacing { get; set; }
        public bool IsOneHundredPercent { get; set; }
        public bool ShowLabel { get; set; }
    }

    public class StripeRenderableSeriesViewModel : BaseRenderableSeriesViewModel
    {
        public Brush Fill { get; set; }
    }

    public class BandRenderableSeriesViewModel : BaseRenderableSeriesViewModel
    {
        public Color Fill { get; set; }
        public Color FillY1 { get; set; }
        public Color StrokeY1 { get; set; }
    }


    public interface IAnnotationViewModel : INotifyPropertyChanged
    {
        string YAxisId { get; set; }
    }

    public abstract class BaseAnnotationViewModel : BindableObject, IAnnotationViewModel
    {
        IComparable _x1, _x2, _y1, _y2;
        bool _isHidden, _isEditable;

        public IComparable X1 { get => _x1; set { _x1 = value; OnPropertyChanged(nameof(X1)); } }
        public IComparable X2 { get => _x2; set { _x2 = value; OnPropertyChanged(nameof(X2)); } }
        public IComparable Y1 { get => _y1; set { _y1 = value; OnPropertyChanged(nameof(Y1)); } }
        public IComparable Y2 { get => _y2; set { _y2 = value; OnPropertyChanged(nameof(Y2)); } }
        public string YAxisId { get; set; } = "DefaultAxisId";
        public bool IsEditable { get => _isEditable; set { _isEditable = value; OnPropertyChanged(nameof(IsEditable)); } }
        public bool IsHidden { get => _isHidden; set { _isHidden = value; OnPropertyChanged(nameof(IsHidden)); } }
        public string StyleKey { get; set; }
        public AnnotationCoordinateMode CoordinateMode { get; set; }
        public HorizontalAnchorPoint HorizontalAnchorPoint { get; set; }
        public VerticalAnchorPoint VerticalAnchorPoint { get; set; }
        public XyDirection DragDirections { get; set; } = XyDirection.XyDirection;
        public bool ShowLabel { get; set; }
        public Brush Foreground { get; set; }
        public Brush Background { get; set; }
        public Color Stroke { get; set; }
        public double StrokeThickness { get; set; }
        public string LabelTextFormatting { get; set; }
        public object LabelValue { get; set; }
        public FontFamily FontFamily { get; set; }

        public event EventHandler<AnnotationDragDeltaEventArgs> DragDelta;
        public event EventHandler<AnnotationDragEndedEventArgs> DragEnded;
    }

    public class LineAnnotationViewModel : BaseAnnotationViewModel { }

    public class VerticalLineAnnotationViewModel : BaseAnnotationViewModel
    {
        public VerticalAlignment VerticalAlignment { get; set; }
    }

    public class HorizontalLineAnnotationViewModel : BaseAnnotationViewModel { }

    public class BoxAnnotationViewModel : BaseAnnotationViewModel { }

    public class TextAnnotationViewModel : BaseAnnotationViewModel
    {
        public string Text { get; set; }
    }

    public class CustomAnnotationViewModel : BaseAnnotationViewModel
    {
        public virtual Type ViewType => typeof(CustomAnnotation);
    }

    public class AxisMarkerAnnotationViewModel : BaseAnnotationViewModel
    {
    }

    public interface IAxisViewModel : INotifyPropertyChanged
    {
    }

    public abstract class AxisBaseViewModel : BindableObject, IAxisViewModel
    {
        IRange _visibleRange;

        public string Id { get; set; } = "DefaultAxisId";
        public IRange VisibleRange { get => _visibleRange; set { _visibleRange = value; OnPropertyChanged(nameof(VisibleRange)); } }
        public AutoRange AutoRange { get; set; }
        public AxisAlignment AxisAlignment { get; set; }
        public Visibility Visibility { get; set; }
        public IRange VisibleRangeLimit { get; set; }
        public RangeClipMode VisibleRangeLimitMode { get; set; }
        public double FontSize { get; set; }
        public double TitleFontSize { get; set; }
        public bool DrawLabels { get; set; } = true;
        public bool DrawMajorTicks { get; set; } = true;
        public bool DrawMinorTicks { get; set; } = true;
        public bool DrawMajorGridLines { get; set; }
        public bool DrawMinorGridLines { get; set; }
        public bool DrawMajorBands { get; set; }
    }

    public class NumericAxisViewModel : AxisBaseViewModel { }
}
