// Stand-in for the SciChart chart library (not served here): renderable series, hit-test and
// series-info types of SciChart.Charting.Visuals.RenderableSeries and SciChart.Charting.Model.ChartData.
// They hold their properties; nothing is drawn.
namespace SciChart.Charting.Visuals.RenderableSeries
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using SciChart.Charting.Model.ChartData;
    using SciChart.Charting.Model.DataSeries;
    using SciChart.Charting.Visuals.Axes;
    using SciChart.Charting.Visuals.PaletteProviders;
    using SciChart.Charting.Visuals.RenderableSeries.DrawingProviders;
    using SciChart.Data.Model;

    public enum LineDrawMode { ClosedLines }

    public interface IRenderableSeries
    {
        IDataSeries DataSeries { get; set; }
        IAxis XAxis { get; set; }
        bool IsVisible { get; set; }
        bool IsSelected { get; set; }
        object DataContext { get; set; }
    }

    public abstract class BaseRenderableSeries : ContentControl, IRenderableSeries
    {
        public IDataSeries DataSeries { get; set; }
        public IAxis XAxis { get; set; }
        public IAxis YAxis { get; set; }
        public new bool IsVisible { get; set; } = true;
        public bool IsSelected { get; set; }
        public IPaletteProvider PaletteProvider { get; set; }
        public LineDrawMode DrawNaNAs { get; set; }
        public IEnumerable<ISeriesDrawingProvider> DrawingProviders { get; set; }
    }

    public class FastLineRenderableSeries : BaseRenderableSeries
    {
    }

    public class XyScatterRenderableSeries : BaseRenderableSeries
    {
    }

    public class FastUniformHeatmapRenderableSeries : BaseRenderableSeries
    {
        public HeatmapColorPalette ColorMap { get; set; }
    }

    public class HeatmapColorMap : Control
    {
        public Brush ColorMap { get; set; }
        public DoubleRange MinimumMaximum { get; set; }
    }

    public struct HitTestInfo
    {
        public static HitTestInfo Empty => new HitTestInfo { DataSeriesIndex = -1, IsEmpty = true };

        public bool IsEmpty { get; set; }
        public bool IsHit { get; set; }
        public int DataSeriesIndex { get; set; }
        public IComparable XValue { get; set; }
        public IComparable YValue { get; set; }
        public Point HitTestPoint { get; set; }
        public IPointMetadata Metadata { get; set; }
        public IRenderableSeries RenderableSeries { get; set; }
    }

    public interface IPointLabelProvider
    {
        void OnBeginSeriesDraw(IRenderableSeries rSeries);
        string GetLabelText(IRenderableSeries rSeries, int index, IPointMetadata metadata);
    }

    public interface ISeriesInfoProvider
    {
        SeriesInfo GetSeriesInfo(IRenderableSeries rSeries, HitTestInfo hitTestInfo);
    }

    public class DefaultSeriesInfoProvider : ISeriesInfoProvider
    {
        public virtual SeriesInfo GetSeriesInfo(IRenderableSeries rSeries, HitTestInfo hitTestInfo) => new SeriesInfo(rSeries, hitTestInfo);
    }

    public class HeatmapColorPalette : DependencyObject
    {
        public double Minimum { get; set; }
        public double Maximum { get; set; }
        public ObservableCollection<GradientStop> GradientStops { get; set; } = new ObservableCollection<GradientStop>();
    }

    public interface IRenderPassData
    {
        IndexRange PointRange { get; }
        object XCoordinateCalculator { get; }
        object YCoordinateCalculator { get; }
        IPointSeries PointSeries { get; }
        int ResamplingHash { get; }
        object TransformationStrategy { get; }
    }

    public class RenderPassData : IRenderPassData
    {
        public RenderPassData(IndexRange pointRange, object xCoordinateCalculator, object yCoordinateCalculator, IPointSeries pointSeries,
            int resamplingHash, object transformationStrategy, bool isVerticalChart)
        {
            PointRange = pointRange;
            XCoordinateCalculator = xCoordinateCalculator;
            YCoordinateCalculator = yCoordinateCalculator;
            PointSeries = pointSeries;
            ResamplingHash = resamplingHash;
            TransformationStrategy = transformationStrategy;
        }

        public IndexRange PointRange { get; }
        public object XCoordinateCalculator { get; }
        public object YCoordinateCalculator { get; }
        public IPointSeries PointSeries { get; }
        public int ResamplingHash { get; }
        public object TransformationStrategy { get; }
    }
}

namespace SciChart.Charting.Visuals.RenderableSeries.DrawingProviders
{
    using SciChart.Drawing.Common;

    public interface ISeriesDrawingProvider
    {
        void OnDraw(IRenderContext2D renderContext, IRenderPassData renderPassData);
    }

    public abstract class SeriesDrawingProviderBase : ISeriesDrawingProvider
    {
        protected SeriesDrawingProviderBase(BaseRenderableSeries renderableSeries) { RenderableSeries = renderableSeries; }

        public BaseRenderableSeries RenderableSeries { get; }

        /// <summary>
        /// The body is empty, so no drawing provider here draws anything, the line provider
        /// included; in SciChart, the line drawing provider draws the series' points through the
        /// render context.
        /// </summary>
        public virtual void OnDraw(IRenderContext2D renderContext, IRenderPassData renderPassData) { }
    }

    public class LineSeriesDrawingProvider : SeriesDrawingProviderBase
    {
        public LineSeriesDrawingProvider(BaseRenderableSeries renderableSeries) : base(renderableSeries) { }
    }
}

namespace SciChart.Charting.Model.ChartData
{
    using System.Windows.Media;
    using SciChart.Charting.Visuals.RenderableSeries;

    public class SeriesInfo : SciChart.Data.Model.BindableObject
    {
        /// <summary>
        /// Both arguments are ignored and nothing is stored, so the info carries no series name or
        /// hit X and Y values; in SciChart, SeriesInfo takes these from the renderable series and
        /// the hit-test result.
        /// </summary>
        public SeriesInfo(IRenderableSeries rSeries, HitTestInfo hitTestInfo) { }
    }

    public class StripeSeriesInfo : SeriesInfo
    {
        public StripeSeriesInfo(IRenderableSeries rSeries, HitTestInfo hitTestInfo) : base(rSeries, hitTestInfo) { }

        public Brush Fill { get; set; }
    }
}
