// Stand-in for the SciChart chart library (not served here): chart modifiers, mouse arguments, the
// viewport managers and render-pass info. The modifiers take no input here; the viewport manager keeps
// the surface it is attached to and returns the axis ranges it is asked for.
namespace SciChart.Core.Utility.Mouse
{
    using System;
    using System.Windows;

    public enum MouseButtons { Left }

    public enum MouseModifier { Ctrl }

    public class ModifierMouseArgs : EventArgs
    {
        public Point MousePoint { get; set; }
        public MouseButtons MouseButtons { get; set; }
        public MouseModifier Modifier { get; set; }
        public bool IsMaster { get; set; }
        public object Source { get; set; }
        public bool Handled { get; set; }
    }
}

namespace SciChart.Charting.ChartModifiers
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using SciChart.Charting.Visuals;
    using SciChart.Charting.Visuals.Axes;
    using SciChart.Charting.Visuals.RenderableSeries;
    using SciChart.Core.Utility.Mouse;
    using SciChart.Data.Model;

    public enum ExecuteOn { MouseLeftButton, MouseRightButton }

    public enum ShowTooltipOptions { MouseOver }

    public enum SourceMode { AllSeries }

    public enum TooltipUsageMode { Tooltip, SingleTooltip }

    public interface IChartModifier
    {
    }

    public abstract class ChartModifierBase : ContentControl, IChartModifier
    {
        public new bool IsEnabled { get; set; } = true;
        public ISciChartSurface ParentSurface { get; set; }
        public IAxis YAxis => ParentSurface?.YAxis;
        public ExecuteOn ExecuteOn { get; set; }
        public XyDirection XyDirection { get; set; }
        public bool ReceiveHandledEvents { get; set; }

        public virtual void OnModifierMouseDown(ModifierMouseArgs e) { }
        public virtual void OnModifierMouseMove(ModifierMouseArgs e) { }
        public virtual void OnModifierMouseUp(ModifierMouseArgs e) { }
        public virtual void OnModifierDoubleClick(ModifierMouseArgs e) { }
    }

    [System.Windows.Markup.ContentProperty(nameof(ChildModifiers))]
    public class ModifierGroup : ChartModifierBase
    {
        public ModifierGroup() { }

        public ModifierGroup(params IChartModifier[] modifiers)
        {
            foreach (var modifier in modifiers) ChildModifiers.Add(modifier);
        }

        public System.Collections.ObjectModel.ObservableCollection<IChartModifier> ChildModifiers { get; } = new System.Collections.ObjectModel.ObservableCollection<IChartModifier>();
    }

    public class CursorModifier : ChartModifierBase { }

    public class SeriesSelectionModifier : ChartModifierBase
    {
        /// <summary>Unselects every series of the surface.</summary>
        protected void DeselectAll()
        {
            if (ParentSurface == null) return;
            foreach (var series in ParentSurface.RenderableSeries) series.IsSelected = false;
        }
    }

    public abstract class InspectSeriesModifierBase : ChartModifierBase
    {
        public SourceMode SourceMode { get; set; }
        public ShowTooltipOptions ShowTooltipOn { get; set; }

        protected virtual bool IsSeriesValid(IRenderableSeries series) => series != null && series.IsVisible;
        protected virtual bool IsHitPointValid(HitTestInfo hitTestInfo) => !hitTestInfo.IsEmpty && hitTestInfo.IsHit;
    }

    public class TooltipModifier : InspectSeriesModifierBase
    {
        public TooltipUsageMode TooltipUsageMode { get; set; }
    }

    public class ZoomPanModifier : ChartModifierBase
    {
        public bool ZoomExtentsY { get; set; } = true;
    }

    public class RubberBandXyZoomModifier : ChartModifierBase { }

    public class MouseWheelZoomModifier : ChartModifierBase { }

    public abstract class AxisDragModifierBase : ChartModifierBase
    {
        public string AxisId { get; set; }

        protected virtual IRange CalculateScaledRange(Point currentPoint, Point lastPoint, bool isSecondHalf, IAxis axis) => axis.VisibleRange;
    }

    public class YAxisDragModifier : AxisDragModifierBase { }

    public class XAxisDragModifier : AxisDragModifierBase { }
}

namespace SciChart.Charting.Services
{
    using SciChart.Charting.Model.DataSeries;
    using SciChart.Charting.Visuals.RenderableSeries;
    using SciChart.Data.Model;

    public class RenderPassInfo
    {
        public IDataSeries[] DataSeries { get; set; }
        public IndexRange[] IndicesRanges { get; set; }
        public IPointSeries[] PointSeries { get; set; }
        public IRenderableSeries[] RenderableSeries { get; set; }
        public int[] ResamplingHashes { get; set; }
    }
}

namespace SciChart.Charting.ViewportManagers
{
    using System;
    using SciChart.Charting.Services;
    using SciChart.Charting.Visuals;
    using SciChart.Charting.Visuals.Axes;
    using SciChart.Data.Model;

    /// <summary>Keeps the attached surface; a new X or Y range is the axis's maximum range.</summary>
    public class DefaultViewportManager
    {
        public ISciChartSurface ParentSurface { get; set; }

        public virtual void AttachSciChartSurface(ISciChartSurface scs) => ParentSurface = scs;
        /// <summary>
        /// Empty in this stub, so no redraw is requested, unlike SciChart, where this asks the
        /// parent surface to redraw.
        /// </summary>
        public void InvalidateParentSurface(SciChart.Charting.Model.DataSeries.RangeMode rangeMode) { }
        /// <summary>
        /// This stub only sets ZoomState; in SciChart, ZoomExtents also recalculates the axis
        /// ranges to fit the data and redraws.
        /// </summary>
        public void ZoomExtents() { if (ParentSurface != null) ParentSurface.ZoomState = ZoomStates.AtExtents; }
        /// <summary>
        /// The duration is ignored and no animation runs: this only sets the zoom state at once,
        /// whereas SciChart animates the zoom to extents over the given time.
        /// </summary>
        public void AnimateZoomExtents(TimeSpan duration) => ZoomExtents();

        protected virtual IRange OnCalculateNewXRange(IAxis xAxis) => xAxis.GetMaximumRange();
        protected virtual IRange OnCalculateNewYRange(IAxis yAxis, RenderPassInfo renderPassInfo) => yAxis.GetMaximumRange();
    }
}
