// Stand-in for the SciChart chart library (not served here): the data series of
// SciChart.Charting.Model.DataSeries. The series keep their values (Append, Count, XValues, XMin/XMax,
// RemoveRange...) so the plotter's own logic can read them back; nothing is drawn.
namespace SciChart.Charting.Model.DataSeries
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using SciChart.Data.Model;

    public interface IPointMetadata
    {
        bool IsSelected { get; set; }
    }

    public enum RangeMode { None, ZoomToFit }

    /// <summary>The values of one column of a series, searchable by value when sorted ascending.</summary>
    public class SeriesValues<T> : List<T> where T : IComparable
    {
        /// <summary>The values from startIndex to endIndex, both included.</summary>
        public new List<T> GetRange(int startIndex, int endIndex) => base.GetRange(startIndex, endIndex - startIndex + 1);

        /// <summary>Index of the value nearest to the given one, or -1 when empty.</summary>
        public int FindIndexOfClosestValue(T value)
        {
            if (Count == 0) return -1;
            int next = FindIndexOfNextValue(value);
            if (next >= Count) return Count - 1;
            if (next == 0) return 0;
            double d1 = Math.Abs(Convert.ToDouble(this[next]) - Convert.ToDouble(value));
            double d0 = Math.Abs(Convert.ToDouble(value) - Convert.ToDouble(this[next - 1]));
            return d0 <= d1 ? next - 1 : next;
        }

        /// <summary>Index of the first value not below the given one (Count when none is).</summary>
        public int FindIndexOfNextValue(T value)
        {
            int lo = 0, hi = Count;
            while (lo < hi)
            {
                int mid = (lo + hi) / 2;
                if (this[mid].CompareTo(value) < 0) lo = mid + 1; else hi = mid;
            }
            return lo;
        }
    }

    public interface IDataSeries
    {
        string SeriesName { get; set; }
        int Count { get; }
        IList XValues { get; }
        IList YValues { get; }
        IList<IPointMetadata> Metadata { get; }
        IRange XRange { get; }
        IRange YRange { get; }
        void Clear();
        void InvalidateParentSurface(RangeMode rangeMode);
        void InvalidateParentSurface(RangeMode rangeMode, bool hasDataChanged);
        IRange GetWindowedYRange(IRange xRange);
    }

    /// <summary>Keeps X and Y values with optional metadata; the FIFO capacity drops the oldest points.</summary>
    public abstract class DataSeries<TX, TY> : IDataSeries where TX : IComparable where TY : IComparable
    {
        protected readonly SeriesValues<TX> xValues = new SeriesValues<TX>();
        protected readonly SeriesValues<TY> yValues = new SeriesValues<TY>();
        protected readonly List<IPointMetadata> metadata = new List<IPointMetadata>();

        public string SeriesName { get; set; }
        public int Count => xValues.Count;
        public SeriesValues<TX> XValues => xValues;
        public SeriesValues<TY> YValues => yValues;
        IList IDataSeries.XValues => xValues;
        IList IDataSeries.YValues => yValues;
        public IList<IPointMetadata> Metadata => metadata;
        public bool AcceptsUnsortedData { get; set; }
        public int? FifoCapacity { get; set; }

        public TX XMin => xValues.Count == 0 ? default : xValues.Min();
        public TX XMax => xValues.Count == 0 ? default : xValues.Max();
        public TY YMin => Numbers.DefaultIfEmpty().Min();
        public TY YMax => Numbers.DefaultIfEmpty().Max();

        public IComparable LatestYValue => Count == 0 ? null : yValues[Count - 1];

        public IRange XRange => Count > 0 ? new DoubleRange(Convert.ToDouble(XMin), Convert.ToDouble(XMax)) : DoubleRange.UndefinedRange;
        public IRange YRange => Numbers.Any() ? new DoubleRange(Convert.ToDouble(YMin), Convert.ToDouble(YMax)) : DoubleRange.UndefinedRange;

        IEnumerable<TY> Numbers => yValues.Where(y => !(y is double d && double.IsNaN(d)));

        public IRange GetWindowedYRange(IRange xRange)
        {
            var ys = Enumerable.Range(0, Count)
                .Where(i => xValues[i].CompareTo(xRange.Min) >= 0 && xValues[i].CompareTo(xRange.Max) <= 0)
                .Select(i => Convert.ToDouble(yValues[i])).Where(y => !double.IsNaN(y)).ToList();
            return ys.Count == 0 ? DoubleRange.UndefinedRange : new DoubleRange(ys.Min(), ys.Max());
        }

        protected void AddPoint(TX x, TY y, IPointMetadata m)
        {
            xValues.Add(x);
            yValues.Add(y);
            metadata.Add(m);
        }

        protected virtual void OnAppended()
        {
            if (FifoCapacity.HasValue && Count > FifoCapacity.Value)
                RemoveRange(0, Count - FifoCapacity.Value);
        }

        public virtual void RemoveRange(int startIndex, int count)
        {
            xValues.RemoveRange(startIndex, count);
            yValues.RemoveRange(startIndex, count);
            metadata.RemoveRange(startIndex, count);
        }

        public virtual void RemoveAt(int index) => RemoveRange(index, 1);

        public virtual void Clear()
        {
            xValues.Clear();
            yValues.Clear();
            metadata.Clear();
        }

        public void Clear(bool resetFifo) => Clear();

        /// <summary>
        /// Both overloads have empty bodies in this stub, so nothing is redrawn; in SciChart they
        /// invalidate the parent surface so that it redraws and, with RangeMode.ZoomToFit, zooms to
        /// the data extents.
        /// </summary>
        public void InvalidateParentSurface(RangeMode rangeMode) { }
        public void InvalidateParentSurface(RangeMode rangeMode, bool hasDataChanged) { }
        /// <summary>
        /// The returned object does nothing, so updates are never held back; in SciChart,
        /// SuspendUpdates suspends drawing of the parent surface until the returned suspender is
        /// disposed.
        /// </summary>
        public IDisposable SuspendUpdates() => new Suspension();

        sealed class Suspension : IDisposable
        {
            public void Dispose() { }
        }
    }

    public class XyDataSeries<TX, TY> : DataSeries<TX, TY> where TX : IComparable where TY : IComparable
    {
        public void Append(TX x, TY y) => Append(x, y, null);

        public void Append(TX x, TY y, IPointMetadata m)
        {
            AddPoint(x, y, m);
            OnAppended();
        }

        public void Append(IEnumerable<TX> x, IEnumerable<TY> y)
        {
            foreach (var (xi, yi) in x.Zip(y)) AddPoint(xi, yi, null);
            OnAppended();
        }

        public XyDataSeries<TX, TY> Clone()
        {
            var c = new XyDataSeries<TX, TY> { SeriesName = SeriesName, FifoCapacity = FifoCapacity };
            for (int i = 0; i < Count; i++) c.AddPoint(xValues[i], yValues[i], metadata[i]);
            return c;
        }
    }

    public class XyDataSeries<TY> : XyDataSeries<double, TY> where TY : IComparable
    {
    }

    /// <summary>X with an upper and a lower Y value.</summary>
    public class XyyDataSeries<TY> : DataSeries<double, TY> where TY : IComparable
    {
        /// <summary>
        /// Only ys[0] is kept and any second Y value is dropped, whereas SciChart's XyyDataSeries
        /// keeps a second Y column for each point.
        /// </summary>
        public void Append(double x, TY[] ys)
        {
            AddPoint(x, ys[0], null);
            OnAppended();
        }
    }

    public class UniformDataDistributionArgs<T>
    {
    }

    /// <summary>Y values at X = XStart + i * XStep.</summary>
    public class UniformXyDataSeries<TY> : XyDataSeries<double, TY> where TY : IComparable
    {
        public UniformXyDataSeries() { }
        public UniformXyDataSeries(int fifoCapacity, UniformDataDistributionArgs<TY> args) { if (fifoCapacity > 0) FifoCapacity = fifoCapacity; }

        public double XStart { get; set; }
        public double XStep { get; set; } = 1;

        public void Append(TY y) => Append(XStart + Count * XStep, y);

        public void Append(IEnumerable<TY> y)
        {
            foreach (var yi in y) AddPoint(XStart + Count * XStep, yi, null);
            OnAppended();
        }
    }

    /// <summary>Stripes from X to X1 at one Y band.</summary>
    public class StripeDataSeries<T> : XyDataSeries<T, T> where T : IComparable
    {
        readonly SeriesValues<T> x1Values = new SeriesValues<T>();

        public StripeDataSeries(IEnumerable<T> x, IEnumerable<T> x1, T y, T y1)
        {
            foreach (var (a, b) in x.Zip(x1))
            {
                AddPoint(a, y, null);
                x1Values.Add(b);
            }
        }

        public SeriesValues<T> X1Values => x1Values;
    }

    /// <summary>A grid of Z values at uniform X and Y steps.</summary>
    public class UniformHeatmapDataSeries<TX, TY, TZ> : DataSeries<TX, TY> where TX : IComparable where TY : IComparable where TZ : IComparable
    {
        /// <summary>
        /// Every argument is ignored here, so the series holds no Z values and Count stays 0;
        /// SciChart's uniform heatmap series holds the given 2D grid of Z values with its X and Y
        /// start and step.
        /// </summary>
        public UniformHeatmapDataSeries(TZ[,] zValues, TX xStart, TX xStep, TY yStart, TY yStep)
        {
        }
    }
}
