// Stand-in for the SciChart chart library (not served here): the range types of SciChart.Data.Model.
// Ranges keep their values; no drawing.
namespace SciChart.Data.Model
{
    using System;

    public interface IRange
    {
        IComparable Min { get; set; }
        IComparable Max { get; set; }
        IComparable Diff { get; }
        bool IsDefined { get; }
        DoubleRange AsDoubleRange();
        IRange Clone();
        IRange GrowBy(double minFraction, double maxFraction);
        IRange ClipTo(IRange maximumRange, RangeClipMode clipMode);
    }

    public enum RangeClipMode { MinMax, Min, Max }

    public interface IRange<T> : IRange where T : IComparable
    {
        new T Min { get; set; }
        new T Max { get; set; }
    }

    /// <summary>Base of the view models and infos: raises PropertyChanged.</summary>
    public abstract class BindableObject : System.ComponentModel.INotifyPropertyChanged
    {
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName) =>
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));

        protected void SetValue<T>(ref T field, T value, string propertyName)
        {
            field = value;
            OnPropertyChanged(propertyName);
        }
    }

    public abstract class Range<T> : IRange<T> where T : IComparable
    {
        protected Range() { }
        protected Range(T min, T max) { Min = min; Max = max; }

        public T Min { get; set; }
        public T Max { get; set; }
        public abstract T Diff { get; }
        public virtual bool IsDefined => Min != null && Max != null && Min.CompareTo(Max) <= 0;

        IComparable IRange.Min { get => Min; set => Min = (T)value; }
        IComparable IRange.Max { get => Max; set => Max = (T)value; }
        IComparable IRange.Diff => Diff;

        public abstract DoubleRange AsDoubleRange();
        public abstract IRange Clone();

        /// <summary>Widens the range by the given fractions of its size at each end.</summary>
        public IRange GrowBy(double minFraction, double maxFraction)
        {
            var r = AsDoubleRange();
            double diff = r.Max - r.Min;
            SetFromDouble(r.Min - diff * minFraction, r.Max + diff * maxFraction);
            return this;
        }

        /// <summary>Keeps the range inside the given one at the ends the mode names.</summary>
        public IRange ClipTo(IRange maximumRange, RangeClipMode clipMode)
        {
            var r = AsDoubleRange();
            var m = maximumRange.AsDoubleRange();
            double min = clipMode != RangeClipMode.Max ? Math.Max(r.Min, m.Min) : r.Min;
            double max = clipMode != RangeClipMode.Min ? Math.Min(r.Max, m.Max) : r.Max;
            SetFromDouble(min, max);
            return this;
        }

        protected abstract void SetFromDouble(double min, double max);
        public override string ToString() => $"Min={Min}, Max={Max}";
    }

    public class DoubleRange : Range<double>
    {
        public DoubleRange() { }
        public DoubleRange(double min, double max) : base(min, max) { }

        public static DoubleRange UndefinedRange => new DoubleRange(double.NaN, double.NaN);

        public override double Diff => Max - Min;
        public override bool IsDefined => !double.IsNaN(Min) && !double.IsNaN(Max) && Min <= Max;
        public override DoubleRange AsDoubleRange() => new DoubleRange(Min, Max);
        public override IRange Clone() => new DoubleRange(Min, Max);

        protected override void SetFromDouble(double min, double max) { Min = min; Max = max; }

        public DoubleRange SetMinMax(double min, double max)
        {
            Min = min;
            Max = max;
            return this;
        }


        public override bool Equals(object obj) => obj is DoubleRange r && r.Min.Equals(Min) && r.Max.Equals(Max);
        public override int GetHashCode() => HashCode.Combine(Min, Max);
    }

    public class IndexRange : Range<int>
    {
        public IndexRange() { }
        public IndexRange(int min, int max) : base(min, max) { }

        public override int Diff => Max - Min;
        public override DoubleRange AsDoubleRange() => new DoubleRange(Min, Max);
        public override IRange Clone() => new IndexRange(Min, Max);
        protected override void SetFromDouble(double min, double max) { Min = (int)min; Max = (int)max; }
    }

    public interface IPointSeries
    {
        int Count { get; }
        IValues<double> XValues { get; }
        IValues<double> YValues { get; }
        IValues<int> Indexes { get; }
    }

    public interface IValues<T>
    {
        int Count { get; }
        T this[int index] { get; }
    }

    public class Values<T> : IValues<T>
    {
        readonly T[] items;

        public Values(T[] items) { this.items = items; }
        public int Count => items.Length;
        public T this[int index] => items[index];
    }

    public class Point2DSeries : IPointSeries
    {
        public Point2DSeries(IValues<double> xValues, IValues<double> yValues, IValues<int> indexes)
        {
            XValues = xValues;
            YValues = yValues;
            Indexes = indexes;
        }

        public int Count => XValues.Count;
        public IValues<double> XValues { get; }
        public IValues<double> YValues { get; }
        public IValues<int> Indexes { get; }
    }
}
